/*
 * Screen that lists the currently active secret boxes as tabs and, for the selected box, shows a
 * paged, auto-advancing scroll view of its promotion heroes, their details, pay and ticket
 * buttons, and a looping smoke backdrop. The static Show queries the active boxes, picks a primary
 * one, and preloads assets through LoadingCommand before spawning the screen and calling Setup.
 * Update then watches the soonest-ending box, advances pages on a timer, and detects page changes
 * from the centered item's name to fade the hero details. A set of bool flags and one shared tween
 * chain coordinate the drag, arrow and timer fades so only one fade sequence runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Sisters;
using UnityEngine;
using SecretBoxType = DataModel.SecretBoxType;

public class SecretBoxScreen : UISceneNode {
	[SerializeField] private GameObject ctrlArea;
	[SerializeField] private GameObject tabs;
	[SerializeField] private UILabel remainingValueLabel;
	[SerializeField] private UILabel descriptionLabel;
	[SerializeField] private Transform cautionLabelTransform;
	[SerializeField] private UIWidget cautionLabelWidget;
	[SerializeField] private SecretBoxPayButton payButton;
	[SerializeField] private SecretBoxChangeTicketButton changeTicketButton;
	[SerializeField] private SecretBoxOwnValue ownValue;
	[SerializeField] private GameObject secretBoxInfoArea;
	[SerializeField] private UIWidget secretBoxInfoAreaWidget;
	[SerializeField] private UITable secretBoxInfoTable;
	[SerializeField] private UILabel secretBoxName;
	[SerializeField] private GameObject heroInformationArea;
	[SerializeField] private UIWidget heroInformationWidget;
	[SerializeField] private UILabel heroNameLabel;
	[SerializeField] private UISprite heroCivIcon;
	[SerializeField] private HeroRarityRich heroRarity;
	[SerializeField] private UILabel heroSkillNameLabel;
	[SerializeField] private Transform heroSkillButtonTransform;
	[SerializeField] private UISprite heroSkillIcon;
	[SerializeField] private UISprite heroSkillIconFrame;
	[SerializeField] private UIWidget boostParamArea;
	[SerializeField] private UIGrid boostTargetIconGrid;
	[SerializeField] private GameObject boostTargetMilitiaIcon;
	[SerializeField] private GameObject boostTargetSpearManIcon;
	[SerializeField] private GameObject boostTargetCavalryIcon;
	[SerializeField] private GameObject boostTargetArcherIcon;
	[SerializeField] private GameObject boostParamArea1;
	[SerializeField] private UISprite boostParamIcon1;
	[SerializeField] private UILabel boostParamNameLabel1;
	[SerializeField] private UILabelAOE boostParamValueLabel1;
	[SerializeField] private GameObject boostParamArea2;
	[SerializeField] private UISprite boostParamIcon2;
	[SerializeField] private UILabel boostParamNameLabel2;
	[SerializeField] private UILabelAOE boostParamValueLabel2;
	[SerializeField] private GameObject boostParamArea3;
	[SerializeField] private UISprite boostParamIcon3;
	[SerializeField] private UILabel boostParamNameLabel3;
	[SerializeField] private UILabelAOE boostParamValueLabel3;
	[SerializeField] private UILabel pickupLabel;
	[SerializeField] private BonusAnimationState bonusIconAnimation;
	[SerializeField] private GameObject bonusArea;
	[SerializeField] private Transform bonusAreaTransform;
	[SerializeField] private UISprite bonusIcon;
	[SerializeField] private UILabel bonusLabel;
	[SerializeField] private UITexture background;
	[SerializeField] private UISprite headerBackgroundLeft;
	[SerializeField] private UISprite headerBackgroundRight;
	[SerializeField] private UISprite footerBackgroundLeft;
	[SerializeField] private UISprite footerBackgroundRight;
	[SerializeField] private GameObject goSmoke;
	/// <summary>
	/// Smoke textures are laid side by side by Setup, which reads smoke[0] for the spacing, so the
	/// array needs at least one element.
	/// </summary>
	[SerializeField] private UITexture[] smoke;
	[SerializeField] private UIScrollViewMod scrollView;
	[SerializeField] private UIPanelMod scrollViewPanel;
	/// <summary>
	/// CenterAt is the zero-based hero page and is used directly as an index into
	/// activeSecretBox.PromotionHeroes and secretBoxHeroList.
	/// </summary>
	[SerializeField] private UIScrollViewSetPage scrollViewSetPage;
	[SerializeField] private GameObject eventList;
	[SerializeField] private UIButtonAOE leftArrowButton;
	[SerializeField] private UIButtonAOE rightArrowButton;
	/// <summary>
	/// Only waitTime (seconds between auto-advances) and fadeDuration (length of each hero-detail
	/// fade) are read by this class.
	/// </summary>
	[SerializeField] private SliderAnimationState sliderAnimation;

	/// <summary>
	/// Assigned by Show or OnBuyClick before Setup runs, because Setup and SetupTab read it.
	/// </summary>
	private IList<ISecretBox> secretBoxes;
	private ISecretBox activeSecretBox;
	/// <summary>
	/// The active box with the smallest positive RemainingSeconds; Update reloads the screen when
	/// it reaches zero.
	/// </summary>
	private ISecretBox surveillanceTarget;
	/// <summary>
	/// Tabs spawned by SetupTab and unspawned in Cleanup; the list must be cleared there or the
	/// next SetupTab would keep stale entries.
	/// </summary>
	private readonly List<SecretBoxTab> secretBoxTabs = new List<SecretBoxTab>();
	private readonly string eventStartAndEndFormat = "MM/dd";
	/// <summary>
	/// One spawned item per promotion hero, in PromotionHeroes order, so list index i is page i.
	/// </summary>
	private List<SecretBoxHero> secretBoxHeroList = new List<SecretBoxHero>();
	/// <summary>
	/// Shared by LoadingCommand, which preloads the bonus effect, and BonusAnimation, which fetches
	/// it with efPaths[0].
	/// </summary>
	private static List<string> efPaths = new List<string> { "Tmp/effect/SecretBox/BonusEffect" };
    private EffectBase effect;
	
	private GoTween currentSmokeAnim;
	private BalloonBase currentBalloon;
	private readonly Vector3 balloonPosOffset = new Vector3(0f, 32f, 0f);

	private UICenterOnChild centerOnChild;
	/// <summary>
	/// Requests a single Recenter after the scroll view is rebuilt; cleared by whichever of Update
	/// or OnShowing runs first.
	/// </summary>
	private bool isInit;
	/// <summary>
	/// Gates Update: set in OnShowing, cleared in OnHidden, when a box expires, and when a purchase
	/// starts.
	/// </summary>
	private bool isUpdate;
	/// <summary>
	/// Auto-advance is on until the user drags or presses an arrow, and is turned back on only by
	/// SetupScrollView.
	/// </summary>
	private bool isScroll = true;
	/// <summary>
	/// True while a hero-detail fade sequence owns the widget; FadeHeroInformation does nothing
	/// while it is set.
	/// </summary>
	private bool isSlideAnimation;
	private bool isFadeOutAnimation;
	private bool isFadeInAnimation;
	/// <summary>
	/// One-based page number, matching the item names "1".."n" given in SetupScrollView.
	/// </summary>
	private int page;
	private float scrollTime;

	public override UISceneAttributes Attributes {
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.SubRoot; }
	}

	/// <summary>
	/// The drag handler is added on enable and removed on disable so repeated activation never
	/// registers it twice.
	/// </summary>
	private void OnEnable() {
		scrollView.onDragStarted += OnStartScroll;
	}

	private void OnDisable() {
		scrollView.onDragStarted -= OnStartScroll;
	}

	private void Update() {
		// The scroll view is recentered one frame after setup so the grid has been laid out first.
		if (isInit) {
			isInit = false;
			centerOnChild.Recenter();
		}
		if (!isUpdate) return;
		// When the soonest-ending box runs out, polling stops and a dialog is shown; its OK tears
		// down tabs, smoke and heroes and calls Show, which queries the active boxes again.
		if (surveillanceTarget != null && surveillanceTarget.RemainingSeconds <= 0) {
			surveillanceTarget = null;
			isUpdate = false;
			UICommonDialog.Show(DMUtility.GetDicMappedString("GACHA_ERROR_DIALOG_SALE_EVENT_END_RELOAD_DES"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("GACHA_ERROR_DIALOG_SALE_EVENT_END_RELOAD_OK"), 
				(_) => {
					Cleanup();
					DestroySmoke();
					DestroyHero();
					Show();
				});
			return;
		}
		// A fade-in is pending after a drag's fade-out completes; it runs only once the drag has
		// ended.
		if (!isScroll && !scrollView.isDragging && isFadeInAnimation) {
			FadeInHeroInformation();
		}
		if (isScroll) {
			// The timer pauses while a balloon is open. With 3 heroes at CenterAt 2, the increment
			// gives 3, which is greater than 2, so it wraps to 0.
			if (currentBalloon == null || !currentBalloon.isActiveAndEnabled) {
				scrollTime += Time.deltaTime;
				if (scrollTime > sliderAnimation.waitTime) {
					scrollViewSetPage.CenterAt++;
					if (scrollViewSetPage.CenterAt > secretBoxHeroList.Count - 1) scrollViewSetPage.CenterAt = 0;
					scrollTime = 0f;
				}
			}
		}
		// The centered item's name is its one-based index, so item "2" sets page 2 and CenterAt 1,
		// then refreshes the arrows and fades the details.
		if (centerOnChild != null && scrollView.centerOnChild.centeredObject != null) {
			var nextPage = int.Parse(centerOnChild.centeredObject.name);
			if (nextPage != page) {
				page = nextPage;
				scrollViewSetPage.CenterAt = page - 1;
				UpdateArrowButton();
				FadeHeroInformation();
			}
		}
	}

	/// <summary>
	/// Does nothing when no box is active; the chosen boxes are captured and set on the spawned
	/// screen before Setup, which depends on them.
	/// </summary>
	public static void Show() {
		var secretBoxes = Model.Instance.D.SecretBoxService.GetActiveSecretBoxes();
		if (secretBoxes.Count < 1) return;
		var activeSecretBox = SelectPrimarySecretBox(secretBoxes);
		var command = new LoadingCommand(activeSecretBox);
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () => {
			UISceneManager.Instance.AddScreen(
				"Prefabs/SecretBox/SecretBoxScreen",
				new TransitionBottom(),
				Daughters.CategoryEnum.SecretBox,
				(GameObject go) => {
					var screen = go.GetComponent<SecretBoxScreen>();
					screen.secretBoxes = secretBoxes;
					screen.activeSecretBox = activeSecretBox;
					screen.Setup();
				},
				false, false
			);
		}, true);
	}

	/// <summary>
	/// Falls back to the first entry when no box is Special or Normal. Example: [Special start 100,
	/// Normal, Special start 50] gives Special 100, then Normal, then Special 50, because the
	/// Normal pick never blocks a Special.
	/// </summary>
	private static ISecretBox SelectPrimarySecretBox(IList<ISecretBox> secretBoxes) {
		ISecretBox result = null;
		var count = secretBoxes.Count;
		for (var i = 0; i < count; i++) {
			if (secretBoxes[i].Type == SecretBoxType.Special) {
				// A Special box replaces the current pick unless the pick is also non-Normal and
				// started later; a Normal box met earlier is always overwritten by a Special one.
				// Among several Special boxes the latest start wins, and ties go to the later
				// entry in the list.
				if (result != null && result.Type != SecretBoxType.Normal && result.TimeStartSeconds > secretBoxes[i].TimeStartSeconds) continue;
				result = secretBoxes[i];
			} else if (secretBoxes[i].Type == SecretBoxType.Normal) {
				// A Normal box always takes over, so when both kinds exist the result depends on
				// list order: the last Normal or Special entry seen wins under the rule above.
				result = secretBoxes[i];
			}
		}
		return result ?? secretBoxes[0];
	}

	/// <summary>
	/// Setup builds tabs and box content, then the smoke loop. space is half a smoke width plus
	/// half the panel width. For example, width 1024 and window 960 give 992, so the textures sit
	/// at x 0, 992, 1984 and the container tweens to -992 over 30 seconds, restarting forever.
	/// </summary>
	public void Setup() {
		SetupTab(secretBoxes);
		SetupBySecretBox(activeSecretBox);
		var windowSize = scrollViewPanel.GetWindowSize();
		var space = smoke[0].localSize.x / 2f + windowSize.x / 2f;
		var length = smoke.Length;
		var tex = ResourceManager.Get<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", 
			Daughters.CategoryEnum.Default);
		for (var i = 0; i < length; i++) {
			smoke[i].mainTexture = tex;
			var tr = smoke[i].cachedTransform;
			var pos = tr.localPosition;
			pos.x = i * space;
			tr.localPosition = pos;
		}
		var smokeConfig = new GoTweenConfig()
			.localPosition(new Vector3(space * -1f, 0f, 0f), false)
			.setIterations(-1, GoLoopType.RestartFromBeginning);
		currentSmokeAnim = Go.to(goSmoke.transform, 30f, smokeConfig);
		goSmoke.SetActive(true);

		EasyTutorialUI.ShowGacha(null);
	}

	/// <summary>
	/// Releases tabs, effect, smoke tween and hero items so a respawned instance starts empty.
	/// </summary>
	public override void OnUnspawn() {
		base.OnUnspawn();
		Cleanup();
		DestroySmoke();
        DestroyHero();
	}

	public override void OnBackKey() {
		// The back key first closes an open skill balloon and only closes the screen when none is
		// open.
		if (CloseCurrentBalloon()) return;
		base.OnBackKey();
	}

	public void OnProbabilityClick() {
		// Passes the pay item's id, or null when the box has no pay item.
		SecretBoxProbability.Show(activeSecretBox, activeSecretBox.PayItem == null ? (int?)null : activeSecretBox.PayItem.ItemMID);
	}

	/// <summary>
	/// At the last page the click is ignored. Otherwise the page moves by one and auto-advance
	/// stops; Update then sees the new centered item and runs the fade.
	/// </summary>
	public void RightArrowButtonClick() {
		if (scrollViewSetPage.CenterAt >= secretBoxHeroList.Count - 1) return;
		scrollViewSetPage.CenterAt = Mathf.Clamp(scrollViewSetPage.CenterAt + 1, 0, secretBoxHeroList.Count - 1);
		UpdateArrowButton();
		secretBoxInfoTable.repositionNow = true;
		isScroll = false;
	}

	public void LeftArrowButtonClick() {
		if (scrollViewSetPage.CenterAt <= 0) return;
		scrollViewSetPage.CenterAt = Mathf.Clamp(scrollViewSetPage.CenterAt - 1, 0, secretBoxHeroList.Count - 1);
		UpdateArrowButton();
		secretBoxInfoTable.repositionNow = true;
		isScroll = false;
	}
	
	/// <summary>
	/// Clicking the skill button while its own balloon is open closes it, so the button toggles.
	/// Resetting scrollTime restarts the auto-advance wait after the balloon closes.
	/// </summary>
	public void OnSkillButtonClick() {
		if (currentBalloon != null && currentBalloon.ParentTransform == heroSkillButtonTransform) {
			CloseCurrentBalloon();
			return;
		}
		scrollTime = 0f;
		var hero = activeSecretBox.PromotionHeroes[scrollViewSetPage.CenterAt];
		currentBalloon = CommonBalloonBase.ShowHeroSkillOnParent(hero.Skill, 
			heroSkillButtonTransform, CommonBalloonBase.ArrowDirection.BottomRight, balloonPosOffset);
		currentBalloon.Open();
	}

	/// <summary>
	/// Dragging turns off auto-advance and hides the details until the drag settles.
	/// </summary>
	private void OnStartScroll() {
		isScroll = false;
		FadeOutHeroInformation();
	}

	/// <summary>
	/// Re-entry is ignored while fading out. isSlideAnimation blocks FadeHeroInformation during the
	/// drag, and completion marks a fade-in as pending for Update to start.
	/// </summary>
	private void FadeOutHeroInformation() {
		if (isFadeOutAnimation) return;
		isSlideAnimation = true;
		isFadeOutAnimation = true;
		isFadeInAnimation = false;
		DestroyTween();
		var config = new GoTweenConfig()
			.onUpdate((tw) => {
				var time = tw.totalElapsedTime / tw.totalDuration;
				heroInformationWidget.alpha = Mathf.Lerp(1f, 0f, time);
			})
			.onComplete((tw) => {
				isFadeOutAnimation = false;
				isFadeInAnimation = true;
				DestroyTween();
			});
		var collectionConfig = new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId);
		heroFadeTweenChain = new GoTweenChain(collectionConfig);
		heroFadeTweenChain.append(Go.to(heroInformationWidget, sliderAnimation.fadeDuration, config));
		heroFadeTweenChain.play();
	}

	/// <summary>
	/// Runs only when a fade-in is pending and no fade-out is running. Alpha rises linearly from 0
	/// to 1, and the details are refreshed on every tick so they match the page the drag settled
	/// on.
	/// </summary>
	private void FadeInHeroInformation() {
		if (isFadeOutAnimation || !isFadeInAnimation) return;
		DestroyTween();
		isFadeInAnimation = false;
		var config = new GoTweenConfig()
			.onUpdate((tw) => {
				var time = tw.totalElapsedTime / tw.totalDuration;
				heroInformationWidget.alpha = time;
				SetupHeroesInformation();
			})
			.onComplete((tw) => {
				isSlideAnimation = false;
				DestroyTween();
			});
		var collectionConfig = new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId);
		heroFadeTweenChain = new GoTweenChain(collectionConfig);
		heroFadeTweenChain.append(Go.to(heroInformationWidget, sliderAnimation.fadeDuration, config));
		heroFadeTweenChain.play();
	}

	/// <summary>
	/// Used for page changes not caused by a drag, such as the timer or arrows. It fades out, swaps
	/// in the current page's details at the midpoint, then fades back in.
	/// </summary>
	private void FadeHeroInformation() {
		if (isSlideAnimation) return;
		isSlideAnimation = true;
		var outConfig = new GoTweenConfig()
			.onUpdate((tw) => {
				var time = tw.totalElapsedTime / tw.totalDuration;
				heroInformationWidget.alpha = Mathf.Lerp(1f, 0f, time);
			})
			.onComplete((tw) => {
				SetupHeroesInformation();
			});
		var inConfig = new GoTweenConfig()
			.onUpdate((tw) => {
				var time = tw.totalElapsedTime / tw.totalDuration;
				heroInformationWidget.alpha = time;
			})
			.onComplete((tw) => {
				isSlideAnimation = false;
				DestroyTween();
				SetupHeroesInformation();
			});
		var collectionConfig = new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId);
		heroFadeTweenChain = new GoTweenChain(collectionConfig);
		heroFadeTweenChain.append(Go.to(heroInformationWidget, sliderAnimation.fadeDuration, outConfig))
			.append(Go.to(heroInformationWidget, sliderAnimation.fadeDuration, inConfig));
		heroFadeTweenChain.play();
    }

	/// <summary>
	/// Repeats Update's pending recenter in case the screen is shown before an Update has run, then
	/// enables polling.
	/// </summary>
	protected override void OnShowing() {
		base.OnShowing();
		if (isInit) {
			isInit = false;
			centerOnChild.Recenter();
		}
		isUpdate = true;
	}

	/// <summary>
	/// Rebuilds buttons and owned values from the active box and refreshes tab badges. If the hero
	/// details are not fully visible, a fade-in is forced.
	/// </summary>
	protected override void OnActive() {
		base.OnActive();
		SetupComponents(activeSecretBox);
		for (int i = 0, count = secretBoxTabs.Count; i < count; i++) {
			secretBoxTabs[i].RefreshBadge();
		}
		if (heroInformationWidget.alpha < 1f) {
			isFadeOutAnimation = false;
			isFadeInAnimation = true;
			FadeInHeroInformation();
		}
	}

	/// <summary>
	/// Stops Update's expiry polling and auto-advance while the screen is hidden.
	/// </summary>
	protected override void OnHidden() {
		base.OnHidden();
		isUpdate = false;
	}

	/// <summary>
	/// Each tab gets its index within its own type. For example, [Special, Normal, Special] gives
	/// 0, 0, 1. Boxes with no remaining time are never picked as surveillanceTarget.
	/// </summary>
	private void SetupTab(IList<ISecretBox> secretBoxes) {
		surveillanceTarget = null;
		IDictionary<SecretBoxType, int> dic = new Dictionary<SecretBoxType, int>();
		foreach (var secretBox in secretBoxes) {
			if (!dic.ContainsKey(secretBox.Type)) dic.Add(secretBox.Type, 0);
            var go = ResourceManager.Spawn("Prefabs/SecretBox/SecretBoxTab", tabs.transform, Daughters.CategoryEnum.SecretBox);
            var tab = go.GetComponent<SecretBoxTab>();
			tab.Setup(secretBox, OnTabClick, dic[secretBox.Type]);
			dic[secretBox.Type]++;
			secretBoxTabs.Add(tab);
			if (secretBox.RemainingSeconds > 0) {
				if (surveillanceTarget == null || surveillanceTarget.RemainingSeconds > secretBox.RemainingSeconds)
					surveillanceTarget = secretBox;
			}
		}
		tabs.GetComponent<UITable>().repositionNow = true;
	}

	/// <summary>
	/// The running bonus effect is disposed before loading the new box's assets. The bonus
	/// animation replays only if SetupComponents left the bonus area visible.
	/// </summary>
	private void OnTabClick(ISecretBox secretBox) {
		DestroyEffect();
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(
			new LoadingCommand(secretBox), 
			() => {
				activeSecretBox = secretBox;
				SetupBySecretBox(secretBox);
				if (bonusArea.activeSelf) BonusAnimation();
			}, true
		);
	}

	/// <summary>
	/// Tabs are matched by reference. Old hero items are unspawned before the scroll view is
	/// rebuilt so the list indices line up with the new box's heroes.
	/// </summary>
	private void SetupBySecretBox(ISecretBox secretBox) {
		foreach (var tab in tabs.GetComponentsInChildren<SecretBoxTab>(true)) {
			tab.Selected = tab.SecretBox == secretBox;
		}
		ctrlArea.SetActive(true);
		SetupComponents(secretBox);
        DestroyHero();
		SetupScrollView(secretBox);
		SetupHeroesInformation();
    }

	/// <summary>
	/// A hero in category all shows every troop icon; otherwise only its own icon shows.
	/// WeightingRate is truncated, so 1.5 hides the pickup label and 3.0 shows 3.
	/// </summary>
	private void SetupHeroesInformation() {
		var hero = activeSecretBox.PromotionHeroes[scrollViewSetPage.CenterAt];
		heroNameLabel.text = hero.Name;
		heroSkillNameLabel.text = hero.Skill.Name;
		heroSkillIcon.spriteName = DMUtility.SkillIconName(hero.Skill);
		heroSkillIconFrame.spriteName = DMUtility.SkillIconFrameName(hero.Skill);
		heroCivIcon.spriteName = DMUtility.CivilizationToIconName(hero.CivilizationMId, 0);
		heroRarity.SetRarity(hero.Rarity);
		boostTargetIconGrid.repositionNow = true;
		var category = hero.SoldierCategory;
		if (category == SoldierCategory.all) {
			boostTargetMilitiaIcon.SetActive(true);
			boostTargetSpearManIcon.SetActive(true);
			boostTargetCavalryIcon.SetActive(true);
			boostTargetArcherIcon.SetActive(true);
		} else {
			boostTargetMilitiaIcon.SetActive(category == SoldierCategory.militia);
			boostTargetSpearManIcon.SetActive(category == SoldierCategory.spear_man);
			boostTargetCavalryIcon.SetActive(category == SoldierCategory.cavalry);
			boostTargetArcherIcon.SetActive(category == SoldierCategory.archer);
		}
		SetupBonusParam(boostParamArea1, boostParamIcon1, boostParamNameLabel1, boostParamValueLabel1, hero.BonusParameter1, hero.Parameter1AddRate);
		SetupBonusParam(boostParamArea2, boostParamIcon2, boostParamNameLabel2, boostParamValueLabel2, hero.BonusParameter2, hero.Parameter2AddRate);
		SetupBonusParam(boostParamArea3, boostParamIcon3, boostParamNameLabel3, boostParamValueLabel3, hero.BonusParameter3, hero.Parameter3AddRate);
		var weighting = (int)hero.WeightingRate;
		if (weighting > 1) {
			pickupLabel.gameObject.SetActive(true);
			pickupLabel.text = string.Format(DMUtility.GetDicMappedString("GACHA_LIST_PICKUP_RATE"), weighting);
		} else {
			pickupLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A none parameter hides its row. A positive value is coloured StatusUpLight, or WarningLight
	/// when IsMinusDirection is true; a negative value is coloured the other way round, and zero
	/// uses the default colour.
	/// </summary>
	private void SetupBonusParam(GameObject boostArea, UISprite iconSprite, UILabel nameLabel, 
		UILabelAOE valueLabel, HeroBonusParameterType type, double? value) {
		if (type == HeroBonusParameterType.none) {
			boostArea.SetActive(false);
			return;
		}
		boostArea.SetActive(true);
		iconSprite.spriteName = type.ToSpriteIconName();
		nameLabel.text = DMUtility.GetDicMappedString(type.GetParamenterName());
		valueLabel.Label.text = DMUtility.UINumberFormatter(value.Value, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
		if (value.HasValue && value.Value > 0) {
			if (type.IsMinusDirection())
				valueLabel.FontColor = UILabelAOE.FontColorType.WarningLight;
			else
				valueLabel.FontColor = UILabelAOE.FontColorType.StatusUpLight;
		} else if (value.HasValue && value.Value < 0) {
			if (type.IsMinusDirection())
				valueLabel.FontColor = UILabelAOE.FontColorType.StatusUpLight;
			else
				valueLabel.FontColor = UILabelAOE.FontColorType.WarningLight;
		} else {
			valueLabel.FontColor = UILabelAOE.FontColorType.Default;
		}
	}

	/// <summary>
	/// If the selected pay item's amount is zero, the default pay method is chosen before any
	/// button is built. With enough value the button buys; otherwise a Gem box opens the currency
	/// dialog and a GachaPoint box shows the shortage dialog.
	/// </summary>
	private void SetupComponents(ISecretBox secretBox) {
		if (secretBox.PayItem != null && secretBox.PayItem.Amount == 0) {
			secretBox.SelectDefaultPayMethod();
		}
		secretBoxName.text = secretBox.Name;
		secretBoxInfoTable.repositionNow = true;
		descriptionLabel.text = secretBox.Description;
		var template = DMUtility.GetDicMappedString("UI_GACHA_LIST_SPECIAL_GACHA_START_END");
		remainingValueLabel.text = string.Format(template,
			new LocalDateTime(secretBox.TimeStartSeconds).ToStringSpecifyFormat(eventStartAndEndFormat),
			new LocalDateTime(secretBox.TimeEndSeconds).ToStringSpecifyFormat(eventStartAndEndFormat));
		remainingValueLabel.gameObject.SetActive(SecretBoxUIHelper.VisibleRemainingTime(secretBox));
		SetupBackground(secretBox);

		var isActiveBonus = secretBox.HasBonus;
		bonusArea.SetActive(isActiveBonus);
		if (isActiveBonus) {
			bonusIcon.spriteName = secretBox.BonusGraphic;
			bonusLabel.text = secretBox.BonusQuantity.ToString();
		}

		if (secretBox.EnoughValue) {
			payButton.Setup(secretBox, OnBuyClick);
		} else {
			switch (secretBox.PayType) {
				case SecretBoxPayType.Gem:
					payButton.Setup(secretBox, OnBuyClickShortageGem);
					break;
				case SecretBoxPayType.GachaPoint:
					// The third argument false is passed only for the point-shortage setup.
					payButton.Setup(secretBox, SecretBoxUIHelper.ShowDialogShortagePoint, false);
					break;
			}
		}

		if (secretBox.PayType == SecretBoxPayType.GachaPoint) {
			changeTicketButton.gameObject.SetActive(false);
		} else {
			changeTicketButton.gameObject.SetActive(true);
			// After a ticket change, this method runs again so the pay button and owned value
			// match the new pay method.
			changeTicketButton.Setup(secretBox, () => { SetupComponents(secretBox); });
		}

		ownValue.Setup(secretBox);
	}

	/// <summary>
	/// Items are named by their one-based position, which Update parses to track the page. Grid
	/// cells are rounded to the panel window so each hero fills one page.
	/// </summary>
	private void SetupScrollView(ISecretBox secretBox) {
		for (var i = 0; i < secretBox.PromotionHeroes.Length; i++) {
			var go = ResourceManager.Spawn("Prefabs/SecretBox/SecretBoxHero", eventList.transform, Daughters.CategoryEnum.SecretBox);
			var script = go.GetComponent<SecretBoxHero>();
			script.Setup(secretBox.PromotionHeroes[i].SpriteName);
			secretBoxHeroList.Add(script);
			go.name = secretBoxHeroList.Count.ToString();
        }

		var grid = eventList.GetComponent<UIGrid>();
		var panel = scrollView.GetComponent<UIPanelMod>();
		var windowSize = panel.GetWindowSize();
		grid.cellWidth = Mathf.Round(windowSize.x);
		grid.cellHeight = Mathf.Round(windowSize.y);
		centerOnChild = eventList.GetComponent<UICenterOnChild>();
		eventList.GetComponent<UIGrid>().Reposition();
		scrollView.ResetPosition();
		scrollViewSetPage.CenterAt = 0;
		var pos = scrollView.transform.localPosition;
		// diff is zero, so the view and the clip offset are reset to the first page.
		var diff = 0f * grid.cellWidth;
		pos.x = -diff;
		scrollView.transform.localPosition = pos;
		var range = panel.clipOffset;
		range.x = diff;
		panel.clipOffset = range;
		panel.renderQueue = UIPanel.RenderQueue.Automatic;
		isInit = true;
        isScroll = true;
		scrollTime = 0f;
		// page starts at 1, matching the centered item "1", so Update does not treat the first
		// frame as a page change.
		page = scrollViewSetPage.CenterAt + 1;
		UpdateArrowButton();
	}

	/// <summary>
	/// The caution label sits half its own height up; for Special boxes the visible info area is
	/// added. For example, heights 40 and 120 give y 20 for other boxes and 140 for Special.
	/// </summary>
	private void SetupBackground(ISecretBox secretBox) {
		var bg = ResourceManager.Get<Texture2D>(secretBox.AssetGraphic, Daughters.CategoryEnum.SecretBox);
		background.mainTexture = bg;
		var cautionLabelY = cautionLabelWidget.height / 2f;
		switch (secretBox.Type) {
			case SecretBoxType.Premium:
				headerBackgroundLeft.spriteName = headerBackgroundRight.spriteName = footerBackgroundLeft.spriteName =
					footerBackgroundRight.spriteName = "bg-gacha-footer-premium";
				secretBoxInfoArea.SetActive(false);
				break;
			case SecretBoxType.Special:
				headerBackgroundLeft.spriteName = headerBackgroundRight.spriteName = footerBackgroundLeft.spriteName =
					footerBackgroundRight.spriteName = "bg-gacha-footer-event";
				secretBoxInfoArea.SetActive(true);
				cautionLabelY += secretBoxInfoAreaWidget.height;
				break;
			default:
				headerBackgroundLeft.spriteName = headerBackgroundRight.spriteName = footerBackgroundLeft.spriteName =
					footerBackgroundRight.spriteName = "bg-gacha-footer-normal";
				secretBoxInfoArea.SetActive(false);
				break;
		}
		var pos = cautionLabelTransform.localPosition;
		pos.y = cautionLabelY;
		cautionLabelTransform.localPosition = pos;
	}

	/// <summary>
	/// Polling stops as soon as the purchase starts. Its completion callback rebuilds tabs and
	/// smoke from a fresh query and primary pick, and Setup's SetupBySecretBox replaces the hero
	/// items.
	/// </summary>
	private void OnBuyClick() {
		SecretBoxUIHelper.Use(activeSecretBox, () => {
			Cleanup();
			DestroySmoke();
			secretBoxes = Model.Instance.D.SecretBoxService.GetActiveSecretBoxes();
			activeSecretBox = SelectPrimarySecretBox(secretBoxes);
			UISceneManager.Instance.ProcessLoadingIndicatorCommand(
				new LoadingCommand(activeSecretBox),
				Setup, true
			);
		});
		isUpdate = false;
	}

	private void OnBuyClickShortageGem() {
		SimpleBuyingDialog.ShowVirtualMoney(activeSecretBox.PayValue);
	}

	/// <summary>
	/// Returns whether a balloon was open, which lets OnBackKey consume the key.
	/// </summary>
	private bool CloseCurrentBalloon() {
		if (null == currentBalloon) {
			return false;
		}
		currentBalloon.Close();
		currentBalloon = null;
		return true;
	}

	/// <summary>
	/// With a single hero both arrows are disabled, because CenterAt 0 is neither above 0 nor below
	/// 0.
	/// </summary>
	private void UpdateArrowButton() {
		var isLeftEnable = scrollViewSetPage.CenterAt > 0;
		var isRightEnable = scrollViewSetPage.CenterAt < secretBoxHeroList.Count - 1;
		leftArrowButton.isEnabled = isLeftEnable;
		leftArrowButton.SetBrightnessImmediate(isLeftEnable);
		rightArrowButton.isEnabled = isRightEnable;
		rightArrowButton.SetBrightnessImmediate(isRightEnable);
	}

	/// <summary>
	/// The bonus icon is reset to its start position, moved to its end, and faded in alongside. The
	/// effect plays after the move only if the bonus area is still active, which another tab switch
	/// may have changed.
	/// </summary>
	private void BonusAnimation() {
		bonusArea.SetActive(true);
		bonusAreaTransform.localPosition = bonusIconAnimation.startPos;
		if (gameObject.activeSelf) {
			UIAnimationUtil.MoveToTarget(
				bonusAreaTransform, bonusIconAnimation.endPos, 
				bonusIconAnimation.moveDuration, 
				bonusIconAnimation.moveDelay, 
				null,
				() => {
					effect = EffectManager.Instance.Get(efPaths).GetResource(efPaths[0]);
					if (effect != null && bonusArea.activeSelf) {
						effect.Play(bonusAreaTransform, Vector3.zero, "BonusEffect");
					}
				}
			);
			UIAnimationUtil.FadeIn(
				bonusArea.GetComponent<UIRect>(), bonusIconAnimation.fadeDuration, bonusIconAnimation.fadeDelay
			);
		}
	}

	/// <summary>
	/// Covers only the control area, tabs and effect; callers destroy the smoke and heroes
	/// separately.
	/// </summary>
	private void Cleanup() {
		ctrlArea.SetActive(false);
		for (int i = 0, count = secretBoxTabs.Count; i < count; i++) {
			ResourceManager.Unspawn(secretBoxTabs[i].gameObject);            
		}
		secretBoxTabs.Clear();
		DestroyEffect();
	}

	/// <summary>
	/// The container returns to the origin so the next Setup's smoke tween starts from x 0.
	/// </summary>
	private void DestroySmoke() {
		if (currentSmokeAnim != null) {
			currentSmokeAnim.destroy();
			currentSmokeAnim = null;
			goSmoke.transform.localPosition = Vector3.zero;
			goSmoke.SetActive(false);
		}
    }

    private void DestroyEffect() {
		if (effect != null) {
			effect.Dispose();
			effect = null;
		}
	}

	private void DestroyHero() {
		if (secretBoxHeroList.Count > 0) {
			foreach (var script in secretBoxHeroList) {
				ResourceManager.Unspawn(script.gameObject);
			}
			secretBoxHeroList.Clear();
		}
	}

	/// <summary>
	/// A single chain shared by all three fade methods; each destroys the previous one before
	/// building a new one.
	/// </summary>
	private GoTweenChain heroFadeTweenChain;
	private void DestroyTween() {
		if (heroFadeTweenChain != null) {
			heroFadeTweenChain.destroy();
			heroFadeTweenChain = null;
		}
	}

	/// <summary>
	/// Runs Setup first only when payButton is null, then returns the pay button's target.
	/// </summary>
	public override object GetTarget() {
		if (payButton == null) {
			Setup();
		}
		return payButton.GetTarget();
	}

	/// <summary>
	/// Counts asynchronous loads: required grows as each request is queued and done grows in each
	/// callback. The screen prefab loads synchronously and is not counted, and cached textures are
	/// only reserved. For example, a cached background, uncached smoke and 3 hero paths give 1 + 3
	/// + 1 + 1 = 6.
	/// </summary>
	private class LoadingCommand : ILoadingIndicatorCommand {
		private int required;
		private int done;
		// ReSharper disable once InconsistentNaming
		public bool isDone {
			get { return done == required; }
		}

		private ISecretBox secretBox;
		public LoadingCommand(ISecretBox secretBox) {
			this.secretBox = secretBox;
		}

		public void Process() {
			if (!ResourceManager.ReserveIfContains("Prefabs/SecretBox/SecretBoxScreen")) {
				ResourceManager.AddLoadRequest("Prefabs/SecretBox/SecretBoxScreen", 
					Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
			}
			if (!ResourceManager.ReserveIfContains(secretBox.AssetGraphic)) {
				required++;
				ResourceManager.AddLoadRequest<Texture2D>(secretBox.AssetGraphic, 
					Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { ++done;});
			}
			if (!ResourceManager.ReserveIfContains("ui-bg-smoke.unity3d|ui-bg-smoke")) {
				required++;
				ResourceManager.AddLoadRequest<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", 
					Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange,
					(type, name) => { ++done;});
			}
			var spriteNameList = new List<string>();
			foreach (var hero in secretBox.PromotionHeroes) {
                spriteNameList.Add(hero.SpriteName);
			}
			var loadList = DMUtility.HeroSpriteListToAssetBundlePathList(spriteNameList);
			required += loadList.Count;
			ResourceManager.AddLoadRequest<Texture2D>(loadList, Daughters.PriorityEnum.Asynchronous, 
				Daughters.LifeTimeEnum.OnLevelChange, 
				(type, name) => { done++; ResourceManager.Get<Texture2D>(name, Daughters.CategoryEnum.SecretBox); });
			required++;
			EasyTutorialUI.PreloadGacha(() => { ++done; });
			required++;
			EffectManager.Instance.Load(efPaths, Daughters.CategoryEnum.Compose, (_) => {
				++done;
			});
		}
	}

	/// <summary>
	/// Inspector-set start and end positions and timings for the bonus icon's move and fade in
	/// BonusAnimation.
	/// </summary>
	[Serializable]
	private struct BonusAnimationState {
		public Vector3 startPos;
		public Vector3 endPos;
		public float moveDuration;
		public float moveDelay;
		public float fadeDuration;
		public float fadeDelay;
	}

	/// <summary>
	/// Inspector-set slider timings; moveDuration, moveDelay and fadeDelay are not read in this
	/// class.
	/// </summary>
	[Serializable]
	private struct SliderAnimationState {
		public float moveDuration;
		public float moveDelay;
		public float fadeDuration;
		public float fadeDelay;
		public float waitTime;
	}
}
