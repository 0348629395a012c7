/*
 * Shows a network-lag icon during battle. Setup reads two ping thresholds and a polling interval
 * from the model constants, sets the icon once, and enables Update. Update then polls the Photon
 * ping every interval and swaps the sprite each time. It restarts the blink tween whenever the
 * condition differs from the stored previous one. Demolish stops the blink and disables polling,
 * so Setup must run again before the icon updates.
 */
using UnityEngine;
using BattleModel;

/// <summary>
/// 通信タイムラグアイコン表示コンポーネント
/// </summary>
public class SyncBattleRTTIcon : MonoBehaviour
{
	public enum SyncRTTCondition
	{
		None,		// 通信状態有効か
		Fast,		// 良好
		Middle,		// 普通
		Slow,		// 不安定
	};

	#region Database

	const string IconFastName = "icon-internet-signal-fast";
	const string IconMiddleName = "icon-internet-signal-middle";
	const string IconSlowName = "icon-internet-signal-slow";

	const float BlinkDuration = 0.5f;		// フェードにかかる時間
	const float BlinkPeriodMiddle = 2.0f;	// Middle時の点滅周期
	const float BlinkPeriodSlow = 1.0f;		// Slow時の点滅周期
	const float BlinkStartAlpha = 1.0f;		// 初期透明度
	const float BlinkLastAlpha = 0.4f;		// 最終透明度

	[SerializeField]
	UISprite iconSprite;		// 通信タイムラグアイコン

	/// <summary>
	/// Each new reading is compared with this value, so the blink tween restarts only when the
	/// condition changes.
	/// </summary>
	SyncRTTCondition beforeCondition;	// 前回の通信状態

	int syncRTTFasterThreshold;				// Fastの閾値
	int syncRTTSlowerThreshold;				// Middleの閾値
	float syncRTTUpdateIntervalSeconds;		// 通信状態更新時間

	float timeCounter;			// 時間計測用カウンタ

	bool isInit;				// 初期化フラグ

	GoTweenChain chain;			// チェイン

	#endregion // Database

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup()
	{
		syncRTTFasterThreshold = Model.Instance.D.Constant.SYNC_RTT_FASTER_THRESHOLD;					// Fastの閾値
		syncRTTSlowerThreshold = Model.Instance.D.Constant.SYNC_RTT_SLOWER_THRESHOLD;					// Middleの閾値
		syncRTTUpdateIntervalSeconds = Model.Instance.D.Constant.SYNC_RTT_UPDATE_INTERVAL_SECONDS;		// 更新周期

		// GetRTTCondition never returns None, so the first UpdateRTTIcon call always starts a
		// blink.
		beforeCondition = SyncRTTCondition.None;

		UpdateRTTIcon(GetRTTCondition());

		isInit = true;
	}

	/// <summary>
	/// 後片付け
	/// </summary>
	public void Demolish()
	{
		if(chain != null)
		{
			chain.destroy();
			chain = null;
		}

		isInit = false;
	}

	/// <summary>
	/// アイコンを更新
	/// </summary>
	void Update()
	{
		if(!isInit)
		{
			return;	// 初期化されていなければ何もしない.
		}

		timeCounter += Time.deltaTime;

		if(timeCounter >= syncRTTUpdateIntervalSeconds)
		{
			// Subtracting the interval instead of zeroing the counter keeps the polling steady
			// when frames overshoot. With a 1 s interval, a counter of 1.02 leaves 0.02 toward the
			// next poll.
			timeCounter -= syncRTTUpdateIntervalSeconds;

			SyncRTTCondition condition = GetRTTCondition();
	
			UpdateRTTIcon(condition);

			beforeCondition = condition;
		}
	}

	/// <summary>
	/// 現在の通信状態を取得
	/// </summary>
	/// <returns>現在の通信状態</returns>
	SyncRTTCondition GetRTTCondition()
	{
		int ping = PhotonNetwork.GetPing();		// ping計測

		// A ping of zero is treated as the worst state, Slow.
		if(ping == 0)
		{
			return SyncRTTCondition.Slow;
		}

		//Fastの閾値
		if(ping <= syncRTTFasterThreshold)
		{
			return SyncRTTCondition.Fast;
		}

		//Middleの閾値
		if(ping <= syncRTTSlowerThreshold)
		{
			return SyncRTTCondition.Middle;
		}
			
		// Both thresholds are inclusive. With thresholds of 100 and 200, a ping of 100 is Fast,
		// 150 is Middle and 201 is Slow.
		return SyncRTTCondition.Slow;
	}

	/// <summary>
	/// アイコンの更新
	/// </summary>
	/// <param name="condition">現在の通信状態</param>
	void UpdateRTTIcon(SyncRTTCondition condition)
	{
		// The sprite is reassigned on every poll, even when the condition is unchanged.
		iconSprite.spriteName = GetIconName(condition);		// アイコンの画像を差し替え
		if(condition != beforeCondition)
		{
			BlinkIcon(condition);	// 点滅の切り替え

		}
	}

	/// <summary>
	/// 通信状態によってアイコンを点滅
	/// </summary>
	/// <param name="condition">現在の通信状態</param>
	void BlinkIcon(SyncRTTCondition condition)
	{
		// Any running blink is destroyed first, so only one chain drives the sprite's alpha.
		if(chain != null)
		{
			chain.destroy();	// 前回の点滅を削除
			chain = null;
		}
		// Alpha is reset to full before the condition is checked, so Fast leaves the icon solid.
		iconSprite.alpha = BlinkStartAlpha;	// アイコンの色を初期化

		if(condition == SyncRTTCondition.Fast)
		{
			return;	// 点滅不要
		}

		// 通信状態に応じて点滅の周期を変える
		float period = (condition == SyncRTTCondition.Middle)? BlinkPeriodMiddle: BlinkPeriodSlow;

		// 点滅のアニメーションをセット
		this.chain = UIAnimationUtil.BlinkAnimation(
			target:			this.iconSprite,
			duration:		BlinkDuration,
			period:			period,
			firstAlpha:		BlinkStartAlpha,
			lastAlpha:		BlinkLastAlpha,
			firstAnimIsIn:	false,
			soundEffect:	string.Empty,
			autoPlay:		false);

		// Middle uses a 2 s period and Slow a 1 s period, each fade taking 0.5 s between alpha 1
		// and 0.4. autoPlay is off, so the chain starts only here.
		chain.play();	// 点滅開始
	}

	/// <summary>
	/// アイコンの画像名を状態に応じて返す
	/// </summary>
	/// <param name="condition">通信状態</param>
	/// <returns>状態ごとのアイコン画像名</returns>
	string GetIconName(SyncRTTCondition condition)
	{
		switch(condition)
		{
			case SyncRTTCondition.Fast:
				return IconFastName;
			case SyncRTTCondition.Middle:
				return IconMiddleName;
			case SyncRTTCondition.Slow:
				return IconSlowName;
			default:
				// Reached for None.
				return string.Empty;	// 変化なし
		}
	}
}
