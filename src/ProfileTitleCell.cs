/*
 * Renders one row of the title selection list: a ribbon without its small icon, a grade icon and
 * the description. The currently equipped title shows the selected mark and never the new badge;
 * other titles show the badge only when isNew is set. A tap forwards the stored title to the
 * handler given in Setup, so Setup must run before any tap.
 */
using UnityEngine;
using System;
using Sisters;

public class ProfileTitleCell : MonoBehaviour {

  private PersonTitleMaster title;

  [SerializeField]
  private UISprite titleIcon;

  [SerializeField]
  private TitleRibbon titleRibbon;

  [SerializeField]
  private UILabel titleDescription;

  [SerializeField]
  private GameObject newIcon;

  [SerializeField]
  private GameObject selectedMark;

  private Action<PersonTitleMaster> cellTapHandler;

  // ==========================================================================

  public void Setup(PersonTitleMaster titleMaster, bool isNew, Action<PersonTitleMaster> onCellTap) {
    title = titleMaster;
    titleRibbon.Setup(titleMaster, false);
    titleIcon.spriteName = DMUtility.TitleGradeToIconSpriteName(title.grade);
    titleDescription.text = titleMaster.Description;
    if (title.id == Model.Instance.D.PlayerService.TitleID) {
      selectedMark.SetActive(true);
      newIcon.SetActive(false);
    } else {
      selectedMark.SetActive(false);
      newIcon.SetActive(isNew);
    }
    cellTapHandler = onCellTap;
  }

  public void OnCellClick() {
    cellTapHandler.Invoke(this.title);
  }
}
