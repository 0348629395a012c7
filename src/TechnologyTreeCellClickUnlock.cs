/*
 * Drives the animations of a tech tree cell that can be unlocked by clicking. While the cell is
 * unlockable, the disable overlay pulses in colour and the "unlockable" label pops in a loop.
 * Calling Unlock runs a staged sequence instead. Each running animation is kept in a field, and
 * every start, stop, hide or dispose path first completes and destroys the old one before
 * replacing or clearing it. Subclasses build the cell contents and call SetUnlockedCellAnim.
 * CellClickAnim reacts to selection, and Unlock runs blink, wait, effect, pop and shrink in that
 * order before invoking the caller's callback.
 */
using System;
using DataModel;
using UnityEngine;

/// <summary>
/// 解除演出可能なセル
/// </summary>
[AddComponentMenu("")]
public class TechnologyTreeCellClickUnlock : TechnologyTreeCell
{
  /// <summary> 共通画像 </summary>
  [SerializeField]
  protected UIWidget commonObjects;
  /// <summary> アンロックアイコン </summary>
  [SerializeField]
  protected UISprite unlockIcon;
  /// <summary> 種類アイコン </summary>
  [SerializeField]
  protected UISprite classIcon;
  /// <summary> アンロック可能文字のゲームオブジェクト </summary>
  [SerializeField]
  protected GameObject unlockText;
  /// <summary> アンロック可能文字のアニメーション用ウィジェット </summary>
  [SerializeField]
  protected UIWidget unlockAnimText;
  /// <summary> おすすめマーク </summary>
  [SerializeField]
  protected UIWidget recommend;

  /// <summary> アンロック可能アニメーションのアニメーション</summary>
  private GoTweenChain unlockAbleAnim;
  /// <summary>アンロック可能文字のアニメーション</summary>
  private GoTweenChain unlockAbleLabelAnim;
  /// <summary>アンロックアイコンのアニメーション</summary>
  private GoTweenChain unlockIconAnim;
  /// <summary>アンロックセルのアニメーション</summary>
  private GoTween unlockCellAnim;
  /// <summary>アンロック可能アニメーションの間隔</summary>
  private readonly float UnlockAbleAnimDuration = 1.0f;
  /// <summary>アンロック可能アニメーションの開始色</summary>
  private readonly Color UnlockAbleAnimFromColor = new Color(0.12f, 0.12f, 0.12f, 1.0f);
  /// <summary>アンロック可能アニメーションの終了色</summary>
  private readonly Color UnlockAbleAnimToColor = new Color(1.0f, 1.0f, 1.0f, 0.3f);
  /// <summary>アンロック可能文字アニメーションの時間</summary>
  private readonly float UnlockAbleLabelAnimDuration = 0.75f;
  /// <summary>アンロック可能文字アニメーションの拡大率</summary>
  private readonly Vector3 UnlockAbleLabelAnimScale = new Vector3(1.2f, 1.8f, 1f);
  /// <summary>アンロック可能文字アニメーションの待機時間</summary>
  private readonly float UnlockAbleLabelAnimDelay = 0.5f;

  /// <summary>アンロックの待機時間</summary>
  private static float UnlockWaitDuration = 1.75f;
  /// <summary>アンロックアイコンの点滅時間</summary>
  private static float UnlockBlinkDuration = 0.15f;
  /// <summary>アンロック大きくなる時間</summary>
  private static float UnlockScaleDuration = 1.0f;

  /// <summary>
  /// Starts the unlock sequence. unlockEffect must not be null, because it is used once the wait
  /// stage ends. callback runs only after all stages finish, about 1.75 + 0.2 + 1.0 = 2.95 seconds
  /// of tweens.
  /// </summary>
  public void Unlock(EffectBase unlockEffect, Action callback)
  {
    // アニメーション再生
    this.SetUnlockAnimation(unlockEffect, callback);
  }

  /// <summary>
  /// Stops the pulse and label loops through their setters, then the icon blink and whichever
  /// unlock-cell stage is current, so none of these tweens keeps running after the base cleanup.
  /// </summary>
  public override void Dispose()
  {
    // アンロックアニメーションの停止
    this.SetUnlockedCellAnim(false);
    this.SetUnlockAbleTextAnim(false);
    if (this.unlockIconAnim != null)
    {
      this.unlockIconAnim.complete();
      this.unlockIconAnim.destroy();
      this.unlockIconAnim = null;
    }

    if (this.unlockCellAnim != null)
    {
      this.unlockCellAnim.complete();
      this.unlockCellAnim.destroy();
      this.unlockCellAnim = null;
    }
    // 共通処理
    base.Dispose();
  }

  /// <summary>
  /// Besides hiding this class's widgets, resets the overlay to its dark start colour and stops
  /// both loops so a hidden cell does not keep pulsing.
  /// </summary>
  protected override void HideObject()
  {
    // 共通のオブジェクトを折りたたむ
    base.HideObject();
    this.commonObjects.gameObject.SetActive(false);
    this.unlockIcon.gameObject.SetActive(false);
    this.disableSprite.color = this.UnlockAbleAnimFromColor;
    // アニメーションの停止
    this.SetUnlockedCellAnim(false);
    this.SetUnlockAbleTextAnim(false);
  }

  /// <summary>
  /// セルの選択時アニメを切り替えます
  /// </summary>
  protected override void CellClickAnim(bool select)
  {
    base.CellClickAnim(select);
    // The label pop plays only while the cell is selected and its technology's status is
    // AVAILABLE. Every other case, including a missing TechInfo or Technology, stops it.
    if (select && this.TechInfo != null && this.TechInfo.Technology != null &&
        this.TechInfo.Technology.UnlockStatus == TechnologyUnlockStatus.AVAILABLE)
    {
      this.SetUnlockAbleTextAnim(true);
    }
    else
    {
      this.SetUnlockAbleTextAnim(false);
    }
    
    // For recommended technologies the mark fades to alpha 0 over 0.3 seconds on selection and
    // back to 1 on deselection.
    if (this.TechInfo != null && this.TechInfo.Technology != null && this.TechInfo.Technology.IsRecommend)
    {
      if (select)
      {
        TweenAlpha.Begin(recommend.gameObject, 0.3f, 0f);
      }
      else
      {
        TweenAlpha.Begin(recommend.gameObject, 0.3f, 1f);
      }
    }
  }

  /// <summary>
  /// アンロック可能セルのアニメーション切り替え
  /// </summary>
  protected void SetUnlockedCellAnim(bool play)
  {
    // Tears down any running pulse first so repeated calls never stack two loops on the same
    // sprite.
    if (this.unlockAbleAnim != null)
    {
      this.unlockAbleAnim.complete();
      this.unlockAbleAnim.destroy();
      this.unlockAbleAnim = null;
    }
    if (play)
    {
      this.disableSprite.gameObject.SetActive(true);
      this.disableSprite.color = this.UnlockAbleAnimFromColor;
      // Both tweens target this.transform with no tweened property, so they act only as 1-second
      // timers whose onUpdate lerps the overlay colour. Halfway through the first tween the ratio
      // is 0.5, giving (0.56, 0.56, 0.56, 0.65).
      var toConfig =
        new GoTweenConfig().onUpdate(
          delegate(AbstractGoTween tw)
          {
            this.disableSprite.color = Color.Lerp(this.UnlockAbleAnimFromColor,
              this.UnlockAbleAnimToColor,
              tw.totalElapsedTime / tw.totalDuration);
          }).onComplete(
          delegate { this.disableSprite.color = this.UnlockAbleAnimToColor; });
      // The return leg mirrors the first. Each onComplete pins the exact end colour, since the
      // last update may land short of a ratio of 1.
      var fromConfig =
        new GoTweenConfig().onUpdate(
          delegate(AbstractGoTween tw)
          {
            this.disableSprite.color = Color.Lerp(this.UnlockAbleAnimToColor,
              this.UnlockAbleAnimFromColor,
              tw.totalElapsedTime / tw.totalDuration);
          }).onComplete(
          delegate { this.disableSprite.color = this.UnlockAbleAnimFromColor; });
      // Iterations of -1 make the chain repeat until it is completed and destroyed here or in
      // Dispose, giving a 2-second dark-light-dark cycle.
      this.unlockAbleAnim = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1))
        .append(new GoTween(this.transform, this.UnlockAbleAnimDuration, toConfig))
        .append(new GoTween(this.transform, this.UnlockAbleAnimDuration, fromConfig));
      this.unlockAbleAnim.play();
    }
    else
    {
      // Stopping resets the overlay to the dark start colour before hiding it.
      this.disableSprite.color = this.UnlockAbleAnimFromColor;
      this.disableSprite.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// アンロック可能文字の切り替え
  /// </summary>
  private void SetUnlockAbleTextAnim(bool play)
  {
    // Same teardown as the pulse, so only one label loop ever runs.
    if (this.unlockAbleLabelAnim != null)
    {
      this.unlockAbleLabelAnim.complete();
      this.unlockAbleLabelAnim.destroy();
      this.unlockAbleLabelAnim = null;
    }

    if (play)
    {
      // Both the static label and its animated copy are shown; the copy starts transparent at
      // normal scale.
      this.unlockAnimText.alpha = 0;
      this.unlockAnimText.transform.localScale = Vector3.one;
      this.unlockAnimText.gameObject.SetActive(true);
      this.unlockText.SetActive(true);
      // Each 0.75-second pass scales the copy to an absolute (1.2, 1.8, 1) while onUpdate sets
      // alpha to 1 minus a cubic ease-out of the elapsed time, so the copy grows and fades
      // together.
      var fadeConfig =
        new GoTweenConfig().scale(this.UnlockAbleLabelAnimScale, false)
          .onBegin(
            delegate
            {
              // Restores scale and full alpha at the start of each pass so every loop iteration
              // starts from the same state.
              this.unlockAnimText.transform.localScale = Vector3.one;
              this.unlockAnimText.alpha = 1;
            })
          .onUpdate(
            delegate(AbstractGoTween tw)
            {
              this.unlockAnimText.alpha = 1 -
                                          GoEaseCubic.EaseOut(tw.totalElapsedTime, 0f,
                                            tw.totalElapsedTime / tw.totalDuration,
                                            tw.totalDuration);
            })
          .onComplete(
            delegate
            {
              this.unlockAnimText.transform.localScale = Vector3.one;
              this.unlockAnimText.alpha = 0;
            });
      // Each pass is followed by a 0.5-second pause, and -1 iterations repeat this 1.25-second
      // cycle until it is torn down.
      this.unlockAbleLabelAnim = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1))
        .append(new GoTween(this.unlockAnimText.transform, this.UnlockAbleLabelAnimDuration, fadeConfig))
        .appendDelay(this.UnlockAbleLabelAnimDelay);
      this.unlockAbleLabelAnim.play();
    }
    else
    {
      this.unlockText.SetActive(false);
      this.unlockAnimText.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// アンロック演出のセットアップ
  /// </summary>
  private void SetUnlockAnimation(EffectBase unlockEffect, Action callback)
  {
    // Stage 1 blinks the unlock icon using UnlockBlinkDuration and the given sound cue, starting
    // from the icon's current alpha. The handle is kept so later stages and Dispose can stop it.
    this.unlockIconAnim = UIAnimationUtil.BlinkAnimation(this.unlockIcon, UnlockBlinkDuration, 0f, unlockIcon.alpha, 0f,
      true, "Play_UI_TECHNOLOGY_KEY", true);
    // Stage 2 is a linear scale of the background toward Vector3.one over UnlockWaitDuration (1.75
    // seconds). Its completion callback runs the rest of the sequence.
    this.unlockCellAnim = UIAnimationUtil.ScaleTo(this.backgroundSprite, Vector3.one, UnlockWaitDuration, 0f, GoEaseType.Linear,
      () =>
      {
        // Every looping animation of the unlockable state is stopped before the effect plays.
        if (this.unlockIconAnim != null)
        {
          this.unlockIconAnim.complete();
          this.unlockIconAnim.destroy();
          this.unlockIconAnim = null;
        }

        if (this.unlockAbleAnim != null)
        {
          this.unlockAbleAnim.complete();
          this.unlockAbleAnim.destroy();
          this.unlockAbleAnim = null;
        }

        if (this.unlockAbleLabelAnim != null)
        {
          this.unlockAbleLabelAnim.complete();
          this.unlockAbleLabelAnim.destroy();
          this.unlockAbleLabelAnim = null;
        }

        // This is the tween whose completion is running now. It is only destroyed and its field
        // cleared before the next stage replaces it.
        if (this.unlockCellAnim != null)
        {
          this.unlockCellAnim.destroy();
          this.unlockCellAnim = null;
        }

        // The effect plays once, disposes itself, and is placed at the background sprite's origin.
        unlockEffect.IsAutoDispose = true;
        unlockEffect.SetLoopCount(1);
        unlockEffect.SetStartSE("Play_UI_TECHNOLOGY");
        unlockEffect.Play(this.backgroundSprite.transform, Vector3.zero, "TechUnlockEffect");
        // Restores the icon's alpha after the blinking, then hides the icon and the overlay,
        // leaving the unlocked look.
        this.unlockIcon.alpha = 1f;
        this.unlockIcon.gameObject.SetActive(false);
        this.disableSprite.color = this.UnlockAbleAnimFromColor;
        this.disableSprite.gameObject.SetActive(false);

        // Stage 3 is an elastic 0.2-second pop to CellSelectedScale. Every stage stores its tween
        // in unlockCellAnim so Dispose always reaches the current one.
        this.unlockCellAnim = UIAnimationUtil.ScaleTo(this.backgroundSprite, this.CellSelectedScale,
          0.2f, 0f, GoEaseType.ElasticOut,
          () =>
          {
            if (this.unlockCellAnim != null)
            {
              this.unlockCellAnim.destroy();
              this.unlockCellAnim = null;
            }
            // Stage 4 is a linear 1-second shrink back to Vector3.one, after which the caller's
            // callback runs if one was given.
            this.unlockCellAnim = UIAnimationUtil.ScaleTo(this.backgroundSprite, Vector3.one, UnlockScaleDuration, 0f,
              GoEaseType.Linear, () =>
              {
                if (this.unlockCellAnim != null)
                {
                  this.unlockCellAnim.destroy();
                  this.unlockCellAnim = null;
                }
                if (callback != null)
                {
                  callback();
                }
              });
          });
      });
  }
}
