/*
 * Builds an upgrade cell from the technology's grid graphics. It shows the background, a
 * level-based backlight, an icon from the technology's atlas when found, the class icon, the lock
 * state, an age label and the recommend mark. The click area is then sized to the background.
 */
using DataModel;
using Sisters;
using UnityEngine;

public class TechnologyTreeCellUpgrade : TechnologyTreeCellClickUnlock
{
  /// <summary> バックライト画像 </summary>
  [SerializeField]
  private UISprite mainLightSprite;
  /// <summary> アイコン画像 </summary>
  [SerializeField]
  private UISprite mainSprite;
  /// <summary> 時代表示 </summary>
  [SerializeField]
  private UILabel ageLabel;

  protected override void CreateCell()
  {
    // 共通処理
    base.CreateCell();
    ITechnologyGridGraphics graphics = TechInfo.Technology.GetTechnologyGridGraphics();
    // Without grid graphics, nothing beyond the base setup is shown.
    if (graphics == null)
    {
      return;
    }
    this.backgroundSprite.transform.localPosition = NormalCellPosition;
    this.backgroundSprite.gameObject.SetActive(true);
    this.backgroundSprite.spriteName = graphics.BackgroundGraphic;
    this.mainLightSprite.spriteName = TechInfo.Technology.Category.GetTechnologyBacklightName(TechInfo.Technology.Level);
    var atlas = TechnologyTreeScreen.GetTechnologyIconAtlas(TechInfo.Technology);
    // When no atlas is returned, the icon sprite is left as it was.
    if (atlas != null)
    {
      this.mainSprite.atlas = atlas;
      this.mainSprite.spriteName = TechInfo.Technology.Graphic;
      this.mainSprite.gameObject.SetActive(true);
    }   

    this.commonObjects.gameObject.SetActive(true);    
    this.classIcon.gameObject.SetActive(true);
    this.classIcon.spriteName = graphics.ClassIconGraphic;
    
    // An unlocked cell hides the overlay and icon. AVAILABLE starts the pulse with an unlockable
    // icon, and any other status shows the overlay with a locked icon, in blue when
    // IsEverUnlocked.
    if (TechInfo.Technology.IsUnlocked)
    {
      this.disableSprite.gameObject.SetActive(false);
      this.unlockIcon.gameObject.SetActive(false);
    }
    else if (TechInfo.Technology.UnlockStatus == TechnologyUnlockStatus.AVAILABLE)
    {
      SetUnlockedCellAnim(true);
      this.unlockIcon.spriteName = TechInfo.Technology.IsEverUnlocked ? "img-tech-unlockable-blue" : "img-tech-unlockable";
      this.unlockIcon.gameObject.SetActive(true);
    }
    else
    {
      this.disableSprite.gameObject.SetActive(true);
      this.unlockIcon.spriteName = TechInfo.Technology.IsEverUnlocked ? "img-tech-locked-blue" : "img-tech-locked";
      this.unlockIcon.gameObject.SetActive(true);
    }

    // Only a positive age shows the label: the dictionary text for COMMON_AGE followed by the age
    // as a Roman numeral. Zero or less hides it.
    if (TechInfo.Technology.Age > 0)
    {
      this.ageLabel.gameObject.SetActive(true);
      this.ageLabel.text = DMUtility.GetDicMappedString("COMMON_AGE") +
                           DMUtility.AgeToRomanNum(TechInfo.Technology.Age);
    }
    else
    {
      this.ageLabel.gameObject.SetActive(false);
    }

    this.recommend.gameObject.SetActive(TechInfo.Technology.IsRecommend);

    // Centres and sizes the click area on the background so the tap target follows this cell
    // type's position.
    this.cellArea.center = this.backgroundSprite.transform.localPosition;
    this.cellArea.size = new Vector3(this.backgroundSprite.width, this.backgroundSprite.height, 1);
  }
}
