/*
 * Closing screen for the tutorial. Show runs a PreloadCommand behind the loading indicator, which
 * ends the tutorial in the model, keeps the returned rewards and waits for the hero thumbnail
 * atlas and the title effect prefab to load when needed. Once the command is done, the screen is
 * added under the Tutorial category and Setup fills the reward slots, spawns the title effect and
 * refreshes badges. OnActive plays the effect and a sound. OnHidden restores home UI state and
 * then chains the graphics description and the local-push prompt before running the caller's
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Daughters;
using Sisters;
using Home;
using Chat;

public class TutorialClearScreen : UISceneNode {
	/// <summary>
	/// Loaded or reserved by PreloadCommand and spawned by Setup under titlePosition.
	/// </summary>
	private const string TitleEffectPrefabKey = "Movies/NGUI_eff/BattleText/bt009/bt009_prefab";
	private const string EffectAnimation = "bt009_anim";

	[SerializeField] private GameObject titlePosition;
	private GameObject titleEffectGO;
	private EffectBase titleEffect;
	
	[SerializeField] private GameObject[] rewards;
	[SerializeField] private UISprite[] rewardSprites;
	[SerializeField] private UILabel[] rewardNumLabels;
	[SerializeField] private UILabel unlockStringLabel;
	[SerializeField] private UIPanel panel;
	[SerializeField] private BoxCollider collider;

	private Action onTurnedHidden;
	
	public override string Name {
		get { return "TutorialClearScreen"; }
	}
	
	/// <summary>
	/// Tracks completion with two counters: each pending step adds to required and counts up when
	/// it finishes. isDone is true when they match.
	/// </summary>
	private class PreloadCommand : ILoadingIndicatorCommand
	{
		public bool isDone {
			get { return required == count; }
		}
		
		public IList<ITutorialReward> rewards;
		
		private int count = 0;
		private int required = 0;
		
		public void Process() {
			// Counts the EndTutorial request itself, so isDone stays false until its callback
			// runs.
			required += 1;
			Model.Instance.TutorialModel.EndTutorial((IList<ITutorialReward> rewards)=>{
				this.rewards = rewards;
				
				// The break limits the thumbnail load to one, however many rewards are heroes.
				foreach (ITutorialReward reward in rewards) {
					if (reward.IsHero) {
						required += 1;
						LoadThumbnailHelper.Load(()=>{
							count += 1;
						});
						break;
					}
				}
				
				// No load is needed when the prefab is already held. Otherwise one more step is
				// required until the load callback counts it.
				if (!ResourceManager.ReserveIfContains(TitleEffectPrefabKey)) {
					required += 1;
					ResourceManager.AddLoadRequest(
						TitleEffectPrefabKey, 
						PriorityEnum.Asynchronous, 
						LifeTimeEnum.OnLevelChange, 
						(Type type, string name) => {
							count += 1;
						}
					);
				}
				
				// The EndTutorial step is counted last, after any extra steps were added. For
				// example, with a hero reward and an unloaded effect, required becomes 3 and
				// isDone waits for both loads.
				count += 1;
			});
		}
	}
	
	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.StrongDialog;
		}
	}
	
	/// <summary>
	/// Releases everything loaded under the Tutorial category, including the title effect and
	/// thumbnail atlas.
	/// </summary>
	private void OnDestroy() {
		ResourceManager.KillByCategory(CategoryEnum.Tutorial);
	}

	public static void Show(Action callback=null) {
		var command = new PreloadCommand();
		// The screen is added only after the command reports done, so command.rewards is filled
		// when Setup reads it.
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, ()=>{
			UISceneManager.Instance.AddScreen("Prefabs/Startup/TutorialClearScreen", new TransitionDialog(), CategoryEnum.Tutorial, (GameObject obj) => {
				TutorialClearScreen screen = obj.GetComponent<TutorialClearScreen>();
				screen.Setup(
					command.rewards,
					callback
				);
			}, false, false);
		}, true);
	}

	public override void OnBackKey() {
		OnClick();
	}
	
	public void OnClick() {
		// Ignored during scene transitions and when the root screen is current.
		if (UISceneManager.Instance.State != UISceneManager.StateEnum.Idle
			|| UISceneManager.Instance.Current == UISceneManager.Instance.Root) {
			return;
		}
		
		UISceneManager.Instance.RemoveScreen();
		HomeTopUI.Instance.RefreshSoldierNum();
	}

	protected override void OnActive() {
		base.OnActive();
		
		// Wraps the object spawned in Setup, so Setup must have run before the screen becomes
		// active.
		titleEffect = new AlreadyExistEffect(titleEffectGO);
		titleEffect.Play(EffectAnimation);
		
		SoundManager.Instance.PlaySE("Play_SE_TUTORIAL_FINISH");
	}
	
	protected override void OnHidden() {
		base.OnHidden();
		
		//画面遷移で再度有効にしているが、タッチの状態によっては有効にならないことがあるため、有効にしておく。
		HomeCtrl.Instance.IsPickObjectEnable = true;

		//チュートリアル開始時にストックしていたが開始しなかったストックを復元
		HomeTopUI.RestoreStock();
		
		//デイリーミッション兵科アイコンNEW判定更新（チュートリアル開始時に提供済み扱いにしたのを解除）
		if (HomeTopUI.Instance != null) {
			HomeTopUI.Instance.UpdateShowStateIconBadge();
		}

		if (HomeTopUI.Instance != null) {
			HomeTopUI.Instance.ShowGuideObjective();
		}
		
		var header = UISceneManager.Instance.ResourcesUI;
		// Re-enables the header's menu and civilization buttons.
		header.MenuButton.isEnabled = true;
		header.CivButton.isEnabled = true;
		
        // The caller's callback runs once, after the graphics description and the local-push step
        // have both finished, and is then cleared.
        GraphicsQualityController.ShowInitialDescription(()=>{
			//ローカルプッシュの許可ダイアログ表示を試行
			LocalPushService.InitializeIfNeeded(() =>{
				if (onTurnedHidden != null) {
					onTurnedHidden();
					onTurnedHidden = null;
				}
			});
		});
	}
	
	private const string TitleLabelName = "Label_title";
	private const string TitleShadowLabelName = "Label_title_white";
	private void Setup(IList<ITutorialReward> rewardList, Action onTurnedHidden=null)  {
		this.onTurnedHidden = onTurnedHidden;
		// Fills slots in order and hides any extra ones, e.g. with 4 slots and 2 rewards, slots 2
		// and 3 are hidden. Rewards beyond the slot count are not shown.
		for(int i = 0; i < rewards.Length; i++) {
			if(i < rewardList.Count) {
				rewards[i].SetActive(true);
				if (rewardList[i].IsHero) {
					// Hero rewards take their atlas from the thumbnail loaded during preload,
					// while other rewards keep the slot's current atlas.
					rewardSprites[i].atlas = LoadThumbnailHelper.Get(rewardList[i].SpriteName, CategoryEnum.Tutorial);
				}
				rewardSprites[i].spriteName = rewardList[i].SpriteName;
				rewardNumLabels[i].text = rewardList[i].Num.ToString();
			} else {
				rewards[i].SetActive(false);
			}
		}

		// The count includes every reward, including any that had no slot.
		unlockStringLabel.text = string.Format(DMUtility.GetDicMappedString("TUTORIAL_CLEAR_UNLOCKED"), rewardList.Count);
		
		titleEffectGO = null;
		titleEffectGO = ResourceManager.Spawn(TitleEffectPrefabKey, titlePosition.transform, CategoryEnum.Tutorial, false);
		// Adds the font and localization components to the effect's two title labels when they are
		// missing, so the title shows the localized tutorial-clear text.
		foreach (var labelTransform in titleEffectGO.GetComponentsInChildren<UILabel>(true)) {
			if (labelTransform.name == TitleLabelName
				|| labelTransform.name == TitleShadowLabelName) {
				if (labelTransform.GetComponent<UILabelAOE>() == null) {
					var labelAOE = labelTransform.gameObject.AddComponent<UILabelAOE>();
					labelAOE.useDLFont = true;
					labelAOE.FontSize = UILabelAOE.FontSizeType.BattleLarge;
				}
				if (labelTransform.GetComponent<UILocalizeAOE>() == null) {
					var localize = labelTransform.gameObject.AddComponent<UILocalizeAOE>();
					localize.Key = "TUTORIAL_CLEAR_TITLE";
				}
			}
		}
		titleEffectGO.transform.localPosition = Vector3.zero;
		
		// Sizes the collider to the panel's window.
		collider.size = panel.GetWindowSize();
		
		//左バッジを更新
		LeftBadgesUpdate.Instance.infoBadge.Value = Model.Instance.D.NewsService.UnreadInformationCount;
		LeftBadgesUpdate.Instance.rewardBadge.Value = Model.Instance.D.RewardService.GetCountNotOpenedList();
		LeftBadgesUpdate.Instance.chatBadge.Value = ChatManager.Instance.GetUnreadTalkCount(ChatType.alliance);

		HomeTopUI.Instance.SetSecretBoxSpecialIcon();
	}
}
