/*
 * Root-cell variant that adds one root sprite at RootCellPosition, with its sprite name taken from
 * the grid category, and hides that sprite again in HideObject.
 */
using Sisters;
using UnityEngine;

public class TechnologyTreeCellRoot : TechnologyTreeCellBase
{
  /// <summary> 共通画像 </summary>
  [SerializeField]
  private UISprite rootSprite;

  protected override void HideObject()
  {
    // 共通のオブジェクトを折りたたむ
    base.HideObject();
    this.rootSprite.gameObject.SetActive(false);
  }

  protected override void CreateCell()
  {
    // 共通処理
    base.CreateCell();
    this.rootSprite.gameObject.SetActive(true);
    this.rootSprite.transform.localPosition = RootCellPosition;
    this.rootSprite.spriteName = this.TechInfo.Grid.Category.GetRootSpriteName();
  }
}
