using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    /// <summary>
    /// Members shared by every owned item kind, so mixed lists can be shown through one type.
    /// </summary>
    public interface IMyItemBase
    {
        /// <summary>
        /// 数量
        /// </summary>
        int Amount { get; }

        /// <summary>
        /// アイテム名
        /// </summary>
        string Name { get; }

        /// <summary>
        /// アイテム画像名
        /// </summary>
        string Graphic { get; }

        /// <summary>
        /// 説明
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 所持数制限
        /// </summary>
        int AmountLimit { get; }
    }

    /// <summary>
    /// An owned item that stands for a building, linked to building class data.
    /// </summary>
    public interface IMyBuildingItem : IMyItemBase
    {
        /// <summary>
        /// 施設M_AssetID
        /// </summary>
        int BuildingMID { get; }

        /// <summary>
        /// 施設情報
        /// </summary>
        IBuildingClassData Building { get; }
    }

    /// <summary>
    /// An owned consumable item. Effect values and rates describe up to two effects, and the shop
    /// commodity links it to purchase.
    /// </summary>
    public interface IMyItem:IMyItemBase
    {
        /// <summary>
        /// アイテムM_AssetID
        /// </summary>
        int ItemMID { get; }

        /// <summary>
        /// 種別
        /// </summary>
        ItemEffectType Type { get; }

        /// <summary>
        /// アイテム使用時メッセージ
        /// </summary>
        string UseMessage { get; }

        /// <summary>
        /// アトラスID
        /// </summary>
        AtlasType Atlas { get; }

        /// <summary>
        /// ソート用のID
        /// </summary>
        int SortId { get; }

        /// <summary>
        /// ポップアップサムネイル画像
        /// 0010-1001のように指定
        /// </summary>
        string ThumbnailGraphic { get; }

        /// <summary>
        /// アイテムに関連するコモディティ
        /// </summary>
        IShopCommodity ShopCommodity { get; }

        /// <summary>
        /// 価格
        /// </summary>
        int Price { get; }

        /// <summary>
        /// セール品フラグ
        /// </summary>
        bool IsSale { get; }

        /// <summary>
        /// 効果値
        /// </summary>
        int EffectValue { get; }

        /// <summary>
        /// 効果を発動させる確率
        /// </summary>
        double EffectRate { get; }

        /// <summary>
        /// 効果値(2)
        /// </summary>
        int Effect2Value { get; }

        /// <summary>
        /// 効果を発動させる確率(2)
        /// </summary>
        double Effect2Rate { get; }

        /// <summary>
        /// ショップとして使用する時の属性をシリアライズする(ショップのオブジェクト差し替え時にしか使用していない)
        /// </summary>
        Dictionary<string, object> SerializeByShopCommodity();
    }
}
