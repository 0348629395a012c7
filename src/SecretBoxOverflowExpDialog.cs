/*
 * Strong dialog that lists reward items, each slot showing an icon and an amount. Show opens the
 * prefab and passes the items and the optional callback to Setup. OK or back removes the screen
 * and then runs the callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DataModel;

public class SecretBoxOverflowExpDialog : UISceneNode
{
	[SerializeField] GameObject[] itemObjects;
	[SerializeField] UISprite[] itemIcons;
	[SerializeField] UILabel[] itemAmountLabels;

	private Action onClickOkCallback;

	#region UISceneNode

	public override string Name
	{
		get
		{
			return "SecretBoxOverflowExpDialog";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	public override void OnBackKey()
	{
		OnClickOk();
	}

	#endregion UISceneNode

	public void OnClickOk()
	{
		UISceneManager.Instance.RemoveScreen();

		if (onClickOkCallback != null)
		{
			onClickOkCallback();
			// The callback is cleared after it runs so that a second OK does not repeat it.
			onClickOkCallback = null;
		}
	}

	public static void Show(IList<ISecretBoxHeroLvUpReward> items, Action callback = null)
	{
		UISceneManager.Instance.AddScreen(
			"Prefabs/SecretBox/SecretBoxOverflowExpDialog",
			new TransitionDialog(),
			Daughters.CategoryEnum.SecretBox,
			(go) =>
			{
				var dialog = go.GetComponent<SecretBoxOverflowExpDialog>();
				dialog.Setup(items, callback);
			});
	}

	private void Setup(IList<ISecretBoxHeroLvUpReward> items, Action callback)
	{
		this.onClickOkCallback = callback;

		// Slots are driven by the icon count: items beyond it are not shown, and unused slots are
		// hidden. With 2 items and 4 slots, slots 0 and 1 show and 2 and 3 hide. The object and
		// label arrays need at least as many entries as the icons.
		for (int i = 0; i < this.itemIcons.Length; i++)
		{
			if (i < items.Count)
			{
				this.itemObjects[i].SetActive(true);
				this.itemIcons[i].spriteName = items[i].SpriteName;
				// An amount of 5 is shown as x5.
				this.itemAmountLabels[i].text = string.Format("x{0}", items[i].Amount);
			}
			else
			{
				this.itemObjects[i].SetActive(false);
			}
		}
	}
}
