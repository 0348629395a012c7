/*
 * Runs the alliance ranking screen, which switches its list between the top page and the page
 * around the player's alliance through two tabs. The first showing after each enable or reset
 * selects the top tab, and every showing brightens or dims the my-rank tab according to the
 * content's hasRK. Tab click handlers are added in OnEnable and removed in OnUnspawn, while the
 * my-rank validator is removed in OnDisable.
 */
using UnityEngine;
using Sisters;
using Daughters;
using System;
using System.Collections;

public class AllianceRankingCtrl : BasicAllianceListUI
{
	[SerializeField]
	private UITab topTab;

	[SerializeField]
	private UITab myRankTab;

	private bool isFirstTime = true;

	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
		}
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		if (isFirstTime) {
			isFirstTime = false;
			topTab.Value = true;
		}
		CheckRankTab ();
	}

	protected override void OnActive()
	{
		base.OnActive();
		textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero",  CategoryEnum.Alliance);
	}

	private void ResetWidow() {
		isFirstTime = true;
	}

	private void CheckRankTab() {
		bool check = GetContent<AllianceRankingContent>().hasRK;
		myRankTab.SetBrightness (check);
	}

	private void OnEnable()
	{
		isFirstTime = true;
		EventDelegate.Add(this.topTab.buttonEvent.onClick, OnTopTabClicked);
		EventDelegate.Add(this.myRankTab.buttonEvent.onClick, OnMyRankTabClicked);
		this.myRankTab.ValidateOnTabClick += ValidateMyRankTabClick;
		// Closing resets isFirstTime, so the next showing starts on the top tab again.
		this.buttonCloseOverride = () => {
			ResetWidow ();
			UISceneManager.Instance.RemoveScreen(false);
		};
	}

	private void OnDisable()
	{
		this.myRankTab.ValidateOnTabClick -= ValidateMyRankTabClick;
	}

	public override void OnUnspawn()
	{
		ResetWidow ();
		EventDelegate.Remove(this.topTab.buttonEvent.onClick, OnTopTabClicked);
		EventDelegate.Remove(this.myRankTab.buttonEvent.onClick, OnMyRankTabClicked);
		base.OnUnspawn();
	}

	private void OnTopTabClicked()
	{
		GetContent<AllianceRankingContent>().OnTopRequest();
	}

	private void OnMyRankTabClicked()
	{
		AllianceRankingContent content = GetContent<AllianceRankingContent>();
		// Without a rank, no request is sent and only a dialog is shown.
		if (content.hasRK == false) {
			UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_RANKING_ERROR_NOT_EXIST_DES"),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString("ALLIANCE_RANKING_ERROR_NOT_EXIST_OK"),
				null, true, null);
			return;
		}	
		// When the player's page turns out empty, the view falls back to the top tab.
		content.OnMyRankRequest((hasRank)=>{
			if (hasRank == false) {
				topTab.Value = true;
				StartCoroutine(SetStateInfo());
			}
		});
	}

	private bool ValidateMyRankTabClick()
	{
		return GetContent<AllianceRankingContent>().hasRK;
	}

	private IEnumerator SetStateInfo() {
		// Waits until the end of the frame before turning the my-rank tab's collider back on after
		// the switch to the top tab.
		yield return new WaitForEndOfFrame();
		myRankTab.GetComponent<BoxCollider>().enabled = true;
	}
}
