/**
 *  @file   Clock.cs
 *  @brief  runtimeでの時刻を取得できるようにしました
 */
using System.Diagnostics;
using UnityEngine;

public interface IClock
{
	// ゲーム内時刻（サーバー上での時刻と同期してる）を取得する
	long Now { get; }
}

//! Clock
//! グローバルインスタンスとして（遅延実装しています）
//! Runtimeの前提となるインスタンスです
//! サーバーとの時刻を同期させる役割も兼ねています
public class RuntimeClock : MonoBehaviour, IClock
{
	private float ourTimeAtSync;    // このインスタンスが認知している、ゲーム内時刻とサーバー上の時刻が同期した時刻。
	private long serverTimeAtSync;  // サーバー上で、ゲーム内時刻とサーバー上の時刻が同期した時刻。
	private long timeOfThisFrame;   // 今Update時点のゲーム内時刻。

	private bool isAdjusted;        // サーバーの時刻に現在の時刻が合わせられているか。

	public int tick;                // ゲーム開始時からのUpdateの回数。n回でsecond+1（デバッグ用）

	public float factor = 1;        // runtimeの時刻のテンポ。2倍が早送り。

	private float lastFactor;       // 前回のテンポ。
	private bool isTampered;        // 誰かが時刻を書き換えている。
	private float timeLastFrame;    // 前回のUpdateの時点の時刻。
	private float cumulativeTamperedTime; // time-factorな時間の蓄積数。

	private static RuntimeClock instance; // このクラスが共有インスタンスとしか作られないようでちょっと怖い。

	void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
			// Runs one Update right away so Now holds a value before the first regular frame.
			Update();
	}

	void Update()
	{
		float currentTime = Time.realtimeSinceStartup; // 今の時刻。
		long prevTimeOfThisFrame = this.timeOfThisFrame; // 前回時点のゲーム内時刻。

		// Now is the whole seconds elapsed since the last SetTime, truncated, plus the server time
		// given then. For example, SetTime(1000) at 12.3 s real time followed by an Update at 15.9
		// s gives 1000 + (long)3.6 = 1003. Before any SetTime both sync fields are zero, so Now
		// counts seconds since startup.
		timeOfThisFrame = (long)(currentTime - this.ourTimeAtSync) + serverTimeAtSync;

		// Now changes only when a new whole second starts, so OnClock fires about once per second
		// rather than every frame.
		if (prevTimeOfThisFrame != timeOfThisFrame && Model.Instance != null) {
			Model.Instance.OnClock();
		}
	}

	public long Now { get { return this.timeOfThisFrame; } } // 現在のゲーム内時刻を取得。

	//! setTime
	//! runtimemodelが使用
	//! server時刻のサーバー上での時刻を指定 (n秒 秒の少数以下は切り捨て）
	public void SetTime(long serverTime)	{
		this.serverTimeAtSync = serverTime;
		// Now keeps its old value until the next Update recomputes it.
		this.ourTimeAtSync = Time.realtimeSinceStartup;
		this.isAdjusted = true;
	}

	[Conditional("DEBUG")]
	public void SetDeviceTime() {
		SetTime(TimeUtil.UTUtcNow);
	}


	/// <summary>
	/// The clock is created lazily on first access, and Awake keeps its GameObject alive across
	/// scene loads.
	/// </summary>
	public static RuntimeClock Instance {
		get {
			if (instance == null)
			{
				var obj = new GameObject(typeof(RuntimeClock).Name);
				instance = obj.AddComponent<RuntimeClock>();
			}
			return instance;
		}
	}
}
