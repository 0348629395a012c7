/*
 * Drives one battle log entry: it slides in from the right, fades in, flashes a highlight, can
 * play a rotating shine burst, waits, then fades out while drifting left. Initialize must run
 * first to cache the widget, give the thumbnail its own material and build the shine tween flow. A
 * caller then uses MoveStart to show or retarget the entry and calls OnUpdate each frame with the
 * frame delta. IsShowEnd and IsFlushEnd tell the caller when the entry has finished or its flash
 * is over. Setup fills the text, background, color and a two-layer thumbnail from the log info,
 * and Destroy frees the tween flow.
 */
using System;
using UnityEngine;

public class BattleUILogObject : MonoBehaviour {

	private const float DisplaySec = 3.0f; // ログの表示時間
	private const float FadeInSec = 0.3f; // ログのフェードイン時間
	private const float FadeOutSec = 0.3f; // ログのフェードアウト時間
	private const float StartMoveDistance = 230.0f; // ログオブジェクトの行動開始時の位置
	private const float MoveTime = 0.4f; // ログの移動時間
	private const float FlushSec = 0.15f; // 1回目の光の点滅が始まるまでの時間
	private const float FlushHalfTime = 0.075f; // 光が点滅にかかる時間(半分)
	private const float FlushWaitTime = 0.2f; // 光が点滅するまでの待機時間
	[SerializeField]
	private UISprite background; // 背景
	[SerializeField]
	private UIDoubleSprite thumbnail; // サムネイル画像
	[SerializeField]
	private UILabel logText; // ログテキスト
	[SerializeField]
	private UILabelAOE logTextAOE;
	[SerializeField]
	private UISprite flushEffect; // 光
	[SerializeField]
	private UISprite[] shineEffects; // 光の幻影

	// チェック用
	public bool IsShowEnd { get; private set; } // ログの演出終了

	/// <summary>
	/// True once the flash timer passes its lead time plus FlushWaitTime: 0.15 + 0.2 = 0.35 s for a
	/// normal entry and 0.6 + 0.2 = 0.8 s for a special one. That timer only runs after the slide
	/// has ended.
	/// </summary>
	public bool IsFlushEnd {
		get {
			float value = this.isSpecialEffect ? 0.6f : FlushSec;
			return this.flushTime > value + FlushWaitTime;
		}
	}

	private UIWidget root;
	/// <summary>
	/// Seconds left before the entry may start fading out; it counts down from DisplaySec in
	/// OnUpdate.
	/// </summary>
	private float displayTime;
	/// <summary>
	/// Time since the latest MoveStart; it drives both the slide and the fade-in.
	/// </summary>
	private float elapsedTime;
	private float moveTime;
	private float fadeOutTime;
	/// <summary>
	/// Time since the slide finished; the flash starts once it passes FlushWaitTime.
	/// </summary>
	private float flushTime;
	private bool isShow;
	private bool isMoveEnd;
	private bool isFlushStart;
	private Vector3 targetPos;
	private Vector3 startPos;
	private System.Func<float, float, float, float, float> easeFunc; // 移動のイージング
	/// <summary>
	/// Copied from the log info in Setup; it selects the longer flash lead and the shine burst.
	/// </summary>
	private bool isSpecialEffect;
	/// <summary>
	/// Built once in CreateShineEffect and reused for every entry this object shows.
	/// </summary>
	private GoTweenFlow shineEffect;

	public UnityEngine.GameObject CachedObject { get; private set; }

	// ログ初期化
	public void Initialize() {
		// Must run before MoveStart, OnUpdate or SetActive, which use the cached object and the
		// root widget. IsShowEnd starts true so an unused entry reads as finished.
		this.CachedObject = this.gameObject;
		this.root = this.GetComponent<UIWidget>();
		this.root.alpha = 0.0f;
		this.easeFunc = GoTweenUtils.easeFunctionForType(GoEaseType.QuartOut, null);
		this.IsShowEnd = true;
		this.isShow = false;


		// サムネイル画像マテリアルのインスタンス化
		this.thumbnail.material = UnityEngine.Object.Instantiate(this.thumbnail.material);

		// 光が作られてなければ作成する
		if (this.shineEffect == null) {
			this.CreateShineEffect();
		}
	}

	public void SetActive(bool isActive) {
		this.CachedObject.SetActive(isActive);
	}

	// ログオブジェクトの移動開始
	public void MoveStart(BattleModel.BattleLogModel.LogInfo? info, float targetX) {
		Vector3 localPos = this.root.cachedTransform.localPosition;
		if (!this.isShow) {
			this.isShow = true;

			// 初期化処理
			this.displayTime = DisplaySec;
			this.fadeOutTime = 0.0f;
			this.IsShowEnd = false;
			this.isFlushStart = false;
			this.root.alpha = 0.0f;
			this.flushTime = 0.0f;

			if (!this.CachedObject.activeSelf) {
				// Activate状態に戻さないと移動に失敗する
				this.SetActive(true);
			}

			// For example, targetX 0 places the entry at x 230, and it then slides to 0.
			localPos.x = targetX + StartMoveDistance;
			this.root.cachedTransform.localPosition = localPos;
			this.Setup(info.Value);
		}

		// 移動設定
		this.targetPos = localPos;
		this.targetPos.x = targetX;
		this.moveTime = MoveTime;
		this.startPos = localPos;
		this.elapsedTime = 0.0f;
		this.isMoveEnd = false;
	}

	// 毎フレーム実行(Update, LateUpdate)と同等
	public void OnUpdate(float deltaTime) {
		if (!this.isShow) {
			return;
		}

		// ログ表示時間
		this.displayTime -= deltaTime;

		// ログ移動にかかる時間
		this.elapsedTime += deltaTime;
		Vector3 localPos = this.root.cachedTransform.localPosition;

		// ログを消えるように
		if (this.displayTime < 0.0f && targetPos.x == 0.0f && this.isMoveEnd) {
			this.fadeOutTime += deltaTime;
			this.root.alpha = Mathf.Lerp(1.0f, 0.0f, fadeOutTime / FadeOutSec);
			// 見えなくなったため削除
			if (this.root.alpha < 0.001f) {
				this.IsShowEnd = true;
				this.isShow = false;
			}

			// 少し左に動いて見えなくなる
			localPos.x = Mathf.Lerp(this.targetPos.x, this.targetPos.x - 50.0f, this.fadeOutTime / FadeOutSec);
			this.root.cachedTransform.localPosition = localPos;
		} else if (this.root.alpha < 1.0f) {
			// フェードイン
			this.root.alpha = Mathf.Clamp01(this.elapsedTime / FadeInSec);
		}
		// The thumbnail mirrors the root alpha every frame.
		this.thumbnail.alpha = root.alpha;

		//光の演出
		if (this.isFlushStart) {
			float flushSec = this.isSpecialEffect ? 0.6f : FlushSec;
			float flushHalfTime = this.isSpecialEffect ? FlushHalfTime : FlushHalfTime;
			// The timer stops growing once it passes the lead plus the wait, which is what
			// IsFlushEnd checks. After the 0.2 s wait, the flash alpha follows a Punch ease with
			// FlushHalfTime as its duration, scaled to at most 0.9.
			if (this.flushTime <= flushSec + FlushWaitTime) {
				this.flushTime += deltaTime;
				float flushTime = this.flushTime - FlushWaitTime;
				if (flushTime > 0.0f) {
					var easeFunc = GoTweenUtils.easeFunctionForType(GoEaseType.Punch, null);
					float alpha = Mathf.Lerp(0.0f, 0.9f, easeFunc(flushTime, 0.0f, 1.0f, flushHalfTime));

					this.flushEffect.alpha = alpha;
				}
			}
		}

		// 一定量で移動は終了
		if (this.elapsedTime > this.moveTime) {
			if (!this.isMoveEnd) {
				// ログの消える時間
				this.fadeOutTime = 0.0f;
			}
			this.isMoveEnd = true;

			// 光の演出はじめ
			if (!this.isFlushStart) {
				this.isFlushStart = true;

				if (this.isSpecialEffect) {
					this.shineEffect.goToAndPlay(0.0f, false); // 再生
				}
			}

			return;
		}

		// QuartOut maps elapsed time to a 0 to 1 progress. Above 0.999 the entry is placed exactly
		// on the target; otherwise it is interpolated between start and target.
		float elapsedTime = easeFunc(this.elapsedTime, 0.0f, 1.0f, this.moveTime);
		if (elapsedTime > 0.999f) {
			this.root.cachedTransform.localPosition = targetPos;
		}
		else {
			this.root.cachedTransform.localPosition = Vector3.Lerp(startPos, targetPos, elapsedTime);
		}
	}

	// 削除
	public void Destroy() {
		// Only the shine flow is destroyed here; the GameObject and the instantiated material are
		// not touched.
		if (this.shineEffect != null) {
			this.shineEffect.destroy();
		}
	}

	// ログ表示の設定
	private void Setup(BattleModel.BattleLogModel.LogInfo info) {
		// 背景画像
		this.background.spriteName = info.BgGraphic;

		// テキスト
		this.logText.text = info.Message;
		logTextAOE.FontColor = info.FontColor;

		// 光の幻影
		this.InitShineEffect();
		this.isSpecialEffect = info.IsSpecialEffect;
		if (this.isSpecialEffect) {
			// A special entry registers the flow with Go; otherwise the flow is removed so that it
			// does not run.
			Go.addTween(this.shineEffect);
			this.shineEffect.goToAndPlay(this.shineEffect.totalDuration, false); // 次のフレームで表示しないように一時再生（非再生）
		} else {
			Go.removeTween(this.shineEffect);
		}

		// サムネイル画像
		BattleModel.BattleBasicModel targetModel = info.TargetModel;
		// Without a target model the thumbnail is left as it was and the respawn sound is skipped,
		// since both come after this return.
		if(targetModel == null) {
			return;
		}
		// Layer A is a frame chosen by the model's side, and layer B is the model's own picture
		// from its atlas.
		this.thumbnail.spriteNameA = info.TargetModel.IsPlayerGroup() ? "btn-unit-player" : "btn-unit-enemy";
		UIAtlas atlas = null;
		string spriteName = string.Empty;
		if (info.TargetModel is BattleModel.BattleHeroModel) {
			BattleModel.BattleHeroModel heroModel = (info.TargetModel as BattleModel.BattleHeroModel);
			BattleModel.BattleHeroParameterModel heroParam = heroModel.HeroParam;
			// キャラジェネレータに保持されていない場合、保持させておく
			if (!ResourceManager.ReserveIfContains(heroParam.HeroThumbBundleName)) {
				ResourceManager.AddLoadRequest<GameObject>(heroParam.HeroThumbBundleName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
			}
			GameObject atlasObject = ResourceManager.Get<GameObject>(heroParam.HeroThumbBundleName);
			atlas = atlasObject.GetComponent<UIAtlas>();
			spriteName = heroModel.HeroGraphicName;
		}
		else if (info.TargetModel is BattleModel.BattleBuildingModel) {
			BattleModel.BattleBuildingModel buildingModel = info.TargetModel as BattleModel.BattleBuildingModel;
			var param = buildingModel.ParameterModel as BattleModel.BattleBuildingParameterModel;
			// Buildings and weapons share one battle atlas and read their sprite name from the
			// parameter model.
			GameObject atlasObject = ResourceManager.Get<GameObject>("Prefabs/Atlas/ui-BattleAtlas");
			atlas = atlasObject.GetComponent<UIAtlas>();
			spriteName = param.ThumbnailGraphicName;
		}
		else if (info.TargetModel is BattleModel.BattleWeaponModel) {
			BattleModel.BattleWeaponModel weaponModel = info.TargetModel as BattleModel.BattleWeaponModel;
			var param = weaponModel.ParameterModel as BattleModel.BattleWeaponParameterModel;
			GameObject atlasObject = ResourceManager.Get<GameObject>("Prefabs/Atlas/ui-BattleAtlas");
			atlas = atlasObject.GetComponent<UIAtlas>();
			spriteName = param.ThumbnailGraphicName;
		}
		// The atlas texture goes into the _TexB slot of the thumbnail material as well as onto
		// atlasB.
		thumbnail.material.SetTexture("_TexB", atlas.texture);
		thumbnail.atlasB = atlas;
		thumbnail.spriteNameB = spriteName;

		// サウンド
		if (info.Type == BattleModel.BattleLogModel.LogType.Respawn) {
			Battle.BattleSound.PlaySE("Play_SE_BATTLE_HERO_REVIVE");
		}
	}

	/// <summary>
	/// Hides all four shine sprites by setting alpha and scale to zero, and sets each sprite's
	/// starting z rotation; shineEffects needs at least four entries.
	/// </summary>
	private void InitShineEffect() {
		this.shineEffects[0].alpha = 0.0f;
		this.shineEffects[0].cachedTransform.localScale = Vector3.zero;
		this.shineEffects[0].cachedTransform.localEulerAngles = new Vector3(0.0f, 0.0f, -0.18f);
		this.shineEffects[1].alpha = 0.0f;
		this.shineEffects[1].cachedTransform.localScale = Vector3.zero;
		this.shineEffects[1].cachedTransform.localEulerAngles = new Vector3(0.0f, 0.0f, -3.0f);
		this.shineEffects[2].alpha = 0.0f;
		this.shineEffects[2].cachedTransform.localScale = Vector3.zero;
		this.shineEffects[2].cachedTransform.localEulerAngles = new Vector3(0.0f, 0.0f, 131.0f);
		this.shineEffects[3].alpha = 0.0f;
		this.shineEffects[3].cachedTransform.localScale = Vector3.zero;
		this.shineEffects[3].cachedTransform.localEulerAngles = new Vector3(0.0f, 0.0f, -114f);
	}

	private void CreateShineEffect() {
		// The timings below are in frames at the target frame rate, so at 60 fps the 90-frame
		// burst lasts 1.5 s.
		float sec = 1.0f / UnityEngine.Application.targetFrameRate; // 1フレームの時間を計算

		// 回転しながら拡大して消える光
		this.shineEffect = new GoTweenFlow(new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId));
		// Keeping the flow after it completes lets OnUpdate replay it with goToAndPlay for every
		// special entry.
		this.shineEffect.autoRemoveOnComplete = false;
		GoTweenConfig scaleConfig;
		GoTweenConfig scaleConfig2;
		{
			// Sprite 3 turns to its start angle in 11 frames, then keeps rotating until frame 90.
			// Its scale grows to 1.74, bounces to 1.83 by frame 46, eases to 1.73 by frame 77 and
			// shrinks to zero at frame 90.
			int indexW = 3;
			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 11.0f, new GoTweenConfig().rotation(new Vector3(0.0f, 0.0f, -54.0f), true))); // 開始角度
			this.shineEffect.insert(sec * 11.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 79.0f, new GoTweenConfig().rotation(new Vector3(0.0f, 0.0f, 568.0f), true)));

			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 11.0f, new GoTweenConfig().scale(new Vector3(1.74f, 1.74f, 0.0f), false)));
			// scaleConfig and scaleConfig2 are reused for sprite 2 below, so changing them changes
			// both sprites.
			scaleConfig = new GoTweenConfig().scale(new Vector3(1.83f, 1.83f, 0.0f), false);
			scaleConfig.easeType = GoEaseType.BounceOut;
			this.shineEffect.insert(sec * 11.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 35.0f, scaleConfig));
			scaleConfig2 = new GoTweenConfig().scale(new Vector3(1.73f, 1.73f, 0.0f), false);
			scaleConfig2.easeType = GoEaseType.BackIn; // BouncInがよかったが円のように見えてしまったため
			this.shineEffect.insert(sec * 46.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 31.0f, scaleConfig2));
			this.shineEffect.insert(sec * 77.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 13.0f, new GoTweenConfig().scale(Vector3.zero, false)));

			// These configs tween no property; their onUpdate drives alpha from 0 to 1 over frames
			// 0 to 11, from 1 to 0.9 until frame 61, and from 0.9 to 0 until frame 90.
			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 11.0f,
				new GoTweenConfig().onUpdate(tween => this.shineEffects[3].alpha = tween.totalElapsedTime / tween.totalDuration)));
			this.shineEffect.insert(sec * 11.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 50.0f,
				new GoTweenConfig().onUpdate(tween => this.shineEffects[3].alpha = Mathf.Lerp(1.0f, 0.9f, tween.totalElapsedTime / tween.totalDuration))));
			this.shineEffect.insert(sec * 61.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 29.0f,
				new GoTweenConfig().onUpdate(tween => this.shineEffects[3].alpha = Mathf.Lerp(0.9f, 0.0f, tween.totalElapsedTime / tween.totalDuration))));
		}
		{
			// Sprite 2 follows the same scale and alpha timeline as sprite 3, with its own start
			// angle and a rotation toward -720.
			int indexW = 2;
			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 11.0f, new GoTweenConfig().rotation(new Vector3(0.0f, 0.0f, -303.0f), true))); // 開始角度
			this.shineEffect.insert(sec * 11.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 79.0f, new GoTweenConfig().rotation(new Vector3(0.0f, 0.0f, -720.0f), true)));

			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 11.0f, new GoTweenConfig().scale(new Vector3(1.74f, 1.74f, 0.0f), false)));
			this.shineEffect.insert(sec * 11.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 35.0f, scaleConfig));
			this.shineEffect.insert(sec * 46.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 31.0f, scaleConfig2));
			this.shineEffect.insert(sec * 77.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 13.0f, new GoTweenConfig().scale(Vector3.zero, false)));

			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 11.0f,
				new GoTweenConfig().onUpdate(tween => this.shineEffects[2].alpha = tween.totalElapsedTime / tween.totalDuration)));
			this.shineEffect.insert(sec * 11.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 50.0f,
				new GoTweenConfig().onUpdate(tween => this.shineEffects[2].alpha = Mathf.Lerp(1.0f, 0.9f, tween.totalElapsedTime / tween.totalDuration))));
			this.shineEffect.insert(sec * 61.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 29.0f,
				new GoTweenConfig().onUpdate(tween => this.shineEffects[2].alpha = Mathf.Lerp(0.9f, 0.0f, tween.totalElapsedTime / tween.totalDuration))));
		}
		{
			// Sprites 1 and 0 rotate toward -720 over all 90 frames and pop in scale: 2.4 at frame
			// 9, 2.15 at 13, 1.86 at 27, 1.67 at 77 and zero at 90, with the same alpha timeline
			// as the others.
			int indexW = 1;
			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 90.0f, new GoTweenConfig().rotation(new Vector3(0.0f, 0.0f, -720.0f), true)));

			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 9.0f, new GoTweenConfig().scale(new Vector3(2.4f, 2.4f, 0.0f), false)));
			this.shineEffect.insert(sec * 9.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 4.0f, new GoTweenConfig().scale(new Vector3(2.15f, 2.15f, 0.0f), false)));
			this.shineEffect.insert(sec * 13.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 14.0f, new GoTweenConfig().scale(new Vector3(1.86f, 1.86f, 0.0f), false)));
			this.shineEffect.insert(sec * 27.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 50.0f, new GoTweenConfig().scale(new Vector3(1.67f, 1.67f, 0.0f), false)));
			this.shineEffect.insert(sec * 77.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 13.0f, new GoTweenConfig().scale(Vector3.zero, false)));

			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 11.0f,
				new GoTweenConfig().onUpdate(tween => this.shineEffects[1].alpha = tween.totalElapsedTime / tween.totalDuration)));
			this.shineEffect.insert(sec * 11.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 50.0f,
				new GoTweenConfig().onUpdate(tween => this.shineEffects[1].alpha = Mathf.Lerp(1.0f, 0.9f, tween.totalElapsedTime / tween.totalDuration))));
			this.shineEffect.insert(sec * 61.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 29.0f,
				new GoTweenConfig().onUpdate(tween => this.shineEffects[1].alpha = Mathf.Lerp(0.9f, 0.0f, tween.totalElapsedTime / tween.totalDuration))));
		}
		{
			// Sprite 0 repeats the timeline of sprite 1 exactly.
			int indexW = 0;
			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 90.0f, new GoTweenConfig().rotation(new Vector3(0.0f, 0.0f, -720.0f), true)));

			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 9.0f, new GoTweenConfig().scale(new Vector3(2.4f, 2.4f, 0.0f), false)));
			this.shineEffect.insert(sec * 9.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 4.0f, new GoTweenConfig().scale(new Vector3(2.15f, 2.15f, 0.0f), false)));
			this.shineEffect.insert(sec * 13.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 14.0f, new GoTweenConfig().scale(new Vector3(1.86f, 1.86f, 0.0f), false)));
			this.shineEffect.insert(sec * 27.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 50.0f, new GoTweenConfig().scale(new Vector3(1.67f, 1.67f, 0.0f), false)));
			this.shineEffect.insert(sec * 77.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 13.0f, new GoTweenConfig().scale(Vector3.zero, false)));

			this.shineEffect.insert(0.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 11.0f, 
				new GoTweenConfig().onUpdate(tween => this.shineEffects[0].alpha = tween.totalElapsedTime / tween.totalDuration)));
			this.shineEffect.insert(sec * 11.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 50.0f, 
				new GoTweenConfig().onUpdate(tween => this.shineEffects[0].alpha = Mathf.Lerp(1.0f, 0.9f, tween.totalElapsedTime / tween.totalDuration))));
			this.shineEffect.insert(sec * 61.0f, Go.to(this.shineEffects[indexW].cachedTransform, sec * 29.0f, 
				new GoTweenConfig().onUpdate(tween => this.shineEffects[0].alpha = Mathf.Lerp(0.9f, 0.0f, tween.totalElapsedTime / tween.totalDuration))));
		}

		//削除
		Go.removeTween(this.shineEffect);
	}
}
