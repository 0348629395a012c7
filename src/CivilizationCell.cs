/*
 * Shows one civilization in a list. Setup fills the image, icon and name. In startup mode it shows
 * only the startup info; otherwise it also shows level, Roman-numeral age, a selected frame for
 * the current civilization and a max-level marker. A click passes the civilization to the supplied
 * callback and then pushes the detail screen, initialized with the same civilization.
 */
using DataModel;
using UnityEngine;
using System;

public class CivilizationCell : MonoBehaviour {
    [SerializeField]
    private UISprite civImage;
    [SerializeField]
    private UISprite civIcon;
    [SerializeField]
    private UILabel civName;
    [SerializeField]
    private UILabel civStartupName;
    [SerializeField]
    private UILabel civLevelValue;
    [SerializeField]
    private UILabel civAgeValue;
    [SerializeField]
    private GameObject startUpInfo;
    [SerializeField]
    private GameObject normalInfo;
    [SerializeField]
    private GameObject selectedFrame;
    [SerializeField]
    private GameObject civLevelMax;

    private ICivilization Civilization;
    private Daughters.CategoryEnum Category;
    private Action<ICivilization> onClickedAction;

    /// <summary>
    /// Relies on Setup having stored the callback and civilization. The callback runs before the
    /// detail screen is requested.
    /// </summary>
    public void OnCellClicked() {
        onClickedAction(Civilization);

        UISceneManager.Instance.AddScreen("Prefabs/Civilization/CiviDetail", new TransitionBottom(), Category,
            (GameObject go) => {
                go.GetComponent<CivilizationDetail>().Init(Civilization);
            });
    }

    public void Setup(ICivilization civilization, Daughters.CategoryEnum category, Action<ICivilization> onClickedAction) {
        Civilization = civilization;
        Category = category;
        civImage.spriteName = DMUtility.CivilizationToImageName(civilization);
        civIcon.spriteName = DMUtility.CivilizationToIconName(civilization.CivilizationID);
        civName.text = civStartupName.text = civilization.CivilizationMaster.Name;

        // Every optional part is hidden first, so a reused cell does not keep the previous
        // civilization's state.
        normalInfo.SetActive(false);
        selectedFrame.SetActive(false);
        civLevelMax.SetActive(false);

        this.onClickedAction = onClickedAction;

        startUpInfo.SetActive(CivilizationUIHelper.IsStartup);

        if (CivilizationUIHelper.IsStartup) {
            return;
        }

        normalInfo.SetActive(true);

        civLevelValue.text = civilization.Level.ToString();
        civAgeValue.text = DMUtility.AgeToRomanNum(civilization.Age);
        selectedFrame.SetActive(civilization.IsCurrent);
        civLevelMax.SetActive(civilization.IsMaxLevel);
    }
}
