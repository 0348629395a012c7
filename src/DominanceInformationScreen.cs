/*
 * Shows one dominance event's information screen, in a personal or an alliance variant. Show first
 * runs a PreloadCommand through the loading indicator so the background texture is ready, then
 * adds the prefab and calls Setup with the event and the player's data. Setup fills the class,
 * point, rank and clear-time labels, the alliance emblem and name, the member-info button state,
 * the achievement-reward object and the header title, using "----" wherever data is missing. The
 * button handlers send the player to the ranking, reward, help and objective screens, picking the
 * alliance or personal version from the same IsAllianceDominance flag that chose the prefab.
 */
using UnityEngine;
using NDomination = DataModel;

public class DominanceInformationScreen : UISceneNode {
	[SerializeField]
	private UITextureBackground background = null;
	[SerializeField]
	private GameObject achievementRewardObj = null;
	[SerializeField]
	private UILabel classLabel = null;
	[SerializeField]
	private UILabel totalPointLabel = null;
	[SerializeField]
	private UILabel totalRankLabel = null;
	[SerializeField]
	private UILabel highScorePointLabel = null;
	[SerializeField]
	private UILabel highScoreRankLabel = null;
	[SerializeField]
	private UILabel timePointLabel = null;
	[SerializeField]
	private UILabel timeRankLabel = null;
	[SerializeField]
	private UISprite allianceEmblemSprite = null;
	[SerializeField]
	private UILabel allianceNameLabel = null;
	[SerializeField]
	private UIButtonAOE memberInfoButton = null;

	/// <summary>
	/// Placeholder text for labels that have no data, and for any rank that comes back as 0.
	/// </summary>
	private static readonly string NoRankingValue = "----";

	public override string Name { get; set; }

	public override UISceneAttributes Attributes
	{
		get
		{
			// Name is always set from GetDicMappedString in Setup, so the header receives text
			// that is already mapped.
			return UISceneAttributes.ButtonClose |
						 UISceneAttributes.WeakHeader |
						 UISceneAttributes.WeakFrame |
						 UISceneAttributes.NonLocalizeHeader;
		}
	}

	/// <summary>
	/// Set only in Setup, so the click handlers, which read it directly, need Setup to have run
	/// first.
	/// </summary>
	private NDomination.IDominance dominance;
	private NDomination.IBaseDominanceData dominanceData;
	private long remainingSeconds;
	private bool isCloseStatus;
	/// <summary>
	/// True only when data was passed and the prefab has a member-info button; it gates
	/// OnClickMemberInfoButton.
	/// </summary>
	private bool enableDisplayMemberInfo;

	/// <summary>
	/// Counts the loads it starts against the loads that have finished. If the texture is already
	/// held, required stays 0 and isDone is true right away.
	/// </summary>
	class PreloadCommand : ILoadingIndicatorCommand
	{
		private int required = 0;
		private int done = 0;
		private string backgroundBundleName;

		public PreloadCommand(bool isAllianceDominance)
		{
			backgroundBundleName = (isAllianceDominance) ? "ui-background.unity3d|bg-window-dominance" : "ui-background.unity3d|bg-window-dominance";
		}

		public bool isDone
		{
			get
			{
				return this.required == this.done;
			}
		}

		public void Process()
		{
			// The load is requested and counted only when ReserveIfContains returns false; the
			// main-thread callback raises done, and isDone turns true once it matches required.
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-dominance"))
			{
				++this.required;
				ResourceManager.AddLoadRequest<Texture2D>(backgroundBundleName,
					res:   Daughters.LifeTimeEnum.OnLevelChange,
					pri:   Daughters.PriorityEnum.Asynchronous,
					callbackToMainThread:   (type, name) => ++this.done
				);
			}
		}
	}

	/// <summary>
	/// Setup is private, so this is the way in: the prefab path follows IsAllianceDominance, and
	/// the setup callback hands both arguments to the spawned component.
	/// </summary>
	public static void Show(NDomination.IDominance dominance, NDomination.IBaseDominanceData dominanceData)
	{
		string prefabName = (dominance.IsAllianceDominance) ?
			"Prefabs/Dominance/AllianceDominanceInformationScreen" :
			"Prefabs/Dominance/DominanceInformationScreen";

		// The screen is added only after the preload command reports done, so the
		// ResourceManager.Get call in Setup finds the texture.
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(
			new PreloadCommand(dominance.IsAllianceDominance),
			() => {
				UISceneManager.Instance.AddScreen(
					prefabPath          : prefabName,
					transition          : new TransitionBottom(),
					category            : Daughters.CategoryEnum.PreBattle,
					setup               : (go) =>
						go.GetComponent<DominanceInformationScreen>().Setup(dominance, dominanceData)
				);
		}, true);
	}

	public void OnClickHelpButton() {
		HelpDetailScreen.Helper.ShowDominanceInfo();
	}

	public void OnClickMemberInfoButton() {
		// Without player data, a dialog is shown instead and the member ranking list is not
		// opened.
		if(!this.enableDisplayMemberInfo) {
			UICommonDialog.Show(
				mainText         : DMUtility.GetDicMappedString("ALLIANCE_DOMINANCE_RESULT_TERM_ALERT_DES"),
				style0           : UICommonDialog.ButtonStyle.Positive,
				text0            : DMUtility.GetDicMappedString("ALLIANCE_DOMINANCE_RESULT_TERM_ALERT_DES_OK"),
				callback         : null
			);

			return;
		}

		RankingScreen.ShowAllianceDominanceMemberRankingList();
	}

	public void OnClickRankingButton() {
		if(this.dominance.IsAllianceDominance) {
			RankingScreen.ShowAllianceDominanceEventRankingList();
		} else {
			RankingScreen.ShowDominanceRankingList();
		}
	}

	public void OnClickRankingRewardButton() {
		if (this.dominance.IsAllianceDominance) {
			RewardScreen.ShowAllianceDominanceRankingRewardList();
		}
		else {
			RewardScreen.ShowDominanceRankingRewardList();
		}
	}

	public void OnClickAchievementRewardButton() {
		ObjectiveList.Show(ObjectiveList.TabMode.Event);
	}

	protected override void OnActive()
	{
		base.OnActive();
		// isCloseStatus is reset to false in Setup; if it is true when the screen becomes active
		// again, the screen removes itself.
		if(this.isCloseStatus)
		{
			UISceneManager.Instance.RemoveScreen();
		}
	}

	void OnEnable() {
		// Runs only after Setup has stored the dominance. It reapplies the dimmed look to a
		// disabled member-info button when the button's state does not match.
		if(this.dominance != null &&
			 this.memberInfoButton != null &&
			 !this.enableDisplayMemberInfo &&
			 this.memberInfoButton.bright != this.enableDisplayMemberInfo
		) {
			this.memberInfoButton.bright = this.enableDisplayMemberInfo;
		}
	}

	private void Setup(NDomination.IDominance dominance, NDomination.IBaseDominanceData dominanceData) {
		this.dominance = dominance;
		this.dominanceData = dominanceData;
		this.remainingSeconds = long.MinValue;
		this.isCloseStatus = false;

		this.background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-dominance", Daughters.CategoryEnum.PreBattle);

		// Stays 0 unless this is a PvP dominance with data.
		int divisionId = 0;
		if(dominanceData != null) {
			if(this.dominance.IsAllianceDominance) {
				this.SetAllianceInfo();
				// Alliance scores are written only when the data object is IAllianceDominance.
				// Otherwise the point labels keep their prefab text unless the PvP branch below
				// sets them.
				if(dominanceData is NDomination.IAllianceDominance) {
					this.totalPointLabel.text = ((NDomination.IAllianceDominance)dominanceData).GetAllianceScore(Sisters.DominanceRankingAwardType.total).ToString();
					this.highScorePointLabel.text = ((NDomination.IAllianceDominance)dominanceData).GetAllianceScore(Sisters.DominanceRankingAwardType.high_score).ToString();
				}
			}

			// Runs after the alliance branch, so when both flags are set the PvP high scores
			// overwrite the alliance scores. If no tier division matches divisionId, classLabel
			// keeps its prefab text.
			if(this.dominance.IsPvPDominance) {
				divisionId = dominanceData.DivisionId;
				for(var i = 0; i < this.dominance.TierDivisions.Count; ++i) {
					var tierDivision = this.dominance.TierDivisions[i];
					if(divisionId == tierDivision.DivisionId) {
						this.classLabel.text = DMUtility.GetDicMappedString(tierDivision.Name);
						break;
					}
				}

				this.totalPointLabel.text     = dominanceData.GetHighScore(Sisters.DominanceRankingAwardType.total).ToString();
				this.highScorePointLabel.text = dominanceData.GetHighScore(Sisters.DominanceRankingAwardType.high_score).ToString();
			}

			var totalRank = dominanceData.GetRank(Sisters.DominanceRankingAwardType.total);
			// A rank of 0 shows "----", for example GetRank returning 0 for total.
			this.totalRankLabel.text      = (totalRank == 0)    ? NoRankingValue : totalRank.ToString();
			var highScoreRank = dominanceData.GetRank(Sisters.DominanceRankingAwardType.high_score);
			this.highScoreRankLabel.text  = (highScoreRank == 0)    ? NoRankingValue : highScoreRank.ToString();

			// The time row is filled only when the prefab has a timeRankLabel and the event is
			// PvP. The score goes through Permillion.ToRate and is multiplied by 1000 before
			// formatting, and both labels show "----" whenever the time rank is 0, even if a score
			// exists.
			if(this.timeRankLabel != null && this.dominance.IsPvPDominance) {
				var bossTimeHighScore = dominanceData.GetHighScore(Sisters.DominanceRankingAwardType.time);
				var timeRank          = dominanceData.GetRank(Sisters.DominanceRankingAwardType.time);
				this.timePointLabel.text      = (timeRank == 0) ? NoRankingValue : TimeFormat.BattleElapsedTime(NDomination.Permillion.ToRate(bossTimeHighScore) * 1000.0);
				this.timeRankLabel.text       = (timeRank == 0) ? NoRankingValue : timeRank.ToString();
			}
		} else {
			// With no data, every label gets the placeholder. The time labels are null-checked
			// because a prefab may leave them unassigned.
			this.classLabel.text          = NoRankingValue;
			this.totalPointLabel.text     = NoRankingValue;
			this.totalRankLabel.text      = NoRankingValue;
			this.highScorePointLabel.text = NoRankingValue;
			this.highScoreRankLabel.text  = NoRankingValue;
			if(this.timePointLabel != null) {
				this.timePointLabel.text = NoRankingValue;
			}
			if(this.timeRankLabel != null) {
				this.timeRankLabel.text = NoRankingValue;
			}
			if(this.dominance.IsAllianceDominance) {
				this.SetAllianceInfo();
			}
		}

		if(this.memberInfoButton != null) {
			// The button's brightness and the click gate both follow whether data exists.
			this.enableDisplayMemberInfo = (dominanceData != null);
			this.memberInfoButton.bright = this.enableDisplayMemberInfo;
		}

		// 達成報酬ボタン表示切り替え
		bool isEventOpen = (this.dominance.EventStatus == NDomination.DominanceEventStatus.OPEN);
		this.achievementRewardObj.SetActive(isEventOpen);

		string headerTitle = string.Empty;
		// Open alliance event uses the progress title, open personal event uses the event-info
		// title, and any other status uses the end-result title.
		if (isEventOpen) {
			if (this.dominance.IsAllianceDominance) {
				headerTitle = "DOMINANCE_ALLIANCE_RESULT_TOTAL_PROGRESS";
			} else {
				headerTitle = "DOMINANCE_EVENT_INFO_TITLE";	
			}
		} else {
			headerTitle = "DOMINANCE_END_RESULT_TITLE";
		}

		this.Name = DMUtility.GetDicMappedString(headerTitle);
	}

	/// <summary>
	/// Reads the player's own alliance from AllianceService, not from the dominance data. Without
	/// an alliance, the emblem is cleared and the name shows the placeholder.
	/// </summary>
	private void SetAllianceInfo() {
		var alliance = Model.Instance.D.AllianceService.MyAlliance;
		if(alliance != null) {
			this.allianceEmblemSprite.spriteName  = alliance.CurrentEmblem.graphic;
			this.allianceNameLabel.text           = alliance.Name;
		} else {
			this.allianceEmblemSprite.spriteName  = string.Empty;
			this.allianceNameLabel.text           = NoRankingValue;
		}
	}
}
