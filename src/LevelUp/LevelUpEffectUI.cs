/*
 * Plays a level-up effect by turning on its object and starting a list of tweens, and hides it by
 * turning the object off. Play rewinds every tween first, so a repeat play starts from the
 * beginning instead of from the last tween state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LevelUp
{
  /// <summary>
  /// レベルアップエフェクトクラス.
  /// </summary>
  public class LevelUpEffectUI : MonoBehaviour
  {
    [SerializeField]
    private List<UITweener> tweenComponents;
    [SerializeField]
    private GameObject effectObj;

    /// <summary>
    /// 再生する.
    /// </summary>
    public void Play()
    {
      this.Reset();

      this.effectObj.SetActive(true);

      foreach (UITweener tween in this.tweenComponents)
      {
        tween.Play();
      }
    }

    /// <summary>
    /// 非表示する.
    /// </summary>
    public void Hide()
    {
      this.effectObj.SetActive(false);
    }

    /// <summary>
    /// アクティブにした際のアニメーション対策.
    /// </summary>
    private void Reset()
    {
      foreach (UITweener tween in this.tweenComponents)
      {
        tween.ResetToBeginning();
      }
    }
  }
}
