/*
 * Opens the home submenu as a screen: Show runs a preload command behind the loading indicator,
 * then adds the screen prefab, hands it the loaded effect loader and calls Setup. Setup loads the
 * background texture and sets every badge, new-marker and button brightness from model state. It
 * also spawns a sale belt anchored to the shop button when a sale is on. The click handlers each
 * open another screen or dialog. The tutorial guide gets the composition button as its target and
 * the technology, gacha and deck buttons as a list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Daughters;

public class HomeMenuDialog : UISceneNode, IGuideObjectiveNode {
	
	[SerializeField] UITexture background = null;

	[SerializeField] GameObject technologyUnlockableIcon = null;

	[SerializeField] GameObject heroNewIcon = null;

	[SerializeField] GameObject profileNewIcon = null;

	[SerializeField] GameObject allianceNewIcon = null;

	[SerializeField] UISprite secretBoxEventIcon = null;

	[SerializeField] GameObject secretBoxPlayableIcon = null;

	[SerializeField] UISprite compositionEventIcon = null;

	[SerializeField] UISprite tutorialBadgeTechnology = null;

	[SerializeField] UISprite tutorialBadgeGacha = null;

	[SerializeField] UISprite tutorialBadgeDeck = null;

	[SerializeField] UISprite tutorialBadgeEnchant = null;

	[SerializeField] Transform ShopButtonTransform;
	
	[SerializeField] UIButtonAOE civilizationButton = null;
	[SerializeField] UIButtonAOE technologyButton = null;
	[SerializeField] UIButtonAOE gachaButton = null;
	[SerializeField] UIButtonAOE deckButton = null;
	[SerializeField] UIButtonAOE compositionButton = null;
	[SerializeField] UIButtonAOE allianceButton = null;
	[SerializeField] UIButtonAOE rankingButton = null;

	EffectBase campaignBadge;
	UILabel campaignLabel;
	
	public UIEffectLoader EfLoader { get; private set; }
	
	/// <summary>
	/// Order matters here: the screen is only added once the preload command reports done, and
	/// EfLoader is copied onto the component before Setup runs, because Setup reads it to spawn the
	/// sale belt.
	/// </summary>
	public static void Show() {
		var comm = new PreloadCommand();
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(
			comm, 
			delegate() {
				UISceneManager.Instance.AddScreen("Prefabs/SceneHome/UI/HomeMenuDialog", new TransitionBottom(), CategoryEnum.Common, 
					delegate(GameObject go) {
						var comp = go.GetComponent<HomeMenuDialog>();
						comp.EfLoader = comm.EfLoader;
						comp.Setup();
					}
				);
			}
		);
	}

	/// <summary>
	/// The three flags are combined bitwise, so the screen takes the close button, the resources
	/// bar and the submenu behaviour together.
	/// </summary>
	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.SubMenu;
		}
	}

	public override string Name {
		get {
			return NameConst;
		}
	}

	const string NameConst = "CITY_SUB_MENU_TITLE_MENU";

	const string BackgroundAssetPath = "ui-background.unity3d|bg-window-submenu";

	void Setup() {
		string assetBundleName = Utility.GetAssetBundleName(BackgroundAssetPath);
		
		// A synchronous load is only requested when the background is not already reserved and its
		// asset bundle is known, so the Get below can return the texture in the same frame.
		if (!ResourceManager.ReserveIfContains(BackgroundAssetPath) && ResourceManager.Contains(assetBundleName)) {
			ResourceManager.AddLoadRequest(BackgroundAssetPath, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		}
		
		background.mainTexture = ResourceManager.Get<Texture2D>(BackgroundAssetPath,CategoryEnum.Default);

		technologyUnlockableIcon.SetActive(Model.Instance.D.City.TechnologyTree.HasAnyUnlockableTechnology());
		heroNewIcon.SetActive(Model.Instance.D.DeckService.HasNewHero());

		profileNewIcon.SetActive(Model.Instance.D.PlayerService.ExistNewTitle);
		var allianceService = Model.Instance.D.AllianceService;
		// Both counts are summed, so 2 board posts and 0 activity posts give 2 and show the icon;
		// only when both are zero is it hidden.
		var postCount = allianceService.NewBbsPostCount + allianceService.NewActivityPostCount;
		allianceNewIcon.SetActive(0 < postCount);

		var campaignBased = Model.Instance.D.ShopService.ExistsSaleShopCommodity();
		// The belt is only spawned while the field is still null, so a second call just toggles
		// the existing one rather than creating a duplicate.
		if (campaignBased && campaignBadge == null){
			campaignBadge = EfLoader.GetResource("Tmp/effect/ValueAnim/CampaignBelt");
			// All four edges follow the shop button: the sides span its width with the left edge 8
			// units wider, and both top and bottom are tied to the button's top (+6 and -26),
			// giving a strip 32 units tall along its upper edge.
			campaignBadge.Spawn(
				transform,
				new List<NGUIToolsAOE.AnchorSetting>{
					new NGUIToolsAOE.AnchorSetting(ShopButtonTransform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
					new NGUIToolsAOE.AnchorSetting(ShopButtonTransform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, -8),
					new NGUIToolsAOE.AnchorSetting(ShopButtonTransform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 6),
					new NGUIToolsAOE.AnchorSetting(ShopButtonTransform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top, -26),
				});
			campaignBadge.SetDepth(12);
			campaignLabel = campaignBadge.Target.GetComponentInChildren<UILabel>();
			campaignLabel.text = DMUtility.GetDicMappedString("UI_SHOP_SUB_SALE");
			campaignBadge.Play("Highlight");
		}
		// When no sale exists, an already spawned belt is hidden rather than destroyed.
		if (campaignBadge != null) campaignBadge.SetActive(campaignBased);
		
		// While a tutorial is not cleared, its event icons stay off and its tutorial badge shows
		// instead; for example, an uncleared secret box tutorial enables the gacha badge and turns
		// off both secret box icons.
		var notClearSecretBox = Model.Instance.D.TutorialService.IsNotClearSecretBox;
		var notClearEnchant = Model.Instance.D.TutorialService.IsNotClearEnchant;

		secretBoxEventIcon.enabled = !notClearSecretBox && Model.Instance.D.SecretBoxService.ExistsSpecialSecretBox();
		secretBoxPlayableIcon.SetActive(!notClearSecretBox && Model.Instance.D.SecretBoxService.ExistsPlayableSecretBox());

		compositionEventIcon.enabled = !notClearEnchant && Model.Instance.D.DeckService.IsEventOpen;

		tutorialBadgeTechnology.enabled = Model.Instance.D.TutorialService.IsNotClearTechnology;
		tutorialBadgeGacha.enabled = notClearSecretBox;
		tutorialBadgeDeck.enabled = Model.Instance.D.TutorialService.IsNotClearDeck;
		tutorialBadgeEnchant.enabled = notClearEnchant;

		UISceneManager.Instance.ResourcesUI.RemoveHeader(false);

		// The alliance button is dimmed without an embassy, and the ranking button uses the same
		// flag that OnRankingClick checks, so a dimmed ranking button opens the "not yet open"
		// dialog instead.
		allianceButton.SetBrightnessImmediate(Model.Instance.D.AllianceService.HasEmbassy());

		rankingButton.SetBrightnessImmediate(Model.Instance.D.BattleService.IsHonorRankingDisplay);
	}

	public void OnProfileClick() {
		Profile.Show(Model.Instance.D.PlayerService.ID, true);
	}
	
	public void OnHeroListClick() {
		HeroListScreen.ShowHeroList();
	}

	public void OnRankingClick() {
		if (Model.Instance.D.BattleService.IsHonorRankingDisplay) {
			HonorRankingUI.Show();
		} else {
			UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_RANKING_BEFORE_OPEN_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_ERROR_RANKING_BEFORE_OPEN_OK"));
		}
	}

	public void OnItemClick() {
		HomeHorizontalListUI.ShowItemList(false);
	}

	public void OnCivilizationClick() {
		CivilizationSelectScreen.Show(CivilizationUIHelper.Trigger.InGame, new TransitionFade(), CategoryEnum.Civilization);
	}
	
	public void OnTechnologyClick() {
		TechnologyTreeScreen.Show(new TransitionFade());
	}

	public void OnIdSearchClick() {
		IdSearchScreen.Show();
	}
	
	public void OnFacebookClick() {
		UISceneManager.Instance.AddScreen("Prefabs/Friend/FacebookFriendBase", Daughters.CategoryEnum.Friend, delegate(GameObject go) {
			var comp = go.GetComponent<FacebookFriendBase>();
			// The flag is true only when the player's account is linked to Facebook.
			bool viewFlg = Model.Instance.D.PlayerService.SnsType == Sisters.SnsType.facebook;
			comp.Initialize(viewFlg);
		});
	}
	
	public void OnAllianceClick() {
		AllianceProfileCtrl.Show(null, true, true);
	}
	
	public void OnOfficialSiteClick() {
		UICommonDialog.Show(
			DMUtility.GetDicMappedString("HELP_DIALOG_OFFICIAL_WEB_CONFIRM_DES"),
			UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("HELP_DIALOG_OFFICIAL_WEB_CONFIRM_NO"),
			UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("HELP_DIALOG_OFFICIAL_WEB_CONFIRM_OK"),
			delegate(int index) {
				// Only index 1 opens the site; any other index closes the dialog with no action.
				if (index == 1) {
					Application.OpenURL("http://www.officialsite.example/");
				}
			}
		);
	}
	
	public void OnCityClick() {
		// Pops every screen above the root to go back to the city view.
		UISceneManager.Instance.RemoveUntilRoot(true, false);
	}
	
	/// <summary>
	/// Instantiates a Resources prefab as a child of the UI root and zeroes its anchors against
	/// that root, so it fills the root.
	/// </summary>
	GameObject LoadResource(string name) {
		var obj = NGUITools.AddChild(transform.root.gameObject, (GameObject)Resources.Load(name));
		NGUIToolsAOE.SetUnifiedAnchorsToZero(obj.GetComponent<UIWidget>(), transform.root);
		return obj;
	}

	public void OnHelpClick() {
		HelpMenuScreen.Show();
	}
	
	public void OnOptionClick() {
		UISceneManager.Instance.AddScreen("Prefabs/Option/OptionBase", CategoryEnum.Option, null);
	}

	public void OnShopClick() {
		ShopBase.Show(new TransitionFade(), ShopBase.CategoryType.None, true, null);
	}

	public void OnSecretBoxClick() {
		SecretBoxScreen.Show();
	}

	public void OnDeckClick() {
		DeckScreen.Show(new TransitionFade(), DeckScreen.DeckScenarioType.Orgnize, null);
	}

	public void OnCompositionClick() {
		HeroListScreen.ShowEnchantHeroList(null);
	}

	#region UI チュートリアル対応
	/// <summary>
	/// The single target the tutorial guide points at is the composition button.
	/// </summary>
	public object GetGuideTarget() {
		return compositionButton;
	}
	/// <summary>
	/// Returns the three buttons as a list, in the order technology, gacha, deck.
	/// </summary>
	public override object GetTarget() {
		return new List<object>(new object[] { technologyButton, gachaButton, deckButton });
	}
	#endregion

	
	/// <summary>
	/// Polled through isDone; it only reports done after Process has run and the effect loader
	/// callback has delivered a fully loaded loader.
	/// </summary>
	class PreloadCommand : ILoadingIndicatorCommand {
		int required = 0;
		int done = 0;

		public UIEffectLoader EfLoader { get; private set; }
		
		public bool isDone {
			get {
				return
					required == done && EfLoader != null && EfLoader.IsLoaded
				;
			}
		}

		public void Process() {
			
			// Reserves or synchronously loads the campaign belt asset that Setup may spawn later.
			if (!ResourceManager.ReserveIfContains("Tmp/effect/ValueAnim/CampaignBelt")) {
				ResourceManager.AddLoadRequest("Tmp/effect/ValueAnim/CampaignBelt", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
			}
			
			// The loader arrives through the callback; until then EfLoader is null and isDone
			// stays false.
			EffectManager.Instance.Load(
				ShopBase.EfPaths, 
				Daughters.CategoryEnum.Common, 
				delegate(UIEffectLoader loader) { 
					EfLoader = loader; 
				}
			);
		}

	}
}
