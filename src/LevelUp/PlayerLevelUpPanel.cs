/*
 * Player level-up panel showing the level change, a max-level label, gained civilization points
 * and the buildings whose build limit grew. Initialize stores the parameter, hides the panel and
 * fills it. Show then runs the fade and a slide from 120 units below into place, and SkipAnimation
 * snaps to the end position.
 */
using Common.View;
using UnityEngine;

namespace LevelUp
{
  /// <summary>
  /// プレイヤーレベルアップパネル.
  /// </summary>
  public class PlayerLevelUpPanel : UIEffectPanel, ILevelUpDisplaySupport
  {
    [SerializeField]
    private UILabel beforeLevel;
    [SerializeField]
    private UILabel afterLevel;
    [SerializeField]
    private UILabel maxLabel;
    [SerializeField]
    private UILabel technologyPoint;
    [SerializeField]
    private BuildingItemList buildingList;

    private static readonly Vector3 OutPosition = new Vector3(0f, -120f, 0f); // ＵＩ外の座標。
    private static readonly Vector3 InPosition = new Vector3(0f, 0f, 0f); // ＵＩ中の座標。
    private PlayerLevelUpParam param;

    /// <summary>
    /// 初期化を行う.
    /// </summary>
    /// <param name="param"></param>
    public void Initialize(PlayerLevelUpParam param)
    {
      this.param = param;

      // Zero alpha keeps the filled panel invisible until Show fades it in.
      this.panel.alpha = 0f; // パネルの表示を行わない.

      SetDisplayData();
    }

    /// <summary>
    /// 表示する.
    /// </summary>
    public override void Show()
    {
      this.PanelFadeIn();
      this.PanelSlide();
    }

    /// <summary>
    /// スキップ処理を行う.
    /// </summary>
    public override void SkipAnimation()
    {
      base.SkipAnimation();
      this.transform.localPosition = InPosition;
    }

    /// <summary>
    /// パネルをスライドする.
    /// </summary>
    protected override void PanelSlide()
    {
      // A one-second slide with no delay from (0, -120) to the origin.
      UISlideSupport.Slide(
        this, OutPosition, InPosition, 1f, 0f, CompleteSlideMethod, this.gameObject, iTween.EaseType.easeOutCirc);
    }

    /// <summary>
    /// 各パネルの表示情報を準備する.
    /// </summary>
    private void SetDisplayData()
    {
      this.buildingList.Initialize(param.BuildingItems);

      this.SetLabelNumbers(param.Level, this.beforeLevel, this.afterLevel);

      this.maxLabel.enabled = param.IsMaxLevel;


      // Shows CivilizationPoint, the points PlayerLevelUpParam.Of obtained for the level range.
      this.technologyPoint.text = param.CivilizationPoint.ToString();
    }
  }
}
