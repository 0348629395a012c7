/*
 * Shows a visitor's profile with a search request button and reports through the close callback
 * whether the player asked for a search. SetDialogData should run first, since OpenDialog reads
 * the status it stores to decide whether to push the explore-limit bar onto the resources header.
 * CloseDialog pops that header only if it was pushed, unsubscribes from scene changes and fires
 * the callback once with its result.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeVisitorFriendDialog : MonoBehaviour {

	public enum ResultType
	{
		None,
		RequestSearch
	}

	[SerializeField]
	private GameObject requestInfo;

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private UISprite avatarIcon;

	[SerializeField]
	private UISprite allianceIcon;
	
	[SerializeField]
	private UIButtonAOE explorerRequestButton;
	
	[SerializeField]
	private UIButtonAnimation explorerRequestAnim;

	private HomeVisitorExploreBar visitorExploreBar;
	private DataModel.ICityVisitor visitor;

	public System.Action<ResultType> closeCallBack;

	private DataModel.TreasureRequestStatus statusBeforeOpen;

	public TweenAlpha tweenAlphaOpen;
	public TweenScale tweenScaleOpen;

	public void OpenDialog( System.Action<ResultType> callback ) {
		this.closeCallBack = callback;

		UISceneManager.Instance.onStateChanged += OnHomeStateChanged;

		this.tweenScaleOpen.enabled = true;
		this.tweenScaleOpen.ResetToBeginning ();
		this.tweenScaleOpen.PlayForward ();

		this.tweenAlphaOpen.enabled = true;
		this.tweenAlphaOpen.ResetToBeginning ();
		this.tweenAlphaOpen.PlayForward ();

		if (UISceneManager.Instance.ResourcesUI == null) {
			throw new UnityException("resourceUI header doesnt exist!");
		}

		// The explore bar is added for any stored status except NOT_RECEIVED and REQUESTED. If
		// SetDialogData has not run, this test sees the field's default value.
		if (statusBeforeOpen != DataModel.TreasureRequestStatus.NOT_RECEIVED
			&& statusBeforeOpen != DataModel.TreasureRequestStatus.REQUESTED ) {
			this.visitorExploreBar = UISceneManager.Instance.ResourcesUI.AddHeader<HomeVisitorExploreBar>("Prefabs/SceneHome/UI/HomeVisitorExploreBar");
			this.visitorExploreBar.ShowExploreBar (HomeVisitorExploreBar.ExploreBarType.Limit);
		}
	}

	public void CloseDialog( ResultType res = ResultType.None ) {
		UISceneManager.Instance.onStateChanged -= OnHomeStateChanged;

		this.tweenScaleOpen.enabled = false;
		this.tweenAlphaOpen.enabled = false;

		if (this.visitorExploreBar != null ) {
			// The header is removed only when this dialog added the bar. Clearing the field means
			// a second CloseDialog makes no further RemoveHeader call.
			UISceneManager.Instance.ResourcesUI.RemoveHeader(false);
			this.visitorExploreBar = null;
		}

		if( this.closeCallBack != null ) {
			this.closeCallBack(res);
			this.closeCallBack = null;
		}
	}

	public void SetDialogData( DataModel.ICityVisitor visitor, UIAtlas heroThumbAtlas, DataModel.TreasureRequestStatus statusBeforeOpen, IList<DataModel.IRewardElement> rewardList = null ) {
		this.visitor = visitor;
		this.statusBeforeOpen = statusBeforeOpen;

		// Only AVAILABLE and ALREADY_MAX fill and show the request panel; any other status leaves
		// these widgets as they are.
		switch (statusBeforeOpen)
		{
		case DataModel.TreasureRequestStatus.AVAILABLE:
		case DataModel.TreasureRequestStatus.ALREADY_MAX:
			this.requestInfo.SetActive(true);

			this.nameLabel.text = visitor.Person.Name;
			this.levelLabel.text = visitor.Person.Level.ToString();
			this.avatarIcon.spriteName = visitor.Person.IconGraphic;
			// With no atlas given, the hero thumbnail bundle is loaded asynchronously and the
			// atlas is set from its prefab in the load callback, so the icon can get its atlas
			// after the dialog is already shown.
			if( heroThumbAtlas != null ) {
				this.avatarIcon.atlas = heroThumbAtlas;

			} else {
				string heroAvatarAssetBundleName = DMUtility.HeroThumbnailToAssetBundle(visitor.Person.IconGraphic, false);
				ResourceManager.AddLoadRequest<GameObject>(Utility.ConvAssetBundleName(heroAvatarAssetBundleName, heroAvatarAssetBundleName), Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange,
				                                           delegate(System.Type type, string name) {
					// get atlas
					var prefab = ResourceManager.Get<GameObject>(name, Daughters.CategoryEnum.Default);
					this.avatarIcon.atlas = prefab.GetComponent<UIAtlas>();
				});
			}

			this.allianceIcon.gameObject.SetActive(true);

			this.explorerRequestButton.gameObject.SetActive(true);

			// The button follows the visitor's current Status rather than the stored status.
			// ALREADY_MAX turns brightness off and loads the animation with its second flag false.
			if( visitor.Status == DataModel.TreasureRequestStatus.ALREADY_MAX ) {
				this.explorerRequestButton.SetBrightnessImmediate( false );
				this.explorerRequestAnim.LoadCommand(true, false, UIButtonEvent.State.Normal);
			} else {
				this.explorerRequestButton.SetBrightnessImmediate( true );
				this.explorerRequestAnim.LoadCommand(true, true, UIButtonEvent.State.Normal);
			}
		break;
		}
	}
	

	public void OnSearchButton()
	{
		// Only an AVAILABLE visitor closes with RequestSearch. Otherwise a limit message is shown,
		// and its button closes the dialog with None.
		if( visitor.Status == DataModel.TreasureRequestStatus.AVAILABLE ) {
			CloseDialog ( ResultType.RequestSearch );
		} else {
			UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_LIMIT_QUEST_DES")
			                    , UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_LIMIT_QUEST_OK"),
			                    delegate(int dummy) { CloseDialog(); }
			);
		}
	}

	public void OnCloseButton() {
		CloseDialog ();
	}

	public void OnHomeStateChanged(UISceneManager.StateEnum state) {
		// The state is tested as a bit flag, so Node combined with other flags still closes the
		// dialog.
		if( (state & UISceneManager.StateEnum.Node) == UISceneManager.StateEnum.Node ) {
			CloseDialog ();
		}
	}
}
