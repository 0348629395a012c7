/*
 * Carries owned and selected items between hero-enhancement screens.
 */
using System.Collections.Generic;

namespace DataModel
{
    // 画面遷移時にデータを渡すための、武将強化用のアイテム選択クラス
    public interface IMergeEnchanetItems
    {
    	IList<IMyItem> OwnedItems { get; }
    	IList<IMyItem> SelectedItems { get; }
    }
}
