/*
 * Shows a thumbnail for one battle building model and removes it when the building is destroyed.
 * Open refuses a second thumbnail for a model key already held in the base class's thumbnailDict,
 * spawns the prefab on the Thumbnail layer, initialises it and then stores the anchor object. Dead
 * chooses between playing the dead effect and fading out, and both paths finish with Close, which
 * hands off to the base class only for a registered key.
 */
using System;


using Sisters;
using DataModel;
using BattleModel;
using UnityEngine;

namespace Battle.UI
{
	public class BattleBuildingThumb : BattleUIThumbBase
	{
		public static BattleBuildingThumb Open(GameObject anchorObject, BattleBasicModel model)
		{
			BattleUIThumbBase existingThumb;
			// A repeat Open for the same model key returns null, not the existing thumb, so
			// callers must handle null.
			if (thumbnailDict.TryGetValue(model.ModelKey, out existingThumb))
			{
				return null;
			}

			GameObject go = BattleUIController.Instance.Spawn(
				"Prefabs/SceneBattle/UI/RingMenu/BattleBuildingThumb",
				BattleUIController.BattleUILayer.Thumbnail,
				true);

			BattleBuildingThumb thumb = go.GetComponent<BattleBuildingThumb>();
			thumb.Init(model);
			thumb.anchorObject = anchorObject;

			return thumb;
		}

		public static void Close(BattleBasicModel model)
		{
			if (!thumbnailDict.ContainsKey(model.ModelKey))
			{
				return;
			}

			BattleUIThumbBase.Close(model);
		}

		// 撃破演出
		public void Dead(BattleBasicModel model)
		{
			// A visible thumb is hidden at once while the dead effect coroutine runs. Otherwise it
			// fades out linearly over 0.5 s. Close runs at the end of either path.
			if (this.isShowThumb)
			{
				this.ShowEffect(EffectType.Dead);
				this.Widget.alpha = 0f;
				StartCoroutine(this.OnDead(() => Close(model)));
			}
			else
			{
				UIAnimationUtil.FadeOut(this.Widget, 0.5f, 0f, GoEaseType.Linear, () => Close(model));
			}
		}

		protected override void Init(BattleBasicModel model)
		{
			base.Init(model);
			// The cast yields null for any other parameter type, and the next line then
			// dereferences it.
			BattleBuildingParameterModel param = model.ParameterModel as BattleBuildingParameterModel;
			this.SetThumbnail("Prefabs/Atlas/ui-BattleAtlas", param.ThumbnailGraphicName);
			if (this.Widget != null)
			{
				this.Widget.alpha = 1f;
			}
		}

		protected override void SetTypeIcon()
		{
			BattleBuildingParameterModel param = this.battleModel.ParameterModel as BattleBuildingParameterModel;
			this.typeIcon.spriteName = param.buildingType.ToSpriteIconName();
		}

		// ----------------------
		// virtual method

		// 安易に継承させたくない
		protected override Material GetMaterial()
		{
			// Each thumb gets its own copy of DoubleSpriteMat, so changes to one thumb's material
			// do not reach the others.
			return UnityEngine.Object.Instantiate(DoubleSpriteMat);
		}

    private string GetAtlasName( bool atlasCommon ){
      // Returns "bundle|atlas". The common atlas is "buildings-common", and otherwise the atlas
      // name comes from the battalion's active army civ.
      int civ = BattleBattalionModel.Get(this.battleModel.GroupId).activeArmy.Civ;
      string atlasBundle = DMUtility.GetBattleAssetBundleName( civ, atlasCommon );
      string atlasName = atlasCommon ? "buildings-common" : DMUtility.GetBuildingAtlasName( civ );
      return string.Format("{0}|{1}", atlasBundle, atlasName );
    }
	}
}
