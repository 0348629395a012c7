/*
 * Hero status panel that shows the before and after level, a max marker at the level cap, the
 * soldier count change and bonus parameters. Initialize fills the widgets from the parameter. Show
 * runs a fade and a 100-unit upward slide, both held back by FadeOutDuration, while Hide and
 * SkipAnimation set the start and end positions directly.
 */
using UnityEngine;

namespace LevelUp
{
  /// <summary>
  /// 英雄のステータスパネルクラス.
  /// </summary>
  public class HeroStatusPanel : HeroLevelUpPanel, ILevelUpDisplaySupport
  {
    [SerializeField]
    private UILabel beforeLevel;
    [SerializeField]
    private UILabel afterLevel;
    [SerializeField]
    private UILabel maxLabel;
    [SerializeField]
    private StatusChangeCtrl armyLimitInfo;
    [SerializeField]
    private HeroBonusParams bonusParams;

    private static readonly Vector3 OutPosition = new Vector3(230f, -98f, 0f);
    private static readonly Vector3 InPosition = new Vector3(230f, 2f, 0f);

    /// <summary>
    /// 初期化を行う.
    /// </summary>
    /// <param name="param"></param>
    public override void Initialize(HeroLevelUpParam param)
    {
      base.Initialize(param);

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
    /// 非表示にする.
    /// </summary>
    public override void Hide()
    {
      this.transform.localPosition = OutPosition;
      this.panel.alpha = 0f;
    }

    /// <summary>
    /// スキップ処理を行う.
    /// </summary>
    public override void SkipAnimation()
    {
      base.SkipAnimation();
      // Places the panel at (230, 2), where the slide ends.
      this.transform.localPosition = InPosition;
    }

    /// <summary>
    /// パネルをフェードインする.
    /// </summary>
    protected override void PanelFadeIn()
    {
      // The fade and the slide both wait FadeOutDuration, so this panel stays hidden and still for
      // that interval before animating.
      float beforeParam = FadeOutDuration;
      this.panel.alpha = 0f;
      UIFadeSupport.FadeIn(
        this,
        0.5f,
        beforeParam,
        AlphaUpdateMethod,
        CompleteFadeInMethod,
        this.gameObject,
        iTween.EaseType.easeInOutCubic);
    }

    /// <summary>
    /// パネルをスライドする.
    /// </summary>
    protected override void PanelSlide()
    {
      float beforeParam = FadeOutDuration;
      UISlideSupport.Slide(
        this, OutPosition, InPosition, 1f, beforeParam, CompleteSlideMethod, this.gameObject, iTween.EaseType.linear);
    }

    /// <summary>
    /// 表示データを設定する.
    /// </summary>
    protected virtual void SetDisplayData()
    {
      this.beforeLevel.text = this.param.Heroes.Before.Level.ToString();
      this.afterLevel.text = this.param.Heroes.After.Level.ToString();

      // The marker shows only when the new level equals the hero's current cap: level 40 with cap
      // 40 shows it, and 39 with cap 40 hides it.
      bool isLevelCap = this.param.Heroes.After.Level == this.param.Heroes.After.CurrentLevelCap;
      this.maxLabel.enabled = isLevelCap;

      int before = this.param.Heroes.Before.NumberOfSoldier;
      int after = this.param.Heroes.After.NumberOfSoldier;
      // The third argument is -1 when the soldier count rose, 0 when unchanged and 1 when it fell;
      // for example, 100 before and 120 after gives -1.
      this.armyLimitInfo.Setup(
        before.ToString(),
        after.ToString(),
        before.CompareTo(after),
        true,
        false);

      this.bonusParams.Setup(this.param.Heroes.Before, this.param.Heroes.After);
    }
  }
}
