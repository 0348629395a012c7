/*
 * Drives an Animator already placed under a UI widget as an effect. The constructor wires up the
 * Animator and the animation event listener, then leaves the object paused and inactive.
 * Play(string) activates it and starts the named state from time zero on layer 0. Pause and Resume
 * toggle the animator speed, and Stop pauses and by default deactivates. IsEnd, IsPlay and Skip
 * read the state that Play last started, and during a transition they resolve it through the next
 * state.
 */
using System;
using UnityEngine;

public class AlreadyExistEffect : EffectBase
{
	private Animator anim;

	public bool IsAutoDisable = true;
	private AnimationEventDitector animEvent;

	private int index;

	private string currentEventName;

	public AlreadyExistEffect(GameObject go)
		: base(string.Empty, Daughters.CategoryEnum.Common)
	{
		this.go = go;
		widget = go.GetComponent<UIWidget>();

		// IsEnd reports false while isInit is unset, so it is set before Initialize runs.
		isInit = true;
		Initialize(go.transform.parent);
	}

	public void AddFormat(string addType)
	{
		String[] format = null;
		//원래는 이런 식으로 처리하는게 아니라, EventDataArgs를 셋팅하도록 만들어져 있는데
		//그것은 실행중 셋팅이므로, 다른 작업 후 적용시 이미 실행중인 상태일 것임. 이 시점을 맞게 실행시켜주자.
		switch (addType)
		{
			case "se":
				format = Effect.EventDataArgs.Se;
				break;
		}

		if (format == null)
		{
			return;
		}

		if (formats.ContainsKey(addType))
		{
			formats[addType] = format;
		}
		else
		{
			formats.Add(addType, format);
		}
	}

	public override void Play()
	{
		// Only Play(string) starts an animation; this overload always throws.
		throw new System.NotImplementedException("Effect.Play needs EventName.");
	}

	public override void Play(string eventName)
	{
		base.Play();
		SetActive(true);
		Resume();
		currentEventName = eventName;
		// Normalized time 0 restarts the state from its first frame even if it is already playing.
		anim.Play(eventName, index, 0f);
	}

	public override void Pause()
	{
		isPause = true;
		anim.speed = 0;
	}

	public override void Resume()
	{
		isPause = false;
		anim.speed = 1;
	}

	public bool IsPlay(string animName)
	{
		AnimatorStateInfo info = GetAnimatorStateInfo(anim, index);
		string animString = string.Format("{0}.{1}", anim.GetLayerName(index), animName);

		return info.IsName(animString);
	}

    public override void Skip()
    {
        if (string.IsNullOrEmpty(currentEventName) || IsEnd())
        {
            Debug.LogWarning("animation cant't skip..current event is null or is ended " + currentEventName);
            return;
        }

        if (IsPlay(currentEventName))
        {
            // Jumping to normalized time 0.98 leaves only the last 2% of one cycle to play.
            anim.Play(currentEventName, index, 0.98f);
        }
        else
        {
            Debug.LogWarning("animation cant't skip..current state info not match " + currentEventName);
        }
    }

	public override void Stop()
	{
		base.Stop();
		Pause();
		if (IsAutoDisable)
			SetActive(false);
	}

	public override bool IsEnd()
	{
		if (stateUpdate == false || isInit == false)
			return false;

		if (null != anim)
		{
			// A loopCount below 0 means IsEnd never reports the end here. normalizedTime counts
			// completed cycles, so with loopCount 0 a value of 1.2 truncates to 1, which exceeds 0
			// and ends the effect.
			if (loopCount > -1 && IsPlay(currentEventName))
			{
				AnimatorStateInfo info = GetAnimatorStateInfo(anim, index);
				currentCount = (int)info.normalizedTime;

				if (currentCount > loopCount)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return true;
		}
	}

	public override EffectBase Clone()
	{
		return new Effect(path, category);
	}

	public int GetLoopCount()
	{
		AnimatorStateInfo info = GetAnimatorStateInfo(anim, index);
		currentCount = (int)info.normalizedTime;

		return currentCount;
	}

	protected override void Initialize(Transform parent)
	{
		base.Initialize(parent);
		// The object is activated first because GetComponentInChildren skips inactive objects by
		// default.
		SetActive(true);
		index = 0;

		anim = go.GetComponentInChildren<Animator>();
		animEvent = go.GetComponentInChildren<AnimationEventDitector>();
		animEvent.OnStringEventCheck = OnStringEvent;

		Pause();
		SetActive(false);
	}

	private AnimatorStateInfo GetAnimatorStateInfo(Animator animator, int index)
	{
		AnimatorStateInfo info;
		// During a transition the target state is read, so IsPlay matches the state that Play just
		// requested.
		if (animator.IsInTransition(index))
			info = animator.GetNextAnimatorStateInfo(index);
		else
			info = animator.GetCurrentAnimatorStateInfo(index);

		return info;
	}
}
