/*
 * Runs a dialog that shows a visitor's two-part reward: social points plus one other reward with
 * its icon. OpenDialog plays the opening tweens and replaces the alpha tween's finish handlers, so
 * the open callback fires once the fade ends. CloseDialog unsubscribes from scene changes, stops
 * the tweens and fires the close callback once.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeVisitorSuccessDialog : MonoBehaviour {

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel spCountLabel;

	[SerializeField]
	private UILabel itemCountLabel;
	
	[SerializeField]
	private UISprite itemIconSprite;

	private DataModel.ICityVisitor visitor;

	public System.Action openCallBack;
	public System.Action closeCallBack;

	public TweenAlpha tweenAlphaOpen;
	public TweenScale tweenScaleOpen;

	public void OpenDialog( System.Action openCallBack, System.Action closeCallBack ) {
		this.openCallBack = openCallBack;
		this.closeCallBack = closeCallBack;

		UISceneManager.Instance.onStateChanged += OnHomeStateChanged;

		this.tweenScaleOpen.enabled = true;
		this.tweenScaleOpen.ResetToBeginning ();
		this.tweenScaleOpen.PlayForward ();

		this.tweenAlphaOpen.enabled = true;
		this.tweenAlphaOpen.ResetToBeginning ();
		this.tweenAlphaOpen.PlayForward ();
		// Clearing first keeps repeated opens from stacking handlers on the same tween.
		this.tweenAlphaOpen.onFinished.Clear ();
		this.tweenAlphaOpen.onFinished.Add (new EventDelegate (OnTweenAlphaFinished));

	}

	public void OnTweenAlphaFinished() {
		if (this.openCallBack != null) {
			this.openCallBack();
			// Nulled after the call so it runs only once per OpenDialog.
			this.openCallBack = null;
		}
	}

	public void CloseDialog() {
		UISceneManager.Instance.onStateChanged -= OnHomeStateChanged;

		this.tweenScaleOpen.enabled = false;
		this.tweenAlphaOpen.enabled = false;

		if( this.closeCallBack != null ) {
			this.closeCallBack();
			this.closeCallBack = null;
		}
	}

	public void SetDialogData( DataModel.ICityVisitor visitor, IList<DataModel.IRewardElement> rewardList ) {
		this.visitor = visitor;

		this.nameLabel.text = visitor.Person.Name;

		// Exactly two rewards are required: one social point entry and one of the listed kinds.
		// For example, two social point entries pass the count and the switch but fail the final
		// check. Any unlisted kind throws at once.
		if( rewardList == null || rewardList.Count != 2 ) {
			throw new UnityException( "treature hunting rewards are strange" );
		}

		bool isSp = false;
		bool isItem = false;

		foreach( DataModel.IRewardElement reward in rewardList ) {
			switch( reward.GameElementType ) {
			case Sisters.GameElementType.social_point:
				this.spCountLabel.text = string.Format("+{0}", reward.Amount);
				isSp = true;
				break;
			case Sisters.GameElementType.food:
			case Sisters.GameElementType.gold:
			case Sisters.GameElementType.wood:
			case Sisters.GameElementType.stone:
			case Sisters.GameElementType.money:
			case Sisters.GameElementType.item:
			case Sisters.GameElementType.shop_pack:
			case Sisters.GameElementType.alliance_point:
			case Sisters.GameElementType.person_title:
				this.itemIconSprite.spriteName = reward.Graphic;
				this.itemCountLabel.text = string.Format("+{0}", reward.Amount);
				isItem = true;
				break;
			default:
				throw new UnityException( "treature hunting rewards are strange" );
			}
		}

		if( !isSp || !isItem ) {
			throw new UnityException( "treature hunting rewards are strange" );
		}
	}

	public void OnCloseButton() {
		CloseDialog();
	}


	public void OnHomeStateChanged(UISceneManager.StateEnum state) {
		if( (state & UISceneManager.StateEnum.Node) == UISceneManager.StateEnum.Node ) {
			// Same bit-flag Node test as the other visitor dialogs.
			CloseDialog();
		}
	}
}
