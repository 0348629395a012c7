/*
 * Handles animation events for a battle unit's model by emitting thrown effects, spawning effects
 * and playing sounds. Each event acts only when the owning MovableUnit has been found among the
 * parent objects and the event passes its checks. The unit is looked up in OnEnable and looked up
 * again before each event while it is still missing. Spawned effects are kept in a list that is
 * pruned of disposed entries whenever a new effect is added, and EffectDispose disposes all of
 * them.
 */
using System.Collections.Generic;
using Battle;
using DataModel;
using UnityEngine;

namespace PridaDor.MotionEvent
{
    [DisallowMultipleComponent]
    public class BattleMotionEventReciever
        : MotionEventReciever
    {
        /// <summary>
        /// Effects spawned by OnEffect, kept so EffectDispose can dispose them together.
        /// </summary>
        private List<EffectBase> effectList = new List<EffectBase>();
        private MovableUnit cacheMovableUnit;
        private Soldier soldier;

        #region Unity

        private void OnEnable()
        {
            cacheMovableUnit = gameObject.GetComponentInParent<MovableUnit>();
            if (cacheMovableUnit != null)
            {
                soldier = cacheMovableUnit as Soldier;
            }
        }

        #endregion

        #region public method

        /// <summary>
        /// Unlike OnEffect and OnSound, thrown effects are emitted without checking whether the
        /// player's army can see the unit.
        /// </summary>
        public override void OnThrowEffect(AnimationEvent args){
            if (!MotionEventEnable) {
                return; // できるだけここで処理を打ち切る
            }

            if (mGameObject == null || args == null)
            {
                Debug.LogWarning("arguments is valid...");
                return;
            }
            SetMovableUnit();
            if (cacheMovableUnit == null) {
                return;
            }

            if (!IsCurrentStateEvent(args, 0))
            {
                return;
            }
            IMotionStateThrowEffectEventData throwEffectData = MotionEventUtility.GetThrowEffect(args);
            if (throwEffectData == null) {
                return;
            }
            Vector3 position = new Vector3(throwEffectData.Position[0], throwEffectData.Position[1], throwEffectData.Position[2]);
            // The event's offset is rotated by the unit's local rotation so it turns with the
            // unit; with a 90-degree turn about y, an offset of (0,0,1) becomes (1,0,0).
            position = cacheMovableUnit.CachedTransform.localRotation * position;
            cacheMovableUnit.ThrowEffectEmit(throwEffectData.ThrowEffectType, position);
        }

        public override void OnEffect(AnimationEvent args)
        {
            if (!MotionEventEnable) {
                return; // できるだけここで処理を打ち切る
            }
            if (mGameObject == null || args == null)
            {
                Debug.LogWarning("arguments is valid...");
                return;
            }
            SetMovableUnit();
            if (cacheMovableUnit == null)
            {
                return;
            } 
            // Effects are not spawned for units that the player's army cannot see.
            if (!IsWithinEyesight()) {
                return;
            }

            if (!IsCurrentStateEvent(args, 0))
            {
                return;
            }
            IMotionStateEffectEventData effectData = MotionEventUtility.GetEffect(args);
            EffectBase effect = CreateEffect(effectData);
            if (effectList != null)
            {
                // Walks backwards so RemoveAt does not skip entries; disposed effects are pruned
                // before the new one is added.
                for (int i = effectList.Count - 1; i >= 0; i--)
                {
                    var e = effectList[i];
                    if (e.IsAlreadyDispose)
                    {
                        effectList.RemoveAt(i);
                    }
                }
                if (effect != null)
                {
                    effectList.Add(effect);
                }
            }
        }

        /// <summary>
        /// Unlike the effect handlers, sounds do not check MotionEventEnable.
        /// </summary>
        public override void OnSound(AnimationEvent args) {
            if (mGameObject == null || args == null) {
                Debug.LogWarning("arguments is valid...");
                return;
            }

            SetMovableUnit();
            if (cacheMovableUnit == null) {
                return;
            }

            // A soldier with sound switched off stays silent only while alive; dead soldiers, and
            // units that are not soldiers, skip this check.
            if (soldier != null && !soldier.IsPlaySound && !soldier.IsDead) {
                return;
            }

            if (!IsWithinEyesight()) {
                return;
            }
            base.OnSound(args);
        }

        public override void EffectDispose()
        {
            if (effectList != null)
            {
                // Every non-null effect is disposed before the list is emptied, so none stays
                // referenced afterwards.
                for (int i = 0; i < effectList.Count; i++)
                {
                    EffectBase e = effectList[i];
                    if (e != null)
                    {
                        e.Dispose();
                    }
                }

                effectList.Clear();
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// MovableUnitを取得
        /// </summary>
        private void SetMovableUnit() {
            if (cacheMovableUnit == null) {
                cacheMovableUnit = gameObject.GetComponentInParent<MovableUnit>();
                if (cacheMovableUnit != null) {
                    soldier = cacheMovableUnit as Soldier;
                }
            }
        }

        /// <summary>
        /// Soldiers decide their own visibility. Other units are visible when they belong to the
        /// player group and otherwise ask their model. A missing model counts as not visible.
        /// </summary>
        private bool IsWithinEyesight() {
            if (soldier != null) {
                return soldier.IsSuperiorWithinEyesight(BattleCondition.MyArmy.GroupID);
            }

            if (cacheMovableUnit.ModelAdaptor == null || cacheMovableUnit.ModelAdaptor.BattleDataModel == null) {
                return false;
            }

            if (cacheMovableUnit.ModelAdaptor.IsPlayerGroup()) {
                return true;
            }
            return cacheMovableUnit.ModelAdaptor.BattleDataModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID);
        }

        #endregion
    }
}
