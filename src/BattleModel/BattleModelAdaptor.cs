/*
 * Wraps a BattleBasicModel so display-side code can read its group, positions and group-membership
 * tests. Every member forwards straight to BattleDataModel, so that property must be set before
 * any other member is used, or a NullReferenceException follows.
 */
using UnityEngine;

namespace BattleModel
{
	public class BattleModelAdaptor
	{
		public BattleModelAdaptor() { }

		#region プロパティ

		/// <summary>
		/// Can be replaced at any time; replacing it redirects every later read and write,
		/// TargetPosition included, to the new model.
		/// </summary>
		public BattleBasicModel BattleDataModel
		{
			get;
			set;
		}

		public int GroupId
		{
			get
			{
				return BattleDataModel.GroupId;
			}
		}

		public UnityEngine.Vector3 Position
		{
			get
			{
				return BattleDataModel.Position;
			}
		}

		public UnityEngine.Vector3 CenterPosition
		{
			get
			{
				return BattleDataModel.CenterPosition;
			}
		}

		public UnityEngine.Vector3 TargetPosition
		{
			get
			{
				return BattleDataModel.TargetPosition;
			}
			set
			{
				// Writes through to the wrapped model, so holders of that model see the new target
				// at once.
				BattleDataModel.TargetPosition = value;
			}
		}
		#endregion

		/// <summary>
		/// 指定傘下と同じ傘下か。
		/// </summary>
		/// <returns><c>true</c>, 同じ傘下, <c>false</c> 違う傘下.</returns>
		/// <param name="groupId">Group identifier.</param>
		public bool IsSameGroup(int groupId)
		{
			return BattleDataModel.IsSameGroup(groupId);
		}

		/// <summary>
		/// プレイヤー傘下なら<c>true</c>
		/// </summary>
		public bool IsPlayerGroup()
		{
			return BattleDataModel.IsPlayerGroup();
		}

		/// <summary>
		/// 中立傘下なら<c>true</c>
		/// </summary>
		public bool IsNeutralGroup()
		{
			return BattleDataModel.IsNeutralGroup();
		}

		/// <summary>
		/// 敵傘下なら<c>true</c>
		/// </summary>
		public bool IsEnemyGroup()
		{
			return BattleDataModel.IsEnemyGroup();
		}
	}
}
