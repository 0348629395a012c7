/*
 * A strong dialog with an empty name. Its cancel button and the back key both remove the top
 * screen, then invoke OnSnsLoginClosed if it is set. The handler is cleared afterwards, so it
 * fires at most once per assignment.
 */
using System;
using UnityEngine;

public class SnsLoginDialog : UISceneNode
{
    [SerializeField]
    private UIButton cancelButton;

	[SerializeField]
	private UIButton facebookButton;

	[SerializeField]
	private UIButton googleplusButton;

	public Action OnSnsLoginClosed;

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.StrongDialog;
        }
    }

    public override string Name
    {
        get
        {
            return string.Empty;
        }
    }

	public void OnCancelButtonClicked()
	{
		UISceneManager.Instance.RemoveScreen();
        if (this.OnSnsLoginClosed != null)
        {
            this.OnSnsLoginClosed();
        }

        this.OnSnsLoginClosed = null;
	}

    public override void OnBackKey()
    {
        this.OnCancelButtonClicked();
    }
}
