/*
 * Runs a dialog that reports a visitor result whose reward is social points. SetDialogData fills
 * the name and point count. OpenDialog plays the opening tweens and subscribes to scene state
 * changes. CloseDialog unsubscribes, stops the tweens and fires the stored callback once. A scene
 * change to any state carrying the Node flag closes it the same way as the close button.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeVisitorFailedDialog : MonoBehaviour {

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel spCountLabel;

	private DataModel.ICityVisitor visitor;

	public System.Action closeCallBack;

	public TweenAlpha tweenAlphaOpen;
	public TweenScale tweenScaleOpen;

	public void OpenDialog( System.Action callback ) {
		this.closeCallBack = callback;

		UISceneManager.Instance.onStateChanged += OnHomeStateChanged;

		this.tweenScaleOpen.enabled = true;
		this.tweenScaleOpen.ResetToBeginning ();
		this.tweenScaleOpen.PlayForward ();

		this.tweenAlphaOpen.enabled = true;
		this.tweenAlphaOpen.ResetToBeginning ();
		this.tweenAlphaOpen.PlayForward ();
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

	public void SetDialogData( DataModel.ICityVisitor visitor, IList<DataModel.IRewardElement> rewardList = null ) {
		this.visitor = visitor;

		this.nameLabel.text = visitor.Person.Name;

		int spCount = 0;

		// The reward list must hold exactly one entry, and null or any other count throws. If that
		// single entry is not social points, the label shows +0.
		if( rewardList == null || rewardList.Count != 1 ) {
			throw new UnityException( "treature hunting rewards are strange" );
		}

		foreach( DataModel.IRewardElement reward in rewardList ) {
			if( reward.GameElementType == Sisters.GameElementType.social_point ) {
				spCount = reward.Amount;
				break;
			}
		}

		this.spCountLabel.text = string.Format("+{0}", spCount);
	}
	

	public void OnCloseButton() {
		CloseDialog();
	}

	public void OnHomeStateChanged(UISceneManager.StateEnum state) {
		if( (state & UISceneManager.StateEnum.Node) == UISceneManager.StateEnum.Node ) {
			CloseDialog();
		}
	}
}
