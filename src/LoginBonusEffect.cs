/*
 * Play restarts every listed scale, alpha and rotation tween from its beginning and stores the
 * callback, replacing any pending one without calling it. OnEffectFinished then fires that
 * callback once and clears it. A second finish notification does nothing until Play runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusEffect : MonoBehaviour
{
    [SerializeField]
    private List<TweenScale> tweenScales;

    [SerializeField]
    private List<TweenAlpha> tweenAlphas;

    [SerializeField]
    private List<TweenRotation> tweenRotations;

    private Action HandleFinishEffect = null;

    public void Play(Action callback)
    {
        // Only one callback is held, so a second Play before the finish drops the earlier callback
        // unrun.
        this.HandleFinishEffect = callback;

        foreach (TweenScale tween in tweenScales)
        {
            tween.ResetToBeginning();
            tween.Play();
        }

        foreach (TweenAlpha tween in tweenAlphas)
        {
            tween.ResetToBeginning();
            tween.Play();
        }

        foreach (TweenRotation tween in tweenRotations)
        {
            tween.ResetToBeginning();
            tween.Play();
        }
    }

    public void OnEffectFinished()
    {
        if (this.HandleFinishEffect != null)
        {
            this.HandleFinishEffect();
            this.HandleFinishEffect = null;
        }
    }
}
