/*
 * Spawns and removes a weapon thumbnail for one battle model, using the base class's shared
 * thumbnailDict keyed by model key. Open refuses duplicates, Init picks the player or enemy layer
 * and sets the weapon graphic, and Dead removes the thumbnail either after a death effect or after
 * a fade.
 */
namespace Battle.UI
{
	using BattleModel;
	using Sisters;
	using UnityEngine;

	public class BattleWeaponThumb : BattleUIThumbBase
	{
		/// <summary>
		/// Returns null when a thumbnail for this model key already exists, so callers must handle
		/// a null result instead of getting a second instance.
		/// </summary>
		public static BattleWeaponThumb Open(GameObject anchorObject, BattleBasicModel model)
		{
			BattleUIThumbBase target;

			if (thumbnailDict.TryGetValue(model.ModelKey, out target))
			{
				return null;
			}

			GameObject obuj = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/RingMenu/BattleWeaponThumb", BattleUIController.BattleUILayer.Thumbnail, true);

			var res = obuj.GetComponent<BattleWeaponThumb>();
			res.Init(model);
			res.anchorObject = anchorObject;
			return res;
		}

		public static void Close(BattleBasicModel model)
		{
			if (!thumbnailDict.ContainsKey(model.ModelKey))
			{
				return;
			}

			BattleUIThumbBase.Close(model);
		}

		public void Dead(BattleBasicModel model)
		{
			// A shown thumbnail is hidden at once with alpha 0 and closed when the OnDead
			// coroutine finishes; a hidden one fades out linearly over 0.5 seconds before Close
			// runs.
			if (isShowThumb)
			{
				ShowEffect(BattleUIThumbBase.EffectType.Dead);
				Widget.alpha = 0;
				StartCoroutine(OnDead(() => Close(model)));
			}
			else
			{
				UIAnimationUtil.FadeOut(Widget, 0.5f, 0, GoEaseType.Linear, () =>
				{
					Close(model);
				});
			
			}
			
		}

		protected override void Init(BattleBasicModel model)
		{
			// PanelLayer is chosen from the model's group before base.Init runs.
			if (model.IsPlayerGroup())
			{
				this.PanelLayer = BattleUIController.BattleUILayer.PlayerWeaponThumbnail;
			}
			else
			{
				this.PanelLayer = BattleUIController.BattleUILayer.EnemyWeaponThumbnail;
			}

			base.Init(model);

			var weaponModel = model.ParameterModel as BattleWeaponParameterModel;
			this.SetThumbnail("Prefabs/Atlas/ui-BattleAtlas", weaponModel.ThumbnailGraphicName);

			if (Widget != null)
			{
				Widget.alpha = 1;
			}
		}

		protected override void SetTypeIcon()
		{
			var weaponModel = this.battleModel.ParameterModel as BattleWeaponParameterModel;
			this.typeIcon.spriteName = weaponModel.WeaponCategory.ToSpriteIconName();
		}

		protected override Material GetMaterial()
		{
			// Instantiate gives each thumbnail its own copy of DoubleSpriteMat, so changing one
			// thumbnail's material leaves the shared asset and other thumbnails untouched.
			return UnityEngine.Object.Instantiate(DoubleSpriteMat);
		}
	}
}
