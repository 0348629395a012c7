/*
 * Level-up panel that shows a hero's name, rarity, civilization icon, and level before and after.
 * Initialize caches the level labels and then fills the widgets from the parameter. Show starts a
 * fade and a 100-unit upward slide together, Hide returns the panel to its hidden start, and
 * SkipAnimation snaps it into place. The level text goes through the shared SetLabelNumbers
 * extension.
 */
using UnityEngine;

namespace LevelUp
{
  /// <summary>
  /// 英雄のレベルアップパネルクラス.
  /// </summary>
  public class HeroNamePanel : HeroLevelUpPanel, ILevelUpDisplaySupport
  {
    [SerializeField]
    protected UILabel name;
    [SerializeField]
    protected HeroRarity rarity;
    [SerializeField]
    protected UISprite icon;
    [SerializeField]
    private GameObject beforeLevel;
    [SerializeField]
    private GameObject afterLevel;

    private UILabel beforeLevelLabel;
    private UILabel afterLevelLabel;
    private UILabelAOE afterLevelLabelAOE;

    private static readonly Vector3 OutPosition = new Vector3(-230f, -324f, 0f);
    private static readonly Vector3 InPosition = new Vector3(-230f, -224f, 0f);

    /// <summary>
    /// 初期化を行う.
    /// </summary>
    /// <param name="param"></param>
    public override void Initialize(HeroLevelUpParam param)
    {
      base.Initialize(param);

      // Must run before SetDisplayData, which writes into the labels cached here; if the order
      // were swapped, those fields would still be null.
      SetupComponents();
      SetDisplayData();
    }

    /// <summary>
    /// 表示する.
    /// </summary>
    public override void Show()
    {
      this.PanelFadeIn();
      // Both animations start on the same call; the fade waits FadeInDelayTime and the slide waits
      // 0.3 seconds.
      this.PanelSlide();
    }

    /// <summary>
    /// 非表示にする.
    /// </summary>
    public override void Hide()
    {
      // Restores the slide start and zero alpha so that a later Show begins from the same state.
      this.transform.localPosition = OutPosition;
      this.panel.alpha = 0f;
    }

    /// <summary>
    /// スキップ処理を行う.
    /// </summary>
    public override void SkipAnimation()
    {
      base.SkipAnimation();
      // Places the panel at (-230, -224), where the slide ends.
      this.transform.localPosition = InPosition;
    }

    /// <summary>
    /// パネルをフェードインする.
    /// </summary>
    protected override void PanelFadeIn()
    {
      this.panel.alpha = 0f;
      UIFadeSupport.FadeIn(this, 0.5f, FadeInDelayTime,
        AlphaUpdateMethod, CompleteFadeInMethod, this.gameObject, iTween.EaseType.easeInOutCubic);
    }

    /// <summary>
    /// パネルをスライドする.
    /// </summary>
    protected override void PanelSlide()
    {
      float DelayTime = 0.3f;
      UISlideSupport.Slide(
        this, OutPosition, InPosition, 1f, DelayTime, CompleteSlideMethod, this.gameObject, iTween.EaseType.linear);
    }

    /// <summary>
    /// 各コンポーネントを設定する.
    /// </summary>
    protected virtual void SetupComponents()
    {
      this.beforeLevelLabel = this.beforeLevel.GetComponent<UILabel>();
      this.afterLevelLabel = this.afterLevel.GetComponent<UILabel>();
      this.afterLevelLabelAOE = this.afterLevel.GetComponent<UILabelAOE>();
    }

    /// <summary>
    /// 表示データを設定する.
    /// </summary>
    protected virtual void SetDisplayData()
    {
      this.name.text = this.param.Heroes.After.Name;
      // Name and rarity come from the hero after the level-up, while the icon comes from Graphics,
      // which HeroLevelUpParam.Of builds from the hero before it.
      this.rarity.SetRarity(this.param.Heroes.After.Rarity);
      this.icon.spriteName = this.param.Graphics.IconName;

      this.SetLabelNumbers(
        this.param.Heroes.Before.Level, this.param.Heroes.After.Level, this.beforeLevelLabel, this.afterLevelLabel);
    }
  }
}
