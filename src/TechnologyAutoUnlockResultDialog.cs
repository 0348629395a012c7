/*
 * Shows up to ten technologies as thumbnails in a strong dialog, in two rows of five. Show asks
 * UISceneManager to add the prefab screen, and its load callback passes the list and an OK
 * callback to SetDialogData. SetDialogData spawns one thumbnail per shown technology into the
 * upper or lower grid, lays out all three grids and stores the callback. OKButtonClick, which the
 * back key also calls, unspawns the thumbnails, removes the screen and then runs the stored
 * callback once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Daughters;

public class TechnologyAutoUnlockResultDialog : UISceneNode 
{
	/// <summary>
	/// Capacity of each row: indices 0-4 go to groupUp and 5-9 to groupDown, so a list of 12
	/// technologies shows only the first 10.
	/// </summary>
	private const int LineThumbnailCount = 5;
	
	[SerializeField] private UISmartGrid thumbnailRoot;
	[SerializeField] private UISmartGrid groupUp;
	[SerializeField] private UISmartGrid groupDown;
	private IList<ITechnology> techList;
	private Action okButtonAction;
	private List<GameObject> thumbnailList = new List<GameObject>();

	private static Vector2 ThumbnailSize = new Vector2(88f, 88f);

	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.StrongDialog;
		}
	}
	
	public void SetDialogData(IList<ITechnology> techList, Action okButtonAction) {
		this.techList = techList;
		
		thumbnailList.Clear();
		for (int i = 0; i < techList.Count && i < LineThumbnailCount; ++i) {
			var go = RewardThumbnailCtrl.CreateRewardThumbnail(techList[i], groupUp.transform, Category, ThumbnailSize, groupUp.depth + 1);
			// Prefixing the list index gives each thumbnail a distinct name, e.g. index 3 becomes
			// "3_" followed by the spawned object's name.
			go.name = string.Format("{0}_{1}", i, go.name);
			thumbnailList.Add(go);
		}
		for (int i = LineThumbnailCount; i < techList.Count && i < LineThumbnailCount * 2; ++i) {
			var go = RewardThumbnailCtrl.CreateRewardThumbnail(techList[i], groupDown.transform, Category, ThumbnailSize, groupDown.depth + 1);
			go.name = string.Format("{0}_{1}", i, go.name);
			thumbnailList.Add(go);
		}
		
		// The two row grids are laid out before thumbnailRoot, the grid that holds them.
		groupUp.Reposition();
		groupDown.Reposition();
		thumbnailRoot.Reposition();
		
		this.okButtonAction = okButtonAction;
	}
	
	public override void OnBackKey() {
		OKButtonClick();
	}

	/// <summary>
	/// Runs the same layout pass whenever the object becomes active again.
	/// </summary>
	public void OnEnable() {
		groupUp.Reposition();
		groupDown.Reposition();
		thumbnailRoot.Reposition();
	}
	
	/// <summary>
	/// Thumbnails are released and the screen removed before the callback runs. The callback is
	/// then cleared, so a second click or back key does not run it again.
	/// </summary>
	public void OKButtonClick() {
		foreach (var thumbnail in thumbnailList) {
			ResourceManager.Unspawn(thumbnail);
		}
		thumbnailList.Clear();
		
		this.techList = null;
		
		UISceneManager.Instance.RemoveScreen();
		
		if (okButtonAction != null) {
			okButtonAction();
			okButtonAction = null;
		}
	}

	/// <summary>
	/// Always uses the Civilization category. The data is applied only inside the load callback,
	/// once the dialog component exists.
	/// </summary>
	public static void Show(IList<ITechnology> techList, Action okButtonAction) {
		UISceneManager.Instance.AddScreen("Prefabs/Technology/TechnologyAutoUnlockResultDialog", new TransitionDialog(), CategoryEnum.Civilization,
			(GameObject go) => {
				TechnologyAutoUnlockResultDialog dialog = go.GetComponent<TechnologyAutoUnlockResultDialog>();
				dialog.SetDialogData(techList, okButtonAction);
		}, false, false);
	}
}
