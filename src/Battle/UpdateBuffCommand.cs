/*
 * Applies a buff parameter update received for a hero to that hero's parameters, passing the key,
 * target type and parameters through.
 */
using BattleModel;
using Sisters;

namespace Battle
{
	/// <summary>
	/// 更新を受け取ってダメージランで状態を更新する。
	/// 全ユニット
	/// </summary>
	public class UpdateBuffCommand : BasicCommand
	{
		private BattleHeroModel targetHeroModel;
		private string buffKey;
		private SkillStateChangeTarget targetType; // 譲渡を確実に適応できるように
		private object[] updateParam;

		public UpdateBuffCommand(
			BattleBasicModel owner, string buffKey, SkillStateChangeTarget targetType, object[] updateParam) : base(owner)
		{
			// Resolved once from Owner; null when Owner is not a hero, which Execute then skips.
			this.targetHeroModel = Owner as BattleHeroModel;
			this.buffKey = buffKey;
			this.targetType = targetType;
			this.updateParam = updateParam;
		}

		public override void Execute()
		{
			// Dead owners are not updated.
			if (targetHeroModel == null || Owner.ParameterModel.IsDead)
			{
				return;
			}

			targetHeroModel.HeroParam.UpdateBuffParam(buffKey, targetType, updateParam);
		}
	}
}
