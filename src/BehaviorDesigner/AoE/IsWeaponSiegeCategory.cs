/*
 * A Behavior Designer conditional that succeeds when the parent's battle model, read as a
 * BattleWeaponModel, has the siege category chosen in the Inspector.
 */
using Battle;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Sisters;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// 指定の兵種か判定し、一致すればSuccessを返す
	/// </summary>
	[TaskCategory("AoE")]
	[TaskDescription("指定の兵種か判定し、一致すればSuccessを返す")]
	public class IsWeaponSiegeCategory : Conditional
	{
		/// <see cref="WeaponSiegeCategory"/>
		[UnityEngine.SerializeField]
		[Tooltip("兵器種別を指定する")]
		private WeaponSiegeCategory weaponSiegeCategory;

		private WeaponSiegeCategory currentCategory;

		public override void OnAwake()
		{
			DisplayObject targetObj = transform.parent.GetComponent<DisplayObject>();
			BattleWeaponModel battleModel = targetObj.ModelAdaptor.BattleDataModel as BattleWeaponModel;
			// The parent's model must be a BattleWeaponModel, because the as-cast yields null
			// otherwise; the category is read once, so OnUpdate only compares a cached value.
			currentCategory = battleModel.WeaponSiegeCategory;
		}

		public override TaskStatus OnUpdate()
		{
			if (currentCategory == weaponSiegeCategory)
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
