using BattleModel;
using UnityEngine;

namespace Battle.UI {

	/// <summary>
	/// 英雄の足元表示
	/// The marks a hero shows on the field: where it is heading in free mode, the range of its
	/// range skill while it is tapped, and the cursor on it while another hero's range skill
	/// would take it in. The range effects are the ones BattleLoader loads for range-skill heroes.
	/// </summary>
	public class BattleUIHeroWidgets : MonoBehaviour {

		private const string SkillRangeEffectPath = "Effects.unity3d|Effects/Battle/ba074/ba074_prefab";
		private const string SkillTargetEffectPath = "Effects.unity3d|Effects/Battle/ba075/ba075_prefab";
		private const string DestinationEffectPath = "Effects.unity3d|Effects/Battle/ba053-56/ba053_pre";

		/// <summary>The destination mark of a hero that is not selected is drawn smaller.</summary>
		private const float UnselectedDestinationScale = 0.6f;

		private Hero hero;
		private BattleEffect skillRangeEffect;
		private BattleEffect skillTargetEffect;
		private BattleEffect destinationEffect;

		public bool IsShowSkillRangeEffect { get { return skillRangeEffect != null; } }

		// 初期化
		public void Initialize(Hero hero) {
			this.hero = hero;
		}

		// 自動移動場所表示
		public void ShowDestinationPoint(bool isSelected) {
			if (destinationEffect == null) {
				destinationEffect = BattleEffectManager.Instance.PopBattleEffect(DestinationEffectPath, hero.CachedTransform.parent, GetDestination());
				destinationEffect.Play();
			}
			destinationEffect.CachedTransform.localScale = Vector3.one * (isSelected ? 1f : UnselectedDestinationScale);
			UpdateDestinationPoint();
		}

		public void UpdateDestinationPoint() {
			if (destinationEffect == null) {
				return;
			}
			destinationEffect.CachedTransform.localPosition = GetDestination();
		}

		public void HideDestinationPoint() {
			Dispose(ref destinationEffect);
		}

		// 範囲スキルの範囲表示: the effect is a circle of radius 1, scaled to the skill range.
		public void ShowSkillRangeCircle() {
			if (skillRangeEffect != null) {
				return;
			}
			skillRangeEffect = BattleEffectManager.Instance.PopBattleEffect(SkillRangeEffectPath, hero.CachedTransform, Vector3.zero);
			skillRangeEffect.CachedTransform.localScale = Vector3.one * hero.HeroModel.HeroParam.SkillRange;
			skillRangeEffect.Play();
		}

		public void HideSkillRangeCircle() {
			Dispose(ref skillRangeEffect);
		}

		// 範囲スキルの対象表示
		public void ShowSkillTargetCursor() {
			if (skillTargetEffect != null) {
				return;
			}
			skillTargetEffect = BattleEffectManager.Instance.PopBattleEffect(SkillTargetEffectPath, hero.CachedTransform, Vector3.zero);
			skillTargetEffect.Play();
		}

		public void HideSkillTargetCursor() {
			Dispose(ref skillTargetEffect);
		}

		/// <summary>
		/// Called by the hero when it is taken down; every mark goes.
		/// </summary>
		public void ManualFinalize() {
			HideDestinationPoint();
			HideSkillRangeCircle();
			HideSkillTargetCursor();
		}

		/// <summary>
		/// The point the player gave the hero, or else where its model is walking to.
		/// </summary>
		private Vector3 GetDestination() {
			return hero.ManualMovePosition.HasValue ? hero.ManualMovePosition.Value : hero.HeroModel.TargetPosition;
		}

		private static void Dispose(ref BattleEffect effect) {
			if (effect != null && !effect.IsAlreadyDispose) {
				effect.Dispose();
			}
			effect = null;
		}
	}
}
