/*
 * Drives the alliance member list screen. On each showing it refreshes the content object, shows
 * the member count and the leader-only applications controls, and it passes sort choices from
 * SortDialog on to the content. For a leader, members are reloaded from the service cache on every
 * showing after the first, while the first showing uses the data the content was already given.
 */
using DataModel;
using Sisters;
using UnityEngine;

/// <summary>
/// 盟の目サブ画面
/// </summary>
public class AllyList : BasicAllianceListUI
{
	/// <summary>
	/// Declared in the same order as the sort dialog rows, since OnSortContentDecide casts the
	/// chosen row index to this type.
	/// </summary>
	public enum Order
	{
		JOIN_ASC,
		JOIN_DESC,
		LOGIN_ASC,
		LOGIN_DESC
	}
	
	[SerializeField]
	private	UILabel	memberCount		= null;

	[SerializeField]
	private	GameObject applicationsButton = null;

	[SerializeField]
	private	GameObject markIcon = null;

	[SerializeField]
	private	BadgeCtrl applicationsBadge = null;

	// 現在のソート状態を記録
	private	Order sortType;

	public override UISceneAttributes Attributes
	{
		get
		{
			UISceneAttributes attributes =
				  UISceneAttributes.ButtonBack
				| UISceneAttributes.WeakHeader
				| UISceneAttributes.WeakFrame;
			// The resources bar is added only when the root scene is the home scene.
			if (UISceneManager.Instance.Root.Name == UIHomeScene.HomeName)
			{
				return attributes | UISceneAttributes.ResourcesUI;
			}
			else
			{
				return attributes;
			}
		}
	}

	public void OnSortClick()
	{
		AllianceListContent allyMemberContent = GetContent<AllianceListContent>();
		SortDialog.Show(
			OnSortContentDecide,
		    allyMemberContent.CreateSortDialogContents());
	}

	/// <summary>
	/// 参加者一覧ボタン
	/// </summary>
	public void OnApplicantsTapped()
	{
		AllianceListContent allyMemberContent = GetContent<AllianceListContent>();
		// Ignored for viewers who are not in an alliance of their own.
		if (!allyMemberContent.isOwnerAlliance)
		{
			return;
		}

		ShowApplicants();
	}

	protected override void OnShowing()
	{
		AllianceListContent content = GetContent<AllianceListContent>();
		// Skips the reload on the first showing, before the own-alliance list has been set up.
		if (content.IsLeaderOfAlliance && !content.IsMyAllianceFirstSetup)
		{
			RefreshMyAllianceMemberList();
		}

		if (content.isOwnerAlliance)
		{
			content.RefreshMyProfileInfo();
		}

		base.OnShowing();
		CheckMarkPopUp();
		SetupOther();
	}

	protected override void OnActive()
	{
		base.OnActive();

		//Bg
		textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.CategoryEnum.Alliance);
	}

	void OnDisable()
	{
		scrollArea.Empty();
		UIAnimationUtil.DestroyGoKit(UIAnimationUtil.AllianceOnlineAnimationId);
	}

	/// <summary>
	/// 自分が所属してる盟の状態が更新されていた場合に、
	/// リストデータを再度ロードする
	/// </summary>
	private void RefreshMyAllianceMemberList()
	{
		AllianceListContent allyMemberContent = GetContent<AllianceListContent>();
		IAllianceService service = Model.Instance.D.AllianceService;
		allyMemberContent.SetupListMember(
			service.MyAlliance,
		    service.MyAllianceMemberList);
		// The reloaded list may be shorter than before, so the stored index is clamped to it.
		allyMemberContent.AdjustStartIndex();
	}

	/// <summary>
	/// 加入申請がある場合の赤丸表示チェック（リーダーのみ）
	/// </summary>
	private void CheckMarkPopUp()
	{
		AllianceListContent content = GetContent<AllianceListContent>();
		if (content.IsLeaderOfAlliance)
		{
			int count = Model.Instance.D.AllianceService.AllianceJoinApplicationCount;
			// The red mark shows only when at least one application is pending; non-leaders never
			// see it.
			markIcon.SetActive(count > 0);
			applicationsBadge.Value = count;
		}
		else
		{
			markIcon.SetActive(false);
		}
	}

	private void SetupOther()
	{
		AllianceListContent content = GetContent<AllianceListContent>();
		// The recorded sort order returns to join ascending on each showing.
		sortType = Order.JOIN_ASC;
		applicationsButton.SetActive(false);
		if (content.isOwnerAlliance)
		{
			// Shown as current/maximum, e.g. 12/30.
			memberCount.text = string.Format(
				"{0}/{1}",
				content.PrivateAlliance.member_count,
				content.PrivateAlliance.max_member);
			if (content.IsLeaderOfAlliance)
			{
				applicationsButton.SetActive(true);
			}
		}
		else
		{
			memberCount.text = string.Format(
				"{0}/{1}",
				content.OtherAlliance.member_count,
				content.OtherAlliance.max_member);
		}
	}

	private void OnSortContentDecide(SortDialog.SelectedResult _result)
	{
		AllianceListContent allyMemberContent = GetContent<AllianceListContent>();
		// Only the first selected index of the first column is used, e.g. row 3 becomes
		// LOGIN_DESC.
		allyMemberContent.SortData((Order)_result.Column1Indexes [0]);
	}
}
