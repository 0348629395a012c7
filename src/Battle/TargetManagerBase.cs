/*
 * Assigns each attacking unit of one group a point to move to around an enemy, spreading the
 * attackers on a ring at 1.25 times the enemy's unwalkable radius. The manager keeps one
 * TargetInfo per enemy key and remembers which TargetInfo each attacker last used, so switching
 * enemies frees the attacker's old slot. Each TargetInfo holds separate short-range and long-range
 * rings. The first attacker fixes a ring's base direction, and later attackers get growing angle
 * offsets to the left or right, whichever side lies nearer to them. A ring is rebuilt when its
 * lead unit leaves the group's unit list or moves too far around the enemy.
 */
using System;
using System.Collections.Generic;
using BattleModel;
using DataModel;
using UnityEngine;

namespace Battle {
    /// <summary>
    /// 移動位置目標クラス建物そのものを窪みで囲む配置を基本かつ、等間隔なリング状を目指します。
    /// 同じ方向で、味方に狙われていない場合は、等間隔な位置から決めます。
    /// 同じ方向で、味方に狙われている場合は、味方より少し外側にします。
    /// 相手の位置が変更になるとすべての目標位置が変更になります。
    /// </summary>
    public abstract class TargetManagerBase<BaseModel> where BaseModel : BattleBasicModel {
        /// <summary>
        /// Angles are in degrees and are passed unchanged to every TargetInfo created later;
        /// isNearBuilding only takes effect for enemies whose display object is a MilitaryCenter.
        /// </summary>
        protected TargetManagerBase(int groupId, float shortRangeAdjustAngle, float longRangeAdjustAngle, float resetAngle, bool isNearBuilding) {
            GroupId = groupId;
            targetInfos = new Dictionary<string, TargetInfo<BaseModel>>();
            prevTargetInfos = new Dictionary<string, TargetInfo<BaseModel>>();
            this.shortRangeAdjustAngle = shortRangeAdjustAngle;
            this.longRangeAdjustAngle = longRangeAdjustAngle;
            this.resetAngle = resetAngle;
            this.isNearBuilding = isNearBuilding;
        }

        /// <summary>
        /// Gets the move position.
        /// </summary>
        /// <returns>The move position.</returns>
        /// <param name="enemy">Enemy.</param>
        /// <param name="attacker">Attacker.</param>
        public Vector3 PickupTargetPosition(BattleBasicModel enemy, BaseModel attacker) {
            // Entries for enemies that are gone or dead are dropped first, so their rings are
            // never handed out again.
            CheckEnemySortie();
            var hero = attacker as BattleHeroModel;
            // Heroes use their own long-range flag; other units count as long range when
            // MaxAttackRange reaches the subclass threshold, e.g. a threshold of 5 and a range of
            // 5. The flag picks the ring, so it must be the same between calls for a unit to find
            // its slot again.
            var isLongRangeUnit = hero != null ? hero.HeroParam.IsLongRangeUnit : attacker.MaxAttackRange >= LongRangeUnitValue;
            TargetInfo<BaseModel> prevInfo;
            // An attacker that switched enemies gives up its slot in the old enemy's ring first;
            // otherwise that ring would keep spacing the others around it.
            if (prevTargetInfos.TryGetValue(attacker.ModelKey, out prevInfo)) {
                if (!prevInfo.IsSameTarget(enemy)) {
                    prevInfo.ReleaseTargeting(attacker.ModelKey, isLongRangeUnit);
                }
            }

            // 新たなTargetInfoを追加
            TargetInfo<BaseModel> info;
            var enemyModelKey = enemy.ModelKey;
            if (!targetInfos.TryGetValue(enemyModelKey, out info)) {
                // GetUnits is handed over as a delegate so the ring can check its members against
                // the group's current units whenever it checks for a reset.
                info = new TargetInfo<BaseModel>(GroupId, enemy, shortRangeAdjustAngle, longRangeAdjustAngle, resetAngle, GetUnits, isNearBuilding);
                targetInfos.Add(enemyModelKey, info);
            }

            // 前回のTargetInfo
            if (prevInfo != info) {
                prevTargetInfos[attacker.ModelKey] = info;
            }

            return info.GetMovePosition(attacker.CenterPosition, attacker.ModelKey, isLongRangeUnit);
        }

        /// <summary>
        /// Clear this instance.
        /// </summary>
        public virtual void Clear() {
            // Dropping both maps discards every ring, so later calls build new rings from the
            // attackers' positions at that time.
            targetInfos.Clear();
            prevTargetInfos.Clear();
        }

        #region Private

        /// <summary>
        /// 出撃して存在しない敵をクリアにする
        /// </summary>
        private void CheckEnemySortie() {
            // Keys are collected first and removed after the loop because removing from a
            // Dictionary while enumerating its keys throws; the list is only allocated when some
            // enemy has to go.
            List<string> removeEnemyKeys = null;
            var keys = targetInfos.Keys;
            foreach (var enemyKey in keys) {
                var enemy = BattleBasicModel.Get(enemyKey);
                // An entry goes when BattleBasicModel.Get returns no model for the key or the
                // model's parameters report it dead.
                if (enemy == null || enemy.ParameterModel.IsDead) {
                    if (removeEnemyKeys == null) {
                        removeEnemyKeys = new List<string>();
                    }
                    removeEnemyKeys.Add(enemyKey);
                }
            }
            if (removeEnemyKeys == null) {
                return;
            }
            for (int i = 0, max = removeEnemyKeys.Count; i < max; i++) {
                targetInfos.Remove(removeEnemyKeys[i]);
            }
            removeEnemyKeys.Clear();
        }

        #endregion

        #region TargetInfo

        private class TargetInfo<T1> where T1 : BattleBasicModel {
            private struct TargetedUnit {
                public string ModelKey;
                /// <summary>
                /// 対象ユニットが先頭と成る時の基準角度
                /// </summary>
                public float BaseAngle;
                /// <summary>
                /// ユニットが先頭でない時の角度
                /// </summary>
                public float AdjustAngle;
                /// <summary>
                /// 移動位置
                /// </summary>
                public Vector3 MovePosition;

                public TargetedUnit(string modelKey, float baseAngle, float adjustAngle) {
                    ModelKey = modelKey;
                    BaseAngle = baseAngle;
                    AdjustAngle = adjustAngle;
                    MovePosition = Vector3.zero;
                }
            }

            private readonly int groupId;
            private readonly string enemyModelKey;
            private readonly BattleBasicModel enemy;
            private readonly float unwalkableRadius;
            /// <summary>
            /// LeftAdjust and RightAdjust hold the outermost offset used on each side of BaseDir,
            /// in degrees, and move by AdjustAngle each time a unit is placed on that side. BaseDir
            /// and BaseAngle are set by the ring's first unit.
            /// </summary>
            private class RangeTargetedInfo {
                public float LeftAdjust;
                public float RightAdjust;
                public Vector3 BaseDir;
                // baseAngleはapproximatelyで判定する
                public float BaseAngle;
                public readonly float AdjustAngle;
                public RangeTargetedInfo(float adjustAngle) {
                    AdjustAngle = adjustAngle;
                    TargetUnits = new List<TargetedUnit>();
                    LeftAdjust = RightAdjust = 0;
                }
                public List<TargetedUnit> TargetUnits { get; private set; }
            }

            private readonly RangeTargetedInfo shortRangeTargetUnits;
            private readonly RangeTargetedInfo longRangeTargetUnits;
            private readonly MilitaryCenter buildingObject; // MilitaryCenter以外のbuildingはぶつかるだけなので考慮しない
            /// <summary>
            /// Cosine of the reset angle, e.g. 60 degrees gives 0.5; CheckReset compares it with a
            /// dot product of unit vectors.
            /// </summary>
            private readonly float resetAngleDiffCos;
            private readonly Func<int, List<T1>> getUnitFunc;
            private readonly bool isNearBuilding;

            public TargetInfo(int groupId, BattleBasicModel enemy, float shortRangeAdjustAngle, float longRangeAdjustAngle, float resetAngle, Func<int, List<T1>> getUnitFunc, bool isNearBuilding) {
                this.groupId = groupId;
                this.enemy = enemy;
                shortRangeTargetUnits = new RangeTargetedInfo(shortRangeAdjustAngle);
                longRangeTargetUnits = new RangeTargetedInfo(longRangeAdjustAngle);
                enemyModelKey = enemy.ModelKey;
                if (enemy is BattleBuildingModel) {
                    buildingObject = DisplayObject.GetDisplayObject(enemy) as MilitaryCenter;
                }
                // The ring radius is 1.25 times the unwalkable radius, e.g. 4 gives 5, so
                // attackers stand just outside the area they cannot enter.
                unwalkableRadius = enemy.UnwalkableRadius + enemy.UnwalkableRadius * 0.25f;
                resetAngleDiffCos = Mathf.Cos(resetAngle * Mathf.Deg2Rad);
                this.getUnitFunc = getUnitFunc;
                // Building placement is used only when a MilitaryCenter display object was
                // actually found for this enemy.
                this.isNearBuilding = isNearBuilding && buildingObject != null;
            }

            /// <summary>
            /// 位置を決定する
            /// </summary>
            public Vector3 GetMovePosition(Vector3 attackerPosition, string modelKey, bool isLongRangeUnit) {
                // The reset check may empty the ring, in which case the calling unit becomes its
                // new lead below.
                CheckReset(isLongRangeUnit);
                var targetPos = enemy.CenterPosition;

                var isTop = false; //先頭になるか
                TargetedUnit unit;
                var rtu = isLongRangeUnit ? longRangeTargetUnits : shortRangeTargetUnits;
                // Atan2(dx, dz) measures degrees from +z toward +x, the same sense in which
                // Quaternion.AngleAxis about Vector3.up rotates, so these angles and the offsets
                // applied later agree; an attacker due +x of the enemy gets 90.
                var targetAngle = Mathf.Atan2(attackerPosition.x - targetPos.x, attackerPosition.z - targetPos.z) * Mathf.Rad2Deg;
                if (rtu.TargetUnits.Count == 0) {
                    isTop = true;
                    rtu.BaseDir = Vector3.Normalize(attackerPosition - targetPos);
                    rtu.BaseAngle = targetAngle;
                    rtu.TargetUnits.Add(new TargetedUnit(modelKey, rtu.BaseAngle, 0f));
                } else {
                    isTop = rtu.TargetUnits[0].ModelKey == modelKey;
                }

                Vector3 movePosition;
                if (isTop) {
                    // BaseDir is unit length, so the lead stands exactly one ring radius from the
                    // enemy's centre along it. CrossPosition gets an absolute point and its result
                    // is used as absolute, which is why targetPos is added only when not near a
                    // building.
                    movePosition = rtu.BaseDir * unwalkableRadius;
                    if (isNearBuilding) {
                        movePosition = buildingObject.CrossPosition(movePosition + targetPos);
                    }
                    unit = rtu.TargetUnits[0];
                    unit.MovePosition = movePosition;
                    rtu.TargetUnits[0] = unit;
                    return ClampEnablePosition(isNearBuilding ? movePosition : movePosition + targetPos);
                }

                float adjustAngle;
                var index = rtu.TargetUnits.FindIndex(w => w.ModelKey == modelKey);
                // A unit that is not the lead keeps its stored position as long as the ring's base
                // angle has not changed. That position is clamped to the map before it is returned.
                if (index > 0) {
                    if (Mathf.Approximately(rtu.TargetUnits[index].BaseAngle, rtu.BaseAngle)) {
                        movePosition = rtu.TargetUnits[index].MovePosition;
                        return ClampEnablePosition(isNearBuilding ? movePosition : movePosition + targetPos);
                    }
                }

                // Each side's next slot lies one AdjustAngle beyond that side's outermost slot;
                // the unit takes whichever candidate is nearer its own angle, and ties go right.
                // Example: AdjustAngle 20, both adjusts 0, top angle 90, unit at 60: left
                // candidate 70 (diff 10), right 110 (diff 50), so the offset is -20 and LeftAdjust
                // becomes -20.
                var topAngle = rtu.TargetUnits[0].BaseAngle;
                var leftAdjust = rtu.LeftAdjust - rtu.AdjustAngle;
                var rightAdjust = rtu.RightAdjust + rtu.AdjustAngle;
                var leftDiff = Mathf.Abs(targetAngle - (topAngle + leftAdjust));
                var rightDiff = Mathf.Abs(targetAngle - (topAngle + rightAdjust));
                if (leftDiff < rightDiff) {
                    rtu.LeftAdjust = leftAdjust;
                    adjustAngle = leftAdjust;
                } else {
                    rtu.RightAdjust = rightAdjust;
                    adjustAngle = rightAdjust;
                }

                if (index > -1) {
                    unit = rtu.TargetUnits[index];
                    unit.AdjustAngle = adjustAngle;
                } else {
                    rtu.TargetUnits.Add(new TargetedUnit(modelKey, rtu.BaseAngle, adjustAngle));
                    index = rtu.TargetUnits.Count - 1;
                    unit = rtu.TargetUnits[index];
                }

                // The base offset is rotated about the vertical axis by this slot's offset, then
                // scaled to the ring radius.
                movePosition = Quaternion.AngleAxis(adjustAngle, Vector3.up) * rtu.BaseDir * unwalkableRadius;
                if (isNearBuilding) {
                    movePosition = buildingObject.CrossPosition(movePosition + targetPos);
                }
                unit.MovePosition = movePosition;
                rtu.TargetUnits[index] = unit;
                return ClampEnablePosition(isNearBuilding ? movePosition : movePosition + targetPos);
            }

            /// <summary>
            /// Removing the lead moves the next unit to index 0; CheckReset then compares that
            /// unit's direction with the old BaseDir and may clear the whole ring.
            /// </summary>
            public void ReleaseTargeting(string modelKey, bool isLongRangeUnit) {
                var rtu = isLongRangeUnit ? longRangeTargetUnits : shortRangeTargetUnits;
                var findIndex = rtu.TargetUnits.FindIndex(w => w.ModelKey == modelKey);
                if (findIndex == -1) {
                    return;
                }
                rtu.TargetUnits.RemoveAt(findIndex);
                if (findIndex == 0 && rtu.TargetUnits.Count > 0) {
                    CheckReset(isLongRangeUnit);
                }
            }

            public bool IsSameTarget(BattleBasicModel enemy) {
                return enemyModelKey == enemy.ModelKey;
            }

            /// <summary>
            /// BaseDir and BaseAngle are left as they are; the next GetMovePosition finds the list
            /// empty and sets both again from its caller.
            /// </summary>
            public void ResetAdjustInfo(bool isLongRangeUnit) {
                var rtu = isLongRangeUnit ? longRangeTargetUnits : shortRangeTargetUnits;
                rtu.LeftAdjust = rtu.RightAdjust = 0;
                rtu.TargetUnits.Clear();
            }

            /// <summary>
            /// The ring is cleared when the group has no units, when the lead is no longer among
            /// them, or when the lead has moved more than the reset angle away from BaseDir around
            /// the enemy.
            /// </summary>
            private void CheckReset(bool isLongRangeUnit) {
                var rtu = isLongRangeUnit ? longRangeTargetUnits : shortRangeTargetUnits;
                if (rtu.TargetUnits.Count == 0) {
                    return;
                }
                var firstTargetModelKey = rtu.TargetUnits[0].ModelKey;
                BattleBasicModel firstTargetModel = null;

                var units = getUnitFunc.Invoke(groupId);
                if (units == null || units.Count == 0) {
                    ResetAdjustInfo(isLongRangeUnit);
                    return;
                }
                // Walks backwards so RemoveAt does not shift entries not yet visited.
                for (var i = rtu.TargetUnits.Count - 1; i > -1; --i) {
                    var unitModelKey = rtu.TargetUnits[i].ModelKey;
                    var targeted = units.Find(w => w.ModelKey == unitModelKey);
                    if (targeted != null) {
                        // The lead's key was read before any removal, so if the lead itself was
                        // removed firstTargetModel stays null and the ring is reset below.
                        if (firstTargetModelKey == targeted.ModelKey) {
                            firstTargetModel = targeted;
                        }
                        continue;
                    }

                    // 出撃してない・死んでるはリストから消す
                    rtu.TargetUnits.RemoveAt(i);
                }

                if (rtu.TargetUnits.Count == 0 || firstTargetModel == null) {
                    ResetAdjustInfo(isLongRangeUnit);
                    return;
                }

                var enemyPos = enemy.CenterPosition;
                // Both vectors are unit length, so the dot product is the cosine of the angle
                // between them; with a reset angle of 60 and the lead now 90 degrees around, 0 is
                // below 0.5 and the ring resets.
                if (Vector3.Dot(rtu.BaseDir, Vector3.Normalize(firstTargetModel.CenterPosition - enemyPos)) < resetAngleDiffCos) {
                    ResetAdjustInfo(isLongRangeUnit);
                }
            }

            private Vector3 ClampEnablePosition(Vector3 gesturePos) { //マップの境界外に無効な移動位置が出来てしまう
                // Keeps a margin of 3 from every map edge and sets y to 0, e.g. x = 1 becomes 3.
                var x = Mathf.Clamp(gesturePos.x, 3f, BattleCondition.MapWidth - 3f);
                var z = Mathf.Clamp(gesturePos.z, 3f, BattleCondition.MapHeight - 3f);
                return new Vector3(x, 0, z);
            }
            
            private float ClampAngle(float angle) {
                if (angle > 360f) {
                    angle -= 360f;
                } else if (angle < 0f) {
                    angle = 360f + angle;
                }
                return angle;
            }
        }


        protected readonly int GroupId;

        /// <summary>
        /// Attack range at or above which a non-hero unit uses the long-range ring.
        /// </summary>
        protected abstract float LongRangeUnitValue { get; }

        /// <summary>
        /// One ring set per enemy, keyed by the enemy's ModelKey.
        /// </summary>
        private readonly Dictionary<string, TargetInfo<BaseModel>> targetInfos;

        /// <summary>
        /// Keyed by attacker ModelKey; an entry may still point to a TargetInfo that
        /// CheckEnemySortie already dropped from targetInfos.
        /// </summary>
        private readonly Dictionary<string, TargetInfo<BaseModel>> prevTargetInfos;
        private readonly float shortRangeAdjustAngle;
        private readonly float longRangeAdjustAngle;
        private readonly float resetAngle;
        private readonly bool isNearBuilding;
        protected abstract List<BaseModel> GetUnits(int groupId);

        #endregion
    }
}
