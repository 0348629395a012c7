/*
 * Drives a military unit's motion playback from model motion-state changes and builds its model
 * with a faction color. OnChangeMotionState picks the motion for the new state, then pauses it
 * again when the battle is paused, so the newly started motion does not run during the pause.
 */
namespace Battle
{
    public class MilitaryUnit : MovableUnit
    {
        public MilitaryUnit()
        {
        }

        public void PlayLastConditionDeadMotion()
        {
            // Resumes the motion before playing the damage motion. Unlike the Death case of
            // OnChangeMotionState, this does not check whether the battle has finished.
            base.unitMotion.Resume(0.4F);
            base.unitMotion.PlayDamage();
        }
        
        public virtual void StartAttackProduction(System.Collections.Generic.List<BattleModel.BattleBasicModel> targets)
        {
        }
        
        protected static UnitMaterialManager.CreateResult CreateUnitModel(string path, string texPath, Sisters.HorseModelType horseModelType, Sisters.HorseTextureType horseTextureType, UnityEngine.GameObject rootModel, int groupId)
        {
            // A unit whose group matches the player's army group gets Blue, and every other group
            // gets Red. For example, groupId 2 against MyArmy.GroupID 1 gives Red.
            UnitMaterialManager.ColorType inFaction = (DataModel.BattleCondition.MyArmy.GroupID != groupId) ? UnitMaterialManager.ColorType.Red : UnitMaterialManager.ColorType.Blue;
            return UnitMaterialManager.Instance.CreateUnitModel(path, texPath, horseModelType, horseTextureType, rootModel, inFaction, 8F);
        }
        
        protected virtual void OnChangeMotionState(BattleModel.BattleMilitaryModel.MotionState changeState)
        {
            // A unit without a motion component ignores state changes.
            if (base.unitMotion == null)
            {
                return;
            }
            switch (changeState)
            {
                case BattleModel.BattleMilitaryModel.MotionState.Idle:
                    base.unitMotion.PlayIdle();
                    break;
                case BattleModel.BattleMilitaryModel.MotionState.Walk:
                    base.unitMotion.PlayWalk();
                    break;
                case BattleModel.BattleMilitaryModel.MotionState.Run:
                    base.unitMotion.PlayRun();
                    break;
                case BattleModel.BattleMilitaryModel.MotionState.Attack:
                    base.unitMotion.PlayAttack();
                    break;
                case BattleModel.BattleMilitaryModel.MotionState.Pain:
                    base.unitMotion.PlayPain();
                    break;
                case BattleModel.BattleMilitaryModel.MotionState.Death:
                    // The death state plays the damage motion only while the battle is still
                    // running.
                    if (!BattleModel.BattleWinLoseConditionModel.IsFinish)
                    {
                        base.unitMotion.PlayDamage();
                    }
                    break;
            }
            if (Battle.BattleBaseCtrl.Instance.IsPause)
            {
                base.unitMotion.Pause();
            }
        }
    }
}
