/*
 * Styles a title ribbon by grade, setting the small icon, background sprite, name text and font
 * color. A null title falls back to the grd001 styling with "-" as its name. The visibleIcon flag
 * only hides the icon; its sprite is still assigned in both cases.
 */
using UnityEngine;
using Sisters;

public class TitleRibbon : MonoBehaviour {

  [SerializeField]
  private UISprite iconSprite;

  [SerializeField]
  private UISprite bgSprite;

  [SerializeField]
  private UILabelAOE nameLabel;

  // ==========================================================================

  public void Setup(PersonTitleMaster title, bool visibleIcon = true) {
    iconSprite.enabled = visibleIcon;
    if (title == null) {
      iconSprite.spriteName = DMUtility.TitleGradeToSmallIconSpriteName(PersonTitleGrade.grd001);
      bgSprite.spriteName = DMUtility.TitleGradeToBgSpriteName(PersonTitleGrade.grd001);
      nameLabel.Label.text = "-";
      nameLabel.FontColor = DMUtility.TitleGradeToFontColor(PersonTitleGrade.grd001);
      return;
    }
    iconSprite.spriteName = DMUtility.TitleGradeToSmallIconSpriteName(title.grade);
    bgSprite.spriteName = DMUtility.TitleGradeToBgSpriteName(title.grade);
    nameLabel.Label.text = title.Name;
    nameLabel.FontColor = DMUtility.TitleGradeToFontColor(title.grade);
  }
}
