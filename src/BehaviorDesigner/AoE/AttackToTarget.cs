/*
 * Attack action whose distance filter measures from the executor's own model, so it keeps only
 * targets within EnemySearchDistance of the unit itself.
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
	/// <summary>攻撃実行</summary>
	[TaskCategory( "AoE" )]
	[TaskDescription( "攻撃対象を選んで攻撃する。攻撃対象と離れている場合は対象まで移動して攻撃する。" )]
	public class AttackToTarget : AttackToBase
	{
		protected override BattleModel.BattleBasicModel DistanceBaseModel	{ get { return Executor.ModelAdaptor.BattleDataModel; } }	// 射程計算に使用する基準モデル
	}
}
