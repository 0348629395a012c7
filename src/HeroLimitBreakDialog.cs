/*
 * Shows the result of a hero limit break in one of two modes, chosen by IsAlreadyMaxLimitBreak.
 * Show first runs LoadingCommand, which waits for the thumbnail data and the text-effect prefab,
 * then adds the dialog prefab and calls Setup. In the normal mode, Setup spawns a text effect,
 * fills the level cap labels and slides the before and after hero panels together, and
 * OnAnimationComplete then plays the mask and scale tweens. In the max mode, it hides those
 * panels, loads reward item icons and picks an effect by reward count; OnActive plays that effect
 * and Update and LateUpdate drive it each frame. isReady is set in OnShowing and gates closing,
 * and OnHiding returns the spawned text effect.
 */
using System;
using DataModel;
using UnityEngine;
using Daughters;

public class HeroLimitBreakDialog : UISceneNode
{
	[SerializeField]
	private UILabel titleLabel;

	/// <summary>
	/// Labels with either of these names inside the spawned text effect get font and localization
	/// components added by TxtEffectAddComponent.
	/// </summary>
	private const string TxtLabelName = "txt-Transcenence";
	private const string WhiteLabelName = "white-Transcenence";

	/// <summary>
	/// The same path is preloaded by LoadingCommand and spawned by SetupLimitBreak, so the spawn
	/// finds it already loaded.
	/// </summary>
	public static string EfPaths = "Tmp/effect/Enchant/com014_prefab";

	/// <summary>
	/// SetupRewardThumbnail indexes this array with the reward count minus one, so there are
	/// entries only for one to three rewards: one reward selects com016_1_anim, three select
	/// com016_3_anim.
	/// </summary>
	private static readonly string[] effectNames = new string[]
	{
		"com016_1_anim",
		"com016_2_anim",
		"com016_3_anim",
	};

	[SerializeField]
	private UnityEngine.Transform baseHero;

	[SerializeField]
	private UISprite baseHeroThumbnail;

	[SerializeField]
	private UnityEngine.Transform gainHero;

	[SerializeField]
	private UISprite gainHeroThumbnail;

	[SerializeField]
	private GameObject baseHeroObj;

	[SerializeField]
	private UnityEngine.GameObject LimitBreakObj;

	[SerializeField]
	private UILabel beforeLevelCapLabel;

	[SerializeField]
	private UILabel afterLevelCapLabel;

	[SerializeField]
	private UILabel transcendLabel;

	[SerializeField]
	private UILabel descriptionLabel;

	/// <summary>
	/// Starting x offset for the two hero panels: DoAnimation puts the base panel at
	/// -horizontalInterval and the gain panel at +horizontalInterval.
	/// </summary>
	[SerializeField]
	private int horizontalInterval;

	/// <summary>
	/// Passed as the delay argument to both move tweens in DoAnimation, so the panels set off
	/// together.
	/// </summary>
	[SerializeField]
	private float delay = 1.0f;

	[SerializeField]
	private TweenScale heroScale;

	[SerializeField]
	private TweenAlpha heroMask;

	[SerializeField]
	private TweenColor heroBlink;

	[SerializeField]
	private TweenAlpha screenMask;

	[SerializeField]
	private GameObject effectObj;

	[SerializeField]
	private UISprite maxLimitBreakHeroMainSprite;

	[SerializeField]
	private UISprite[] maxLimitBreakRewardItems;

	[SerializeField]
	private UILabel[] maxLimitBreakRewardCount;

	/// <summary>
	/// Invoked once, after RemoveScreen, by OnTouchScreen.
	/// </summary>
	private System.Action onClosed;
	/// <summary>
	/// True only between OnShowing and the first close, so taps or back keys outside that window
	/// are ignored.
	/// </summary>
	private bool isReady;

	/// <summary>
	/// Spawned in SetupLimitBreak and owned here until EffectDispose unspawns it; stays null in the
	/// max mode.
	/// </summary>
	private GameObject txtEffect;
	/// <summary>
	/// Created in OnActive only in the max mode, and advanced by hand from Update and LateUpdate.
	/// </summary>
	private AlreadyExistEffect effect;
	private bool isMaxLimitBreak;
	/// <summary>
	/// Set by SetupRewardThumbnail and read by OnActive, so Setup must run before the dialog
	/// becomes active.
	/// </summary>
	private string effectName;


	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.StrongDialog;
		}
	}

	/// <summary>
	/// Counts issued requests against finished ones; isDone holds once every callback has fired.
	/// Each counter is raised before its request is issued.
	/// </summary>
	class LoadingCommand : ILoadingIndicatorCommand
	{
		int required = 0;
		int done = 0;

		public bool isDone
		{
			get { return this.done == this.required; }
		}

		public void Process()
		{
			this.required++;
			LoadThumbnailHelper.Load(() => {
				this.done++;
			}, false, false);

			this.required++;
			ResourceManager.AddLoadRequest(EfPaths, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
				(Type type, string name) => {
				this.done++;
			});
		}
	}

	/// <summary>
	/// Back key behaves like a tap, so it is also ignored until the dialog is ready.
	/// </summary>
	public override void OnBackKey()
	{
		this.OnTouchScreen();
	}

	/// <summary>
	/// Only the max mode has an AlreadyExistEffect, and it is not updated on its own, so it is
	/// ticked here and in LateUpdate.
	/// </summary>
	void Update()
	{
		if (this.isMaxLimitBreak == false ||
			this.effect == null) {
			return;
		}

		this.effect.Update();
	}

	protected void LateUpdate()
	{
		if (this.isMaxLimitBreak == false ||
			this.effect == null) {
			return;
		}

		this.effect.LateUpdate();
	}

	/// <summary>
	/// The dialog prefab is added only after the loading command reports done, so the thumbnail
	/// atlas and the effect prefab are available when Setup calls them.
	/// </summary>
	public static void Show(IHeroLimitBreak limitBreak, Daughters.CategoryEnum category, System.Action onClosed = null)
	{
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(new LoadingCommand(), () => {
			UISceneManager.Instance.AddScreen(
				"Prefabs/HeroEnchant/HeroLimitBreakDialog",
				new TransitionDialog(),
				category,
				(GameObject go) => {
					HeroLimitBreakDialog dialog = go.GetComponent<HeroLimitBreakDialog>();
					dialog.Setup(limitBreak);
					dialog.onClosed = onClosed;
				}
			);
		});
	}

	/// <summary>
	/// Removes the screen before invoking onClosed, then clears isReady so a second tap does
	/// nothing.
	/// </summary>
	public void OnTouchScreen()
	{
		if (isReady == false) {
			return;
		}

		UISceneManager.Instance.RemoveScreen();
		if (onClosed != null)
		{
			onClosed();
		}
		isReady = false;
	}

	public void OnHeroMaskComplete()
	{
		// HeroMask tween終了後にBlinkさせたい
		// delayの対応
		this.heroBlink.enabled = true;
		// Setup disables heroBlink, so it is enabled again and restarted from its first frame each
		// time.
		this.heroBlink.ResetToBeginning();
		this.heroBlink.PlayForward();
	}

	/// <summary>
	/// Hides the effect root and the three hero sprites, so old images stay hidden until
	/// SetupThumbnail enables them again on the next Setup.
	/// </summary>
	public override void OnUnspawn()
	{
		base.OnUnspawn();

		this.effectObj.SetActive(false);

		this.baseHeroThumbnail.enabled = false;
		this.gainHeroThumbnail.enabled = false;
		this.maxLimitBreakHeroMainSprite.enabled = false;
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		this.isReady = true;
	}

	protected override void OnHiding()
	{
		base.OnHiding();
		// Returns the spawned text effect when the dialog hides, instead of waiting for unspawn.
		this.EffectDispose ();
	}

	protected override void OnActive()
	{
		base.OnActive();

		if (this.isMaxLimitBreak) {
			// A fresh effect wrapper is made over effectObj on each activation, using the name
			// chosen in SetupRewardThumbnail.
			this.effect = new AlreadyExistEffect(this.effectObj);
			this.effect.Play(this.effectName);
		}
	}

	/// <summary>
	/// isMaxLimitBreak has to be set first, because SetupThumbnail branches on it. The tween
	/// objects are then reset, so an earlier showing's end state does not carry over.
	/// </summary>
	private void Setup(IHeroLimitBreak limitBreak)
	{
		this.isMaxLimitBreak = limitBreak.IsAlreadyMaxLimitBreak;

		this.SetupThumbnail(limitBreak.Hero.SpriteName);

		// preset status
		this.heroMask.gameObject.SetActive(false);
		// heroScale may have left the panel scaled by an earlier OnAnimationComplete, so scale
		// goes back to one before the tween is disabled.
		this.heroScale.transform.localScale = Vector3.one;
		this.heroScale.enabled = false;
		this.heroBlink.enabled = false;
		this.screenMask.gameObject.SetActive(false);

		if (isMaxLimitBreak) {
			SetupGainReward(limitBreak);
		} else {
			SetupLimitBreak(limitBreak);
		}
	}

	/// <summary>
	/// The title label is hidden, and the text effect is spawned under the title label's parent in
	/// its place.
	/// </summary>
	private void SetupLimitBreak(IHeroLimitBreak limitBreak)
	{
		this.gainHero.gameObject.SetActive (true);
		this.LimitBreakObj.SetActive (true);
		this.titleLabel.gameObject.SetActive (false);
		this.txtEffect = ResourceManager.Spawn (
			EfPaths,
			this.titleLabel.gameObject.transform.parent.transform,
			CategoryEnum.Default,
			true
		);

		// Adds font and localization components to the effect's title labels before they are
		// shown.
		TxtEffectAddComponent (this.txtEffect);

		// 突破指南書追加により文言を修正
		this.descriptionLabel.text = DMUtility.GetDicMappedString ("TRANSCENDENCE_DES");

		IHero hero = limitBreak.Hero;
		this.beforeLevelCapLabel.text = limitBreak.BeforeLevelCap.ToString();
		this.afterLevelCapLabel.text = limitBreak.AfterLevelCap.ToString();

		// Shows the new break count over the hero's maximum, for example 2 and 5 give "2 / 5".
		this.transcendLabel.text = string.Format("{0} / {1}", limitBreak.AfterLevelCapBreakCount, hero.MaxLevelCap);

		// Starts the panel slide; the mask and scale tweens follow from OnAnimationComplete.
		this.DoAnimation();
	}

	/// <summary>
	/// The max mode shows the title label and hides the gain panel and the level cap area, which
	/// the normal mode uses instead.
	/// </summary>
	private void SetupGainReward(IHeroLimitBreak limitBreak)
	{
		this.gainHero.gameObject.SetActive (false);
		this.LimitBreakObj.SetActive (false);
		this.titleLabel.gameObject.SetActive (true);

		this.titleLabel.text = DMUtility.GetDicMappedString("TRANSCENDENCE_ITEM_PIC");

		// 突破指南書追加により文言を修正
		this.descriptionLabel.text = DMUtility.GetDicMappedString("TRANSCENDENCE_ITEM_DES");

		this.SetupRewardThumbnail(limitBreak);

		// sfx
		SoundManager.Instance.PlaySE("Play_SE_BREAKTHROUGH_B");
	}

	/// <summary>
	/// The atlas comes from LoadThumbnailHelper, which LoadingCommand has already loaded.
	/// baseHeroObj is switched off first and turned back on only in the normal mode, where the base
	/// and gain thumbnails show the same sprite.
	/// </summary>
	private void SetupThumbnail(string spriteName)
	{
		var atlas = LoadThumbnailHelper.Get(spriteName, this.Category);

		// layout base hero
		this.baseHeroObj.SetActive(false);

		if (this.isMaxLimitBreak) {
			this.maxLimitBreakHeroMainSprite.atlas = atlas;
			this.maxLimitBreakHeroMainSprite.spriteName = spriteName;
			this.maxLimitBreakHeroMainSprite.enabled = true;
		} else {
			this.baseHeroObj.SetActive(true);
			this.baseHeroThumbnail.atlas = atlas;
			this.baseHeroThumbnail.spriteName = spriteName;

			// layout gain hero
			this.gainHeroThumbnail.atlas = atlas;
			this.gainHeroThumbnail.spriteName = spriteName;

			this.baseHeroThumbnail.enabled = true;
			this.gainHeroThumbnail.enabled = true;
		}
	}

	/// <summary>
	/// Reward slots beyond the sprite array are skipped. If the item atlas is not yet held, an
	/// asynchronous load is queued and the method calls itself again from the load callback with
	/// the same arguments. The slot is enabled only once its atlas and sprite are set.
	/// </summary>
	private void LoadRewardThumbnail(int index, string atlasName, string spriteName, int amount)
	{
		if (index >= this.maxLimitBreakRewardItems.Length) {
			return;
		}

		// The check uses the fixed item atlas path while the lookup uses atlasName; the only
		// caller passes that same path.
		if (ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-ItemAtlas")) {
			this.maxLimitBreakRewardItems[index].atlas = ResourceManager.Get<GameObject>(atlasName, Category).GetComponent<UIAtlas>();
			this.maxLimitBreakRewardItems[index].spriteName = spriteName;
			this.maxLimitBreakRewardCount[index].text = amount.ToString();

			this.maxLimitBreakRewardItems[index].enabled = true;
			this.maxLimitBreakRewardCount[index].enabled = true;
		} else {
			ResourceManager.AddLoadRequest<GameObject>(atlasName, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
				(type, name) => {
					LoadRewardThumbnail(index, atlasName, spriteName, amount);
				}
			);
		}
	}

	/// <summary>
	/// The two slot arrays are indexed together, so they are expected to be the same length. Every
	/// slot is hidden first, so slots with no reward stay hidden.
	/// </summary>
	private void SetupRewardThumbnail(IHeroLimitBreak limitBreak)
	{
		for (int index = 0, size = this.maxLimitBreakRewardItems.Length; index < size; index++) {
			this.maxLimitBreakRewardItems[index].enabled = false;
			this.maxLimitBreakRewardCount[index].enabled = false;
		}

		for (int index = 0, size = limitBreak.RewardItems.Count; index < size; index++) {
			var rewardItem = limitBreak.RewardItems[index];

			this.LoadRewardThumbnail(
				index,
				"Prefabs/Atlas/ui-ItemAtlas",
				rewardItem.Graphic,
				rewardItem.Amount
			);
		}

		// For example two rewards select com016_2_anim.
		this.effectName = effectNames[limitBreak.RewardItems.Count - 1];
	}

	/// <summary>
	/// Both panels move to x = 0, keeping the base panel's y and z, over one second after the
	/// delay. With an interval of 200, the base panel goes from -200 to 0 and the gain panel from
	/// 200 to 0, so they meet in the middle. Only the base tween carries the extra callback that
	/// plays the sound.
	/// </summary>
	private void DoAnimation()
	{
		var leftPosition = new Vector3(
			0.0f,
			this.baseHero.localPosition.y,
			this.baseHero.localPosition.z
		);

		var position = this.baseHero.localPosition;

		// before, after の hero パネル配置
		position.x = -this.horizontalInterval;
		this.baseHero.localPosition = position;

		position = this.gainHero.localPosition;
		position.x = this.horizontalInterval;
		this.gainHero.localPosition = position;

		UIAnimationUtil.MoveToTarget(
			this.baseHero,
			leftPosition,
			1.0f,
			delay,
			null,
			new System.Action(this.OnAnimationComplete),
			() =>
			{
				SoundManager.Instance.PlaySE("Play_SE_BREAKTHROUGH");
			}
		);

		UIAnimationUtil.MoveToTarget(
			this.gainHero,
			leftPosition,
			1.0f,
			delay,
			null,
			new System.Action(this.OnAnimationComplete)
		);
	}

	/// <summary>
	/// Stops any tweens still running on both panels and hides the gain panel, so the base panel
	/// remains. Then the screen mask, scale and hero mask tweens are each reset and played forward;
	/// Setup deactivated the hero mask object, so it is activated here first.
	/// </summary>
	private void OnAnimationComplete()
	{
		Go.killAllTweensWithTarget (this.baseHero);
		Go.killAllTweensWithTarget (this.gainHero);

		this.gainHero.gameObject.SetActive(false);

		this.screenMask.gameObject.SetActive(true);
		this.screenMask.enabled = true;
		this.screenMask.ResetToBeginning();
		this.screenMask.PlayForward();

		this.heroScale.enabled = true;
		this.heroScale.ResetToBeginning();
		this.heroScale.PlayForward();

		this.heroMask.gameObject.SetActive(true);
		this.heroMask.enabled = true;
		this.heroMask.ResetToBeginning();
		this.heroMask.PlayForward();
	}

	/// <summary>
	/// Searches inactive children too. Each component is added only if the label lacks it, so
	/// spawning an effect that already carries them does not add a second copy.
	/// </summary>
	private void TxtEffectAddComponent(GameObject ef)
	{
		UILabel[] labels = ef.GetComponentsInChildren<UILabel>(true);
		foreach (UILabel label in labels)
		{
			if (label.name == TxtLabelName || label.name == WhiteLabelName)
			{
				// UILabelAOE を追加
				if (label.GetComponent<UILabelAOE>() == null)
				{
					UILabelAOE addLabel = label.gameObject.AddComponent<UILabelAOE>();
					addLabel.useDLFont = true;
					addLabel.FontSize = UILabelAOE.FontSizeType.ExtraExtraLarge;
					addLabel.FontColor = UILabelAOE.FontColorType.Default;
				}

				// UILocalizeAOE を追加
				if (label.GetComponent<UILocalizeAOE>() == null)
				{
					UILocalizeAOE localize = label.gameObject.AddComponent<UILocalizeAOE>();
					localize.Key = "TRANSCENDENCE_PIC";
				}
			}
		}
	}
	/// <summary>
	/// Clears the reference after unspawning, so calling it again does nothing.
	/// </summary>
	private void EffectDispose()
	{
		if (this.txtEffect != null) {
			ResourceManager.Unspawn (this.txtEffect);
			this.txtEffect = null;
		}
	}

}
