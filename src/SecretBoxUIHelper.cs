/*
 * Runs a secret box draw from the UI through to its presentation. Use first checks the time limit
 * and gathers promotion hero texture names, then calls the service. On success it builds asset
 * names for the drawn hero, movie and star effect. It then waits for scene loading, and for a
 * LoadingCommand that has reserved or requested every asset. Finally it instantiates the movie and
 * hands textures and prefabs to SecretBoxMovie. Other static helpers choose backgrounds, show
 * error dialogs and decide whether a remaining time is shown.
 */
using System;
using System.Collections.Generic;
using DataModel;
using UnityEngine;

public static class SecretBoxUIHelper
{
	/// <summary>
	/// This loading indicator command counts as done once every load it requested has completed;
	/// assets that are already held are reserved and not counted.
	/// </summary>
	private class LoadingCommand : ILoadingIndicatorCommand
	{
		int required;
		int count;

		/// <summary>
		/// Each asset is first offered to ReserveIfContains, and only when that returns false is
		/// required incremented and a load added whose callback increments count. Example: if the
		/// movie and star are cached but the other five fixed assets and two promotion textures are
		/// not, required is 7 and the command is done after seven callbacks.
		/// </summary>
		public LoadingCommand(
			string mainHeroTextureName, 
			List<string> promotionHeroTextureNames, 
			string secretMoviePath, 
			string starPrefabName)
		{
			// ガチャ演出
			if (!ResourceManager.ReserveIfContains(secretMoviePath))
			{
				++required;
				ResourceManager.AddLoadRequest<GameObject>(
					secretMoviePath,
					Daughters.PriorityEnum.Asynchronous,
					Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { ++count; }
				);
			}
			// 星エフェクト
			if (!ResourceManager.ReserveIfContains(starPrefabName))
			{
				++required;
				ResourceManager.AddLoadRequest<GameObject>(
					starPrefabName,
					Daughters.PriorityEnum.Asynchronous,
					Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { ++count; }
				);
			}
			// Gainedテキスト
			if (!ResourceManager.ReserveIfContains("effect-secretbox.unity3d|SecretBox/Prefab/Txt_Gained_prefab"))
			{
				++required;
				ResourceManager.AddLoadRequest<GameObject>(
					"effect-secretbox.unity3d|SecretBox/Prefab/Txt_Gained_prefab",
					Daughters.PriorityEnum.Asynchronous,
					Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { ++count; }
				);
			}
			// カード絵（引いてきたキャラ）
			if (!ResourceManager.ReserveIfContains(mainHeroTextureName))
			{
				++required;
				ResourceManager.AddLoadRequest<Texture2D>(
					mainHeroTextureName,
					Daughters.PriorityEnum.Asynchronous,
					Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { ++count; }
				);
			}
			// カード絵（わがままプロモのキャラ）
			for (int i = 0, imax = promotionHeroTextureNames.Count; i < imax; ++i)
			{
				if (!ResourceManager.ReserveIfContains(promotionHeroTextureNames[i]))
				{
					++required;
					ResourceManager.AddLoadRequest<Texture2D>(
						promotionHeroTextureNames[i],
						Daughters.PriorityEnum.Asynchronous,
						Daughters.LifeTimeEnum.OnLevelChange,
						(type, name) => { ++count; }
					);
				}
			}
			// Gacha_NoMoney_R
			if (!ResourceManager.ReserveIfContains("Effects.unity3d|Effects/Town/town041/SquareTube"))
			{
				++required;
				ResourceManager.AddLoadRequest<MeshFilter>(
					"Effects.unity3d|Effects/Town/town041/SquareTube",
					Daughters.PriorityEnum.Asynchronous,
					Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { ++count; }
				);
			}
			if (!ResourceManager.ReserveIfContains("Movies/Effects/Materials/eff_smoke_01"))
			{
				++required;
				ResourceManager.AddLoadRequest<Material>(
					"Movies/Effects/Materials/eff_smoke_01",
					Daughters.PriorityEnum.Asynchronous,
					Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { ++count; }
				);
			}
			// Gacha_NoMoney_N
			if (!ResourceManager.ReserveIfContains("Movies/Effects/Materials/eff_Circle_01"))
			{
				++required;
				ResourceManager.AddLoadRequest<Material>(
					"Movies/Effects/Materials/eff_Circle_01",
					Daughters.PriorityEnum.Asynchronous,
					Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { ++count; }
				);
			}
			// @memo Gacha_Money_SR、Gacha_Money_Rplus、Gacha_Money_Rは2014/10/30時点で未移行なので無視
		}

		#region Implements of ILoadingIndicatorCommand

		/// <summary>
		/// With nothing to load, both values stay 0 and the command is done at once.
		/// </summary>
		public bool isDone { get { return required == count; } }
		/// <summary>
		/// There is no per-frame work; progress comes only from the load callbacks.
		/// </summary>
		public void Process() {}

		#endregion
	}


	/// <summary>
	/// This is the entry point for a draw: it refuses an expired box with the time-limit dialog,
	/// otherwise it starts the indicator and builds the promotion texture list.
	/// </summary>
	public static void Use(ISecretBox secretBox, Action noLongerAvailableCallback)
	{
		// Only boxes that show a remaining time, meaning Special per VisibleRemainingTime, are
		// checked here; the callback runs when the dialog closes.
		if (VisibleRemainingTime(secretBox) && secretBox.RemainingSeconds <= 0)
		{
			// タイトル再表示のタイミングで表示有無を判定するので、本来はif文は不要なんだけど、
			// サーバとの服組み状態次第で起こりうるので条件分岐しとく。
			ShowDialogOutofTimeLimit((_) =>
				{
					if (noLongerAvailableCallback != null)
					{
						noLongerAvailableCallback();
					}
				}
			);
			return;
		}

		UISceneManager.StartIndicator(false);

		// プロモーションキャラを抽出
		var heroes = secretBox.PromotionHeroes;
		// The list is capped at the constant, or at fewer if the box has fewer promotion heroes;
		// for example, a constant of 3 with 2 heroes gives 2 names.
		int showProHeroNum = Model.Instance.D.Constant.SECRET_BOX_ANIMATION_HEROS_DEFAULT_NUM;
		if (heroes.Length < showProHeroNum) { showProHeroNum = heroes.Length; }

		List<string> promotionHeroTextureNames = new List<string>();
		for (int i = 0; i < showProHeroNum; ++i)
		{
			// Names use the bundle|asset form, the same form that LoadingCommand and
			// ResourceManager.Get receive.
			promotionHeroTextureNames.Add(
				string.Format("{0}|{1}"
					, DMUtility.HeroSpriteToAssetBundle(heroes[i].SpriteName)
					, heroes[i].SpriteName
				)
			);
		}

		Use(secretBox, promotionHeroTextureNames, noLongerAvailableCallback);
	}

	/// <summary>
	/// Sends the draw request. The success callback drives the whole presentation, while the
	/// service's no-longer-available path stops the indicator and shows the time-limit dialog
	/// before calling noLongerAvailableCallback.
	/// </summary>
	public static void Use(
		ISecretBox secretBox, 
		List<string> promotionHeroTextureNames, 
		Action noLongerAvailableCallback)
	{
		Model.Instance.D.SecretBoxService.SecretBoxUse(
			secretBox,
			callback: (SecretBoxResult result) => 
			{
				// 表示中のプレイヤー情報を実行スタックの結果で上書きする。
				UISceneManager.Instance.ResourcesUI.DirectRefreshLabels();
				// A hero of high rarity drawn may be captured for posting.
				Model.Instance.D.SnsPostService.ShouldCapture(result.GainHero);

				// テクスチャのアセットバンドル名
				// scratchpadの書式にあわせて、アセット名|データ名の形式にする
				string mainHeroTextureName = string.Format("{0}|{1}"
					, DMUtility.HeroSpriteToAssetBundle(result.GainHero.SpriteName)
					, result.GainHero.SpriteName
				);

				// ガチャ演出
				string secretMoviePath = GetMoviePath(result);
				// 星エフェクト
				// @memo レアリティと星の色の対応(R:0=青、SR:1=紫、SSR:2=赤、バトのみ:3=白)
				string starPrefabName = string.Format(
					"effect-secretbox.unity3d|SecretBox/Prefab/ga001_star{0}_prefab",
					result.GainHero.Rarity
				);

				// @memo API通信時(StartIndicator呼び出し〜このブロック直前まで)に戻れるよう、
				// WaitForLoadingFinish生成時にStopIndicatorを呼び出した。
				UISceneManager.StopIndicator();

				// Assets are fetched with Get only after the loading wait and the LoadingCommand
				// have both finished, so every Get below relies on those loads having completed.
				Game.Instance.Launcher.Launch(
					// Gameの入っているシーンが読み込み終わって、
					// Launcherのステージ閉じから開くのが終わるのを待つ
					UISceneManager.Instance.WaitForLoadingFinish(() =>
					{
						// 読み込み対象のファイル両・ガチャ演出豪華度の微調整や
						// DBの更新を必要とする通信が入った場合などのために、演出用データのロードを待つ
						UISceneManager.Instance.ProcessLoadingIndicatorCommand(
							new SecretBoxUIHelper.LoadingCommand(mainHeroTextureName, promotionHeroTextureNames, secretMoviePath, starPrefabName),
							() =>
							{
								// Missing SecretBoxMovie or CompAndGacha components are added to
								// the loaded prefab itself before instantiation, so the clone
								// carries them and later draws find them already present.
								GameObject movie = ResourceManager.Get<GameObject>(secretMoviePath, Daughters.CategoryEnum.SecretBox);
								// SecretBoxMovieと親スクリプトのコンポーネントを付加済みであることを確認し、
								// ないのならば呼び出し側で付けることにする。
								if (movie.GetComponent<SecretBoxMovie>() == null)
								{
									movie.AddComponent<SecretBoxMovie>();
								}

								// 排出テーブルの組み合わせを入れる親コンポーネント
								if (movie.GetComponent<CompAndGacha>() == null)
								{
									movie.AddComponent<CompAndGacha>();
								}

								//// ガチャ演出をInstantiateしてステージに追加。
								GameObject movieObject = Utility.Instantiate(movie, null);
								// カード絵
								Texture2D gainHeroTex = ResourceManager.Get<Texture2D>(mainHeroTextureName, Daughters.CategoryEnum.SecretBox);
								// Textures are collected in the same order as the names, so their
								// positions match the promotion heroes chosen in the first Use
								// overload.
								List<Texture2D> promotionHeroTextures = new List<Texture2D>();
								for (int i = 0, imax = promotionHeroTextureNames.Count; i < imax; ++i)
								{
									promotionHeroTextures.Add(
										ResourceManager.Get<Texture2D>(promotionHeroTextureNames[i], Daughters.CategoryEnum.SecretBox)
									);
								}

								// The indicator is stopped again once loading has finished, right
								// before the animation is queued.
								UISceneManager.StopIndicator();
								//// ガチャ演出を開始する。
								UISceneManager.Instance.AddAnimation(movieObject, new TransitionFade(),
									(GameObject go) => { 
										// These prefabs are fetched inside the animation callback,
										// using the same names that LoadingCommand loaded.
										GameObject starPrefab = ResourceManager.Get<GameObject>(starPrefabName, Daughters.CategoryEnum.SecretBox);
										GameObject gainedTextPrefab = ResourceManager.Get<GameObject>(
											"effect-secretbox.unity3d|SecretBox/Prefab/Txt_Gained_prefab",
											Daughters.CategoryEnum.SecretBox
										);
										// The clone is moved to this fixed local position before
										// SetUp receives the draw result, the drawn hero texture,
										// the promotion textures and both prefabs.
										Vector3 stagePos = new Vector3(-100, -100, -100);
										go.transform.localPosition = stagePos;

										//UGUIからキャラアイコンを設定する。
										SecretBoxMovie playMovie = go.GetComponent<SecretBoxMovie>();
										playMovie.SetUp(result, gainHeroTex, promotionHeroTextures, gainedTextPrefab, starPrefab);
									} 
								);
							}, 
							true);
					})
				);
			},
			noLongerAvailableCallback: () => 
			{
				UISceneManager.StopIndicator();
				ShowDialogOutofTimeLimit((_) =>
					{
						if (noLongerAvailableCallback != null)
						{
							noLongerAvailableCallback();
						}
					}
				);
			}
		);
	}

	/// <summary>
	/// Normal boxes choose between two movies at the rare threshold. Other boxes test thresholds
	/// from highest to lowest, so a rarity that meets the super rare constant never reaches the
	/// rare-plus check.
	/// </summary>
	static string GetMoviePath(SecretBoxResult result)
	{
		if (result.SecretBox.Type == SecretBoxType.Normal)
		{
			if (result.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_RARE)
			{
				return "effect-secretbox.unity3d|SecretBox/Prefab/Gacha_NoMoney_R";
			}
			return "effect-secretbox.unity3d|SecretBox/Prefab/Gacha_NoMoney_N";
		}
		else
		{
			if (result.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_SUPER_RARE)
			{
				return "effect-secretbox.unity3d|SecretBox/Prefab/Gacha_Money_SR";
			}
			else if (result.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_RARE_PLUS)
			{
				return "effect-secretbox.unity3d|SecretBox/Prefab/Gacha_Money_Rplus";
			}
			return "effect-secretbox.unity3d|SecretBox/Prefab/Gacha_Money_R";
		}
	}

	/// <summary>
	/// Normal boxes use a fixed background; other boxes use the first promotion hero's
	/// civilization, so those boxes need at least one promotion hero.
	/// </summary>
	public static string GetBackground(ISecretBox secretBox)
	{
		if (secretBox.Type == SecretBoxType.Normal)
		{
			return "ui-background.unity3d|bg-window-gacha";
		}

		var civilizationMId = secretBox.PromotionHeroes[0].CivilizationMId;
		string backgroundName = DMUtility.CivilizationIdToBackgroundName(civilizationMId);

		string bundleName = "ui-background.unity3d";
		return DMUtility.AssetBundlePathOf(bundleName, backgroundName);
	}

	/// <summary>
	/// This is a confirmation-only dialog with no callback.
	/// </summary>
	public static void ShowDialogShortagePoint()
	{
        UICommonDialog.Show(DMUtility.GetDicMappedString("GACHA_ERROR_SHORTAGE_SOCIAL_POINT_DES"),
		                    UICommonDialog.ButtonStyle.Positive,
		                    DMUtility.GetDicMappedString("GACHA_ERROR_SHORTAGE_SOCIAL_POINT_OK"),
		                    null, true);
	}

	public static void ShowDialogOutofTimeLimit(Action<int> callback)
	{
		UICommonDialog.Show(DMUtility.GetDicMappedString("GACHA_ERROR_DIALOG_SALE_EVENT_END_DES"),
		                    UICommonDialog.ButtonStyle.Positive,
		                    DMUtility.GetDicMappedString("GACHA_ERROR_DIALOG_SALE_EVENT_END_OK"),
		                    callback, true);
	}

	/// <summary>
	/// Only Special boxes show a remaining time; both the tab countdown and the expiry check in Use
	/// depend on this result.
	/// </summary>
	public static bool VisibleRemainingTime(ISecretBox secretBox)
	{
		if (secretBox.Type == SecretBoxType.Special)
			return true;

		return false;
	}
}
