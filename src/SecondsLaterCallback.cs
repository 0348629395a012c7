/*
 * A Unity component that counts down time seconds after CountStart and invokes OnComplete once.
 * Frames are skipped while the battle is paused unless IsForceUpdate is set. Disabling the
 * component cancels the countdown and drops the callback.
 */
using UnityEngine;
using System;

/// <summary> 指定秒数後にコールバックを呼ぶ </summary>
public class SecondsLaterCallback : MonoBehaviour
{
	/// <summary> 何秒後？ </summary>
	public float time;

	public Action OnComplete;

	/// <summary> バトルポーズの影響を受けない </summary>
	public bool IsForceUpdate;

	private float timeCounter;

	private bool execute = false;

	public void CountStart()
	{
		timeCounter = time;
		execute = true;
	}

	void Update()
	{
		if (!execute) { return; }
		// A time of zero or less never fires, because the counter starts already expired.
		if (timeCounter <= 0f) { return; }
		if (Battle.BattleBaseCtrl.Instance.IsPause && !IsForceUpdate) { return; }

		timeCounter -= Time.deltaTime;

		// If OnComplete is null at expiry, nothing runs and the counter just stays expired.
		if (timeCounter <= 0 && OnComplete != null)
		{
			// execute is cleared before invoking, so the callback may call CountStart again to
			// restart the countdown.
			execute = false;
			OnComplete();
		}
	}

	void OnDisable()
	{
		execute = false;
		OnComplete = null;
	}
}
