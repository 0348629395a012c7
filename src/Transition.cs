/*
 * Base for screen transitions between a scene node A and a node B. Assigning A registers this
 * transition as A's outgoing one. Assigning B registers it as B's incoming one and calls
 * Initalize, so anything Initalize reads must be in place before B is assigned. Subclasses
 * implement PlayForward and PlayReverse and move Status through A, Forward, B and Reverse, and
 * each real change fires onStatusChanged. OnLevelChanged runs Cleanup and then drops every
 * reference and listener.
 */
using UnityEngine;
using System;

public enum TransitionActiveTiming
{
    A,
    Forward,
    Reverse
}

/// <summary>
/// 画面遷移の基底クラス
/// </summary>
public abstract class Transition:IStateBase , IState<TransitionState,Transition>
{
    protected TransitionState status;
	public event Action<Transition> onStatusChanged;

    protected UISceneNode screenA;
    protected UISceneNode screenB;
    protected Transform transformA;
    protected Transform transformB;

    /// <summary>
    /// 遷移の達成状態
    /// </summary>
    public TransitionState Status
    {
        get
        {
            return this.status;
        }
        set
        {
            // Setting the same value again fires nothing.
            if (value != this.status)
            {
                this.status = value;
                if (this.onStatusChanged != null)
                {
                    this.onStatusChanged(this);
                }
            }
        }
    }
    /// <summary>
    /// TransitionFade overrides this to return Forward.
    /// </summary>
    public virtual TransitionActiveTiming ActiveTiming { get { return TransitionActiveTiming.A; } }
    public abstract float DefaultDuration { get; }
    public float Duration;

    public Transition()
    {
        // DefaultDuration is a virtual call made before the subclass constructor body runs, so
        // overrides must not depend on subclass fields.
        this.Duration = DefaultDuration;
    }

    public Transition(float duration)
    {
        this.Duration = duration;
    }

    /// <summary>
    /// Aシーンオブジェクト
    /// </summary>
    public UISceneNode A 
    {
        get
        {
            return this.screenA;
        }
        set
        {
            if (value != this.screenA)
            {
                this.screenA = value;
                // The cached transform is refreshed together with the node.
                this.transformA = this.screenA.transform;
                this.screenA.OutTransition = this;
            }
        }
    }

    /// <summary>
    /// Bシーンオブジェクト
    /// </summary>
    public UISceneNode B
    {
        get
        {
            return this.screenB;
        }
        set
        {
            // Reassigning the same node does nothing, so Initalize runs only when B actually
            // changes.
            if (value!=this.screenB)
            {
                this.screenB = value;
                this.transformB = this.screenB.transform;
                this.screenB.InTransition = this;
                Initalize();
            }
        }
    }

    public virtual void Initalize(){}
    public virtual void Cleanup()
    {
        
    }
    /// <summary>
    /// 登録の解除処理
    /// </summary>
    public void OnLevelChanged()
    {
        // Cleanup runs first because subclass cleanup still needs B and transformB.
        Cleanup();
        this. screenA = null;
        this. transformA = null;
        this. screenB = null;
        this. transformB = null;
        this. onStatusChanged = null;
    }

    public abstract void PlayForward();
    public abstract void PlayReverse();
}
