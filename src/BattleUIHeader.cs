/*
 * Drives the top bar of the battle screen: a countdown label, both garrisons' HP gauges, the
 * player's battle-resource digits with a popup for gains and losses, and the pause button.
 * Initialize binds the battalion and garrison models and resets the bars. BattleStart enables
 * pause and subscribes to heal events, and BattleEnd undoes both and closes any pause menu. Each
 * frame Update polls the models. It animates a resource change flagged earlier by the OnChangeBR
 * callback, and eases each HP gauge toward the garrison's current percentage, shaking the bar and
 * blinking a red pinch gauge on drops. Running tweens are kept in fields so that a newer change
 * can destroy the older one, and OnDisable destroys those still held.
 */
using BattleModel;
using Battle;

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>バトル画面上部のUI</summary>
public class BattleUIHeader : MonoBehaviour
{
	/// <summary>残り時間の点滅判定</summary>
	private const float HPGaugeFlashTime = 1f;
	///<summary>HPゼロ扱いになるゲージ値</summary>
	private const float zeroHpValue = 0.001f;
	/// <summary>残り時間ラベル</summary>
	[SerializeField]
	private UILabel labelTime;

	/// <summary>一時停止ボタン</summary>
	[SerializeField]
	private UIButtonEvent buttonPause;

	/// <summary>プレイヤーHPバー</summary>
	[SerializeField]
	private UIProgressBar pbPlayer;

	/// <summary>敵HPバー</summary>
	[SerializeField]
	private UIProgressBar pbEnemy;

	/// <summary>プレイヤー守護防衛が倒されそうな時の点滅</summary>
	[SerializeField]
	private UISprite playerPinchGauge;

	/// <summary>敵守護防衛が倒されそうなときの点滅</summary>
	[SerializeField]
	private UISprite enemyPinchGauge;

	/// <summary>一時停止ボタンを押すためのUIButtonAOE</summary>
	[SerializeField]
	private UIButtonAOE pauseButton;

	/// <summary>battle log表示用のトランスフォーム</summary>
	[SerializeField]
	private Transform logRoot;

	/// <summary>戦闘条件のカウント表示用のトランスフォーム</summary>
	[SerializeField]
	private Transform conditionCountRoot;

	/// <summary>現在所持戦闘資源の表示親</summary>
	[SerializeField]
	private UIWidget brIncRoot;

	/// <summary>
	/// 獲得戦闘資源の表示開始時配置場所のプレースホルダー.
	/// Widgetのアンカーを使ったほうが良いかも
	/// </summary>
	[SerializeField]
	private UIWidget brIncPlaceholderStart;

	/// <summary>
	/// 獲得戦闘資源の表示終了時配置場所のプレースホルダー.
	/// Widgetのアンカーを使ったほうが良いかも
	/// </summary>
	[SerializeField]
	private UIWidget brIncPlaceholderStop;

	/// <summary>
	/// Arrow icon used by ShowBattleResourceAnimation as the parent of the effect that plays after
	/// the popup slides in.
	/// </summary>
	[SerializeField]
	private UISprite brIcon;

	/// <summary>現在所持戦闘資源の表示（一の位から）</summary>
	[SerializeField]
	private UISprite[] spriteBR = new UISprite[3];

	/// <summary>獲得戦闘資源の表示（一の位から）</summary>
	[SerializeField]
	private UISprite[] spriteIncBR = new UISprite[4];

	/// <summary>回復演出エフェクト表示位置of自陣</summary>
	[SerializeField]
	private Transform playerGarrisonIcon;

	/// <summary>回復演出エフェクト表示位置of相手陣</summary>
	[SerializeField]
	private Transform enemyGarrisonIcon;

	/// <summary>
	/// Shown and set up only in sync battles; OnEnable and OnDisable also check it for null.
	/// </summary>
	[SerializeField]
	private SyncBattleRTTIcon rttIcon;

	/// <summary>battalion ref.</summary>
	private BattleBattalionModel battalion;

	/// <summary>Player garrison ref.</summary>
	private BattleGarrisonModel playerGarrison;

	/// <summary>Enemy garrison ref.</summary>
	private BattleGarrisonModel enemyGarrison;

	/// <summary>
	/// Shake tweens for each HP bar; ShakeHPBar destroys the held one before starting another.
	/// </summary>
	private GoTween goTweenPlayer;
	private GoTween goTweenEnemy;
	/// <summary>
	/// Looping red blink on each pinch gauge, started by CheckPinchHPBar and destroyed when the
	/// pinch clears.
	/// </summary>
	private GoTweenChain goTweenChainPinchPlayer;
	private GoTweenChain goTweenChainPinchEnemy;

	/// <summary>
	/// Gauge easing tweens from ChangeHPGauge; UpdateGarrisonHpBar destroys the running one so a
	/// new change starts from wherever the bar currently is.
	/// </summary>
	private GoTween playerHpTween;
	private GoTween enemyHpTween;

	/// <summary>player's hp starvation animation</summary>
	private GameObject playerPinchEffect;

	/// <summary>前フレームのプレイヤーのHP割合</summary>
	private float prevPlayerHP = 1f;

	/// <summary>前フレームの敵のHP割合</summary>
	private float prevEnemyHP = 1f;

	/// <summary>currently pause ui instance</summary>
	private BattleUIPause pauseUI;

	/// <summary>変化した戦闘資源数.</summary>
	private int changeBR = 0;

	/// <summary>戦闘資源変化アニメーションを再生するかどうか.</summary>
	private bool playBRAnim = false;

	/// <summary>戦闘資源変化の表示色を変更するかどうか.</summary>
	private bool changeBRColor = false;

	/// <summary>戦闘資源変化時のTweener.</summary>
	private GoTweenFlow brIncTweenFlow;

	/// <summary>戦闘資源変化時の拡大する矢印エフェクト.</summary>
	private BattleEffect brIncIconEffect;

	/// <summary>戦闘資源.</summary>
	private readonly Color brIncColor = Utility.ColorFromRGBA(156, 228, 255, 255);

	/// <summary>戦闘資源.</summary>
	private readonly Color brDecColor = Utility.ColorFromRGBA(255, 89, 76, 255);

	/// <summary>前フレームの戦闘資源.</summary>
	private int prevBRAmount = 0;

	/// <summary>戦闘資源数字の桁数変化時のTweenFlow.</summary>
	private GoTweenFlow[] brNumTweenFlows = new GoTweenFlow[3];

	/// <summary>カテゴリ別の回復演出のエフェクト管理マップ</summary>
	private Dictionary<int, EffectBase> healEffectMap = new Dictionary<int, EffectBase>();

	/// <summary>battle time sprite root placeholder.</summary>
	public Vector3 BrRootPosition { get; private set; }

	/// <summary>已经显示暂停界面？</summary>
	public bool IsPauseMenuShow
	{
		// Turns false again only through the close callback given to the pause UI in OpenPause.
		get { return pauseUI != null; }
	}

	#region Unity lifecycle


	/// <summary>OnEnable</summary>
	private void OnEnable()
	{
		// Removed again in OnDisable, so re-enabling does not add a second handler.
		EventDelegate.Add(this.buttonPause.onClick, this.OnPauseClick);

		// update timer label
		if (DataModel.BattleCondition.IsTutorial)
		{
			this.labelTime.text = "--:--";
		}
		else
		{
			// 600 seconds shows as 10:00 until the first Update overwrites the label from the
			// battle timer.
			TimeSpan ts = new TimeSpan(0, 0, 600);
			this.labelTime.text = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
		}

		// Zero makes the next Update see a difference from the battalion's amount and redraw the
		// digits.
		this.prevBRAmount = 0;
		BattleLogManager.Initialize(this.logRoot);

		// 戦闘条件の数字.
		if (DataModel.BattleCondition.IsCampaignBattleType)
		{
			// Campaign battles also record the local position of the digit sprites' parent in
			// BrRootPosition; other modes leave it at its default.
			BattleConditionCountManager.Initialize(this.conditionCountRoot);

			// battle time sprite root.
			this.BrRootPosition = this.spriteBR[0].transform.parent.localPosition;
		}

		// OnDisable demolishes and hides the icon under the same condition.
		if (DataModel.BattleCondition.IsSync && this.rttIcon != null)
		{
			this.rttIcon.gameObject.SetActive(true);
			this.rttIcon.Setup();
		}
	}

	/// <summary>OnDisable</summary>
	private void OnDisable()
	{
		EventDelegate.Remove(this.buttonPause.onClick, this.OnPauseClick);

		// Each tween is destroyed and its field cleared so a later OnEnable starts with empty
		// slots.
		if (this.goTweenPlayer != null)
		{
			this.goTweenPlayer.destroy();
			this.goTweenPlayer = null;
		}

		if (this.goTweenEnemy != null)
		{
			this.goTweenEnemy.destroy();
			this.goTweenEnemy = null;
		}

		if (this.goTweenChainPinchPlayer != null)
		{
			this.goTweenChainPinchPlayer.destroy();
			this.goTweenChainPinchPlayer = null;
		}

		if (this.goTweenChainPinchEnemy != null)
		{
			this.goTweenChainPinchEnemy.destroy();
			this.goTweenChainPinchEnemy = null;
		}

		if (this.brIncIconEffect != null)
		{
			this.brIncIconEffect.Dispose();
		}

		for (int i = 0; i < this.brNumTweenFlows.Length; i++ )
		{
			if (this.brNumTweenFlows[i] != null)
			{
				this.brNumTweenFlows[i].destroy();
				this.brNumTweenFlows[i] = null;
			}
		}

		if (this.brIncTweenFlow != null)
		{
			this.brIncTweenFlow.destroy();
			this.brIncTweenFlow = null;
		}

		if (DataModel.BattleCondition.IsSync && this.rttIcon != null)
		{
			this.rttIcon.Demolish();
			this.rttIcon.gameObject.SetActive(false);
		}

		// Pairs with BattleLogManager.Initialize in OnEnable.
		BattleLogManager.Instance.OnDestroy();
	}

	/// <summary>Update</summary>
	private void Update()
	{
		// update timer label
		this.UpdateTime();

		// update battle resource label
		if (this.battalion != null)
		{
			// Digits are redrawn only when the amount differs from what was last drawn, and a
			// pending popup flag is consumed only then.
			if (prevBRAmount != this.battalion.BattleResources)
			{
				if (playBRAnim)
				{
					// Shows the popup for the change OnChangeBR recorded, then clears the flags so
					// it plays once.
					ShowBattleResourceAnimation(changeBR, changeBRColor);

					changeBR = 0;
					playBRAnim = false;
					changeBRColor = false;
				}

				SetBattleResourceSprite(this.battalion.BattleResources, prevBRAmount);
				prevBRAmount = this.battalion.BattleResources;
			}
		}
		else
		{
			// Models are fetched lazily when missing, for example after ResetForRecreate; digits
			// and bars update from the next frame on.
			this.battalion = BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
			// Assignment rather than +=, so this replaces any earlier handler on the battalion.
			this.battalion.onResourceChanged = OnChangeBR;
		}

		// update player garrison hp bar
		if (this.playerGarrison != null)
		{
			this.UpdateGarrisonHpBar(this.playerGarrison);
		}
		else
		{
			this.playerGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
		}

		// update enemy garrison hp bar
		if (this.enemyGarrison != null)
		{
			this.UpdateGarrisonHpBar(this.enemyGarrison);
		}
		else
		{
			this.enemyGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.EnemyArmy.GroupID);
		}
	}

	/// <summary>Display remaining time</summary>
	private void UpdateTime()
	{
		if (DataModel.BattleCondition.IsTutorial)
		{
			this.labelTime.text = "--:--";
			return;
		}

		// Truncates toward zero, so 12.8 remaining seconds shows 00:12.
		int remainingSec = (int)(BattleModel.BattleTimer.remainingTime);
		TimeSpan ts = new TimeSpan(0, 0, remainingSec);
		this.labelTime.text = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);

		// 残り30秒以下で時間表示ラベルを点滅させる
		if (remainingSec >= 0f && remainingSec <= 30)
		{
			// While paused the label stays fully visible instead of blinking.
			if(Battle.BattleBaseCtrl.Instance.IsPause == true)
			{
				// ポーズ中は通常の色
				this.labelTime.alpha = 1f;
				return;
			}

			// t is how far the current second has elapsed: remainingTime 12.8 gives remainingSec
			// 12 and t = 1 - 0.8 = 0.2.
			float t = 1f - (BattleModel.BattleTimer.remainingTime - remainingSec);

			// 0.3sで1になる
			const float end = 0.7f;
			const float start = 1f - end;

			// Fade in while t is under 0.3, hold alpha 1 up to 0.7, then fade out; t 0.2 gives 0.2
			// / 0.3 ≈ 0.67 and t 0.85 gives 1 - 0.15 / 0.3 = 0.5.
			if (t >= 0 && t < start)
			{
				this.labelTime.alpha = t / (0.3f);
			}
			else if (t >= start && t <= end)
			{
				this.labelTime.alpha = 1f;
			}
			else if (t > end)
			{
				this.labelTime.alpha = 1f - (t - end) / (0.3f);
			}
		}
	}

	/// <summary>
	/// 戦闘資源の桁数を返す.
	/// </summary>
	private int GetDigit(int n)
	{
		// Counts decimal digits by repeated division: 0 gives 1 and 345 gives 3, and a negative
		// value counts the same way because integer division truncates toward zero.
		int digit = 1;
		int num = n;
		while ( (num /= 10) != 0 )
		{
			++digit;
		}

		return digit;
	}

	/// <summary>
	/// 前フレームの戦闘資源と現在の戦闘資源を比較して、数字の個数が変わっていたらアニメーションを開始する.
	/// </summary>
	private void SetBattleResourceSprite(int newAmount, int oldAmount)
	{

		// Sprites are filled from the ones place, and places at or beyond the digit count are
		// hidden, so 57 uses sprites 0 and 1 and hides sprite 2.
		int digit = GetDigit(newAmount);

		// 戦闘資源の表示は一の位から1つずつskipしながら3つまである
		for (int i = 0, imax = this.spriteBR.Length; i < imax; ++i)
		{
			int numIndex;
			var targetBr = this.spriteBR[i];
			if (i >= digit)
			{
				targetBr.enabled = false;
				continue;
			}

			// A place animates only if its digit differs from the same place of the old amount or
			// its sprite was hidden; 99 to 100 animates all three, while 105 to 109 animates only
			// the ones place.
			numIndex = newAmount % 10;

			// 桁数変化時に見た目の数字が同じだったら処理しない
			if (numIndex != oldAmount % 10 || !targetBr.enabled)
			{

				// 頻繁に戦闘資源変わる時は効果切っちゃいなよ
				if (this.brNumTweenFlows[i] != null)
				{
					// A still-running flow for this place is cut short and the sprite is put at
					// local y 12 before the new flow starts.
					this.brNumTweenFlows[i].destroy();
					
					// 座標，移動距離をやや変えたほうが動きが激しく見える
					targetBr.cachedTransform.localPosition = new Vector3(targetBr.cachedTransform.localPosition.x, 12.0f);
				}

				var tweenFlow = new GoTweenFlow(new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId));

				// World position taken before the fade moves the sprite; the slide-in ends here.
				Vector3 slideGoalPos = targetBr.cachedTransform.position;

				// 格納してる数字を消しつつ、差し替えてから下にスライドさせる
				var fadeOutTween = UIAnimationUtil.FadeOut(targetBr, 0.2f, 0f, GoEaseType.Linear, () =>
				{
					// numIndex is declared inside the loop, so each callback keeps its own digit.
					targetBr.spriteName = string.Format("txt-num-{0}", numIndex);
					var pos = targetBr.cachedTransform.localPosition;
					// Raising the sprite 10 local units gives the slide-in a distance to travel
					// back down to slideGoalPos.
					targetBr.cachedTransform.localPosition = new Vector3(pos.x, pos.y + 10.0f);
					targetBr.enabled = true;
				});

				// 消して～スライドイン
				tweenFlow.insert(0.0f, fadeOutTween);

				// 高速の桁数変更をやや遅めにする
				tweenFlow.insert(0.2f, CreateSlideIn(targetBr, 0.3f, 0.5f, slideGoalPos));
				// The slide-in is inserted at 0.2 s, when the 0.2 s fade-out ends, and runs 0.3 s
				// starting from half alpha.
				tweenFlow.play();

				// Kept so a further change to this place can destroy it first.
				this.brNumTweenFlows[i] = tweenFlow;
			}

			newAmount /= 10;
			oldAmount /= 10;
		}
	}

	/// <summary>獲得戦闘資源を更新.</summary>
	private void SetBattleResourceIncreaseSprite(int amount, bool changeColor)
	{
		// Sign and magnitude are split so the digits use the absolute value: -25 puts '5' in
		// sprite 0, '2' in sprite 1 and the minus sign in sprite 2, with sprite 3 hidden.
		bool plus = amount >= 0;
		amount = plus ? amount : -amount;

		int digit = this.GetDigit(amount);

		// Without changeColor the text stays white; otherwise gains use brIncColor and losses
		// brDecColor.
		Color color = changeColor ? (plus ? this.brIncColor : this.brDecColor) : Color.white;

		// 一の位から
		for (int i = 0, imax = this.spriteIncBR.Length; i < imax; ++i)
		{
			if (i >= digit)
			{
				this.spriteIncBR[i].enabled = false;
				continue;
			}

			// 数字表示
			this.spriteIncBR[i].spriteName = string.Format("txt-num-{0}", amount % 10);
			this.spriteIncBR[i].color = color;
			this.spriteIncBR[i].enabled = true;

			amount /= 10;
		}

		// 符号を追加
		if (digit < this.spriteIncBR.Length)
		{
			// The sign sits one place above the highest digit and is dropped when all four sprites
			// hold digits, so 1234 shows no sign.
			this.spriteIncBR[digit].spriteName = plus ? "txt-num-plus" : "txt-num-minus";
			this.spriteIncBR[digit].color = color;
			this.spriteIncBR[digit].enabled = true;
		}
	}

	/// <summary>スライドして現れるトゥイーンを作成</summary>
	private GoTween CreateSlideIn(UIWidget target, float duration, float initialAlpha, Vector3 slideGoal, Action callback=null)
	{
		// Replaced in onBegin, so the slide starts from where the target is when the tween
		// actually begins, not when it is built.
		Vector3 startPos = target.cachedTransform.position;

		var config = new GoTweenConfig();
		config.onBegin((tw) =>
			{
				target.alpha = initialAlpha;
				startPos = target.cachedTransform.position;
			});
		config.onUpdate((tw) =>
			{
				// Alpha rises linearly from initialAlpha to 1, while position follows the circ-out
				// easing from 0 to 1 over the duration.
				target.alpha = Mathf.Lerp(initialAlpha, 1f, tw.totalElapsedTime / tw.totalDuration);
				float v = Utility.GetEasingFuncCustomCircOut(tw.totalElapsedTime, 0, 1f, tw.totalDuration);
				target.cachedTransform.position = Vector3.Lerp(startPos, slideGoal, v);
			});
		config.onComplete(tw =>
			{
				// Forces full alpha in case the last update stopped short of the end.
				target.alpha = 1f;

				if (callback != null)
				{
					callback();
				}

			});
		config.setId(UIAnimationUtil.AnimationId);

		// The tween is driven on the target's transform, but all motion happens in the update
		// callback.
		return Go.to(target.cachedTransform, duration, config);
	}

	/// <summary>battle resource change animation.</summary>
	private void ShowBattleResourceAnimation(int amount, bool changeColor)
	{
		this.SetBattleResourceIncreaseSprite(amount, changeColor);

		bool plus = amount >= 0;

		if (plus)
		{
			// The sound depends only on the sign; a change of zero never reaches here because
			// OnChangeBR drops it.
			Battle.BattleSound.PlaySE("Play_SE_BATTLE_BR_ADD", null);
		}
		else
		{
			Battle.BattleSound.PlaySE("Play_SE_BATTLE_BR_SUB", null);
		}

		// 再生中だったら止める．位置とかをリセット
		if (this.brIncTweenFlow != null)
		{
			// Restarting puts the popup back hidden at the start placeholder, so overlapping
			// changes do not stack.
			this.brIncTweenFlow.destroy();
			this.brIncRoot.alpha = 0;
			this.brIncRoot.cachedTransform.position = this.brIncPlaceholderStart.cachedTransform.position;
		}

		this.brIncTweenFlow = new GoTweenFlow(new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId));

		// Gains and losses pick different effect prefabs.
		string resName = plus ? "Effects.unity3d|Effects/Battle/ba068/ba068_prefab" : "Effects.unity3d|Effects/Battle/ba072/ba072_prefab";
		// エフェクトはスライドし終わってから出す
		var tweenEffect = this.CreateSlideIn(this.brIncRoot, 0.4f, 1.0f, this.brIncPlaceholderStop.cachedTransform.position, () =>
			{
				// エフェクト始動
				this.brIncIconEffect = new BattleEffect(resName, Daughters.CategoryEnum.Battle);
				// The popped effect is stored so its timer callback and OnDisable can dispose it;
				// the timer fires 0.5 s after the effect's duration.
				this.brIncIconEffect = BattleEffectManager.Instance.PopBattleEffect(resName, this.brIcon.cachedTransform, Vector3.zero);
				BattleEffectManager.Instance.AddUnspawnTimerEvent(this.brIncIconEffect, this.brIncIconEffect.Duration + 0.5f, () =>
				{
					if (this.brIncIconEffect != null)
					{
						this.brIncIconEffect.Dispose();
						this.brIncIconEffect = null;
					}
				});

				this.brIncIconEffect.Play();
			});

		// スライド表示開始
		this.brIncTweenFlow.insert(0f, tweenEffect);

		// 少しスライドしてから非表示にして元の位置に戻す
		Vector3 startPos = this.brIncPlaceholderStart.cachedTransform.position;
		// Second phase: at 1.4 s the popup moves from the start placeholder 0.5 world units to the
		// right over 0.3 s, then is hidden and parked back at the start.
		Vector3 goalPos = new Vector3(startPos.x + 0.5f, startPos.y);

		var config = new GoTweenConfig();
		config.onUpdate(t =>
			{
				// スライド
				float v = Utility.GetEasingFuncCustomCircOut(t.totalElapsedTime, 0, 1f, t.totalDuration);
				this.brIncRoot.cachedTransform.position = Vector3.Lerp(startPos, goalPos, v);
			});
		config.onComplete(tw =>
			{
				this.brIncRoot.alpha = 0.0f;
				this.brIncRoot.cachedTransform.position = this.brIncPlaceholderStart.cachedTransform.position;
			});
		config.setId(UIAnimationUtil.AnimationId);
		this.brIncTweenFlow.insert(1.4f, Go.to(this.brIncRoot.cachedTransform, 0.3f, config));

		this.brIncTweenFlow.play();
	}

	/// <summary>Update garrison HP bar</summary>
	private void UpdateGarrisonHpBar(BattleGarrisonModel garrisonModel)
	{
		// Both garrisons share this path; the group decides which bar, previous value and tweens
		// are used.
		bool isPlayer = BattleMainModel.Instance.IsPlayerGroup(garrisonModel.GroupId);

		// get HPBar
		var progressBar = isPlayer ? this.pbPlayer : this.pbEnemy;

		// previous HP
		float prevHpPercent = isPlayer ? this.prevPlayerHP : this.prevEnemyHP;

		// current HP
		float hpPercent = (float)garrisonModel.HPPercent;
		// Approximately keeps float noise from restarting the tween when the percentage has not
		// really changed.
		if (Mathf.Approximately(prevHpPercent, hpPercent))
		{
			return;
		}

		// update progress bar
		var hpTween = isPlayer ? this.playerHpTween : this.enemyHpTween;
		if (hpTween != null)
		{
			// Destroyed so the new tween starts from the bar's current, partly animated value.
			hpTween.destroy();

			if (isPlayer)
			{
				this.playerHpTween = null;
			}
			else
			{
				this.enemyHpTween = null;
			}
		}

		// progressBar.value serves both as the tween's start and as the point ChangeHPGauge
		// measures the distance from.
		this.ChangeHPGauge(progressBar.value, hpPercent, progressBar, isPlayer);

		// update prev garrison hp percent
		if (isPlayer)
		{
			// Stored before the pinch and shake checks, which compare against the local
			// prevHpPercent.
			this.prevPlayerHP = hpPercent;
		}
		else
		{
			this.prevEnemyHP = hpPercent;
		}


		// 赤く点滅させる演出.
		this.CheckPinchHPBar(progressBar, hpPercent, isPlayer, prevHpPercent > hpPercent);

		// check it is damaged
		if (prevHpPercent > hpPercent)
		{
			// shake progress bar
			this.ShakeHPBar(progressBar, isPlayer);
		}
	}

	private void ChangeHPGauge(float start, float end, UIProgressBar pb, bool isPlayer)
	{
		GoTweenChain pinchTween = isPlayer ? this.goTweenChainPinchPlayer : this.goTweenChainPinchEnemy;
		UISprite pinchSprite = isPlayer ? this.playerPinchGauge : this.enemyPinchGauge;
		// 変化量に応じた時間でゲージを変化させる.
		const float DefaultTime = 20f;
		// Duration is 1 s per 20% of gauge change: 0.6 to 0.5 gives 10 / 20 = 0.5 s, changes over
		// 0.2 are capped at 1 s, and changes of 0.002 or less snap without a tween.
		float pValue = Mathf.Abs(pb.value - end) * 100f;
		float time = pValue / DefaultTime;

		// 0.01sくらいのディレイはそのまま0になるようにする.
		if (time > 0.01f)
		{
			// 最大1秒
			if (time > 1f)
			{
				time = 1f;
			}

			GoTween tween = Go.to(pb.cachedTransform, time, new GoTweenConfig()
				.onUpdate(t =>
					{
						// Eases from the bar's starting value to the target with the custom
						// ease-out curve.
						pb.value = Mathf.Lerp(start, end, Utility.GetEasingFuncCustomOut(t.totalElapsedTime, 0, 1f, t.totalDuration));
					}));

			// 追加の演出
			tween.setOnCompleteHandler(_ =>
				{
					tween.destroy();
					tween = null;

					// HPゲージが０になったタイミングで危険状態の演出も止める
					if (pb.value < zeroHpValue)
					{
						// When the bar ends below zeroHpValue the garrison counts as down, so the
						// pinch blink captured when this tween started is destroyed and the pinch
						// sprite hidden.
						if (pinchTween != null)
						{
							pinchTween.destroy();
							pinchTween = null;
						}
						pinchSprite.enabled = false;
					}
				});

			tween.play();

			if (isPlayer)
			{
				this.playerHpTween = tween;
			}
			else
			{
				this.enemyHpTween = tween;
			}
		}
		else
		{
			pb.value = end;
		}
	}

	/// <summary>Check starvation and updates a red HP bar.</summary>
	private void CheckPinchHPBar(UIProgressBar progressBar, float hpRate, bool isPlayer, bool isHpReduce)
	{
		// Any change that is not a drop clears an active pinch; a drop, or a rise while no pinch
		// shows, to 25% or below starts one.
		UISprite pinchGauge = isPlayer ? this.playerPinchGauge : this.enemyPinchGauge;

		// 赤く点滅させる演出.
		if (isHpReduce == false && pinchGauge.enabled)
		{
			// Clearing restores the white background, stops the blink, hides the gauge at full
			// alpha and, for the player, returns the danger overlay to the pool.
			if (progressBar.backgroundWidget.color == Color.red)
			{
				progressBar.backgroundWidget.color = Color.white;
			}

			// トゥイーン中だったら停止する.
			// エフェクトも回収.
			if (isPlayer && this.goTweenChainPinchPlayer != null)
			{
				this.goTweenChainPinchPlayer.destroy();
				this.goTweenChainPinchPlayer = null;
			}
			else if (!isPlayer && this.goTweenChainPinchEnemy != null)
			{
				this.goTweenChainPinchEnemy.destroy();
				this.goTweenChainPinchEnemy = null;
			}
			
			pinchGauge.alpha = 1f;
			pinchGauge.enabled = false;
			if (isPlayer && this.playerPinchEffect != null)
			{
				ResourceManager.Unspawn(this.playerPinchEffect);
				this.playerPinchEffect = null;
			}
			return;
		}
		else if (pinchGauge.enabled || hpRate > 0.25f)
		{
			// A pinch already showing, or HP above 25%, leaves everything as it is.
			return;
		}

		pinchGauge.enabled = true;
		progressBar.backgroundWidget.color = Color.red;

		GoTweenChain tween = isPlayer ? this.goTweenChainPinchPlayer : this.goTweenChainPinchEnemy;

		if (tween != null)
		{
			tween.destroy();
		}

		// A fresh blink chain on the pinch gauge, stored per side so it can be destroyed later.
		tween = UIAnimationUtil.BlinkAnimation(pinchGauge, 0.3f, 0f, 1f, 0f, true, string.Empty);

		if (isPlayer)
		{
			this.goTweenChainPinchPlayer = tween;
		}
		else
		{
			this.goTweenChainPinchEnemy = tween;
		}

		// エフェクト.
		if (isPlayer)
		{
			// Player-only danger overlay, anchored with zero offset to all four edges of the UI
			// root.
			var uiLayer = UISceneManager.Instance.Root.gameObject.transform;
			
			this.playerPinchEffect =
				BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/DangerPlayer", BattleUIController.BattleUILayer.SubUI, true);
			var list = new List<NGUIToolsAOE.AnchorSetting>()
			{
				new NGUIToolsAOE.AnchorSetting(uiLayer, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0),
				new NGUIToolsAOE.AnchorSetting(uiLayer, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
				new NGUIToolsAOE.AnchorSetting(uiLayer, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
				new NGUIToolsAOE.AnchorSetting(uiLayer, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
			};
			NGUIToolsAOE.SetAnchors(this.playerPinchEffect.GetComponent<UIWidget>(), list);
		}
	}

	/// <summary>Shakes HP bar.</summary>
	private void ShakeHPBar(UIProgressBar bar, bool isPlayer)
	{
		// firstly, stop tween.
		var tween = isPlayer ? this.goTweenPlayer : this.goTweenEnemy;

		if (tween != null)
		{
			tween.destroy();
		}

		// 0.5 s positional shake of 0.05 on x and y; the previous shake is destroyed first so
		// shakes do not pile up.
		tween = bar.transform.shake(0.5f, new Vector3(0.05f, 0.05f, 0f), GoShakeType.Position);

		if (isPlayer)
		{
			this.goTweenPlayer = tween;
		}
		else
		{
			this.goTweenEnemy = tween;
		}
	}

	private void OnGarrisonHealed(int groupId, int value, int prevHpPercent, Sisters.SkillEffectType effectType)
	{
		// Only the player's group counts as mine; any other group uses the enemy icon and bar.
		bool isMy = groupId == DataModel.BattleCondition.MyArmy.GroupID;

		// 回復時の演出エフェクト管理マップに書き込んでおく
		// 回復の演出が被る場合は被った回数分のEffectが生成されるのを防ぐ為に既存のエフェクトをスキップして上書き
		if (this.healEffectMap.ContainsKey(groupId))
		{
			// One effect per group: an overlapping heal disposes the previous effect before
			// replacing it.
			var effect = this.healEffectMap[groupId];
			if(effect != null) effect.Dispose();
		}
		else
			this.healEffectMap.Add(groupId, null); 

		// カテゴリごとにエフェクトの再生位置を変える
		Transform parent = isMy ? playerGarrisonIcon : enemyGarrisonIcon;
		this.healEffectMap[groupId] = BattleEffectManager.Instance.PopNGUIEffect("Effects.unity3d|Effects/Battle/ba070/ba070_prefab", parent, Vector3.zero);

		// 以下で獲得した分プログレスバーのゲージをぱっと光らせる演出を行う
		var pb = isMy ? this.pbPlayer : this.pbEnemy;
		// The flash needs a second UIProgressBar on the foreground sprite whose own foreground is
		// a sprite; without those casts succeeding, only the effect plays.
		var gauge = pb.foregroundWidget as UISprite;
		if (gauge == null) return;
		var slave = gauge.GetComponent<UIProgressBar>();
		var whiteGauge = slave.foregroundWidget as UISprite;
		if(whiteGauge == null) return;

		GoTween tween = null;

		var config = new GoTweenConfig()
			.onUpdate(t =>
				{
					// For one second the second bar tracks the main bar while its foreground alpha
					// falls from 1 to 0 with exponential ease-in; this.gameObject is only the
					// tween's target.
					slave.value = pb.value;
					float a = 1.0f - GoEaseExponential.EaseIn(t.totalElapsedTime, 0f, 1f, t.totalDuration);
					whiteGauge.alpha = a;
				})
			.onComplete(t =>
				{
					whiteGauge.alpha = 0.0f;
					tween.destroy();
					tween = null;
				});
		
		tween = Go.to(this.gameObject, 1f, config);
		tween.play();
	}

	private void OnChangeBR(int br, bool bAnim, bool bChangeColor)
	{
		// Zero changes and changes without animation are ignored; otherwise the latest change
		// overwrites any earlier one still waiting for Update.
		if (br == 0 || !bAnim)
		{
			return;
		}

		this.changeBR = br;
		this.playBRAnim = bAnim;
		this.changeBRColor = bChangeColor;
	}

	#endregion Unity lifecycle


	/// <summary>Initialize</summary>
	public void Initialize()
	{
		// Resets pinch visuals and keeps pause disabled until BattleStart.
		this.pbPlayer.backgroundWidget.color = Color.white;
		this.pbEnemy.backgroundWidget.color = Color.white;
		this.playerPinchGauge.enabled = false;
		this.enemyPinchGauge.enabled = false;
		this.pauseButton.isEnabled = false;

		this.battalion = BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
		// Binding here as well as in Update lets the first frame skip the lazy fetch.
		this.battalion.onResourceChanged = OnChangeBR;

		this.playerGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
		this.enemyGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.EnemyArmy.GroupID);

		// initialize garrison hp bar
		this.prevPlayerHP = 1f;
		// Both bars start full with matching previous values, so Update does nothing until HP
		// actually changes.
		this.prevEnemyHP = 1f;
		this.labelTime.alpha = 1f;
		this.pbPlayer.value = this.prevPlayerHP;
		this.pbEnemy.value = this.prevEnemyHP;
	}

	public void BattleStart()
	{
		this.pauseButton.isEnabled = true;

		// Drops any reference left from a previous battle without unspawning it.
		this.playerPinchEffect = null;

		if (this.playerGarrison == null)
		{
			this.playerGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
		}
		// Pairs with the -= in BattleEnd; calling BattleStart twice without BattleEnd subscribes
		// twice.
		this.playerGarrison.OnHealed += this.OnGarrisonHealed;

		if (this.enemyGarrison == null)
		{
			this.enemyGarrison = BattleGarrisonModel.Get(DataModel.BattleCondition.EnemyArmy.GroupID);
		}
		this.enemyGarrison.OnHealed += this.OnGarrisonHealed;
	}

	public void BattleEnd()
	{
		this.pauseButton.isEnabled = false;

		// Unspawned only if ResourceManager still reports it as in use.
		if (this.playerPinchEffect != null && ResourceManager.IsContainsUsed(this.playerPinchEffect))
		{
			ResourceManager.Unspawn(this.playerPinchEffect);
		}
		this.playerPinchEffect = null;

		if (this.playerGarrison != null)
		{
			this.playerGarrison.OnHealed -= this.OnGarrisonHealed;
		}

		if (this.enemyGarrison != null)
		{
			this.enemyGarrison.OnHealed -= this.OnGarrisonHealed;
		}

		// Ends with any open pause menu closed.
		this.ClosePause();
	}

	/// <summary>Opens pause with pausing battle.</summary>
	public void OnPauseClick()
	{
		if (this.pauseUI != null)
		{
			return;
		}

		// Sync battles keep running while the menu is open; other modes pause the battle model
		// first.
		if (DataModel.BattleCondition.IsSync == false)
		{
			BattleMainModel.Instance.BattlePause();
		}

		this.OpenPause(false);
	}

	/// <summary>Opens pause</summary>
	public void OpenPause(bool isResume)
	{
		if (this.pauseUI != null)
		{
			return;
		}

		// Camera swipe stays paused while the menu is up.
		BattleBaseCtrl.Instance.BattleCamera.PauseSwipe(true);

		var obj = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/BattleUIPause", BattleUIController.BattleUILayer.Pause, true);
		this.pauseUI = obj.GetComponent<BattleUIPause>();
		// Mode is campaign first, then sync, else async; the win and lose lists are filled only
		// for campaign battles.
		this.pauseUI.Setup(
			DataModel.BattleCondition.IsCampaignBattleType ? BattleUIPause.BattleMode.CampaignBattle : (DataModel.BattleCondition.IsSync ? BattleUIPause.BattleMode.SyncBattle : BattleUIPause.BattleMode.AsyncBattle),
			DataModel.BattleCondition.IsCampaignBattleType ? BattleWinLoseConditionModel.WinConditions : new List<BattleWinLoseCondition>(),
			DataModel.BattleCondition.IsCampaignBattleType ? BattleWinLoseConditionModel.LoseConditions : new List<BattleWinLoseCondition>(),
			() =>
			{
				// Returns the prefab to the pool and clears pauseUI, which lets OpenPause run
				// again and makes IsPauseMenuShow false.
				ResourceManager.Unspawn(obj);
				this.pauseUI = null;
			},
			isResume);
	}

	/// <summary>Closes pause</summary>
	public void ClosePause()
	{
		if (this.pauseUI == null)
		{
			return;
		}

		// Closing goes through the pause UI's own return-to-battle handler.
		this.pauseUI.OnReturnBattleClick();
	}

	/// <summary>
	/// Redraws the digits at once with no tweens and full alpha, then sets prevBRAmount so Update
	/// sees no change and plays no animation.
	/// </summary>
	public void ForceUpdateBattleResource()
	{
		int amount = this.battalion.BattleResources;
		int digit = GetDigit(this.battalion.BattleResources);

		// 戦闘資源の表示は一の位から1つずつskipしながら3つまである
		for (int i = 0, imax = this.spriteBR.Length; i < imax; ++i)
		{
			var targetBr = this.spriteBR[i];
			if (i >= digit)
			{
				targetBr.enabled = false;
				continue;
			}

			int numIndex = amount % 10;
			targetBr.spriteName = string.Format("txt-num-{0}", numIndex);
			targetBr.enabled = true;
			targetBr.alpha = 1f;

			amount /= 10;
		}

		this.prevBRAmount = this.battalion.BattleResources;
	}

	public void ResetForRecreate()
	{
		// Clearing the garrisons makes Update fetch them again; the battalion is kept and used
		// right away for the digits.
		this.playerGarrison = null;
		this.enemyGarrison = null;
		this.ForceUpdateBattleResource();
	}
}
