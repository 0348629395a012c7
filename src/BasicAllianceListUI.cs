/*
 * Hosts one alliance list screen and the static entry points that open it. Each Show method calls
 * Preload for a content type, which runs that type's loading command behind the loading indicator
 * and hands the finished command back. SetupListViewContent then adds the prefab screen and calls
 * Setup<T> to build the matching content controller over the scroll area. It lets the caller fill
 * the controller from the command's data and copies the controller's Name into the screen title.
 * OnShowing later asks the controller to build its list items, and OnUnspawn empties the list and
 * destroys the controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sisters;
using DataModel;

/// <summary>
/// 同盟ノード_基礎有１_リストUI
/// </summary>
public class BasicAllianceListUI : BasicAllianceWidget
{
	/// <summary>
	/// Scroll view handed to every content controller that Setup creates; it is emptied both on
	/// unspawn and whenever the component is disabled.
	/// </summary>
	[SerializeField] public UIJITContent scrollArea;
	private string titleName;

	/// <summary>
	/// Assigned only by Setup; OnShowing and OnUnspawn call it without a null check, so Setup must
	/// run before the screen is shown or unspawned.
	/// </summary>
	protected AllianceContentProvide listCtrl;

	/// <summary>
	/// ノード名
	/// </summary>
	public override string Name { get { return titleName; } }

	/// <summary>
	/// 管理クラス取得.
	/// </summary>
	protected T GetContent<T>() where T : AllianceContentProvide
	{
		return listCtrl as T;
	}

	/// <summary>
	/// 同盟リスト 初期セットアップ.
	/// </summary>
	public T Setup<T>() where T : AllianceContentProvide
	{
		var cntType = typeof(T);

		// Matching compares exact types, so a subclass of a listed controller matches no branch
		// and leaves listCtrl as it was; the throw below only catches that on a first call, when
		// listCtrl is still null.
		if (cntType == typeof(AllianceRankingContent))
		{
			listCtrl = new AllianceRankingContent(this.transform, this.scrollArea);
		}
		else if (cntType == typeof(AllianceContributionLogContent))
		{
			listCtrl = new AllianceContributionLogContent(this.transform, this.scrollArea);
		}
		else if (cntType == typeof(AllianceEmblemListContent))
		{
			listCtrl = new AllianceEmblemListContent(this.transform, this.scrollArea);
		}
		else if (cntType == typeof(AllianceListContent))
		{
			listCtrl = new AllianceListContent(this.transform, this.scrollArea);
		}
		else if (cntType == typeof(ApplicantsContent))
		{
			listCtrl = new ApplicantsContent(this.transform, this.scrollArea);
		}
		else if (cntType == typeof(AllianceBbsContent))
		{
			// The board and activity log controllers are the only ones that also receive this
			// widget itself.
			listCtrl = new AllianceBbsContent(this.transform, this.scrollArea, this);
		}
		else if (cntType == typeof(AllianceActivityLogContent))
		{
			listCtrl = new AllianceActivityLogContent(this.transform, this.scrollArea, this);
		}
		else if (cntType == typeof(AllianceScoutBoardContent))
		{
			listCtrl = new AllianceScoutBoardContent(this.transform, this.scrollArea);
		}
		else if (cntType == typeof(AllianceRevengeContent))
		{
			listCtrl = new AllianceRevengeContent(this.transform, this.scrollArea);
		}

		if (listCtrl == null)
		{
			throw new UnityException("no initialized setting !! [BasicAllianceListUI#Setup]");
		}

		// 初回画面初期化
		InitializeSet();

		// The created controller's type equals T, so this cast does not yield null.
		return listCtrl as T;
	}

	/// <summary>
	/// 破棄時イベント.
	/// </summary>
	public override void OnUnspawn()
	{
		base.OnUnspawn();

		// リスト 削除.
		scrollArea.Empty();

		// コンテンツ 破棄.
		listCtrl.Destroy();
	}

	/// <summary>
	/// 初回画面初期化
	/// </summary>
	public virtual void InitializeSet()
	{

	}

	/// <summary>
	/// 表示直後.
	/// </summary>
	protected override void OnShowing()
	{
		base.OnShowing();

		// 初期リストアイテム 生成.
		listCtrl.SetupListView();
	}

	/// <summary>
	/// The title is copied from view.Name only after onSetupCallback has filled the controller, so
	/// the Name reflects the data just supplied.
	/// </summary>
	private static void SetupListViewContent<T>(
		Action<T> onSetupCallback,
		string resPath,
		Transition transition = null) where T : AllianceContentProvide
	{
		UISceneManager.Instance.AddScreen(resPath, transition, Daughters.CategoryEnum.Alliance, (go) =>
		{
			var allyListUI = go.GetComponent<BasicAllianceListUI>();
			var view = allyListUI.Setup<T>();
			onSetupCallback(view);
			allyListUI.titleName = view.Name;
		}, false, false);
	}

	/// <summary>
	/// 無効化時
	/// </summary>
	void OnDisable()
	{
		scrollArea.Empty();
	}

	/// <summary>
	/// Loading command factories keyed by content type; a type missing here, such as
	/// AllianceEmblemListContent, makes Preload call onComplete(null) at once without loading
	/// anything.
	/// </summary>
	private static IDictionary<Type, Func<ILoadingIndicatorCommand>> preloadFuncs = new Dictionary<Type, Func<ILoadingIndicatorCommand>>()
		{
			{ typeof(AllianceListContent), AllianceListContent.GetPrelaodCommand },
			{ typeof(ApplicantsContent), ApplicantsContent.GetPrelaodCommand },
			{ typeof(AllianceBbsContent), AllianceBbsContent.GetPrelaodCommand },
			{ typeof(AllianceActivityLogContent), AllianceActivityLogContent.GetPrelaodCommand },
			{ typeof(AllianceScoutBoardContent), AllianceScoutBoardContent.GetPrelaodCommand },
			{ typeof(AllianceContributionLogContent), AllianceContributionLogContent.GetPrelaodCommand },
			{ typeof(AllianceRankingContent), AllianceRankingContent.GetPrelaodCommand },
			{ typeof(AllianceRevengeContent), AllianceRevengeContent.GetPreloadCommand},
		};

	public static void Preload<T>(Action<ILoadingIndicatorCommand> onComplete, object parm = null) where T : AllianceContentProvide
	{
		var contentType = typeof(T);

		if (!preloadFuncs.ContainsKey(contentType))
		{
			onComplete(null);
		}
		else
		{
			var cmd = preloadFuncs[contentType]();

			// Only the member list command takes the extra argument; ShowAllianceMemberList passes
			// the other alliance here, or null for the player's own alliance.
			if(contentType == typeof(AllianceListContent))
			{
				var c = cmd as AllianceListContent.PreloadCommand;
				c.SetOtherAllianceInfo(parm);
			}

			// onComplete receives the same command object once the loading indicator has finished
			// processing it, so its result fields are filled by then.
			UISceneManager.Instance.ProcessLoadingIndicatorCommand(cmd, () => onComplete(cmd), true);
		}
	}

	public static void ShowAllianceRanking()
	{
		Preload<AllianceRankingContent>((cmd) =>
		{
			var customCmd = cmd as AllianceRankingContent.PreloadCommand;
			SetupListViewContent<AllianceRankingContent>((content) =>
			{
				content.Setup(customCmd.allianceList, customCmd.totalCount, customCmd.index, customCmd.hasRank);
			}, "Prefabs/Alliance/AllianceRanking");
		});
	}

	public static void ShowAllianceContribution(AllianceContributionCtrl.Tabs selectedTab = AllianceContributionCtrl.Tabs.Contribute)
	{
		Preload<AllianceContributionLogContent>((cmd) =>
		{
			var customCmd = cmd as AllianceContributionLogContent.PreloadCommand;
			SetupListViewContent<AllianceContributionLogContent>((content) =>
			{
				content.Setup(customCmd.contributeLogs, selectedTab);
			}, "Prefabs/Alliance/AllianceContribution");
		});
	}

	public static void ShowAllianceEmblem()
	{
		Preload<AllianceEmblemListContent>((cmd) =>
			{
				SetupListViewContent<AllianceEmblemListContent>((content) =>
				{
					content.Setup();
				}, "Prefabs/Alliance/AllianceEmblemList");
			});
	}

	public static void ShowAllianceMemberList(OtherAlliance otherAlliance = null, Transition transition = null)
	{
		Preload<AllianceListContent>((cmd) =>
				{
					var customCmd = cmd as AllianceListContent.PreloadCommand;
					// With no other alliance, the header comes from the command's own alliance
					// data; otherwise the given alliance is shown with the member list that was
					// loaded for it through the preload argument.
					if (otherAlliance == null)
					{
						SetupListViewContent<AllianceListContent>((content) =>
						{
							content.SetupListMember(customCmd.myAlliance, customCmd.memberList);
						}, "Prefabs/Alliance/AllyList", transition);
					}
					else
					{
						SetupListViewContent<AllianceListContent>((content) =>
						{
							content.SetupListMember(otherAlliance, customCmd.memberList);
						}, "Prefabs/Alliance/AllyList", transition);
					}
				}, otherAlliance);
	}

	public static void ShowApplicants(Transition transition = null)
	{
		Preload<ApplicantsContent>((cmd) =>
		{
			var customCmd = cmd as ApplicantsContent.PreloadCommand;
			SetupListViewContent<ApplicantsContent>((content) =>
			{
				content.SetupListMember(customCmd.requestMemberList);
			}, "Prefabs/Alliance/Applicants", transition);
		});
	}

	public static void ShowBbsBoard(Transition transition = null)
	{
		Preload<AllianceBbsContent>((cmd) =>
		{
			var customCmd = cmd as AllianceBbsContent.PreloadCommand;
			SetupListViewContent<AllianceBbsContent>((content) =>
			{
				content.SetupList(customCmd.bbsLists);
			}, "Prefabs/Alliance/AllianceBbs", transition);
		});
	}

	public static void ShowActivityLog(Transition transition = null)
	{
		Preload<AllianceActivityLogContent>((cmd) =>
		{
			var customCmd = cmd as AllianceActivityLogContent.PreloadCommand;
			SetupListViewContent<AllianceActivityLogContent>((content) =>
			{
				// The activity log reads the bbsLists field of its own preload command type.
				content.SetupList(customCmd.bbsLists);
			}, "Prefabs/Alliance/AllianceActivityLog", transition);
		});
	}

	public static void ShowAllianceScoutBoard()
	{
		Preload<AllianceScoutBoardContent>((cmd) =>
		{
			var customCmd = cmd as AllianceScoutBoardContent.PreloadCommand;
			SetupListViewContent<AllianceScoutBoardContent>((content) =>
			{
				content.SetupAlliancesInfo(customCmd.boardInfo);
			}, "Prefabs/Alliance/AllianceScoutBoard");
		});
	}

	public static void ShowAllianceRevengeBoard()
	{
		Preload<AllianceRevengeContent>((cmd) =>
		{
			var customCmd = cmd as AllianceRevengeContent.PreloadCommand;
			SetupListViewContent<AllianceRevengeContent>((content) =>
			{
				content.Setup(customCmd.RevengeList);
			}, "Prefabs/Alliance/AllianceRevenge");
		});
	}
}
