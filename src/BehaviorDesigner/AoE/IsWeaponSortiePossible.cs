/*
 * A Behavior Designer conditional that succeeds when the parent's battalion reports that weapons
 * can sortie and its siege count reaches the weaponNum set in the Inspector.
 */
using Battle;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// 出撃可能な兵器があるか判定する
	/// </summary>
	[TaskCategory("AoE")]
	[TaskDescription("出撃可能な兵器があるか判定する")]
	public class IsWeaponSortiePossible : Conditional
	{
		/// <summary>
		/// 兵器番号。
		/// </summary>
		[UnityEngine.SerializeField]
		private int weaponNum;
		private BattleModel.BattleBattalionModel battalionModel;

		public override void OnAwake()
		{
			DisplayObject targetObj = transform.parent.GetComponent<DisplayObject>();
			// Without a DisplayObject the battalion stays null, and OnUpdate then fails on every
			// tick.
			if( targetObj != null ) {
				battalionModel = BattleModel.BattleBattalionModel.Get(targetObj.ModelAdaptor.GroupId);
			}
		}

		public override TaskStatus OnUpdate()
		{
			if( battalionModel == null ) {
				return TaskStatus.Failure;
			}

			int siegeCount;
			int weaponCount;
			bool canSiegeSortiePossible = battalionModel.CanSortieWeapon(out siegeCount, out weaponCount);

			// 出撃可能に入る兵器があるならば
			if( canSiegeSortiePossible && weaponNum <= siegeCount ) {
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
