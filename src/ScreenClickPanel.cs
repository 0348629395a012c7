/*
 * Shows a full-screen overlay whose one button catches clicks anywhere and forwards them through
 * OnScreenClick. Show loads the prefab and initializes it, and each lifecycle hook and setter also
 * initializes on demand, so calls made before or after Show's callback find the collider sized and
 * the button set. Close clears the init flag, so a reused instance is set up again.
 */
using System;
using UnityEngine;

public class ScreenClickPanel : UISceneNode
{
	public Action OnScreenClick;
	public Action OnScreenShowing;
	public Action OnScreenActive;
	public Action OnScreenHiding;
	public Action OnScreenHidden;

	[SerializeField]
	private UIPanel panel;

	[SerializeField]
	private UIButtonAOE panelButton;

	private UIButtonEvent buttonEvent;
	private bool init;

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.Overlay; }
	}

	public override string Name
	{
		get { return "ScreenClickPanel"; }
	}

	protected override void OnShowing()
	{
		base.OnShowing();

		if (!init)
		{
			Initialize();
		}

		if (OnScreenShowing != null)
		{
			OnScreenShowing();
		}
	}

	protected override void OnActive()
	{
		base.OnActive();

		if (!init)
		{
			Initialize();
		}

		if (OnScreenActive != null)
		{
			OnScreenActive();
		}
	}

	protected override void OnHiding()
	{
		base.OnHiding();

		if (!init)
		{
			Initialize();
		}

		if (OnScreenHiding != null)
		{
			OnScreenHiding();
		}
	}

	protected override void OnHidden()
	{
		base.OnHidden();

		if (!init)
		{
			Initialize();
		}

		if (OnScreenHidden != null)
		{
			OnScreenHidden();
		}
	}

	public static void Show(Transition transition, Daughters.CategoryEnum category, Action<ScreenClickPanel> callback)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Common/UI/ScreenClickPanel", transition, category,
		delegate(GameObject go)
		{
			var screenPanel = go.GetComponent<ScreenClickPanel>();
			screenPanel.Initialize();

			if (callback != null)
			{
				callback(screenPanel);
			}
		});
	}

	public void Close(Action beforeRemove = null)
	{
		if (beforeRemove != null)
		{
			beforeRemove();
		}

		init = false;
		UISceneManager.Instance.RemoveScreen();
	}

	public void SetButtonEnable(bool enabled)
	{
		if (!init)
		{
			Initialize();
		}

		panelButton.isEnabled = enabled;
	}

	public void SetButtonSoundEnable(bool playSE)
	{
		if (!init)
		{
			Initialize();
		}

		buttonEvent.isEnabledSound = playSE;
	}

	public void SetButtonSoundEffect(string enableSE, string disableSE)
	{
		if (!init)
		{
			Initialize();
		}

		// A null or empty name leaves the current sound for that state unchanged.
		if (!string.IsNullOrEmpty(enableSE))
		{
			panelButton.SetButtonEnabledSE(enableSE);
		}
		if (!string.IsNullOrEmpty(disableSE))
		{
			panelButton.SetButtonDisabledSE(disableSE);
		}
	}

	public void OnScreenButtonClick()
	{
		if (OnScreenClick != null)
		{
			OnScreenClick();
		}
	}

	private void Initialize()
	{
		// Anchors the panel to the root so it fills the screen, then sizes the box collider to the
		// panel so every point of it takes clicks.
		NGUIToolsAOE.SetUnifiedAnchorsToZero(panel, transform.root);

		var screenCollider = collider as BoxCollider;
		screenCollider.size = new Vector3(panel.width, panel.height, 0f);

		buttonEvent = panelButton.GetComponent<UIButtonEvent>();
		// Sound stays off until SetButtonSoundEnable turns it on.
		buttonEvent.isEnabledSound = false;
		panelButton.isEnabled = true;

		init = true;
	}
}
