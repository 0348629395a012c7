/*
 * Holds a player's protected interior state (soldiers, possessions, buildings, technologies,
 * civilization and settings) and converts it to and from a string-keyed dictionary of objects. The
 * dictionary constructor reads each key through the base-class helpers. It builds nested objects
 * from sub-dictionaries and lists through GetList with a per-element converter. Serialize writes
 * back exactly the same keys. It turns nested objects into dictionaries through their own
 * Serialize and lists through SerializeList, so its output has the shape the dictionary
 * constructor reads. ToString builds a one-line debug view of every field.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 保護データ
    /// </summary>
    [Serializable]
    public class InteriorSavedData : IDLiteBase
    {
        /// <summary>
        /// ロールバック防止用
        /// </summary>
        public long last_command_id;
        /// <summary>
        /// 建築物カウントのMAX値（解放解体建築のときにナンバーが被らないように記録しておく）
        /// </summary>
        public int max_building_id;
        /// <summary>
        /// 保護している設定値
        /// </summary>
        public Dictionary<string, object> setting_data;
        /// <summary>
        /// 兵隊
        /// </summary>
        public List<PersonSoldier> soldiers;
        /// <summary>
        /// 人間所有物
        /// </summary>
        public PersonPossession possession;
        /// <summary>
        /// 兵隊製造リスト
        /// </summary>
        public List<PersonSoldierProduce> producing_soldiers;
        /// <summary>
        /// 建築物アイテム
        /// </summary>
        public List<PersonBuildingItem> building_items;
        /// <summary>
        /// 建築物
        /// </summary>
        public List<PersonBuilding> buildings;
        /// <summary>
        /// 人間資源ボーナス
        /// </summary>
        public List<PersonResourceBonus> resource_bonuses;
        /// <summary>
        /// 解放された技術
        /// </summary>
        public List<PersonUnlockedTechnology> unlocked_technologies;
        /// <summary>
        /// 文明
        /// </summary>
        public PersonCivilizationState civilization;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="last_command_id">ロールバック防止用</param>
        /// <param name="max_building_id">建築物カウントのMAX値（解放解体建築のときにナンバーが被らないように記録しておく）</param>
        /// <param name="setting_data">保護している設定値</param>
        /// <param name="soldiers">兵隊</param>
        /// <param name="possession">人間所有物</param>
        /// <param name="producing_soldiers">兵隊製造リスト</param>
        /// <param name="building_items">建築物アイテム</param>
        /// <param name="buildings">建築物</param>
        /// <param name="resource_bonuses">人間資源ボーナス</param>
        /// <param name="unlocked_technologies">解放された技術</param>
        /// <param name="civilization">文明</param>
        public InteriorSavedData(
            long last_command_id,
            int max_building_id,
            Dictionary<string, object> setting_data,
            List<PersonSoldier> soldiers,
            PersonPossession possession,
            List<PersonSoldierProduce> producing_soldiers,
            List<PersonBuildingItem> building_items,
            List<PersonBuilding> buildings,
            List<PersonResourceBonus> resource_bonuses,
            List<PersonUnlockedTechnology> unlocked_technologies,
            PersonCivilizationState civilization)
        {
            // Every argument is stored by reference with no checks. Null lists or objects are
            // accepted here, but a null possession or civilization later makes Serialize throw
            // NullReferenceException.
            this.last_command_id = last_command_id;
            this.max_building_id = max_building_id;
            this.setting_data = setting_data;
            this.soldiers = soldiers;
            this.possession = possession;
            this.producing_soldiers = producing_soldiers;
            this.building_items = building_items;
            this.buildings = buildings;
            this.resource_bonuses = resource_bonuses;
            this.unlocked_technologies = unlocked_technologies;
            this.civilization = civilization;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public InteriorSavedData(Dictionary<string, object> dict)
        {
            // last_command_id is read as a 64-bit value and max_building_id as a 32-bit one,
            // matching the field types. Each key read here is the same string that Serialize
            // writes.
            this.last_command_id = ParseLong(GetItem(dict, "last_command_id"));
            this.max_building_id = ParseInt(GetItem(dict, "max_building_id"));
            // setting_data is cast directly instead of going through a Parse helper, so the
            // dictionary object found under this key becomes the field. A non-null value of
            // another type throws InvalidCastException.
            this.setting_data = (Dictionary<string, object>)GetItem(dict, "setting_data");
            // Each list key goes through GetList with a lambda that casts one element to a
            // dictionary and builds the element type from it. An element that is not a
            // Dictionary<string, object> throws InvalidCastException inside the lambda.
            this.soldiers = GetList<PersonSoldier>(
                dict,
                "soldiers",
                o => new PersonSoldier((Dictionary<string, object>)o));
            // possession is always constructed, with no null test on the key's value, so whatever
            // GetItem returns, null included, is passed to the PersonPossession constructor.
            this.possession = new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
            this.producing_soldiers = GetList<PersonSoldierProduce>(
                dict,
                "producing_soldiers",
                o => new PersonSoldierProduce((Dictionary<string, object>)o));
            this.building_items = GetList<PersonBuildingItem>(
                dict,
                "building_items",
                o => new PersonBuildingItem((Dictionary<string, object>)o));
            this.buildings = GetList<PersonBuilding>(
                dict,
                "buildings",
                o => new PersonBuilding((Dictionary<string, object>)o));
            this.resource_bonuses = GetList<PersonResourceBonus>(
                dict,
                "resource_bonuses",
                o => new PersonResourceBonus((Dictionary<string, object>)o));
            this.unlocked_technologies = GetList<PersonUnlockedTechnology>(
                dict,
                "unlocked_technologies",
                o => new PersonUnlockedTechnology((Dictionary<string, object>)o));
            // civilization follows the same unconditional pattern as possession, so its
            // sub-dictionary is handed straight to the PersonCivilizationState constructor.
            this.civilization = new PersonCivilizationState((Dictionary<string, object>)GetItem(dict, "civilization"));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Lists and the settings dictionary are concatenated through their own ToString, which
            // for List<T> and Dictionary gives the type name rather than the elements. Null fields
            // appear as empty text.
            return "InteriorSavedData(" +
                "last_command_id=" + this.last_command_id + ", " +
                "max_building_id=" + this.max_building_id + ", " +
                "setting_data=" + this.setting_data + ", " +
                "soldiers=" + this.soldiers + ", " +
                "possession=" + this.possession + ", " +
                "producing_soldiers=" + this.producing_soldiers + ", " +
                "building_items=" + this.building_items + ", " +
                "buildings=" + this.buildings + ", " +
                "resource_bonuses=" + this.resource_bonuses + ", " +
                "unlocked_technologies=" + this.unlocked_technologies + ", " +
                "civilization=" + this.civilization + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // setting_data goes into the result as the same dictionary instance, not a copy, so
            // edits to that entry also change this object. possession and civilization are
            // serialized without a null check and throw NullReferenceException when null.
            return new Dictionary<string, object>
            {
                { "last_command_id", this.last_command_id },
                { "max_building_id", this.max_building_id },
                { "setting_data", this.setting_data },
                { "soldiers", SerializeList(this.soldiers) },
                { "possession", this.possession.Serialize() },
                { "producing_soldiers", SerializeList(this.producing_soldiers) },
                { "building_items", SerializeList(this.building_items) },
                { "buildings", SerializeList(this.buildings) },
                { "resource_bonuses", SerializeList(this.resource_bonuses) },
                { "unlocked_technologies", SerializeList(this.unlocked_technologies) },
                { "civilization", this.civilization.Serialize() }
            };
        }
    }
}
