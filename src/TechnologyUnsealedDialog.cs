/*
 * A strong dialog that asks the player to confirm unlocking a technology with civilization points.
 * SetDialogData fills in the name, the cost and the current points, chooses sprites by whether the
 * technology is a strengthen technology, and stores the technology and both callbacks. The button
 * handlers are registered in OnEnable and removed in OnDisable, so they are attached only while
 * the dialog is enabled. Unlock removes the screen and then invokes its callback with the stored
 * technology. Close and the back key invoke the close callback and then remove the screen.
 */
using System;
using DataModel;
using UnityEngine;
using Daughters;
using Sisters;

public class TechnologyUnsealedDialog : UISceneNode
{
    [SerializeField] private UILabel nameLabel;

    [SerializeField] private UILabel pointLabel;

    [SerializeField] private UILabel currentPointLabel;

    [SerializeField] private UISprite mainSprite;

    [SerializeField] private UISprite bgSprite;

    [SerializeField] private UISprite bgLightSprite;

    [SerializeField] private UIButtonAOE unlockButton;

    [SerializeField] private UIButtonAOE cancelButton;


    private Action<ITechnology> unlockButtonAction;
    private Action closeButtonAction;
    private ITechnology techInfo;


    private void OnEnable()
    {
        // Paired with the removals in OnDisable, so re-enabling the dialog does not stack
        // duplicate handlers.
        EventDelegate.Add(unlockButton.buttonEvent.onClick, UnlockButtonClick);
        EventDelegate.Add(cancelButton.buttonEvent.onClick, CloseButtonClick);
    }

    private void OnDisable()
    {
        EventDelegate.Remove(unlockButton.buttonEvent.onClick, UnlockButtonClick);
        EventDelegate.Remove(cancelButton.buttonEvent.onClick, CloseButtonClick);
    }

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.StrongDialog;
        }
    }

    public void SetDialogData(ITechnology tech, Action<ITechnology> unlockAction, Action closeAction)
    {
        nameLabel.text = DMUtility.GetTechnologyFullName(tech.TechnologyListLVDown());
        pointLabel.text = tech.CivilizationPointToUnlock.ToString();
        currentPointLabel.text = Model.Instance.D.City.TechnologyTree.CivilizationPoint.ToString();

        // Strengthen technologies show only the confirm background; other technologies show an
        // icon, a backlight chosen by category and level, and the regular background.
        if (tech.IsStrengthenTech)
        {
            bgLightSprite.gameObject.SetActive(false);
            mainSprite.gameObject.SetActive(false);
            bgSprite.spriteName = tech.GetTechnologyGridGraphics().ConfirmBackgroundGraphic;
        }
        else
        {
            mainSprite.atlas = TechnologyTreeScreen.GetTechnologyIconAtlas(tech);
            mainSprite.spriteName = tech.Graphic;
            mainSprite.gameObject.SetActive(true);
            bgLightSprite.spriteName = EnumExtension.GetTechnologyBacklightName(tech.Category, tech.Level);
            bgLightSprite.gameObject.SetActive(true);
            bgSprite.spriteName = tech.GetTechnologyGridGraphics().BackgroundGraphic;
        }

        this.techInfo = tech;

        this.unlockButtonAction = unlockAction;
        this.closeButtonAction = closeAction;

        // Despite its name, isTutorial holds IsEndTutorialProgress, so cancel is enabled and
        // bright only once that flag is true; otherwise it is disabled and dimmed.
        bool isTutorial = Model.Instance.TutorialModel.IsEndTutorialProgress;
        cancelButton.isEnabled = isTutorial;
        if (isTutorial)
        {
            cancelButton.SetBrightnessImmediate(true);
        }
        else
        {
            cancelButton.bright = false;
        }
    }

    public override void OnBackKey()
    {
        // Takes the same path as the cancel button regardless of the button's enabled state.
        CloseButtonClick();
    }

    private void UnlockButtonClick()
    {
        // The screen is removed before the callback runs, so anything the callback opens comes
        // after this dialog's removal.
        UISceneManager.Instance.RemoveScreen(false);
        if (unlockButtonAction != null)
        {
            unlockButtonAction(techInfo);
        }
    }

    private void CloseButtonClick()
    {
        if (closeButtonAction != null)
        {
            closeButtonAction();
        }
        UISceneManager.Instance.RemoveScreen(false);
    }
}
