using System.Collections.Generic;
using DataModel.HelpClasses;
using Sisters;

namespace DataModel
{
    // ヘルプサービスのインターフェース
    public interface IHelpService
    {
        // ヘルプカテゴリの情報を取得する
        List<IHelpBigCategory> GetBigCategories();

        // ヘルプ種別に対応する小項目を取得する
        IHelpSmallCategory GetSmallCategoyByHelpType(DirectHelpType type);
    }

    // ヘルプ大項目情報のインターフェース
    public interface IHelpBigCategory
    {
        // ヘルプ大項目の名称
        string Title { get; }

        // ヘルプ大項目の表示状態
        CategoryState GetBigCategoryState();

        // ヘルプ小項目情報を取得する
        IList<IHelpSmallCategory> GetSmallCategoryList();
    }

    // ヘルプ小項目情報のインターフェース
    public interface IHelpSmallCategory
    {
        // ヘルプ小項目の名称
        string Title { get; }

        // ヘルプ小項目の内容
        string Description { get; }

        // ヘルプ小項目に表示する画像(0010-100-600.png)
        string Image { get; }

        // 購入ボタンの表示状態
        CategoryState GetState();

        // 購入の有無
        bool ChangeState();
    }
}
