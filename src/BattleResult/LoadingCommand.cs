/*
 * Starts every asset load that the battle result screen needs and counts them, so a loading
 * indicator can wait until they finish. For each path, the constructor checks ReserveIfContains;
 * when it returns false, required goes up and a load starts whose callback raises count. isDone
 * compares the two counters. Process does nothing, so progress comes only from the callbacks. The
 * finish-type paths match the ones BattleResultScreen.Init reads.
 */
using BattleModel;
using Daughters;
using UnityEngine;
using DataModel;

namespace BattleResult
{
	class LoadingCommand : ILoadingIndicatorCommand
	{
		/// <summary>
		/// required counts the loads started and count counts the completions; both only increase.
		/// </summary>
		private int required = 0;
		private int count    = 0 ;

		public LoadingCommand(BattleResults results)
		{
			BattleFinishType finishType = results.FinishType;
			if (finishType == BattleFinishType.NotFinish) {
				Debug.LogError("Invalid battle finish type.");
			}

			// Background
			string backgroundName;
			if (DMUtility.IsWin(finishType)) {
				backgroundName = "ui-background.unity3d|bg-window-win";
			} else if (DMUtility.IsLose(finishType)) {
				backgroundName = "ui-background.unity3d|bg-window-lose";
			} else {
				backgroundName = "ui-background.unity3d|bg-window-draw";
			}
			// Only a false result from ReserveIfContains starts a load and adds to required.
			if (ResourceManager.ReserveIfContains(backgroundName) == false) {
				required++;
				ResourceManager.AddLoadRequest<Texture2D>(
					backgroundName,
					PriorityEnum.Asynchronous,
					LifeTimeEnum.OnLevelChange,
					(type, name) => {
						count++;
					});
			}

			// Finish Type See
			string resourceName;
			if (DMUtility.IsWin(finishType)) {
				resourceName = "Movies/NGUI_eff/BattleText/bt009/bt009_prefab";
			} else if (DMUtility.IsLose(finishType)) {
				resourceName = "Movies/NGUI_eff/BattleText/bt010/bt010_prefab";
			} else {
				resourceName = "Movies/NGUI_eff/BattleText/bt018/bt018_prefab";
			}

			if (ResourceManager.ReserveIfContains(resourceName) == false) {
				required++;
				ResourceManager.AddLoadRequest(
					resourceName,
					PriorityEnum.Asynchronous,
					LifeTimeEnum.OnLevelChange,
					(type, name) => {
						count++;
					});
			}

			// Hero
			if (DMUtility.IsWin(finishType)) {
				if (ResourceManager.ReserveIfContains(results.MainHero.SpriteName) == false) {
					required++;
					LoadHeroSpriteHelper.Load(results.MainHero.SpriteName, () => {
						count++;
					});
				}
				if (ResourceManager.ReserveIfContains("ui-bg-hero-shine.unity3d|ui-bg-hero-shine") == false) {
					required++;
					ResourceManager.AddLoadRequest<Texture2D>(
						"ui-bg-hero-shine.unity3d|ui-bg-hero-shine",
						PriorityEnum.Asynchronous,
						LifeTimeEnum.OnLevelChange,
						(type, name) => {
							count++;
						});
				}
			}

			// 経験値バーに表示するサムネイルの読み込み
			required++;
			LoadThumbnailHelper.Load(() => { count++; });

			// The building atlas for the player's current civilization, followed by the atlas
			// chosen when the civilization is null.
			int civilizationID = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
			string assetBundle = DMUtility.GetBuildingAssetBundleName(civilizationID);
			string atlasName   = DMUtility.GetBuildingAtlasName(civilizationID);
			string atlasPath   = DMUtility.AssetBundlePathOf(assetBundle, atlasName);
			if (ResourceManager.ReserveIfContains(atlasPath) == false) {
				required++;
				ResourceManager.AddLoadRequest<GameObject>(
					atlasPath,
					PriorityEnum.Asynchronous,
					LifeTimeEnum.OnLevelChange,
					(type, name) => {
						count++;
					});
			}

			assetBundle = DMUtility.GetBuildingAssetBundleName(null);
			atlasName = DMUtility.GetBuildingAtlasName(null);
			atlasPath = DMUtility.AssetBundlePathOf(assetBundle, atlasName);
			if (ResourceManager.ReserveIfContains(atlasPath) == false) {
				required++;
				ResourceManager.AddLoadRequest<GameObject>(
					atlasPath,
					PriorityEnum.Asynchronous,
					LifeTimeEnum.OnLevelChange,
					(type, name) => {
						count++;
					});
			}

			var atlasPath2 = "Prefabs/Atlas/ui-TechnologyTreeAtlas";
			if (ResourceManager.ReserveIfContains(atlasPath2) == false) {
				required++;
				ResourceManager.AddLoadRequest<GameObject>(
					atlasPath2,
					PriorityEnum.Asynchronous,
					LifeTimeEnum.OnLevelChange,
					(type, name) => {
						count++;
					});
			}

			if (results.IsSyncBattle) {
				LoadArenaResources(results);
			}

			// アイテム効果
			if (results.HasApplyItem) {
				for (int i = 0; i < results.ApplyItems.Count; i++) {
					var item      = results.ApplyItems[i];
					var atlasPath3 = DMUtility.AtlasTypeToPath(item.Atlas);
					if (ResourceManager.ReserveIfContains(atlasPath3) == false) {
						required++;
						LoadAtlasHelper.Load(atlasPath3, () => {
							count++;
						});
					}
				}
			}
		}

		public bool isDone
		{
			// True only when every started load has reported back; for example, with required at 3
			// and two callbacks fired, it stays false.
			get { return required == count; }
		}

		public void Process()
		{
		}

		/// <summary>
		/// Sync battles always need the online006 effect. The online008 effect is needed only for a
		/// win in a class-change match, and the promotion background whenever the results report
		/// that a class-change match occurred.
		/// </summary>
		private void LoadArenaResources(BattleResults results)
		{
			ArenaBattleResults battleResults = results.SyncBattleResults;

			if (ResourceManager.ReserveIfContains("Effects/Online/online006/online006_prefab") == false) {
				required++;
				ResourceManager.AddLoadRequest(
					"Effects/Online/online006/online006_prefab",
					PriorityEnum.Asynchronous,
					LifeTimeEnum.OnLevelChange,
					(type, name) => {
						count++;
					});
			}

			if (DMUtility.IsWin(results.FinishType) && battleResults.IsClassChangeMatch) {
				if (ResourceManager.ReserveIfContains("Effects/Online/online008/online008_prefab") == false) {
					required++;
					ResourceManager.AddLoadRequest(
						"Effects/Online/online008/online008_prefab",
						PriorityEnum.Asynchronous,
						LifeTimeEnum.OnLevelChange,
						(type, name) => {
							count++;
						});
				}
			}

			if (results.SyncBattleResults.IsOccurClassChangeMatch) {
				if (ResourceManager.ReserveIfContains("ui-bg-promotion-battle.unity3d|ui-bg-promotion-battle") == false) {
					required++;
					ResourceManager.AddLoadRequest<Texture2D>(
						"ui-bg-promotion-battle.unity3d|ui-bg-promotion-battle",
						PriorityEnum.Asynchronous,
						LifeTimeEnum.OnLevelChange,
						(type, name) => {
							count++;
						});
				}
			}
		}
	}
}
