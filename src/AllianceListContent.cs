/*
 * Supplies an alliance's member list to a scrolling list view, either for the player's own
 * alliance or for another one. A PreloadCommand gathers the background texture, the thumbnails and
 * the member data, and the screen then hands the result to a SetupListMember overload before cells
 * are drawn. CellAt binds each member to an AllyCell and hooks its selection event, Retire unhooks
 * it, and OnPersonSelected stores the tapped member's position in startIndex. SortData reorders
 * the stored list and rebuilds the view.
 */
using DataModel;
using System;
using Daughters;
using Sisters;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 盟の目画面のコンテンツデータを提供するクラス
/// </summary>
public class AllianceListContent : AllianceContentProvide
{
	private IList<AllianceMemberWithPersonInfo> allyMemberList;
	private PrivateAlliance myAllianceCache;
	private OtherAlliance otherAllianceCache;
	/// <summary>
	/// Stays true until the own-alliance SetupListMember overload runs; AllyList uses it to skip
	/// reloading members on the first showing.
	/// </summary>
	private bool isMyAllianceFirstSetup;

	// ソート用のコンテンツ
	private MultipleSelectedColumn[] allianceSortSetting;

	public AllianceListContent (Transform root, UIJITContent listView)
		: base(root, listView)
	{
		this.isMyAllianceFirstSetup = true;
	}

	public PrivateAlliance PrivateAlliance
	{
		get{ return myAllianceCache; }
	}
	public OtherAlliance OtherAlliance
	{
		get{ return otherAllianceCache; }
	}
	public bool IsLeaderOfAlliance
	{
		// Short-circuits on isOwnerAlliance, so MasterPerson is read only when an own alliance is
		// cached.
		get{ return isOwnerAlliance && myAllianceCache.MasterPerson.ID == Model.Instance.D.PlayerService.ID; }
	}

	/// <summary>
	///  	盟に所属しているか
	/// </summary>
	public bool isOwnerAlliance
	{
		get{ return myAllianceCache != null; }
	}

	public bool IsMyAllianceFirstSetup 
	{
		get{ return this.isMyAllianceFirstSetup; }
	}

	#region AbstructContent

	public override int Len
	{
		get{ return allyMemberList.Count; }
	}

	public override string Name
	{
		get{ return "ALLIANCE_MEMBER_LIST_MAIN_TITLE"; }
	}

	public override string CellPrefabPath
	{
		get{ return "Prefabs/Alliance/AllyCell"; }
	}

	protected override string ListEmptyKey
	{
		get {
			return "ALLIANCE_RANKING_ERROR_NOT_EXIST_DES";
		}
	}

	#endregion

	public static PreloadCommand GetPrelaodCommand()
	{
		return new PreloadCommand();
	}

	/// <summary>
	/// Own-alliance overload: replaces the cached alliance and member list and clears the
	/// first-setup flag, which the other-alliance overload leaves untouched.
	/// </summary>
	public void SetupListMember(PrivateAlliance _allianceInfo, IList<AllianceMemberWithPersonInfo> _members)
	{
		if(_allianceInfo == null)
		{
			throw new UnityException("alliance info is null");
		}

		//所属してる盟の情報
		myAllianceCache = _allianceInfo;
		this.allyMemberList = _members;
		isMyAllianceFirstSetup = false;
	}

	public void SetupListMember(OtherAlliance _allianceInfo, IList<AllianceMemberWithPersonInfo> _members)
	{
		if (_allianceInfo == null)
		{
			throw new UnityException("alliance info is null");
		}

		//他の盟の情報
		this.otherAllianceCache = _allianceInfo;
		this.allyMemberList = _members;
	}

	public void AdjustStartIndex()
	{
		// Clamps the remembered index after the list may have shrunk, e.g. startIndex 9 with 5
		// members becomes 4; an empty list gives -1.
		this.startIndex = Math.Min(this.startIndex, this.allyMemberList.Count - 1);
	}

	public MultipleSelectedColumn[] CreateSortDialogContents()
	{
		if (allianceSortSetting == null)
		{
			// Built on the first call and returned again on later calls. Row positions matter:
			// AllyList casts the chosen row index to Order, so rows 0 to 3 map to JOIN_ASC,
			// JOIN_DESC, LOGIN_ASC and LOGIN_DESC.
			allianceSortSetting = new MultipleSelectedColumn[]
			{
				new SortColumn("SORT_ALLIANCE_MEMBER_LIST_SORT_STYLE", new List<SortDialog.SortCellParam>
				{
					SortDialog.CreateParam("SORT_ALLIANCE_MEMBER_LIST_JOIN_ASCENDING_ORDER", SortDialog.IconType.Participate, false),
					SortDialog.CreateParam("SORT_ALLIANCE_MEMBER_LIST_JOIN_DESCENDING_ORDER", SortDialog.IconType.Participate, false),
					SortDialog.CreateParam("SORT_ALLIANCE_MEMBER_LIST_LAST ACCESS DATE_ASCENDING_ORDER", SortDialog.IconType.LatestLoginTime, false),
					SortDialog.CreateParam("SORT_ALLIANCE_MEMBER_LIST_LAST ACCESS DATE_DESCENDING_ORDER", SortDialog.IconType.LatestLoginTime, false),
				}, true, startSelectIndex:0),
			};
		}
		return allianceSortSetting;
	}

	public void SortData(AllyList.Order sortType)
	{
		switch(sortType)
		{
			case AllyList.Order.JOIN_ASC:
				// ToList builds a new sorted list that replaces the stored reference; any other
				// Order value leaves the list as it is.
				this.allyMemberList = this.allyMemberList.OrderBy(t => t.Joined_at).ToList();
				break;
			case AllyList.Order.JOIN_DESC:
				this.allyMemberList = this.allyMemberList.OrderByDescending(t => t.Joined_at).ToList();
				break;
			case AllyList.Order.LOGIN_ASC:
				this.allyMemberList = this.allyMemberList.OrderBy( t => t.person.LastLoginAt ).ToList();
				break;
			case AllyList.Order.LOGIN_DESC:
				this.allyMemberList = this.allyMemberList.OrderByDescending( t => t.person.LastLoginAt ).ToList();
				break;
		}

		this.SetupListView();
	}

	/// <summary>
	/// 自分のプロフィール情報を更新します（BP等）
	/// </summary>
	public void RefreshMyProfileInfo()
	{
		// Only the entry at startIndex is checked, and the bound check keeps an index past the end
		// from throwing.
		if (startIndex < allyMemberList.Count && allyMemberList [startIndex].IsMe)
		{
			allyMemberList [startIndex].UpdateMyProfile();
		}
	}

	protected override void CellAt (int index, GameObject cell)
	{
		var member = this.allyMemberList[index];
		var allyCell = cell.GetComponent<AllyCell>();
		var heroAtlas = LoadThumbnailHelper.Get(member.person.IconGraphic, CategoryEnum.Alliance);
		if (isOwnerAlliance)
		{
			// The flag passed says whether the viewer is the alliance master, and AllyCell turns
			// it into the profile mode; rows for other alliances get false.
			allyCell.SetUp(member, myAllianceCache.master_person.id == Model.Instance.D.PlayerService.ID, heroAtlas);
		}
		else
		{
			allyCell.SetUp(member, false, heroAtlas);
		}
		// Subscribed on every bind; Retire removes it so that a recycled cell does not collect
		// duplicate handlers.
		allyCell.OnPersonSelected += OnPersonSelected;
	}

	#region AbstractContent

	public override void Retire(UIWidget cell)
	{
		cell.GetComponent<AllyCell>().OnPersonSelected -= OnPersonSelected;
		base.Retire(cell);
	}

	private void OnPersonSelected(int personId)
	{
		// Falls back to 0 when the ID is not in the list; otherwise the first matching position is
		// kept.
		this.startIndex = 0;
		for (int i = 0, n = this.allyMemberList.Count; i < n; i++)
		{
			if (personId == this.allyMemberList[i].person.ID)
			{
				//IDが一致したら
				this.startIndex = i;
				break;
			}
		}
	}

	#endregion

	public class PreloadCommand : ILoadingIndicatorCommand
	{
		/// <summary>
		/// required counts the steps started and done counts the steps finished; isDone is true
		/// when they match, which also holds before Process runs.
		/// </summary>
		private int required = 0;
		private int done = 0;
		private OtherAlliance otherAllianceInfo = null;
		public PrivateAlliance myAlliance;
		public IList<AllianceMemberWithPersonInfo> memberList;

		public bool isDone
		{
			get{ return done == required; }
		}

		public void Process()
		{
			// The background is requested only when ReserveIfContains reports it absent. Each step
			// raises required before it starts, and its callback raises done, so with the texture
			// missing required ends at 3 and isDone turns true after the texture, the thumbnails
			// and the member list have all completed.
			if (!ResourceManager.ReserveIfContains(
				"ui-background.unity3d|bg-window-hero"))
			{
				++required;
				ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero", PriorityEnum.Asynchronous, lifeTime:LifeTimeEnum.Medium, onCompleted:LoadComplete);
			}
			++required;
			LoadThumbnailHelper.Load(() => { ++done; });
			++required;
			// SetOtherAllianceInfo must be called before Process to take the other-alliance
			// branch; a null field selects the player's own alliance.
			if(otherAllianceInfo == null)
			{
				//自分の盟の場合のリクエスト
				Model.Instance.D.AllianceService.GetAllianceMemberList(
					callback: (memberList) => 
					{
						this.myAlliance = Model.Instance.D.AllianceService.MyAlliance;
						this.memberList = memberList;
						LoadComplete(null, null);
					});
			}
			else
			{
				//他の盟の場合のリクエスト
				Model.Instance.D.AllianceService.GetOtherAllianceMemberInfo(
					id: otherAllianceInfo.ID,
					callback: (memberList) => 
					{
						this.memberList = memberList;
						LoadComplete(null, null);
					},
					onAllianceNotFound: () => 
					{
						UICommonDialog.Show(
							Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES"),
							UICommonDialog.ButtonType.Positive, 
							(buttonType)=>{return;}, 
							true);
					});
			}
		}

		public void SetOtherAllianceInfo(object parm = null)
		{
			// An argument that is not an OtherAlliance becomes null through as, which selects the
			// own-alliance request.
			otherAllianceInfo = parm != null ? parm as OtherAlliance : null;
		}

		private void LoadComplete(Type type, string name)
		{
			++done;
		}
	}

}
