/*
 * Attack action that targets the player group instead of the default enemy group, measuring
 * distance from the executor's own model.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DataModel;
using Battle;
using BattleModel;

namespace BehaviorDesigner.AoE
{
	/// <summary>混乱状態の攻撃実行</summary>
	[TaskCategory( "AoE" )]
    [TaskDescription("混乱状態で敵味方問わず攻撃する。")]
    public class ConfuseAttack : AttackToBase
    {
        protected override BattleModel.BattleBasicModel DistanceBaseModel { get { return Executor.ModelAdaptor.BattleDataModel; } }	// 射程計算に使用する基準モデル
        protected override BattleAIDefine.AttackTargetGroupType AttackTargetGroupType { get { return BattleAIDefine.AttackTargetGroupType.player; } }
    }
}
