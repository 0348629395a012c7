/*
 * Overlay scene for the player level-up. Initialize fills the panel, starts the "PlayerLevelUp"
 * effect that Update and LateUpdate then drive each frame, and sets the background texture from
 * the cache or an asynchronous load. Taps and the back key share one path: a first-time level-up
 * shows a dialog once, an unfinished effect is skipped, and otherwise the scene is removed and
 * HandleNextButton fires.
 */
using UnityEngine;

namespace LevelUp
{
  /// <summary>
  /// プレイヤーレベルアップ画面UIクラス.
  /// </summary>
  public class PlayerLevelUpUI : UISceneNode
  {
    [SerializeField]
    private LevelUpEffectUI effectUI;
    [SerializeField]
    private PlayerLevelUpPanel playerPanel;
    [SerializeField]
    private UITexture backgroundTexture;
    [SerializeField]
    private GameObject buildingLimitTitle;

    private AlreadyExistEffect effect;
    /// <summary>
    /// Copied from the parameter and cleared after the first tap, so the dialog is shown at most
    /// once per Initialize.
    /// </summary>
    private bool isFirstPersonLvUp;

    /// <summary>
    /// 次へ進む際のハンドラ.
    /// </summary>
    public event System.Action HandleNextButton;

    /// <summary>
    /// シーン名.
    /// </summary>
    public override string Name
    {
      get
      {
        return "PlayerLevelUp";
      }
    }

    /// <summary>
    /// 画面属性.
    /// </summary>
    public override UISceneAttributes Attributes
    {
      get
      {
        return UISceneAttributes.Overlay;
      }
    }

    /// <summary>
    /// Update.
    /// </summary>
    private void Update()
    {
      // The effect exists only after Initialize, so frames before that do nothing.
      if (this.effect == null)
      {
        return;
      }

      this.effect.Update();
    }

    /// <summary>
    /// LateUpdate.
    /// </summary>
    private void LateUpdate()
    {
      if (this.effect == null)
      {
        return;
      }

      this.effect.LateUpdate();
    }

    /// <summary>
    /// 初期化を行う.
    /// </summary>
    /// <param name="param"></param>
    public void Initialize(PlayerLevelUpParam param)
    {
      this.playerPanel.Initialize(param);

      this.effect = new AlreadyExistEffect(this.gameObject);
      this.effect.SetLoopCount(0);
      this.effect.IsAutoDisable = false;
      this.effect.Play("PlayerLevelUp");

      isFirstPersonLvUp = param.IsFirstPersonLvUp;

      // The building limit title appears only when at least one building's limit grew.
      this.buildingLimitTitle.SetActive(param.BuildingItems.Count > 0);

      // If the background is already reserved, the load request is skipped and the cached
      // texture is assigned directly.
      if (ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-player"))
      {
        this.backgroundTexture.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-player", Daughters.CategoryEnum.BattleResult);
        return;
      }

      // 背景のリクエスト.
      ResourceManager.AddLoadRequest<Texture2D>(
        "ui-background.unity3d|bg-window-player",
        Daughters.PriorityEnum.Asynchronous,
        Daughters.LifeTimeEnum.OnLevelChange,
        (type, name) =>
        {
          Texture2D texture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-player", Daughters.CategoryEnum.BattleResult);
          this.backgroundTexture.mainTexture = texture;
        });
    }

    /// <summary>
    /// 画面がタップされた時の処理.
    /// </summary>
    public void OnScreenTapped()
    {
      if (this.isFirstPersonLvUp)
      {
        UICommonDialog.Show
          (DMUtility.GetDicMappedString("PLAYER_LEVEL_UP_DAIALOG_DES"),
          UICommonDialog.ButtonStyle.Positive,
          DMUtility.GetDicMappedString("PLAYER_LEVEL_UP_DAIALOG_DES_OK"),
          null, true, null);

        UISceneNode curScene = UISceneManager.Instance.Current;

        // The next scene and its fade object, if any, are shifted by the same amount, the gap
        // between the two depths plus one; for example, a current depth of 10 and a next depth of
        // 50 shift both by 41.
        TransitionFade trans = curScene.Next.InTransition as TransitionFade;
        int curDepth = NGUIToolsAOE.GetDepth(curScene.Next.gameObject);
        int nextDepth = NGUIToolsAOE.CalculateNextDepth(curScene.gameObject);

        NGUITools.AdjustDepth(curScene.Next.gameObject, ((nextDepth - curDepth) + 1));
        if (trans != null)
        {
          NGUITools.AdjustDepth(trans.Obj, ((nextDepth - curDepth) + 1));
        }
        // Returning here keeps this tap from also skipping the effect or leaving the scene, so the
        // next tap carries on normally.
        this.isFirstPersonLvUp = false;

        return;
      }

      // The effect is created in Initialize, so this part of the tap path needs Initialize to have
      // run.
      if (effect.IsEnd() == false)
      {
        this.effect.Skip();
        return;
      }

      // 画面を外す.
      UISceneManager.Instance.RemoveScreen(false);

      // 次へ進む際のハンドラ呼出.
      if (this.HandleNextButton != null)
      {
        // Called after the screen is removed, so handlers run once the overlay is gone.
        this.HandleNextButton();
      }
    }

    /// <summary>
    /// バックキー押下時処理.
    /// </summary>
    public override void OnBackKey()
    {
      // The back key follows the same steps as a tap, including the first-time dialog.
      this.OnScreenTapped();
    }
  }
}
