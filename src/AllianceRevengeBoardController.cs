/*
 * Shows the rival players the user can take revenge on, one cell per entry.
 * AllianceRevengeContent.PreloadCommand fetches the revenge list and the background texture before
 * the screen opens, and AllianceRevengeContent feeds each entry to an AllianceRevengeCell in
 * CellAt. The cell fills its widgets and, on click, chooses between opening the revenge profile
 * directly, opening it with a looked-up rival alliance rank, or showing a dialog, based on the
 * live alliance dominance state. The callback handed to the profile sets IsMovedProfile, and
 * AllianceRevengeCtrl.OnActive uses that flag to refetch and rebuild the list when the screen
 * becomes active again.
 */
using System;
using System.Collections.Generic;
using DataModel;
using UnityEngine;

public class AllianceRevengeCell : MonoBehaviour
{
	[SerializeField] private UISprite heroSprite;
	[SerializeField] private UILabel playerLevelLabel;
	[SerializeField] private UILabel playerNameLabel;
	
	[SerializeField] private UISprite danTierSprite;
	[SerializeField] private UISprite danTierIconSprite;
	[SerializeField] private UILabel rankInTierLabel;
	[SerializeField] private UIWidget tierWidget;
	[SerializeField] private UISmartGrid tierGrid;
	
	[SerializeField] private UISprite civSprite;
	[SerializeField] private UILabel civAgeLabel;
	
	[SerializeField] private GameObject allianceArea;
	[SerializeField] private UISprite allianceEmblemSprite;
	[SerializeField] private UISprite allianceCountryFlagSprite;
	[SerializeField] private UILabel allianceNameLabel;
	[SerializeField] private UILabel allianceRankingValueLabel;
	
	[SerializeField] private GameObject remainTimeGO;
	[SerializeField] private UILabel remainTimeLabel;

	[SerializeField] private GameObject newBadge;
	[SerializeField] private GameObject successGO;

	/// <summary>
	/// Kept so OnRevengeClick and the dialog callbacks act on the same entry this cell was set up
	/// with.
	/// </summary>
	private IAllianceRevengeInformation info;
	/// <summary>
	/// Snapshot of the dominance state taken at Setup time; OnRevengeClick compares it with the
	/// live state to detect that a dominance opened after this cell was built.
	/// </summary>
	private bool isOpenAllianceDominance;
	private Action clickCallback;

	public void Setup(IAllianceRevengeInformation info, Action clickCallback)
	{
		this.info = info;
		this.clickCallback = clickCallback;
		
		// profile
		heroSprite.atlas = LoadThumbnailHelper.Get(info.RivalPerson.IconGraphic, Daughters.CategoryEnum.Alliance);
		heroSprite.spriteName = info.RivalPerson.IconGraphic;
		playerLevelLabel.text = info.RivalPerson.Level.ToString();
		playerNameLabel.text = info.RivalPerson.Name;

		rankInTierLabel.text = info.RivalPerson.TierText;
		danTierSprite.spriteName = info.RivalPerson.TierSpriteName;
		danTierIconSprite.spriteName = info.RivalPerson.TierIconSpriteName;

		// The tier widget is sized to hold the icon and rank text side by side, at the tier
		// sprite's height. For example, a 40-wide icon and a 60-wide label give width 100, and the
		// grid then re-lays its children to that size.
		int w = danTierIconSprite.width + rankInTierLabel.width;

		tierWidget.SetDimensions(w, danTierSprite.height);
		tierGrid.Reposition();

		civSprite.spriteName = DMUtility.CivilizationToIconName(info.RivalPerson.MainCivilizationID);
		civAgeLabel.text = DMUtility.AgeToRomanNum(info.RivalPerson.Age);

		// alliance
		if(this.info.RivalAlliance == null)
		{
			allianceArea.SetActive(false);
		}
		else
		{
			allianceArea.SetActive(true);
			allianceEmblemSprite.spriteName = info.RivalAlliance.CurrentEmblem.graphic;
			allianceCountryFlagSprite.spriteName = info.RivalAlliance.Country.SymbolGraphic;
			allianceNameLabel.text = info.RivalAlliance.Name;
			string tournamentCommonScoreTitle = DMUtility.GetDicMappedString("ALLIANCE_REVENGELIST_RANKING");
			// An alliance with no rank shows dashes, so the label reads as the title, a colon and
			// "------" inside parentheses.
			string rank = info.RivalAlliance.Rank == null ? "------" : info.RivalAlliance.Rank.Rank.ToString();
			allianceRankingValueLabel.text = string.Format("({0}:{1})", tournamentCommonScoreTitle, rank);
		}

		// A won entry swaps the remaining-time row for the success marker. The time text is still
		// written in both cases.
		remainTimeGO.SetActive(info.Status != Sisters.RevengeStatus.win);
		remainTimeLabel.text = TimeFormat.RemainTime(info.RemainingTime);
		
		newBadge.SetActive(!info.IsRead);
		successGO.SetActive(info.Status == Sisters.RevengeStatus.win);

		IDominanceService svs = Model.Instance.D.DominanceService;
		// True only if a dominance is open and it is an alliance dominance.
		isOpenAllianceDominance = svs.IsOpen && svs.Dominance.IsAllianceDominance;
	}

	/// <summary>
	/// The checks run in a fixed order: no alliance dominance, then not eligible to join, then
	/// stale Setup snapshot, then rival without an alliance. Only an entry that passes all four
	/// gets its rival's alliance rank looked up. Every normal path passes -1 as the rank argument.
	/// </summary>
	public void OnRevengeClick()
	{
		IDominanceService svs = Model.Instance.D.DominanceService;
		
		// 同盟決戦が開催中ではないなら通常のコールバックへ
		if (!svs.IsOpen || !svs.Dominance.IsAllianceDominance)
		{
			Profile.ShowRevenge(info, -1, clickCallback);
			return;
		}

		// 同盟決戦へ参加できないならエントリーまでのガイドダイアログを表示
		if (!svs.CanJoinDominance)
		{
			// 通常どおり挑戦可能
			if (info.RivalAlliance == null)
			{
				Profile.ShowRevenge(info, -1, clickCallback);
				return;
			}
			
			// 対象プレイヤーが同盟に所属しているならエントリーまでのガイドを表示
			ShowAllianceDominanceEntryGuideDialog();
			return;
		}

		// 同盟決戦のデータが最新ではない場合は、再度サーバから同盟決戦データを取得
		if (!isOpenAllianceDominance)
		{
			// The live state shows an alliance dominance that the Setup snapshot did not. The data
			// is refreshed first, then a dialog returns the user to the root scene.
			svs.RefreshDominanceData(ShowAllianceDominanceOpen);
			return;
		}

		// 戦う相手が同盟に所属していないなら、通常どおりの相手に挑戦
		if (info.RivalAlliance == null)
		{
			ShowNoAllianceDominanceBattle();
			return;
		}

		// 同盟決戦が開催しているので、上位同盟かどうか判定
		svs.AllianceDominance.GetRivalAllianceTotalRank(info.RivalPerson.ID,
		                                                rank =>
		                                                {
		                                                	// The rank arrives asynchronously, so the profile
		                                                	// opens only after the lookup calls back.
		                                                	Profile.ShowRevenge(info, rank, clickCallback);
		                                                }
			);
	}

	private void ShowNoAllianceDominanceBattle()
	{
		// Holds the index of the pressed dialog button. If it is still 0 when the dialog closes,
		// nothing happens; any other index opens the normal revenge profile.
		int selected = 0;

		UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_DOMINANCE_ALERT_DES"),
		                    UICommonDialog.ButtonStyle.Negative,
		                    DMUtility.GetDicMappedString("ALLIANCE_DOMINANCE_ALERT_NO"),
		                    UICommonDialog.ButtonStyle.Positive,
		                    DMUtility.GetDicMappedString("ALLIANCE_DOMINANCE_ALERT_YES"),
		                    index => { selected = index; },
		                    true,
		                    () =>
		                    {
		                    	if (selected == 0)
		                    	{
		                    		return;
		                    	}

		                    	Profile.ShowRevenge(info, -1, clickCallback);
		                    },
		                    null);
	}

	/// <summary>
	/// Both guide dialogs clear the scene stack back to the root when their only button is pressed.
	/// </summary>
	private void ShowAllianceDominanceOpen()
	{
		UICommonDialog.Show(DMUtility.GetDicMappedString("ERROR_DIALOG_DOMINANCE_ALLIANCE_VALIDATE_REVENGE_DES"),
		                    UICommonDialog.ButtonStyle.Positive,
		                    DMUtility.GetDicMappedString("ERROR_DIALOG_DOMINANCE_ALLIANCE_VALIDATE_REVENGE_OK"),
		                    index => { UISceneManager.Instance.RemoveUntilRoot(true, false); },
		                    true,
		                    null);
	}

	private void ShowAllianceDominanceEntryGuideDialog()
	{
		UICommonDialog.Show(DMUtility.GetDicMappedString("DOMINANCE_ERROR_ALLIANCE_EVENT_START_BEFORE_BATTLE_DIALOG_DES"),
		                    UICommonDialog.ButtonStyle.Positive,
		                    DMUtility.GetDicMappedString("DOMINANCE_ERROR_ALLIANCE_EVENT_START_BEFORE_BATTLE_DIALOG_DES_OK"),
		                    index => { UISceneManager.Instance.RemoveUntilRoot(true, false); },
		                    true,
		                    null);
	}
}
/**
 * [Sisters07-07728] 同盟報復リストの作成
 */
public class AllianceRevengeCtrl : BasicAllianceListUI
{
	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; }
	}

	protected override void OnActive()
	{
		base.OnActive();

		// Assumes the list provider created for this screen is an AllianceRevengeContent.
		var rlist = listCtrl as AllianceRevengeContent;
		// Refetches only after a cell opened a profile. Setup clears the flag again, so later
		// activations skip the request until another profile is opened.
		if (rlist.IsMovedProfile)
		{
			UISceneManager.StartIndicator();
			Model.Instance.D.AllianceService.GetRevengeList(
				revengeList =>
				{
					UISceneManager.StopIndicator();
					rlist.Setup(revengeList);
					rlist.SetupListView();
				});
		}
	}
	
	public override void InitializeSet()
	{
		base.InitializeSet();
		
		// Uses the texture that the preload command loaded or reserved.
		textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.CategoryEnum.Alliance);
	}
}
/**
 * [Sisters07-07728] 同盟報復リストの作成
 */
public class AllianceRevengeContent : AllianceContentProvide
{
	/// <summary>
	/// Counts outstanding asynchronous loads: required is raised before each request and done after
	/// each completion, so isDone becomes true once every started request has reported back.
	/// </summary>
	public class PreloadCommand : ILoadingIndicatorCommand
	{
		private int required;
		private int done;
		
		public bool isDone { get { return done == required; } }
		
		public IList<DataModel.IAllianceRevengeInformation> RevengeList;
		
		public void Process()
		{
			// The background load is added and counted only when the texture could not already be
			// reserved.
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-hero"))
			{
				required++;
				ResourceManager.AddLoadRequest<Texture2D> ("ui-background.unity3d|bg-window-hero", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			
			required++;
			Model.Instance.D.AllianceService.GetRevengeList(
				revenges =>
				{
					RevengeList = revenges;
					LoadComplete(null, null);
				});
			
			required++;
			// The thumbnail load completes through its own lambda rather than LoadComplete, but it
			// still raises the same done counter.
			LoadThumbnailHelper.Load(
				() =>
				{
					done++;
				});
		}
		
		private void LoadComplete(Type type, string name)
		{
			done++;
		}
	}
	
	public static PreloadCommand GetPreloadCommand()
	{
		return new PreloadCommand();
	}

	/// <summary>
	/// Set by the cell callback when a profile is opened from this list, and cleared by Setup.
	/// </summary>
	public bool IsMovedProfile;

	public AllianceRevengeContent(UnityEngine.Transform root, UIJITContent listView)
		: base(root, listView)
	{}

	private IList<DataModel.IAllianceRevengeInformation> revengeList;
	public void Setup(IList<DataModel.IAllianceRevengeInformation> revengeList)
	{
		// A fresh list resets the flag, so OnActive does not refetch again until another profile
		// visit.
		IsMovedProfile = false;
		this.revengeList = revengeList;
	}

	public override int Len
	{
		get
		{
			// Requires Setup to have run first, because the count comes from the stored list.
			return revengeList.Count;
		}
	}

	protected override string ListEmptyKey
	{
		get
		{
			return "ALLIANCE_DIALOG_REVENGE_NO_USER";
		}
	}

	public override string Name
	{
		get
		{
			return "ALLIANCE_REVENGE_BOARD_TITLE";
		}
	}

	public override string CellPrefabPath
	{
		get
		{
			return "Prefabs/Alliance/AllianceRevengeCell";
		}
	}

	/// <summary>
	/// The callback only marks the list as stale. The refresh itself happens in
	/// AllianceRevengeCtrl.OnActive.
	/// </summary>
	protected override void CellAt(int index, UnityEngine.GameObject cell)
	{
		cell.GetComponent<AllianceRevengeCell>()
			.Setup(revengeList[index],() => { IsMovedProfile = true; });
	}
}
