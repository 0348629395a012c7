/*
 * Keeps one group's memory of buildings and resource lands it has seen, and answers queries over
 * those records even after the objects leave sight. Update runs in two steps: it first ages and
 * prunes the existing RecordInfo entries, then scans the opposing side's buildings and all
 * resource lands and adds or refreshes every one currently in sight. Each RecordInfo holds a
 * snapshot of position and radius, plus type, HP and attack score for buildings. That snapshot
 * stays unchanged while the object is out of view. A record is dropped when its timer runs out,
 * when a visible check finds the object gone, dead or empty, or when it is evicted to make room.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleModel
{
    public class BattleFoundObjectRecordModel
    {
        /// <summary>
        /// Set once in the constructor; it chooses which building list UpdateAddRecord scans and
        /// where the record limit comes from.
        /// </summary>
        private readonly bool isPlayerGroup = false;
        /// <summary>
        /// Maximum number of entries not marked IsRemove; zero or less means AddRecord never
        /// evicts.
        /// </summary>
        private int recordLimitCount = 0;

        /// <summary>
        /// Snapshot of one seen object, keyed by ModelKey; the live model is looked up again by key
        /// on every check rather than held.
        /// </summary>
        public class RecordInfo
        {
            /// <summary>
            /// Writable from outside because the owner marks entries for eviction; marked entries
            /// leave RecordList on the next UpdateRecord pass, and Overwrite clears the mark.
            /// </summary>
            public bool IsRemove = false;
            public string ModelKey { get; private set; }
            public bool InEyesight { get; private set; }
            public bool IsBuilding { get; private set; }
            public bool IsResourceLand { get; private set; }
            public Sisters.BattleBuildingType BuildingType { get; private set; }
            public Sisters.BattleObjectType ObjectType { get; private set; }
            public int HP { get; private set; }
            public double AttackScore { get; private set; }
            public Vector3 Position { get; private set; }
            public Vector3 CenterPosition { get; private set; }
            public float UnwalkableRadius { get; private set; }

            /// <summary>
            /// True when the record time is zero or negative; the record then never expires by
            /// time.
            /// </summary>
            private bool infinityRecord = false;
            private float recordTime = 0f;
            private float recordTimeCounter = 0f;

            /// <summary>
            /// A null model gives an entry already marked for removal, with no key. The record time
            /// comes from the battle condition when the seen model is in the player group,
            /// otherwise from a permillion constant converted with ToRate.
            /// </summary>
            public RecordInfo(BattleBasicModel model)
            {
                if (model == null) {
                    IsRemove = true;
                    return;
                }
                ModelKey = model.ModelKey;
                InEyesight = true;
                IsBuilding = (model as BattleBuildingModel) != null;
                IsResourceLand = (model as BattleResourceLandModel) != null;
                Overwrite(model);
                if (model.IsPlayerGroup()) {
                    recordTime = DataModel.BattleCondition.EnemyPlayerAIFoundObjectRecordTime;
                } else {
                    recordTime = (float)DataModel.Permillion.ToRate(DataModelImplements.G.constant.BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_TIME);
                }
                recordTimeCounter = recordTime;
                infinityRecord = recordTime <= 0f;
            }

            /// <summary>
            /// Looks the model up by key on every access; callers treat null as the object no
            /// longer existing.
            /// </summary>
            private BattleBasicModel modelData
            {
                get { return BattleBasicModel.Get(ModelKey); }
            }

            /// <summary>
            /// Building-only fields are filled only when the record was created for a building.
            /// Clearing IsRemove and restarting the timer means an entry marked for eviction but
            /// seen again in the same pass survives.
            /// </summary>
            public void Overwrite(BattleBasicModel overwriteModel)
            {
                Position = overwriteModel.Position;
                CenterPosition = overwriteModel.CenterPosition;
                UnwalkableRadius = overwriteModel.UnwalkableRadius;
                if (IsBuilding) {
                    BattleBuildingModel overwriteBuilding = overwriteModel as BattleBuildingModel;
                    BuildingType = overwriteBuilding.BuildingParameter.buildingType;
                    HP = overwriteModel.ParameterModel.HP;
                    AttackScore = overwriteModel.ParameterModel.AttackScore();
                    ObjectType = overwriteModel.ParameterModel.ObjectType();
                }
                IsRemove = false;
                if (!infinityRecord) recordTimeCounter = recordTime;
            }

            /// <summary>
            /// The timer is checked first, then visibility, and only an object in sight is checked
            /// for being gone, dead or empty, so an unseen record keeps stale data until it
            /// expires. Example: recordTime 5 and 0.5 per call mark the record on the tenth call.
            /// </summary>
            public void Update(int groupId, float elapsedTime)
            {
                if (IsRemove) return;

                // 記録制限時間更新
                if (!infinityRecord && recordTimeCounter > 0f) {
                    recordTimeCounter -= elapsedTime;
                    if (recordTimeCounter <= 0f) {
                        IsRemove = true;
                        return;
                    }
                }

                // 視野更新
                if (!UpdateEyesight(groupId)) return;

                // モデルが消えていたら
                BattleBasicModel model = modelData;
                // Reached when the stored spot is visible but the lookup fails, so the object is
                // known to be gone.
                if (model == null) {
                    IsRemove = true;
                    return;
                }
                else if (IsBuilding) {
                    // 死亡していたら
                    if (model.ParameterModel.IsDead) IsRemove = true;
                }
                else if (IsResourceLand) {
                    // 資源がなくなっていたら
                    BattleResourceLandModel resourceModel = model as BattleResourceLandModel;
                    if (resourceModel != null && resourceModel.ResourceAmount <= 0) IsRemove = true;
                }
            }

            /// <summary>
            /// With the live model, buildings use IsAbsoluteWithinEyesight and resource lands
            /// IsWithinEyesight; without it, visibility is tested at the stored Position or
            /// CenterPosition. Records of neither kind keep their previous InEyesight.
            /// </summary>
            private bool UpdateEyesight(int groupId)
            {
                BattleBasicModel model = modelData;
                if (model != null) {
                    if (IsBuilding) {
                        BattleBuildingModel buildingModel = model as BattleBuildingModel;
                        if (buildingModel != null) {
                            InEyesight = buildingModel.IsAbsoluteWithinEyesight(groupId);
                        }
                    }
                    else if (IsResourceLand) {
                        InEyesight = model.IsWithinEyesight(groupId);
                    }
                    return InEyesight;
                }
                // モデルがなくなっている場合は、保持している情報で判定
                if (IsBuilding) {
                    InEyesight = BattleEyeSightModel.GetIsVisible(groupId, Position, 7, true);
                }
                else if (IsResourceLand) {
                    InEyesight = BattleEyeSightModel.GetIsVisible(groupId, CenterPosition);
                }
                return InEyesight;
            }
        }

        /// <summary>
        /// The player group takes its limit from the constant table, every other group from the
        /// battle condition.
        /// </summary>
        public BattleFoundObjectRecordModel(int groupId)
        {
            this.groupId = groupId;
            isPlayerGroup = groupId == DataModel.BattleCondition.MyArmy.GroupID;
            RecordList = new List<RecordInfo>();
            if (isPlayerGroup) {
                recordLimitCount = DataModelImplements.G.constant.BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_NUM;
            }
            else {
                recordLimitCount = DataModel.BattleCondition.EnemyPlayerAIFoundObjectRecordNum;
            }
        }

        public List<RecordInfo> RecordList { get; private set; }

        private int groupId = 0;

        /// <summary>
        /// Marked entries can still sit in RecordList until the next UpdateRecord, so this can be
        /// smaller than RecordList.Count.
        /// </summary>
        private int recordCount
        {
            get
            {
                int count = 0;
                foreach (var record in RecordList)
                {
                    if (record.IsRemove) continue;
                    ++count;
                }
                return count;
            }
        }

        /// <summary>
        /// Pruning first ensures expired and vanished entries are marked before AddRecord checks
        /// the limit.
        /// </summary>
        public void Update(float elapsedTime)
        {
            UpdateRecord(elapsedTime);
            UpdateAddRecord();
        }

        /// <summary>
        /// Linear search by key; the result can be an entry already marked IsRemove.
        /// </summary>
        public RecordInfo GetRecord(string modelKey)
        {
            foreach (var record in RecordList)
            {
                if (record.ModelKey == modelKey) return record;
            }
            return null;
        }

        // 建物を条件検索し、存在するか判定
        public bool SearchBuildingRecord(Sisters.BattleBuildingType searchType)
        {
            foreach (var record in RecordList)
            {
                if (record.IsRemove || !record.IsBuilding) continue;
                if (record.BuildingType != searchType) continue;
                // 条件に合致した建物がある
                return true;
            }
            // 条件に合致した建物がない
            return false;
        }

        // 資源地を探し、存在するか判定
        public bool SearchResourceLandRecord()
        {
            // Treats every live non-building record as a resource land.
            foreach (var record in RecordList)
            {
                if (record.IsRemove) continue;
                if (record.IsBuilding) continue;
                // 資源地
                return true;
            }
            return false;
        }

        // 条件に合致する資源地を近い or 遠い順に返す(pos)
        public RecordInfo SearchResourceLandRecord(Vector3 pos, bool near = true, bool inEyesight = false)
        {
            // The InEyesight filter is an exact match, so passing false returns only records
            // currently out of sight. Squared distances keep the ordering. Example with near true:
            // records at distances 3, 1 and 4 give 9, 1 and 16, and the one at 1 is returned.
            float distance = near ? float.MaxValue : -1f;
            RecordInfo output = null;
            foreach (var record in RecordList)
            {
                if (record.IsRemove) continue;
                if (record.IsBuilding) continue;
                if (inEyesight != record.InEyesight) continue;
                float tmpDis = Vector3.SqrMagnitude(record.CenterPosition - pos);
                if (output == null) {
                    distance = tmpDis;
                    output = record;
                    continue;
                }
                if (near && distance > tmpDis) {
                    distance = tmpDis;
                    output = record;
                    continue;
                }
                if (!near && distance < tmpDis) {
                    distance = tmpDis;
                    output = record;
                    continue;
                }
            }
            return output;
        }

        private void UpdateRecord(float elapsedTime)
        {
            // 古い記録 or モデルがなくなった記録を削除
            for (int i = RecordList.Count - 1; i >= 0; --i)
            {
                // Iterating backwards lets RemoveAt drop the current entry without skipping the
                // next one.
                RecordList[i].Update(groupId, elapsedTime);
                if (RecordList[i].IsRemove) RecordList.RemoveAt(i);
            }
        }

        private void UpdateAddRecord()
        {
            // The player group remembers enemy buildings and any other group remembers player
            // buildings; resource lands are scanned for everyone.
            List<BattleBuildingModel> targetBuildings = isPlayerGroup ? BattleBuildingModel.EnemyBuildings : BattleBuildingModel.PlayerBuildings;

            // 建物リストで視野内の建物を記録
            foreach (var model in targetBuildings)
            {
                // Dead buildings and empty resource lands are skipped, matching the checks that
                // remove such records.
                if (model.ParameterModel.IsDead) continue;
                // 建物が視野内にいるか
                if (!model.IsAbsoluteWithinEyesight(groupId)) continue;
                AddRecord(model);
            }

            // 資源地リストで視野内の資源地を記録
            foreach (var model in BattleResourceLandModel.ResourceLands)
            {
                if (model.ResourceAmount <= 0) continue;
                // 資源地が視野内にいるか
                if (!model.IsWithinEyesight(groupId)) {
                    continue;
                }
                AddRecord(model);
            }
        }

        /// <summary>
        /// Resource, workshop and frontline base buildings are never recorded. An existing entry
        /// with the same key is refreshed in place and keeps its list position. Otherwise, at the
        /// limit, the first live entry (the earliest added) is marked before appending. Example:
        /// limit 3 with A, B and C live; adding D marks A.
        /// </summary>
        private void AddRecord(BattleBasicModel addModel)
        {
            // 対象外のモデル
            if (addModel is BattleResourceBuildingModel ||
               addModel is BattleWorkshopModel ||
               addModel is BattleFrontlineBaseModel) return;

            int recordExisting = -1;
            for (int i = 0; i < RecordList.Count; ++i)
            {
                var existingRecord = RecordList[i];
                if (existingRecord.ModelKey != addModel.ModelKey) continue;
                recordExisting = i;
                break;
            }
            if (recordExisting >= 0) {
                // 既に記録されている情報を更新
                OverwriteBuildingRecord(recordExisting, addModel);
            }
            else {
                // 新規追加 & 許容記録数を超過していたら、最も古いものを削除
                if (recordLimitCount > 0 && recordCount >= recordLimitCount) {
                    foreach (var record in RecordList)
                    {
                        if (record.IsRemove) continue;
                        record.IsRemove = true;
                        break;
                    }
                }
                RecordList.Add(new RecordInfo(addModel));
            }
        }

        private void OverwriteBuildingRecord(int index, BattleBasicModel overwriteModel)
        {
            // Ignores an out-of-range index.
            if (index < 0 || index >= RecordList.Count) return;
            var record = RecordList[index];
            record.Overwrite(overwriteModel);
        }
    }
}
