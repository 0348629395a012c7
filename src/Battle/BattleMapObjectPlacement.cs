/*
 * Turns named map objects into typed placements kept in the shared
 * BattleCondition.MapObjectPlacement dictionary, keyed by the integer value of MapObjectType.
 * RegisterMapObject maps the name to a type, AddMapObject adjusts the position, and the placement
 * is stored under that key. GetList reads the entries back for one type, and ClearObject empties
 * the dictionary. GetObjectResourceName builds an asset bundle name from the type and a map
 * number, where int.MaxValue selects the fixed defaultObjectType list instead of the registered
 * entries. GetObjectSize and SetTransform give a type's cell size and set a Transform's position,
 * rotation and scale.
 */
namespace Battle
{
    using System.Collections.Generic;
    using UnityEngine;
    using DataModel;

    /// マップオブジェクト配置設定
    public class BattleMapObjectPlacement
    {
        /// マップオブジェクト配置設定
        public BattleMapObjectPlacement(Vector3 pos, Quaternion rotation)
        {
            // When built through AddMapObject, pos has already been adjusted by ConvertPosition.
            this.Position = pos;
            this.Rotation = rotation;
        }

        /// マップオブジェクト(岩場)ID
        private static readonly int DEFAULT_MAP_OBJECT_ID = int.MaxValue;

        /// (NAS連携)ジオラマオブジェクトタイプリスト
        private static readonly List<MapObjectType> defaultObjectType = new List<MapObjectType>
        {
            MapObjectType.Tree0                     // 木_Stand0
            , MapObjectType.Tree1                   // 木_Stand1
            , MapObjectType.Tree2                   // 木_Stand2
            , MapObjectType.Forest0                 // 森_Area0
            , MapObjectType.Forest1                 // 森_Area1
            , MapObjectType.Stone0                  // 岩_Stand0
            , MapObjectType.Stone1                  // 岩_Stand1
            , MapObjectType.Stone2                  // 岩_Stand2
            , MapObjectType.StoneArea               // 岩場_area
            , MapObjectType.StoneAreaEx1            // 岩場拡張1
            , MapObjectType.StoneAreaEx2            // 岩場拡張2
            , MapObjectType.StoneAreaEx3            // 岩場拡張3
            , MapObjectType.StoneAreaEx4            // 岩場拡張4
            , MapObjectType.StoneAreaEx5            // 岩場拡張5
            , MapObjectType.StoneAreaEx6            // 岩場拡張6
            , MapObjectType.StoneAreaEx7            // 岩場拡張7
            , MapObjectType.Pond                    // 池
        };

        /// オブジェクトタイプ
        public enum MapObjectType
        {
            /// <summary>
            /// ConvertMapObjectType returns Invalid for unmatched names, and
            /// ChangeReinforcementsPointType returns it for indices other than 1 to 3.
            /// RegisterMapObject does not filter it out, so unknown names end up stored under key
            /// -1.
            /// </summary>
            Invalid = -1,
            /// <summary>
            /// Later members count up from 0, and these integers are the dictionary keys, so
            /// inserting or reordering members changes the stored keys.
            /// </summary>
            PlayerBase = 0,			                // 拠点：プレイヤー
            EnemyBase,                              // 拠点：エネミー
            PlayerFrontline,                        // 砦：プレイヤー
            PlayerWatchtower,                       // 物見台：プレイヤー
            PlayerWorkshop,                         // 攻城作業場：プレイヤー
            PlayerResourceBuilding,                 // 資源建造物：プレイヤー
            EnemyFrontline,                         // 砦：エネミー
            EnemyWatchtower,                        // 物見台：エネミー
            EnemyWorkshop,                          // 攻城作業場：エネミー
            EnemyResourceBuilding,	                // 資源建造物：エネミー
            BuildingArea,       		            // 建造物エリア
            PlayerBuilingArea,                      // 砦・物見・工房エリア：プレイヤー
            EnemyBuildingArea,                      // 砦・物見・工房エリア：エネミー
            ResourceLand,						    // 資源地
            /// <summary>
            /// MovePoint, the reinforcement points and the animals are explicitly given size 0 by
            /// GetObjectSize.
            /// </summary>
            MovePoint,			                    // 移動先ポイント
            ReinforcementsPoint1,                   // 駐屯地1
            ReinforcementsPoint2,                   // 駐屯地2
            ReinforcementsPoint3,                   // 駐屯地3
            /// <summary>
            /// EventPoint is the only type whose position ConvertPosition shifts.
            /// </summary>
            EventPoint,	                            // イベント出現ポイント
            /// <summary>
            /// Tree0 through Pond are the 17 types in defaultObjectType, the only ones that get a
            /// name when mapNo is the int.MaxValue sentinel.
            /// </summary>
            Tree0,                                  // 木_Stand0
            Tree1,                                  // 木_Stand1
            Tree2,                                  // 木_Stand2
            Forest0,                                // 森_Area0
            Forest1,                                // 森_Area1
            Stone0,                                 // 岩_Stand0
            Stone1,                                 // 岩_Stand1
            Stone2,                                 // 岩_Stand2
            StoneArea,                              // 岩場_area
            /// <summary>
            /// Odd-numbered extensions are 12 cells and 120 units in SetTransform; even-numbered
            /// ones are 24 and 240.
            /// </summary>
            StoneAreaEx1,                           // 岩場拡張1
            StoneAreaEx2,                           // 岩場拡張2
            StoneAreaEx3,                           // 岩場拡張3
            StoneAreaEx4,                           // 岩場拡張4
            StoneAreaEx5,                           // 岩場拡張5
            StoneAreaEx6,                           // 岩場拡張6
            StoneAreaEx7,                           // 岩場拡張7
            Pond,						            // 池
            Sheep,                                  // 羊
            Deer,                                   // 鹿
            Boar,                                   // 野猪
            ForbiddenArea,                          // 行動禁止エリア
        }

        /// <summary>
        /// Position and Rotation are set only by the constructor.
        /// </summary>
        public Vector3 Position { get; private set; }
        public Quaternion Rotation { get; private set; }

        /// クリア
        public static void ClearObject()
        {
            // After this GetList returns null for every type until objects are registered again.
            DataModel.BattleCondition.MapObjectPlacement.Clear();
        }

        /// MapObject登録
        public static void RegisterMapObject(string objectName, Vector3 pos, Quaternion rotation)
        {
            // Name matching is exact and case-sensitive, and any other string gives Invalid.
            MapObjectType type = ConvertMapObjectType(objectName);

            AddMapObject(type, pos, rotation);
        }

        /// 拠点種別の切り替え
        public static MapObjectType ChangeReinforcementsPointType(int index)
        {
            // The index is one-based: 1 to 3 select a reinforcement point, and 0, negatives and
            // anything above 3 give Invalid.
            switch (index)
            {
                case 1:
                    return MapObjectType.ReinforcementsPoint1;
                case 2:
                    return MapObjectType.ReinforcementsPoint2;
                case 3:
                    return MapObjectType.ReinforcementsPoint3;
                default:
                    return MapObjectType.Invalid;
            }
        }

        /// MapObject追加
        private static void AddMapObject(MapObjectType type, Vector3 pos, Quaternion rotation)
        {
            // The position is adjusted before storing, so GetList returns adjusted positions.
            BattleMapObjectPlacement placement = new BattleMapObjectPlacement(ConvertPosition(type, pos), rotation);

            // The enum's integer value is the key, and GetList reads each key's value back as a
            // list of placements.
            DataModel.BattleCondition.AddMapObjectPlacement((int)type, placement);
        }

        /// Position調整
        private static Vector3 ConvertPosition(MapObjectType type, Vector3 pos)
        {
            switch (type)
            {
                case MapObjectType.EventPoint:
                    // Event points move 40 units on X and Z; (100, 0, 200) is stored as (140, 0,
                    // 240).
                    pos += new Vector3(40f, 0, 40f);
                    break;
            }

            return pos;
        }

        /// 設定からリストで取得
        public static List<BattleMapObjectPlacement> GetList(MapObjectType type)
        {
            List<object> mapObjectList;
            // An unregistered type returns null rather than an empty list, so callers must check
            // for null.
            if (!DataModel.BattleCondition.MapObjectPlacement.TryGetValue((int)type, out mapObjectList))
            {
                return null;
            }

            var resultList = new List<BattleMapObjectPlacement>(mapObjectList.Count);
            for (int i = 0, max = mapObjectList.Count; i < max; ++i)
            {
                // The as cast stores null for an entry that is not a placement instead of
                // throwing.
                resultList.Add(mapObjectList[i] as BattleMapObjectPlacement);
            }

            return resultList;
        }

        /// 指定のタイプのアセットバンドル名称取得
        public static string GetObjectResourceName(int mapNo, MapObjectType type)
        {
            // Map numbers at or below zero become 1 unless they are the sentinel; -3 becomes 1,
            // which falls to the default names in the tree and forest converters.
            if ((mapNo != DEFAULT_MAP_OBJECT_ID) && (mapNo <= 0))
            {
                mapNo = 1;
            }

            // RDEで設定がある場合
            if ((mapNo != DEFAULT_MAP_OBJECT_ID) && (!DataModel.BattleCondition.MapObjectPlacement.ContainsKey((int)type)))
            {
                return null;
            }

            // NAS連携のみの配置のないオブジェクト
            if ((mapNo == DEFAULT_MAP_OBJECT_ID) && (!defaultObjectType.Contains(type)))
            {
                return null;
            }

            // ConvertObjectAssetBundleName returns null for types other than trees, forests,
            // stones and pond. C# concatenates null as an empty string, so a registered PlayerBase
            // yields ".unity3d".
            return ConvertObjectAssetBundleName(type, mapNo) + ".unity3d";
        }

        /// サイズ取得
        public static int GetObjectSize(MapObjectType type)
        {
            // Types with no case below, such as Invalid, BuildingArea or EventPoint, keep size 0.
            int mass = 0;

            switch (type)
            {
                case MapObjectType.PlayerBase:
                case MapObjectType.EnemyBase:
                case MapObjectType.PlayerFrontline:
                case MapObjectType.PlayerWatchtower:
                case MapObjectType.PlayerWorkshop:
                case MapObjectType.PlayerResourceBuilding:
                case MapObjectType.EnemyFrontline:
                case MapObjectType.EnemyWatchtower:
                case MapObjectType.EnemyWorkshop:
                case MapObjectType.EnemyResourceBuilding:
                    mass = 8;
                    break;

                // Resource land is listed separately but has the same size 8 as the buildings
                // above.
                case MapObjectType.ResourceLand:
                    mass = 8;
                    break;

                case MapObjectType.MovePoint:
                case MapObjectType.ReinforcementsPoint1:
                case MapObjectType.ReinforcementsPoint2:
                case MapObjectType.ReinforcementsPoint3:
                    // These types break with no assignment and so report size 0.
                    break;

                case MapObjectType.Tree0:
                case MapObjectType.Tree1:
                case MapObjectType.Tree2:
                    mass = 1;
                    break;

                case MapObjectType.Forest0:
                case MapObjectType.Forest1:
                    mass = 2;
                    break;

                case MapObjectType.Stone0:
                case MapObjectType.Stone1:
                case MapObjectType.Stone2:
                    mass = 1;
                    break;

                case MapObjectType.StoneArea:
                    mass = 2;
                    break;

                case MapObjectType.Pond:
                    mass = 4;
                    break;

                case MapObjectType.Sheep:
                case MapObjectType.Deer:
                case MapObjectType.Boar:
                    break;

                case MapObjectType.ForbiddenArea:
                    mass = 1;
                    break;

                case MapObjectType.StoneAreaEx1:
                case MapObjectType.StoneAreaEx3:
                case MapObjectType.StoneAreaEx5:
                case MapObjectType.StoneAreaEx7:
                    // These sizes are one tenth of frameMass in SetTransform, 120 and 240.
                    mass = 12;
                    break;

                case MapObjectType.StoneAreaEx2:
                case MapObjectType.StoneAreaEx4:
                case MapObjectType.StoneAreaEx6:
                    mass = 24;
                    break;
            }

            return mass;
        }

        /// オブジェクトのワールド座標位置設定
        public static Transform SetTransform(MapObjectType type, Transform t, Vector3 pos, Quaternion rotation)
        {
            // frameMass is the side length, in world units, of the square footprint used to offset
            // a rotated stone area extension.
            float frameMass = 0.0f;
            // 岩場拡張もとの介入が深いので別途算出
            switch (type)
            {
                case MapObjectType.StoneAreaEx1:
                case MapObjectType.StoneAreaEx3:
                case MapObjectType.StoneAreaEx5:
                case MapObjectType.StoneAreaEx7:
                    frameMass = 120f;
                    break;

                case MapObjectType.StoneAreaEx2:
                case MapObjectType.StoneAreaEx4:
                case MapObjectType.StoneAreaEx6:
                    frameMass = 240f;
                    break;

                default:
                    // All other types are placed at pos as given, and the rotation argument is
                    // ignored in favour of identity.
                    t.localPosition = pos;
		    		t.localRotation = Quaternion.identity;
			    	t.localScale = Vector3.one;
                    return t;
            }
            // h is half the footprint on X and Z, and v is minus that offset turned by the
            // rotation.
            float _halfFrameMass = frameMass * 0.5f;
            Vector3 h = new Vector3(_halfFrameMass, 0.0f, _halfFrameMass);
            Vector3 v = rotation * new Vector3(-_halfFrameMass, 0.0f, -_halfFrameMass);

			t.localRotation = rotation;
			t.localScale = Vector3.one;
			// Adding h + v keeps the point at local offset h at pos + h under any rotation. With
			// frameMass 120 and identity, v is (-60,0,-60) and the position stays pos. At 90
			// degrees about Y, v becomes (-60,0,60) and the position is pos + (0,0,120).
			t.localPosition = pos + h + v;

            return t;
        }

        /// デフォルトMapObjectタイプ変換
        private static MapObjectType ConvertMapObjectType(string objectName)
        {
            // Invalid stays the result when no case matches.
            MapObjectType type = MapObjectType.Invalid;

            switch (objectName)
            {
                case "player_home_base":
                    type = MapObjectType.PlayerBase;
                    break;

                case "enemy_home_base":
                    type = MapObjectType.EnemyBase;
                    break;

                case "building_player_frontline":
                    type = MapObjectType.PlayerFrontline;
                    break;

                case "building_player_watchtower":
                    type = MapObjectType.PlayerWatchtower;
                    break;

                case "building_player_siege_workshop":
                    type = MapObjectType.PlayerWorkshop;
                    break;

                case "building_player_resource_building":
                    type = MapObjectType.PlayerResourceBuilding;
                    break;

                case "building_enemy_frontline":
                    type = MapObjectType.EnemyFrontline;
                    break;

                case "building_enemy_watchtower":
                    type = MapObjectType.EnemyWatchtower;
                    break;

                case "building_enemy_siege_workshop":
                    type = MapObjectType.EnemyWorkshop;
                    break;

                case "building_enemy_resource_building":
                    type = MapObjectType.EnemyResourceBuilding;
                    break;

                case "building_point":
                    type = MapObjectType.BuildingArea;
                    break;

                case "player_building_point":
                    type = MapObjectType.PlayerBuilingArea;
                    break;

                case "enemy_building_point":
                    type = MapObjectType.EnemyBuildingArea;
                    break;

                case "resources_point":
                    type = MapObjectType.ResourceLand;
                    break;

                case "troops_target_point":
                    type = MapObjectType.MovePoint;
                    break;

                case "event_point":
                    type = MapObjectType.EventPoint;
                    break;

                // The digit in each sally point name selects the matching reinforcement point, as
                // in ChangeReinforcementsPointType.
                case "sally_point_1":
                    type = MapObjectType.ReinforcementsPoint1;
                    break;

                case "sally_point_2":
                    type = MapObjectType.ReinforcementsPoint2;
                    break;

                case "sally_point_3":
                    type = MapObjectType.ReinforcementsPoint3;
                    break;

                case "object_tree_0":
                    type = MapObjectType.Tree0;
                    break;

                case "object_tree_1":
                    type = MapObjectType.Tree1;
                    break;

                case "object_tree_2":
                    type = MapObjectType.Tree2;
                    break;

                case "object_forest_0":
                    type = MapObjectType.Forest0;
                    break;

                case "object_forest_1":
                    type = MapObjectType.Forest1;
                    break;

                case "object_stone_0":
                    type = MapObjectType.Stone0;
                    break;

                case "object_stone_1":
                    type = MapObjectType.Stone1;
                    break;

                case "object_stone_2":
                    type = MapObjectType.Stone2;
                    break;

                case "object_stone_area_normal":
                    type = MapObjectType.StoneArea;
                    break;

                case "object_stone_area_ex1":
                    type = MapObjectType.StoneAreaEx1;
                    break;

                case "object_stone_area_ex2":
                    type = MapObjectType.StoneAreaEx2;
                    break;

                case "object_stone_area_ex3":
                    type = MapObjectType.StoneAreaEx3;
                    break;

                case "object_stone_area_ex4":
                    type = MapObjectType.StoneAreaEx4;
                    break;

                case "object_stone_area_ex5":
                    type = MapObjectType.StoneAreaEx5;
                    break;

                case "object_stone_area_ex6":
                    type = MapObjectType.StoneAreaEx6;
                    break;

                case "object_stone_area_ex7":
                    type = MapObjectType.StoneAreaEx7;
                    break;

                case "object_pond":
                    type = MapObjectType.Pond;
                    break;

                case "animal_sheep":
                    type = MapObjectType.Sheep;
                    break;

                case "animal_deer":
                    type = MapObjectType.Deer;
                    break;

                case "animal_boar":
                    type = MapObjectType.Boar;
                    break;

                case "forbidden_area":
                    type = MapObjectType.ForbiddenArea;
                    break;
            }

            return type;
        }

        /// オブジェクトのアセットバンドル名称取得
        private static string ConvertObjectAssetBundleName(MapObjectType type, int mapNo)
        {
            // Only the trees, forests, stones, the stone area and its extensions, and the pond
            // have names; every other type returns null.
            switch (type)
            {
                case MapObjectType.Tree0:
                    // Tree and forest names vary with mapNo, while stone and pond names below are
                    // fixed.
                    return ConverMapObjectTree0ByMapNo(mapNo);

                case MapObjectType.Tree1:
                    return ConverMapObjectTree1ByMapNo(mapNo);

                case MapObjectType.Tree2:
                    return ConverMapObjectTree2ByMapNo(mapNo);

                case MapObjectType.Forest0:
                    return ConverMapObjectForest0ByMapNo(mapNo);

                case MapObjectType.Forest1:
                    return ConverMapObjectForest1ByMapNo(mapNo);

                case MapObjectType.Stone0:
                    return "building-rock";

                case MapObjectType.Stone1:
                    return "building-rock-lv1";

                case MapObjectType.Stone2:
                    return "building-rock-lv2";

                case MapObjectType.StoneArea:
                    return "building-rock-area";

                case MapObjectType.StoneAreaEx1:
                    return "building-id01-rock";

                case MapObjectType.StoneAreaEx2:
                    return "building-id02-rock";

                case MapObjectType.StoneAreaEx3:
                    return "building-id03-rock";

                case MapObjectType.StoneAreaEx4:
                    return "building-id04-rock";

                case MapObjectType.StoneAreaEx5:
                    return "building-id05-rock";

                case MapObjectType.StoneAreaEx6:
                    return "building-id06-rock";

                case MapObjectType.StoneAreaEx7:
                    return "building-id07-rock";

                case MapObjectType.Pond:
                    return "building-pond";
            }

            return null;
        }

        /// 木：小_マップモーション設定値変換
        private static string ConverMapObjectTree0ByMapNo(int mapNo)
        {
            // Map numbers not listed here, including 1, 3 and the int.MaxValue sentinel, fall
            // through to the default name.
            switch (mapNo)
            {
                case 2:
                    return "building-coniferous-tree-c2-lv2";
                case 4:
                    return "building-dead-tree";
                case 5:
                case 6:
                case 7:
                    return "building-broadleaf-tree-c2-lv1";
                case 8:
                    return "building-cherry-tree-lv1";
            }

            // With mapNo 1 or 3 the small tree is "building-coniferous-tree-c3-lv2".
            return "building-coniferous-tree-c3-lv2";
        }

        /// 木：大_マップモーション設定値変換
        private static string ConverMapObjectTree1ByMapNo(int mapNo)
        {
            // Map 2 gives the same name as Tree0 on map 2, and every unlisted number gives the
            // same default as Tree0.
            switch (mapNo)
            {
                case 2:
                    return "building-coniferous-tree-c2-lv2";
                case 3:
                case 5:
                case 6:
                case 7:
                    return "building-broadleaf-tree-c2-lv2";
                case 4:
                    return "building-bush-lv2";
                case 8:
                    return "building-cherry-tree-lv2";
            }

            return "building-coniferous-tree-c3-lv2";
        }
        /// 広葉樹
        private static string ConverMapObjectTree2ByMapNo(int mapNo)
        {
            // Maps 1, 5, 6 and 7 and the sentinel fall through to the default name.
            switch (mapNo)
            {
                case 2:
                    return "building-broadleaf-tree-c3-lv3";
                case 3:
                    return "building-coniferous-tree-c3-lv3";
                case 4:
                    return "building-bush-lv3";
                case 8:
                    return "building-pine-tree-lv2";
            }

            return "building-broadleaf-tree-c2-lv3";
        }

        /// ジオラマ森A
        private static string ConverMapObjectForest0ByMapNo(int mapNo)
        {
            // Only maps 3 and 4 and the fall-through case differ from
            // "building-broadleaf-forest-c2".
            switch (mapNo)
            {
                case 2:
                case 5:
                case 6:
                case 7:
                case 8:
                    return "building-broadleaf-forest-c2";
                case 3:
                    return "building-coniferous-forest-c3";
                case 4:
                    return "building-dead-forest";
            }

            // Reached for map 1, the sentinel and any number above 8.
            return "building-coniferous-forest-c2";
        }

        /// ジオラマ森B
        private static string ConverMapObjectForest1ByMapNo(int mapNo)
        {
            // The default name of this forest is the name Forest0 uses for maps 2 and 5 to 8.
            switch (mapNo)
            {
                case 2:
                    return "building-coniferous-forest-c3";
                case 3:
                case 5:
                case 6:
                case 7:
                    return "building-broadleaf-forest-c3";
                case 4:
                    return "building-bush-area";
                case 8:
                    return "building-coniferous-forest-c2";
            }

            // Reached for map 1, the sentinel and any number above 8.
            return "building-broadleaf-forest-c2";
        }
    }
}
