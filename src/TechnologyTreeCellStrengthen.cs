/*
 * Builds a strengthen cell. It shows graphics from the technology's grid data, its lock state, a
 * recommend mark, and a label with the column's cumulative bonus. The click area is then fitted to
 * the background.
 */
using DataModel;
using UnityEngine;

public class TechnologyTreeCellStrengthen : TechnologyTreeCellClickUnlock
{
  /// <summary> 強化値 </summary>
  [SerializeField]
  private UILabel valueLabel;

  protected override void CreateCell()
  {
    // 共通処理
    base.CreateCell();
    ITechnologyGridGraphics graphics = TechInfo.Technology.GetTechnologyGridGraphics();
    // Without grid graphics, only the base setup remains; the label, mark and click area stay
    // untouched.
    if (graphics == null)
    {
      return;
    }
    this.backgroundSprite.transform.localPosition = StrenghenCellPosition;
    this.backgroundSprite.gameObject.SetActive(true);
    this.backgroundSprite.spriteName = graphics.BackgroundGraphic;
    
    this.commonObjects.gameObject.SetActive(true);
    this.classIcon.gameObject.SetActive(true);
    this.classIcon.spriteName = graphics.ClassIconGraphic;
    
    // An unlocked cell shows no overlay or icon. AVAILABLE starts the looping pulse with an
    // unlockable icon, and any other status shows the static overlay with a locked icon. The blue
    // variants are used when IsEverUnlocked.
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

    var value = string.Empty;
    if (TechInfo.Technology.IsDisplayNoRate) // 固定値表示
    {
      // The pre-decrement visits rows Y down to 1 and never row 0. For Y = 3 it sums rows 3, 2 and
      // 1; for Y = 0 it sums nothing, giving 0. Cells without a technology are skipped.
      var y = TechInfo.Y + 1; // 自身の段から1段目までを合計する
      var row = TechInfo.Grid.Tiles[TechInfo.X]; 
      var effectValue = 0;
      while ((--y) > 0)
      {
        var cell = row[y];
        if (cell.Technology == null)
        {
          // 強化要素はない
          continue;
        }
        effectValue += cell.Technology.EffectValue;
      }
      value = string.Format(TechInfo.Technology.ValueUnit, effectValue);
    }
    else // パーセント表示
    {
      var y = TechInfo.Y + 1; // 自身の段から1段目までを合計する
      var row = TechInfo.Grid.Tiles[TechInfo.X];
      var effectFactor = 0.0;
      while ((--y) > 0)
      {
        var cell = row[y];
        if (cell.Technology == null)
        {
          // 強化要素はない
          continue;
        }
        effectFactor += cell.Technology.EffectFactor;
      }
      // Keeps only the text before the first "." of the formatted total, so the fraction is
      // dropped before "%" is appended.
      var parts = DMUtility.UINumberFormatter(effectFactor, true, 2, true, DMUtility.UINFSignPlusMinus.absolute, true).Split(new []{"."}, System.StringSplitOptions.RemoveEmptyEntries);
      value = parts[0] + "%";
    }

    this.valueLabel.text = value;
    this.valueLabel.cachedGameObject.SetActive(true);

    this.recommend.gameObject.SetActive(TechInfo.Technology.IsRecommend);

    this.cellArea.center = this.backgroundSprite.transform.localPosition;
    this.cellArea.size = new Vector3(this.backgroundSprite.width, this.backgroundSprite.height, 1);
  }
}
