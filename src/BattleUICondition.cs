/*
 * Shows a pause overlay that lists the battle's victory conditions and then its defeat conditions,
 * or plays a milestone-cleared effect on one victory row, and moves between these phases on screen
 * taps. The static Show pauses the battle, spawns the prefab and calls Setup, then either runs the
 * win-target camera moves through TargetEffectCtrl or opens the win panel at once. OnClick reads
 * the State field to skip a camera move, finish a running GoTweenFlow or move to the next phase,
 * and the flows' completion handlers advance the state when left alone. Prepare refills the rows
 * and the icon each time a panel opens. The overlay ends either through ShowSkip, which fades the
 * screen and resumes the battle, or through OnCloseComplete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Daughters;
using Battle;
using BattleModel;
using Sisters;

public class BattleUICondition : MonoBehaviour {

	[Serializable]
	private struct ConditionComponent {
		public UIWidget Root;
		public UISprite BackgroundImage;
		public UIWidget WinContainer;
		public UISprite NumSprite;
		public UISprite WinConditionSprite;
		public UILabel WinDetailText;
		public UIWidget LoseContainer;
		public UISprite LoseConditionSprite;
		public UILabel LoseDetailText;
		public UISprite CheckSprite;
		public UISprite RippleSprite;
		public UISprite AchieveSprite;
		public UISprite ShineSprite;
	}

	/// <summary>
	/// Win runs the victory panel followed by the defeat panel, Clear shows the victory panel with
	/// the cleared-row effect for clearIndex, and Lose opens the panel with the defeat list
	/// straight away.
	/// </summary>
	public enum DisplayType {
		Win,
		Lose,
		Clear
	}

	/// <summary>
	/// The phases OnClick dispatches on. Camera states mean target camera moves are playing, Open
	/// states mean a panel animation is running, and After states wait for a tap. Skip is set once
	/// the fade-out has begun.
	/// </summary>
	private enum State {
		CameraWin,
		OpenWin,
		AfterWin,
		CameraLose,
		OpenLose,
		AfterLose,
		Finished,
		Skip
	}

	/// <summary>
	/// Seconds during which OnClick ignores further taps after one has been handled.
	/// </summary>
	private const float lockTime = 0.5f;
	/// <summary>
	/// Used both as the 0.1 s stagger between row fade-ins and as the starting scale of the ripple
	/// sprite.
	/// </summary>
	private const float animationShortDuration = 0.1f;
	[SerializeField]
	private UIWidget background;
	[SerializeField]
	private UIWidget container;
	[SerializeField]
	private UIWidget textContainer;
	[SerializeField]
	private BoxCollider bgCollider;
	[SerializeField]
	private UIWidget caption;
	[SerializeField]
	private UILabel captionLabel;
	[SerializeField]
	private UILabel tapLabel;
	[SerializeField]
	private ConditionComponent condition1, condition2, condition3;
	[SerializeField]
	private UITexture conditionTexture;
	[SerializeField]
	private UIWidget conditionTextureStart;
	[SerializeField]
	private UIWidget conditionTextureGoal;

	[SerializeField]
	private Color captionWinGradientTop;
	[SerializeField]
	private Color captionWinGradientBottom;
	[SerializeField]
	private Color captionLoseGradientTop;
	[SerializeField]
	private Color captionLoseGradientBottom;

	[HideInInspector]
	private float openDuration = 0.5f;
	/// <summary>
	/// Setup overrides this to 0.25 s for every spawned instance.
	/// </summary>
	[HideInInspector]
	private float closeDuration = 0.5f;
	[SerializeField]
	private float textFadeDuration = 0.5f;
	[SerializeField]
	private float textDisplayDelay = 0.1f;
	private float checkDuration = 0.3f;
	private float achieveDuration = 0.5f;
	private float rippleDuration = 0.5f;
	private float shineDuration = 0.5f;
	private float shineStartTime = 1.0f;

	private float fadeOutDuration = 0.5f;
	/// <summary>
	/// End values of the background tint fades. Win and Clear finish at Color(0.3, 0, 0, 0.3),
	/// while Lose in OpenLoseCondition finishes at Color(0, 0, 0.3, 0.3).
	/// </summary>
	private float backgroundColorBlendMax = 0.3f;
	private float backgroundAlphaMax = 0.3f;
	/// <summary>
	/// Used as the peak scale of the icon rather than as a time: the icon grows from 0 to 1.3 and
	/// then shrinks back to 1 while it moves.
	/// </summary>
	private float conditionImageScaleDuration = 1.3f;
	private int conditionRowHeight = 84;

	/// <summary>
	/// Recreated in every Prepare call and kept alive until DisposeShineEffect, because
	/// auto-dispose is turned off.
	/// </summary>
	private EffectBase conditionShineEffect = null;

	private Action onClose = null;
	private Action onSkip = null;

	/// <summary>
	/// The active rows in condition order, rebuilt by Prepare. Close and skip set it back to null.
	/// </summary>
	private BattleUICondition.ConditionComponent[] tweenTargets;

	private State state;

	private DisplayType currentType;

	private GoTweenChain blinkAnimation;
	private GoTweenFlow clearAnimation;
	private GoTweenFlow showConditionAnimation;
	private GoTween closeAnimation;

	/// <summary>
	/// Set by OnClick and cleared by UnlockClick lockTime seconds later.
	/// </summary>
	private bool isClick = false;

	/// <summary>
	/// Set to -1 for the Win and Lose displays. A value of 0 marks condition1 as cleared and
	/// condition2 as next, and any other value marks condition2 as cleared and condition3 as next.
	/// </summary>
	private int clearIndex = 0;		//クリアマイルストーンのconditionIndex

	/// <summary>
	/// Starts the full victory-then-defeat sequence with clearIndex -1. skipCallback runs after the
	/// skip fade finishes, and closeCallback runs in OnCloseComplete.
	/// </summary>
	public static void Show(Action skipCallback = null, Action closeCallback = null) {
		Show(DisplayType.Win, -1, skipCallback, closeCallback);
	}

	/// <summary>
	/// Shows the victory list with the cleared-row effect for clearIndex, without a skip callback.
	/// </summary>
	public static void ShowClear(int clearIndex, Action closeCallback = null) {
		Show(DisplayType.Clear, clearIndex, null, closeCallback);
	}

	/// <summary>
	/// Tap handler. It sets the lock first, acts on the current state, and then starts the unlock
	/// coroutine on every tap, including in Finished.
	/// </summary>
	public void OnClick() {
		if(isClick) { return; }
		isClick = true;
		switch (state) {
			// Cuts the camera moves short and opens the panel without the icon intro, but still
			// plays the shine.
			case State.CameraWin:
				TargetEffectCtrl.Instance.SkipTargetCameraMove();
				HideTapLabel();
				currentType = DisplayType.Win;
				OpenWinCondition(false, true);
				break;
			// While the intro flow runs, complete() jumps it to its end, and the win completion
			// then runs with the shine only for Win. If there is no flow yet (the camera callback
			// has just set OpenWin), the full intro starts.
			case State.OpenWin:
				if(showConditionAnimation != null) {
					showConditionAnimation.complete();
					OnCompleteWinCondition(currentType == DisplayType.Win);
				} else {
					OpenWinCondition(true, true);
				}
				break;
			case State.AfterWin:
				OnClickAfterWin();
				break;
			case State.CameraLose:
				OnClickCameraLose();
				break;
			// A tap during OpenLose only finishes a running flow. Without one, nothing happens.
			case State.OpenLose:
				if(showConditionAnimation != null) {
					showConditionAnimation.complete();
					OnCompleteLoseCondition();
				} 
				break;
			// A tap after the defeat list begins the skip fade that ends the overlay.
			case State.AfterLose:
				ShowSkip();
				break;
			case State.Finished: break;
		}
		Game.Instance.Launcher.Launch(UnlockClick());
	}

	/// <summary>
	/// For Clear, a tap closes the overlay. Otherwise the container fades out and the defeat phase
	/// starts from Close's callback.
	/// </summary>
	private void OnClickAfterWin() {
		if (currentType == DisplayType.Clear) {
			OnCloseComplete();
		} else {
			Close(() => {
				state = State.CameraLose;

				// Resets the tint to fully transparent before the defeat camera moves.
				background.color = new Color(0, 0, 0, 0);
				// カメラ演出終了とともにconditionのカメラ演出もStart
				bool hasCameraConditions = TargetEffectCtrl.Instance.CreateLoseTargetEffect(BattleWinLoseConditionModel.LoseConditions, OnAnimationPlayEnd, OnAnimationPlayEnd, OnAllLoseCameraEnd);
				// With no camera moves, the defeat panel opens at once.
				if (!hasCameraConditions) {
					currentType = DisplayType.Lose;
					OpenLoseCondition();
					state = State.OpenLose;
				}
			});
		}
	}

	/// <summary>
	/// Advances the camera only while in a camera phase. Once a tap or timer has opened a panel,
	/// later target-end callbacks are ignored.
	/// </summary>
	private void OnAnimationPlayEnd() {
		if (state == State.OpenWin || state == State.AfterWin || state == State.OpenLose || state == State.AfterLose) {
			return;
		}
		TargetEffectCtrl.Instance.MoveCameraForNextTarget();
	}

	/// <summary>
	/// After the last defeat target, waits 0.5 s on a timer component added to the background
	/// before opening the defeat panel. If a tap has already left CameraLose, the timer's callback
	/// does nothing.
	/// </summary>
	private void OnAllLoseCameraEnd() {
		ShowTouchScreenLabel();
		SecondsLaterCallback slc = background.cachedGameObject.AddComponent<SecondsLaterCallback>();
		slc.time = 0.5f;
		slc.OnComplete = () => {
			if (state != State.CameraLose) {
				return;
			}
			currentType = DisplayType.Lose;
			OpenLoseCondition();
			state = State.OpenLose;
			UnityEngine.Object.Destroy(slc);				
		};
		slc.IsForceUpdate = true;
		slc.CountStart();
	}

	/// <summary>
	/// Removes a pending timer from OnAllLoseCameraEnd, skips any remaining camera moves and opens
	/// the defeat panel directly.
	/// </summary>
	private void OnClickCameraLose() {
		SecondsLaterCallback slc = background.cachedGameObject.GetComponent<SecondsLaterCallback>();
		if (slc) {
			UnityEngine.Object.Destroy(slc);
		}
		TargetEffectCtrl.Instance.SkipTargetCameraMove();
		currentType = DisplayType.Lose;
		OpenLoseCondition();
		state = State.OpenLose;
	}

	/// <summary>
	/// Pauses the battle, then loads the prefab synchronously if it is not already reserved, so
	/// that the Spawn call that follows can find it.
	/// </summary>
	private static void Show(DisplayType type, int clearIndex, Action skipCallback, Action closeCallback) {
		BattleMainModel.Instance.BattlePause();

		if(!ResourceManager.ReserveIfContains("Prefabs/SceneBattle/UI/BattleUICondition")) {
			ResourceManager.AddLoadRequest("Prefabs/SceneBattle/UI/BattleUICondition", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		}

		var ui = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/BattleUICondition", BattleUIController.BattleUILayer.MainEffect);
		BattleUICondition condition = ui.GetComponent<BattleUICondition>();
		condition.Setup(type, clearIndex, skipCallback, closeCallback);
		switch (type) {
		case DisplayType.Win:
			condition.state = State.CameraWin;
			// A null result means there is no victory target to show with the camera.
			BattleWinLoseCondition condi = BattleWinLoseConditionModel.GetCameraMoveCondition();

			if (condi != null) {
				condition.ShowTapSkipLabel();
				// Runs when the camera sequence ends. It only allows the next tap to start the
				// full intro; it does not open the panel itself.
				Action cb = () => {
					condition.state = State.OpenWin;
					condition.ShowTouchScreenLabel();
				};

				bool hasCameraCondition = TargetEffectCtrl.Instance.CreateWinTargetEffect(condi, null, cb);
				// 勝利条件カメラ演出終了して初めて勝利条件が成立
				if (!hasCameraCondition) {
					condition.state = State.OpenWin;
					condition.OpenWinCondition(true, true);					
				}
			} else {
				condition.state = State.OpenWin;
				condition.OpenWinCondition(true, true);
			}
			
			break;
		// Lose and Clear skip the camera and the icon intro and fade the panel in. Because
		// playShineAnimation is false, the shine does not play on completion.
		case DisplayType.Lose:
		case DisplayType.Clear:
			condition.OpenWinCondition(false, false);
			break;
		}
		// Lose plays no sound here. OpenLoseCondition handles its own sound.
		if (type == DisplayType.Clear ) {
			BattleSound.EventManager.Instance.PlayWinConditionEvent();
		} else if (type == DisplayType.Win) {
			BattleSound.EventManager.Instance.PlayPreBattleWinConditionEvent();
		}
	}

	/// <summary>
	/// Resets per-spawn state. It sets the collider to the panel's window size so a tap anywhere
	/// reaches OnClick, and hides the container. The OpenWin state set here is replaced by Show for
	/// Win.
	/// </summary>
	private void Setup(DisplayType displayType, int clearIndex, Action skipCallback, Action closeCallback) {
		closeDuration = 0.25f;
		currentType = displayType;
		this.clearIndex = clearIndex;

		var panelTransform = transform.parent;
		UIPanel panel = panelTransform.GetComponent<UIPanel>();

		NGUIToolsAOE.SetUnifiedAnchorsToZero(
			GetComponent<UIWidget>(),
			panelTransform);

		bgCollider.size = panel.GetWindowSize();
		background.color = new Color(0f, 0f, 0f, 0f);
		onSkip = skipCallback;
		onClose = closeCallback;
		isClick = false;

		state = State.OpenWin;
		container.alpha = 0f;
	}

	private void Prepare() {
		// Lose reads the defeat list. Win and Clear read the victory list, and the icon is chosen
		// from the last victory condition's action type.
		var conditions = currentType == DisplayType.Lose ? BattleWinLoseConditionModel.LoseConditions : BattleWinLoseConditionModel.WinConditions;
		string iconName = null;
		if (currentType == DisplayType.Lose) {
			iconName = "ui-battle-condition.unity3d|img-condition-lose-destroy";
		} else {
			var win = conditions[conditions.Count -1];
			if (win.IsDestroyEnemyBuildingAction) {
				iconName = "ui-battle-condition.unity3d|img-condition-win-destroy";
			} else if (win.IsDestroyEnemyBattalionAction) {
				iconName = "ui-battle-condition.unity3d|img-condition-win-kill";
			} else if (win.ActionType == CampaignActionType.timeout) {
				iconName = "ui-battle-condition.unity3d|img-condition-win-time-out";
			}
		}
		if(!ResourceManager.ReserveIfContains(iconName)) {
			ResourceManager.AddLoadRequest<Texture2D>(iconName, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		}
		conditionTexture.mainTexture = ResourceManager.Get<Texture2D>(iconName);
		conditionTexture.alpha = 1f;

		// The effect is rebuilt at the icon's goal position each time, so that it follows the
		// current type.
		DisposeShineEffect();
		var shineEffectName = currentType == DisplayType.Lose ? "Movies/NGUI_eff/BattleText/bt014/bt014_prefab" : "Movies/NGUI_eff/BattleText/bt013/bt013_prefab";
		if(!ResourceManager.ReserveIfContains(shineEffectName)) {
			ResourceManager.AddLoadRequest(shineEffectName, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		}
		conditionShineEffect = new Effect(shineEffectName, CategoryEnum.Battle);
		conditionShineEffect.Spawn(conditionTexture.cachedTransform, conditionTextureGoal.cachedTransform.position, Vector3.one);
		conditionShineEffect.IsAutoDispose = false;

		// All three rows are hidden first, so rows beyond the condition count stay hidden.
		ConditionComponent[] components = { condition1, condition2, condition3 };
		foreach (var component in components) {
			component.Root.cachedGameObject.SetActive(false);
			component.WinContainer.cachedGameObject.SetActive(false);
			component.LoseContainer.cachedGameObject.SetActive(false);
		}

		var captionText = currentType == DisplayType.Lose ? "CAMPAIGN_BATTLE_CONDITION_DEFEAT_CONDITION" : "CAMPAIGN_BATTLE_CONDITION_VICTORY_CONDITION";
		captionLabel.text = DMUtility.GetDicMappedString(captionText);
		captionLabel.gradientTop = (currentType == DisplayType.Win ? captionWinGradientTop : captionLoseGradientTop);
		captionLabel.gradientBottom = (currentType == DisplayType.Win ? captionWinGradientBottom : captionLoseGradientBottom);

		var backgroundName = currentType == DisplayType.Win ? "bg-list-condition-win" : "bg-list-condition-lose";
		
		// Each condition fills the row at the same index, so the list is expected to hold at most
		// three entries.
		tweenTargets = new ConditionComponent[conditions.Count];
		for (int index = 0, length = conditions.Count; index < length; index++) {
			var condition = conditions[index];
			var component = components[index];
			component.Root.cachedGameObject.SetActive(true);
			component.BackgroundImage.spriteName = backgroundName;
			if (currentType == DisplayType.Lose) {
				component.LoseContainer.cachedGameObject.SetActive(true);
				component.LoseDetailText.text = conditions[index].Description;
				component.LoseConditionSprite.spriteName = DMUtility.GetConditionBackgroundName(condition.IsWinCondition, condition);
			} else {
				component.WinContainer.cachedGameObject.SetActive(true);
				component.WinDetailText.text = conditions[index].Description;
				component.WinConditionSprite.spriteName = DMUtility.GetConditionBackgroundName(condition.IsWinCondition, condition);
			}

			tweenTargets[index] = component;
		}
	}

	/// <summary>
	/// Fills the panel through Prepare, then builds a new flow. With playIconAnimation the timeline
	/// is: icon scales in over 0 to 0.5 s, moves over 1.5 to 2.0 s, caption fades at 2.0 s, tint
	/// and text at 2.3 s, and rows at 2.4 s plus 0.1 s each. With three rows the last row ends at
	/// 2.9 s. Without it, the container and tint fade in together over duration.
	/// </summary>
	private void OpenWinCondition(bool playIconAnimation, bool playShineAnimation, float duration = 0.5f) {
		Prepare();
		// clearIndex -1 means the normal flow, where a tap skips. Clear displays ask for a touch
		// instead.
		if (clearIndex == -1) {
			ShowTapSkipLabel();
		} else {
			ShowTouchScreenLabel();
		}

		// An existing flow is destroyed first, so its completion handler cannot fire for the old
		// panel.
		if(showConditionAnimation != null) {
			showConditionAnimation.destroy();
			showConditionAnimation = null;
		}
		showConditionAnimation = new GoTweenFlow(new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId));
		if (playIconAnimation) {
			container.alpha = 1f;
			textContainer.cachedTransform.localScale = new Vector3(1f, 0.9f, 1f);
			textContainer.alpha = 0f;
			caption.alpha = 0f;
			conditionTexture.alpha = 0f;
			conditionTexture.cachedTransform.position = conditionTextureStart.cachedTransform.position;
			conditionTexture.cachedTransform.localScale = Vector3.zero;

			var scaleConfig = new GoTweenConfig();
			// The tween animates no properties of its own. It acts as a timer whose onUpdate sets
			// alpha and scale from the eased progress.
			scaleConfig.onUpdate(tw => {
				float easingNum = Utility.GetEasingFuncCustomCircOut(tw.totalElapsedTime, 0f, 1f, tw.totalDuration);
				conditionTexture.alpha = Mathf.Lerp(0f, 1f, easingNum);
				conditionTexture.cachedTransform.localScale = Vector3.one * Mathf.Lerp(0f, conditionImageScaleDuration, easingNum);
			});
			scaleConfig.onComplete(tw => {
			conditionTexture.alpha = 1f;
			});
			showConditionAnimation.insert(0f, Go.to(conditionTexture.cachedTransform, 0.5f, scaleConfig));

			// 位置
			var imgDirection = conditionTextureGoal.cachedTransform.position - conditionTextureStart.cachedTransform.position;
			var moveConfig = new GoTweenConfig();
			moveConfig.onUpdate((tw) => {
				float easingNum = Utility.GetEasingFuncCustomCircOut(tw.totalElapsedTime, 0f, 1f, tw.totalDuration);
				conditionTexture.cachedTransform.localScale = Vector3.one * Mathf.Lerp(conditionImageScaleDuration, 1f, easingNum);
				conditionTexture.cachedTransform.position = conditionTextureStart.cachedTransform.position + imgDirection * easingNum;
			});
			moveConfig.onComplete(tw => {
				conditionTexture.cachedTransform.localScale = Vector3.one;
				conditionTexture.cachedTransform.position = conditionTextureGoal.cachedTransform.position;
			});
			showConditionAnimation.insert(1.5f, Go.to(conditionTexture.cachedTransform, 0.5f, moveConfig));

			GoTweenConfig captionFadeConfig = new GoTweenConfig();
			captionFadeConfig.onUpdate(tw => {
				caption.alpha = Mathf.Lerp(0, 1f, tw.totalElapsedTime / tw.totalDuration);
			});
			captionFadeConfig.onComplete(tw => {
				caption.alpha = 1f;
			});
			showConditionAnimation.insert(2.0f, Go.to(caption.cachedTransform, 0.3f, captionFadeConfig));

			GoTweenConfig backgroundFadeConfig = new GoTweenConfig();
			backgroundFadeConfig.onUpdate(tw => {
				float colorA = Mathf.Lerp(0, backgroundColorBlendMax, tw.totalElapsedTime / tw.totalDuration);
				float alpha = Mathf.Lerp(0, backgroundAlphaMax, tw.totalElapsedTime / tw.totalDuration);
				background.color = new Color(colorA, 0f, 0f, alpha);
			});
			backgroundFadeConfig.onComplete(tw => {
				background.color = new Color(backgroundColorBlendMax, 0, 0, backgroundAlphaMax);
			});
			showConditionAnimation.insert(2.3f, Go.to(background.cachedTransform, 0.5f, backgroundFadeConfig));

			GoTweenConfig textFadeConfig = new GoTweenConfig();
			textFadeConfig.onUpdate(tw => {
				float factor = tw.totalElapsedTime / tw.totalDuration;
				textContainer.alpha = Mathf.Lerp(0f, 1f, factor);
				textContainer.cachedTransform.localScale = new Vector3(1f, Mathf.Lerp(0.9f, 1f, factor), 1f);
			});
			textFadeConfig.onComplete(tw => {
				textContainer.alpha = 1f;
				textContainer.cachedTransform.localScale = Vector3.one;
			});
			showConditionAnimation.insert(2.3f, Go.to(textContainer.cachedTransform, 0.3f, textFadeConfig));

			// 詳細のアニメーション
			for (int index = 0; index < tweenTargets.Length; index++) {
				showConditionAnimation.insert(2.4f + animationShortDuration * index, CreateDetailContentsFadein(index, 0.3f));
			}
		} else {
			conditionTexture.cachedTransform.position = conditionTextureGoal.cachedTransform.position;
			conditionTexture.cachedTransform.localScale = Vector3.one;
			container.alpha = 0f;
			textContainer.alpha = 1f;
			// Only the win containers are made opaque here, because the detail fades are not used
			// on this path.
			foreach (var twt in tweenTargets) {
				twt.WinContainer.alpha = 1f;
			}
			caption.alpha = 1;
			conditionTexture.alpha = 1;
			
			GoTweenConfig containerFadeConfig = new GoTweenConfig();
			containerFadeConfig.onUpdate(tw => {
				float factor = tw.totalElapsedTime / tw.totalDuration;
				container.alpha = Mathf.Lerp(0f, 1f, factor);
			});
			containerFadeConfig.onComplete(tw => {
				container.alpha = 1;
			});
			showConditionAnimation.insert(0f, Go.to(container.cachedTransform, duration, containerFadeConfig));

			GoTweenConfig backgroundFadeConfig = new GoTweenConfig();
			backgroundFadeConfig.onUpdate(tw => {
				float colorA = Mathf.Lerp(0, backgroundColorBlendMax, tw.totalElapsedTime / tw.totalDuration);
				float alpha = Mathf.Lerp(0, backgroundAlphaMax, tw.totalElapsedTime / tw.totalDuration);
				background.color = new Color(colorA, 0f, 0f, alpha);
			});
			backgroundFadeConfig.onComplete(tw => {
				background.color = new Color(backgroundColorBlendMax, 0, 0, backgroundAlphaMax);
			});
			showConditionAnimation.insert(0f, Go.to(background.cachedTransform, duration, backgroundFadeConfig));
		}
		// Whichever branch built the flow, its end moves the state to AfterWin.
		showConditionAnimation.setOnCompleteHandler(_ => {
			OnCompleteWinCondition(playShineAnimation);
		});
		showConditionAnimation.play();
	}

	/// <summary>
	/// Plays the shine only when asked, sets AfterWin and drops the finished flow. For a Clear
	/// display it starts the check effect on the cleared row; otherwise it prompts for a touch to
	/// continue.
	/// </summary>
	private void OnCompleteWinCondition(bool isPlayShineAnimation) {
		if (isPlayShineAnimation) {
			conditionShineEffect.Play("bt013_start");
		}

		state = State.AfterWin;
		showConditionAnimation.destroy();
		showConditionAnimation = null;

		if (clearIndex != -1) {
			// For example, clearIndex 1 gives current condition2 and next condition3.
			ConditionComponent currentComponent = clearIndex == 0 ? condition1 : condition2;
			ConditionComponent nextComponent = clearIndex == 0 ? condition2 : condition3;
			PlayClearEffect(currentComponent, nextComponent);
		} else {
			ShowTouchScreenLabel();
		}
	}

	/// <summary>
	/// Swaps the sound to the defeat cue and fades the container and a tint in over duration.
	/// Unlike the win path, there is no icon intro.
	/// </summary>
	private void OpenLoseCondition(float duration = 0.5f) {
		Prepare();
		BattleSound.EventManager.Instance.StopWinLoseConditionEvent();
		BattleSound.EventManager.Instance.PlayPreBattleLoseConditionEvent();
		if (showConditionAnimation != null) {
			showConditionAnimation.destroy();
			showConditionAnimation = null;
		}
		showConditionAnimation = new GoTweenFlow(new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId));

		conditionTexture.cachedTransform.position = conditionTextureGoal.cachedTransform.position;
		conditionTexture.cachedTransform.localScale = Vector3.one;
		container.alpha = 0f;
		textContainer.alpha = 1f;
		foreach (var twt in tweenTargets) {
			twt.LoseContainer.alpha = 1f;
		}
		caption.alpha = 1;
		conditionTexture.alpha = 1;

		GoTweenConfig containerFadeConfig = new GoTweenConfig();
		containerFadeConfig.onUpdate(tw => {
			float factor = tw.totalElapsedTime / tw.totalDuration;
			container.alpha = Mathf.Lerp(0f, 1f, factor);
		});
		containerFadeConfig.onComplete(tw => {
			container.alpha = 1;
		});
		showConditionAnimation.insert(0f, Go.to(container.cachedTransform, duration, containerFadeConfig));

		GoTweenConfig backgroundFadeConfig = new GoTweenConfig();
		backgroundFadeConfig.onUpdate(tw => {
			var colorA = Mathf.Lerp(0, backgroundColorBlendMax, tw.totalElapsedTime / tw.totalDuration);
			var alpha = Mathf.Lerp(0, backgroundAlphaMax, tw.totalElapsedTime / tw.totalDuration);
			// Lose ends blue, Color(0, 0, 0.3, 0.3). Any other type ends red.
			if(currentType == DisplayType.Lose) {
				background.color = new Color(0f, 0f, colorA, alpha);
			} else {
				background.color = new Color(colorA, 0f, 0f, alpha);
			}
		});
		backgroundFadeConfig.onComplete(tw => {
			if (currentType == DisplayType.Lose) {
				background.color = new Color(0, 0, backgroundColorBlendMax, backgroundAlphaMax);
			} else {
				background.color = new Color(backgroundColorBlendMax, 0, 0, backgroundAlphaMax);
			}
		});
		showConditionAnimation.insert(0f, Go.to(background.cachedTransform, duration, backgroundFadeConfig));
		
		showConditionAnimation.setOnCompleteHandler(_ => {
			OnCompleteLoseCondition();
		});
		showConditionAnimation.play();
	}

	/// <summary>
	/// Plays the defeat shine, moves to AfterLose, drops the flow and prompts for the tap that
	/// starts the skip fade.
	/// </summary>
	private void OnCompleteLoseCondition() {
		conditionShineEffect.Play("bt014");

		state = State.AfterLose;
		showConditionAnimation.destroy();
		showConditionAnimation = null;

		ShowTouchScreenLabel();
	}

	/// <summary>
	/// Returns null for an index past the active rows. Otherwise it returns a tween that fades that
	/// row's Win or Lose container from 0 to 1.
	/// </summary>
	private GoTween CreateDetailContentsFadein(int index, float duration) {
		if (index >= tweenTargets.Length) {
			return null;
		}

		var component = tweenTargets[index];
		var targetContainer = currentType == DisplayType.Win ? component.WinContainer : component.LoseContainer;
		GoTweenConfig tweenConfig = new GoTweenConfig();
		tweenConfig.onUpdate(tw => {
			float factor = tw.totalElapsedTime / tw.totalDuration;
			targetContainer.alpha = Mathf.Lerp(0f, 1f, factor);
		});
		tweenConfig.onComplete(tw => {
			targetContainer.alpha = 1;
		});
		tweenConfig.setId(UIAnimationUtil.AnimationId);
		return Go.to(targetContainer.cachedTransform, duration, tweenConfig);
	}

	/// <summary>
	/// Fades the container from 1 to 0 over closeDuration (0.25 s after Setup). It then runs
	/// closeEndAction, hides the clear effect sprites of the row pair chosen by clearIndex, and
	/// releases the tween.
	/// </summary>
	private void Close(Action closeEndAction = null) {
		var closeConfig = new GoTweenConfig()
			.onUpdate(tween => {
				var factor = tween.totalElapsedTime / tween.totalDuration;
				var alpha = Mathf.Lerp(1f, 0f, factor);
				container.alpha = alpha;
			})
			.onComplete(_ => {
				if (closeEndAction != null) {
					closeEndAction();
				}
				if (clearIndex != -1) {
					ConditionComponent currentComponent = clearIndex == 0 ? condition1 : condition2;
					ConditionComponent nextComponent = clearIndex == 0 ? condition2 : condition3;
					InitClearEffect(currentComponent, nextComponent);
				}
				if (closeAnimation != null) {
					closeAnimation.destroy();
					closeAnimation = null;
				}
			});
		closeAnimation = Go.to(container, closeDuration, closeConfig);
	}

	/// <summary>
	/// Ends the overlay behind a screen fade. The guard makes repeated taps start only one fade.
	/// Animations and the shine are stopped before the fade begins.
	/// </summary>
	private void ShowSkip() {
		if (state == State.Skip) { return; }
		state = State.Skip;

		BattleSound.EventManager.Instance.StopWinLoseConditionEvent();

		DestoryConditionAnimation();
		DestroyClearAnimation();
		DisposeShineEffect();

		//フェード開始
		Fade.Instance.FadeOut(delegate(bool fadein) {
			background.color = new Color(0f, 0f, 0f, 0f);
			BattleConditionCountManager.Instance.OnWinConditionAchieved();
			TargetEffectCtrl.Instance.CreateLoseTargetEffect(BattleWinLoseConditionModel.LoseConditions);
			TargetEffectCtrl.Instance.CreateWinTargetEffect(BattleWinLoseConditionModel.GetCurrentWinCondition());
			container.alpha = 0f;
			tweenTargets = null;
			HideTapLabel();
				
			BattleModel.BattleGarrisonModel data = BattleModel.BattleGarrisonModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
			UnityEngine.Camera.main.GetComponent<BattleCamera>().MoveForTarget(data.CenterPosition, 0, null);
			// After the fade-in, resumes the battle, calls onSkip once and unspawns the instance
			// if the resource manager still holds it as used.
			Fade.Instance.FadeIn(delegate(bool fadeout) {
				BattleMainModel.Instance.BattleResume(false);

				//スキップコールバック呼び出し
				if(onSkip != null) {
					onSkip();
					onSkip = null;
				}

				//インスタンスを破棄
				if (ResourceManager.IsContainsUsed(this.gameObject)) {
					ResourceManager.Unspawn(this.gameObject);
				}
			});
		});
	}

	private void ShowTouchScreenLabel() {
		ShowTapLabel("CAMPAIGN_BATTLE_DATA_CHECK_CONDITION_CHECK_TOUCH_SCREEN");
	}	

	private void ShowTapSkipLabel() {
		ShowTapLabel("CAMPAIGN_BATTLE_EFFECT_TAP_TO_SKIP");
	}
	/// <summary>
	/// Destroys any previous blink loop before starting a new one, so only one loop drives the
	/// label's alpha.
	/// </summary>
	private void ShowTapLabel(string labelKey) {
		if (blinkAnimation != null) {
			blinkAnimation.destroy();
		}
		tapLabel.text = DMUtility.GetDicMappedString(labelKey);
		tapLabel.cachedGameObject.SetActive(true);
		tapLabel.alpha = 1f;
		blinkAnimation = UIAnimationUtil.BlinkingLoopAnimation(tapLabel, 1.0f);
		blinkAnimation.play();
	}

	private void HideTapLabel() {
		if (blinkAnimation != null) {
			blinkAnimation.destroy();
		}
		tapLabel.cachedGameObject.SetActive(false);
	}

	/// <summary>
	/// Marks the overlay finished and calls onClose before tearing down animations and the effect.
	/// It then unspawns the instance if it is pool-managed and resumes the battle that Show paused.
	/// </summary>
	private void OnCloseComplete() {
		state = State.Finished;
		tweenTargets = null;
		if (onClose != null) {
			onClose();
		}
		HideTapLabel();

		DestoryConditionAnimation();
		DestroyClearAnimation();
		DisposeShineEffect();

		//インスタンスを破棄
		if (ResourceManager.IsPoolManaged(this.gameObject)) {
			ResourceManager.Unspawn(this.gameObject);
		}

		//ポーズ解除
		BattleMainModel.Instance.BattleResume(false);
	}

	/// <summary>
	/// Needs the row's check, achieve and ripple sprites and the next row's shine sprite. If any is
	/// missing, no effect plays. The check sprite shrinks from 3x to 1x over 0.3 s and then reports
	/// the achievement. The achieve sprite shrinks from 2x over 0.5 s and then fades. The ripple
	/// runs from 0.3 s to 0.8 s, growing from 0.1x while it fades.
	/// </summary>
	private void PlayClearEffect(ConditionComponent currentComponent, ConditionComponent nextComponent) {
		if (currentComponent.CheckSprite == null || currentComponent.AchieveSprite == null 
			|| currentComponent.RippleSprite == null || nextComponent.ShineSprite == null) {
			return;
		}

		var clearFlow = new GoTweenFlow();
		var checkConfig = new GoTweenConfig()
			.onInit(_ => {
				currentComponent.CheckSprite.cachedTransform.localScale = Vector3.one * 3f;
				currentComponent.CheckSprite.cachedGameObject.SetActive(true);
			})
			.scale(Vector3.one, false)
			.setId(UIAnimationUtil.ForcePlayAnimationId)
			.onComplete(_ => {
				BattleConditionCountManager.Instance.OnWinConditionAchieved();
			});
		clearFlow.insert(0, Go.to(currentComponent.CheckSprite.cachedTransform, checkDuration, checkConfig));

		var achieveConfig = new GoTweenConfig()
			.onInit(_ => {
				currentComponent.AchieveSprite.cachedGameObject.SetActive(true);
				currentComponent.AchieveSprite.cachedTransform.localScale = Vector3.one * 2;
				currentComponent.AchieveSprite.alpha = 1.0f;
			})
			.scale(Vector3.one, false)
			.onComplete(_ => {
				CreateFadeOutTween(currentComponent.AchieveSprite);
			})
			.setId(UIAnimationUtil.ForcePlayAnimationId);
		clearFlow.insert(0, Go.to(currentComponent.AchieveSprite.cachedTransform, achieveDuration, achieveConfig));

		var rippleConfig = new GoTweenConfig()
			.onInit(_ => {
				currentComponent.RippleSprite.cachedGameObject.SetActive(true);
				currentComponent.RippleSprite.cachedTransform.localScale = Vector3.one * animationShortDuration;
				currentComponent.RippleSprite.alpha = 1.0f;
			})
			.onBegin(_ => {
				CreateFadeOutTween(currentComponent.RippleSprite);
			})
			.scale(Vector3.one, false)
			.setId(UIAnimationUtil.ForcePlayAnimationId);
		clearFlow.insert(checkDuration, Go.to(currentComponent.RippleSprite.cachedTransform, rippleDuration, rippleConfig));

		clearFlow.play();
		clearAnimation = clearFlow;
	}

	/// <summary>
	/// Fades the widget out over fadeOutDuration (0.5 s) under the force-play animation id, after
	/// an optional delay.
	/// </summary>
	private GoTween CreateFadeOutTween(UIRect animRoot, float delay = 0f) {
		return UIAnimationUtil.FadeOut(animRoot, UIAnimationUtil.ForcePlayAnimationId, fadeOutDuration, delay);
	}

	/// <summary>
	/// Hides the ripple, the achieve sprite and the next row's shine, so they start hidden the next
	/// time the effect plays. The check sprite is left as it is.
	/// </summary>
	private void InitClearEffect(ConditionComponent currentComponent, ConditionComponent nextComponent) {
		currentComponent.RippleSprite.cachedGameObject.SetActive(false);
		currentComponent.AchieveSprite.cachedGameObject.SetActive(false);
		nextComponent.ShineSprite.cachedGameObject.SetActive(false);
	}

	private void DestoryConditionAnimation() {
		if (showConditionAnimation != null) {
			showConditionAnimation.destroy();
			showConditionAnimation = null;
		}
	}

	private void DisposeShineEffect() {
		if (conditionShineEffect != null) {
			conditionShineEffect.Dispose();
			conditionShineEffect = null;
		}
	}

	private void DestroyClearAnimation() {
		if (clearAnimation != null) {
			clearAnimation.destroy();
			clearAnimation = null;
		}
	}

	/// <summary>
	/// Keeps taps locked for lockTime (0.5 s) after each handled tap.
	/// </summary>
	private IEnumerator UnlockClick() {
		yield return new WaitForSeconds(lockTime);
		isClick = false;
	}
}
