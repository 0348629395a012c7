/*
 * Screen that lists the player's Facebook friends in a vertically scrolling list. Initialize shows
 * either the friend list or a login prompt with an empty-list notification. A login runs LoginSns,
 * and its callback switches to the list and reloads. Each reload or showing fetches the friend
 * list from FriendService, and Reset then rebuilds the list from item 1, with GetItem spawning
 * cells on demand. buttonState blocks repeat clicks while a login or reload is in progress, and
 * only Reset enables the buttons again.
 */
using UnityEngine;
using DataModel;
using Sisters;
using System.Collections.Generic;

public class FacebookFriendBase : UISceneNode {
	public enum ButtonStatus {
		Enabled,
		Disabled,
	};
	[SerializeField] private VerticalList verticalListView;
	[SerializeField] private GameObject loginView;
	[SerializeField] private GameObject friendListView;

	private bool isLoggedIn;
	private List<SnsFriend> friendList;
	private ButtonStatus buttonState;
  private EmptyListNotification emptyNotification;

	public override string Name
	{
		get
		{
			return "FRIEND_FACEBOOK_LIST_TITLE";
		}
	}

	public override UISceneAttributes Attributes
	{
		get {
			return UISceneAttributes.ButtonClose |
						 UISceneAttributes.ResourcesUI |
						 UISceneAttributes.WeakHeader |
						 UISceneAttributes.WeakFrame |
						 UISceneAttributes.SubRoot;
		}
	}

	protected override void Awake() {
		base.Awake();

		// preload
		ResourceManager.AddLoadRequest("Prefabs/Friend/FacebookFriendCell", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
		// The list calls GetItem whenever it needs a neighbouring item.
		verticalListView.SetItemRequestHandler(this.GetItem);
	}

	public void Initialize(bool isLoggedIn) {
		this.isLoggedIn = isLoggedIn;
		this.buttonState = ButtonStatus.Enabled;
    // Spawned under this screen on every Initialize, but made visible only in the logged-out case.
    this.emptyNotification = ResourceManager
      .Spawn(
        "Prefabs/Common/UI/EmptyListNotification",
        transform,
        Daughters.CategoryEnum.Friend)
      .GetComponent<EmptyListNotification>();

		if (isLoggedIn) {
			loginView.SetActive(false);
			friendListView.SetActive(true);
		} else {
      emptyNotification.gameObject.SetActive(true);
      emptyNotification.AdjustPositionAndDepth(
        GetComponent<UIWidget>(),
        "FRIEND_FACEBOOK_LIST_NO_LOGIN_DES");

      loginView.SetActive(true);
			friendListView.SetActive(false);
		}
	}

	public void OnLoginClicked() {
		if (buttonState != ButtonStatus.Enabled) {
			return;
		}

		// Stays disabled until a fetch completes and Reset runs.
		buttonState = ButtonStatus.Disabled;
		Model.Instance.D.PlayerService.LoginSns(SnsType.facebook, this.OnLoginFacebook);
	}

	public void OnInviteClicked() {
		if (buttonState != ButtonStatus.Enabled) {
			return;
		}
	}

	public void OnReloadClicked() {
		if (buttonState != ButtonStatus.Enabled) {
			return;
		}

		buttonState = ButtonStatus.Disabled;
		Reload();
	}

	public void Reset(int cnt = 0) {
		// Drops all items and links, then seeds the list with item 1. An empty friend list yields
		// no head item.
		verticalListView.RetireAllItems();
		verticalListView.CleanUpLinks();

		VerticalListItem head = GetItem(1, 0);

		if (head != null) {
			verticalListView.AddFirstItem(head);
			head.MoveTo(Vector3.zero);
		}
		buttonState = ButtonStatus.Enabled;
	}

	private VerticalListItem GetItem(int id, int direction) {
		// Item ids are 1-based: id 3 with direction -1 gives item 2, which shows friendList[1]. An
		// id outside 1..Count returns null, which ends the list in that direction.
		int itemID = id + direction;

		if (itemID < 1 || friendList.Count < itemID) {
			return null;
		}

		GameObject go = ResourceManager.Spawn("Prefabs/Friend/FacebookFriendCell", verticalListView.cachedTransform, Daughters.CategoryEnum.Friend, true);
		VerticalListItem item = go.GetComponent<VerticalListItem>();
		item.Initialize(itemID, "FacebookFriendCell" + itemID, true);

		FacebookFriendCell cell = item.GetComponent<FacebookFriendCell>();
		cell.SetupFriend(friendList[itemID - 1]);

		return item;
	}

	private void Reload() {
		ApiRequest(
			() => {
				Reset(friendList.Count);
			}
		);
	}

	private void ApiRequest(System.Action callback) {
		Model.Instance.D.FriendService.GetSnsFriendList((IList<SnsFriend> friendList) => {
			// The result is copied into a new list before the callback runs.
			this.friendList = new List<SnsFriend>(friendList);
			callback();
		});
	}

	private void OnLoginFacebook() {
		loginView.SetActive(false);
		friendListView.SetActive(true);
		emptyNotification.gameObject.SetActive(false);
		Reload();
	}

	protected override void OnShowing() {
		base.OnShowing();
		if(this.isLoggedIn)
		{
			// The old list is dropped before the refetch, and the refetch runs only for a player
			// who was logged in at Initialize.
			this.friendList = null;
			ApiRequest(
				() => {
					Reset(friendList.Count);
				}
			);
		}
	}

	protected override void OnHidden() {
		base.OnHidden();
		// The list and every spawned item are released when the screen is hidden; the next showing
		// fetches again.
		this.friendList = null;
		verticalListView.RetireAllItems();
		verticalListView.CleanUpLinks();
	}

}
