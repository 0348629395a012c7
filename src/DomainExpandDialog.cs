/*
 * Shows a confirmation popup for expanding ground and reports the player's choice through a
 * one-shot callback. OpenDialog stores the callback, listens for scene state changes and replays
 * the scale and alpha open tweens. The close button, the expand button and a switch to the Node
 * state all go through CloseDialog, which passes true only for expand. SetupDialog fills the
 * labels and button from the model.
 */
using UnityEngine;

public class DomainExpandDialog : MonoBehaviour
{
	ComponentMap map;

	/// <summary>
	/// Built on first access over this transform for label and button lookups, then reused.
	/// </summary>
	ComponentMap Map{
		get{
			if(map == null){
				var types = new System.Type[]{
					typeof(UILabel),
					typeof(UIButton),
				};
				map = new ComponentMap(transform, types);
			}
			return map;
		}
	}

	public System.Action<bool> closeCallBack = null;

	public TweenScale tweenScaleOpen = null;

	public TweenAlpha tweenAlphaOpen = null;

	public void OpenDialog(System.Action<bool> callback)
	{
		closeCallBack = callback;

		UISceneManager.Instance.onStateChanged += OnHomeStateChanged;

		tweenScaleOpen.enabled = true;
		tweenScaleOpen.ResetToBeginning();
		tweenScaleOpen.PlayForward();
				
		tweenAlphaOpen.enabled = true;
		tweenAlphaOpen.ResetToBeginning();
		tweenAlphaOpen.PlayForward();
	}

	public void CloseDialog(bool isExpand)
	{
		// Unsubscribing here undoes the subscription added in OpenDialog, so a later state change
		// cannot close the dialog again.
		UISceneManager.Instance.onStateChanged -= OnHomeStateChanged;
	
		tweenScaleOpen.enabled = false;

		tweenAlphaOpen.enabled = false;

		if(closeCallBack != null)
		{
			closeCallBack (isExpand);
			// Cleared after the call so that a repeated close does not fire the callback twice.
			closeCallBack = null;
		}
	}

	public void OnCloseButton()
	{
		CloseDialog (false);
	}

	public void SetupDialog()
	{
		// When itemCount is 0 the button is disabled and both labels show 0 rather than -1.
		int itemCount = Model.Instance.D.City.GetNumberGroundUnlockItem ();
		// For example, 3 items show 3 going to 2.
		int nextNum = itemCount - 1;
		if(itemCount == 0)
		{
			nextNum = 0;
			Map.GetItem<UIButton>("ExpandButton").isEnabled = false;
		}
		else
		{
			Map.GetItem<UIButton>("ExpandButton").isEnabled = true;
		}
		Map.GetItem<UILabel>("FromLabel").text = itemCount.ToString();
		Map.GetItem<UILabel>("ToLabel").text = nextNum.ToString();
	}

	public void OnClickExpand()
	{
		CloseDialog (true);
	}
	
	public void OnHomeStateChanged(UISceneManager.StateEnum state)
	{
		// Bit test, so the dialog closes even when the Node flag is combined with others.
		if ((state & UISceneManager.StateEnum.Node) == UISceneManager.StateEnum.Node)
		{
			// If you have a different status and pop-up display, hide
			CloseDialog (false);
			return;
		}
	}
}
