/*
 * Runs the battle thumbnail for one unit: an HP gauge, an optional thumbnail image, status
 * effects, a blinking target marker and an affinity label. Every live thumbnail is registered in
 * the static thumbnailDict under its model's ModelKey, and the static methods act on that
 * registry. A subclass calls Init(model), which registers the thumbnail, subscribes to the model's
 * HP and damage events, attaches an avoidance agent and starts in the hidden None mode.
 * Close(model) undoes each of those steps. Each frame the thumbnail moves to the agent's point,
 * eases the gauge toward the model's HP rate and updates cached effects.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using Daughters;
using BattleModel;

namespace Battle.UI
{
	/// <summary>
	/// サムネイル表示に必要な機能を定義する抽象クラス
	/// </summary>
	public abstract class BattleUIThumbBase : MonoBehaviour
	{
		protected const float DEAD_DURATION = 0.5f;
		/// <summary>
		/// Depth gap left between the thumbnail's widgets and the HP gauge's widgets in InitDepth,
		/// so effect widgets renumbered just above the thumbnail have room.
		/// </summary>
		private const int EFFECT_DEPTH_RANGE = 10;

		/// <summary>
		/// Values are ordered by how much is shown. None hides the whole object, BarOnly shows only
		/// the HP bar, Normal adds the thumbnail and Extended enlarges it. FetchCurrentDisplay
		/// applies the chosen mode.
		/// </summary>
		public enum DisplayMode
		{
			None = 0,
			BarOnly = 1,
			Normal = 2,
			Extended = 3,
		}
		/// <summary>
		/// Keys of effectDict. Danger and Invincibility stay until removed, while Damage,
		/// CriticalDamage and Dead are set to loop once and auto-dispose.
		/// </summary>
		protected enum EffectType
		{
			Damage = 0,
			CriticalDamage = 1,
			Danger = 2,
			Healing = 3,
			Invincibility = 4,
			PositiveSkill = 5,
			NegativeSkill = 6,
			Dead = 7,
		}

		/// <summary>
		/// Its value is eased toward the model's HP rate by UpdateHPGauge. InitDepth numbers its
		/// widgets above the thumbnail's widgets.
		/// </summary>
		[SerializeField]
		protected UIProgressBar hpGauge;
		/// <summary>
		/// Init sets its sprite name from the model's group, player or enemy.
		/// </summary>
		[SerializeField]
		private UISprite hpGaugeSprite;
		[SerializeField]
		protected UISprite typeIcon;
		/// <summary>
		/// Init and Close hide it. SetAntiInfo shows it only when the affinity compare is not
		/// Equal.
		/// </summary>
		[SerializeField]
		private UILabel antiText;
		/// <summary>
		/// Optional. When null, thumbnail steps are skipped, isShowThumb is false and effects
		/// parent to the root transform.
		/// </summary>
		[SerializeField]
		private GameObject goThumbnail;
		/// <summary>
		/// Fetched lazily from cachedGameObject, which is assigned only in Init, so this is for use
		/// after Init.
		/// </summary>
		public UIWidget Widget {
			get {
				if (widget == null) {
					widget = cachedGameObject.GetComponent<UIWidget>();
				}
				return widget;
			}
		}
		/// <summary>
		/// Shaken by ShakeThumb and reset to local zero when the shake completes.
		/// </summary>
		[SerializeField]
		private Transform transShake;
		/// <summary>
		/// Faded out by HideTargetEffect. Init zeroes the alpha of both target sprites when this
		/// one is present.
		/// </summary>
		[SerializeField]
		protected UISprite targetIcon;
		/// <summary>
		/// Its alpha is driven by the ping-pong tween in ShowTargetEffect and zeroed by
		/// StopTargetEffect.
		/// </summary>
		[SerializeField]
		protected UISprite targetIconEffect;

		/// <summary>
		/// 戦闘で用いるモデル
		/// </summary>
		protected BattleBasicModel battleModel;
		/// <summary>
		/// サムネイルの配置親パネル
		/// </summary>
		protected GameObject anchorObject;
		/// <summary>
		/// サムネイルごとの表示パネルレイヤー
		/// </summary>
		public BattleUIController.BattleUILayer PanelLayer { get; protected set; }
		/// <summary>
		/// ウィジット
		/// </summary>
		private UIWidget widget;
		/// <summary>
		/// エフェクト、HP等が示されるwidthを表現したサムネイルの表示状態
		/// </summary>
		private DisplayMode currentDisplayMode;
		/// <summary>
		/// 継続的に表示されるエフェクトのDictionary
		/// </summary>
		protected Dictionary<EffectType, EffectBase> effectDict = new Dictionary<EffectType, EffectBase>();
		/// <summary>
		/// 現在表示している単発エフェクト
		/// </summary>
		private EffectBase currentOneShotEffect;
		/// <summary>
		/// 現在のHP ゲージ
		/// </summary>
		private float prevHpRate = 1.0f;
		/// <summary>
		/// ダブルスプライト用スプライト
		/// </summary>
		private UIDoubleSprite doubleSprite;
		/// <summary>
		/// 相性用ラベル
		/// </summary>
		private UILabelAOE antiTextAOE;
		/// <summary>
		/// WaitForEndOfFrame キャッシュ
		 /// </summary>
		private WaitForEndOfFrame wfef = new WaitForEndOfFrame();
		/// <summary>
		/// シェイクのアニメーション用の Tween
		/// </summary>
		private GoTween goTween;
		/// <summary>
		/// ターゲット アニメーション用の Tween
		/// </summary>
		private GoTween targetBlinkEffectTween;
		/// <summary>
		/// HP アニメーション用の Tween
		/// </summary>
		private GoTween hpTween;


		/// <summary>
		/// Root widget heights applied per display mode in FetchCurrentDisplay.
		/// </summary>
		private static readonly int EXTENDS_WIDGET_Y = 88;	// 展開
		private static readonly int NORMAL_WIDGET_Y = 64;	// 64(サムネイル)
		private static readonly int BARONLY_WIDGET_Y = 32;	// 32(HPバー) = 32

		/// <summary>
		/// Thumbnail localScale set by SetExpand. Only x and y change, and z stays 1.
		/// </summary>
		private static readonly Vector3 NORMAL_BUTTON_SIZE = new Vector3( 0.5f, 0.5f, 1.0f );
		private static readonly Vector3 EXTENDED_BUTTON_SIZE = new Vector3( 1.25f, 1.25f, 1.0f );

		/// <summary>
		/// 展開時のアンカー
		/// </summary>
		private static readonly int NORMAL_THUMBNAIL_ANCHOR_TOP = 88;
		/// <summary>
		/// The normal and extended pairs are absolute offsets for goThumbWidget's bottom and top
		/// anchors. Both span 88 units, and the extended pair is shifted up by 7.
		/// </summary>
		private static readonly int NORMAL_THUMBNAIL_ANCHOR_BOTTOM = 0;

		private static readonly int EXTENDED_THUMBNAIL_ANCHOR_TOP = 95;
		private static readonly int EXTENDED_THUMBNAIL_ANCHOR_BOTTOM = 7;

		/// <summary>
		/// The three caches are filled in Init and used everywhere after it.
		/// </summary>
		private GameObject cachedGameObject;
		private Transform cachedTransform;
		private Transform cachedGoThumbTrans;

		/// <summary>
		/// UIWidget on goThumbnail. ShowEffect uses its depth as the base depth for effects.
		/// </summary>
		private UIWidget goThumbWidget;

		/// <summary>
		/// A shake lasts 0.3 seconds with magnitude 10 on x and y.
		/// </summary>
		private const float SHAKE_DURATION = 0.3f;
		private const float SHAKE_MAGNITUDE = 10f;

		/// <summary>
		/// Shared by every thumbnail. Initialize loads it and Dispose clears it.
		/// </summary>
		protected static Material DoubleSpriteMat { get; private set; }
		/// <summary>
		/// Registry of all thumbnails, keyed by model ModelKey. Init adds to it, Close removes from
		/// it and CloseAll clears it. Dictionary.Add throws on a duplicate key, so a model must be
		/// closed before it can be initialized again.
		/// </summary>
		protected static Dictionary<string, BattleUIThumbBase> thumbnailDict = new Dictionary<string, BattleUIThumbBase>();
		/// <summary>
		/// The unit's display object, which receives taps in OnThumbClick. Close clears it.
		/// </summary>
		private DisplayObject ownerObject;

		/// <summary>
		/// Supplies the position of this thumbnail each frame. It is registered in Init and removed
		/// in OnDestroy.
		/// </summary>
		private ThumbAvoidanceAgent avoidanceAgent;

		/// <summary>
		/// An HP change of 0.001 or less (0.1% of the gauge) does not start a new gauge animation.
		/// </summary>
		private static readonly float hpGaugeAnimationThreshold = 0.001f;

		/// <summary>
		/// Static cache for the battleCamera property, reset in Dispose.
		/// </summary>
		private static BattleCamera bc;
		/// <summary>
		/// 相性関係を表示するモデル
		/// </summary>
		private static BattleBasicModel displayAntiModel;

		/// <summary>
		/// Once the model is dead, the setter ignores every assignment, so a dead thumbnail keeps
		/// its last layout. Assigning the current value is also ignored, so FetchCurrentDisplay
		/// runs only on a real change.
		/// </summary>
		public BattleUIThumbBase.DisplayMode CurrentDisplayMode
		{
			get
			{
				return this.currentDisplayMode;
			}
			set
			{
				if (this.battleModel.ParameterModel.IsDead || this.currentDisplayMode == value) return;

				this.currentDisplayMode = value;
				FetchCurrentDisplay();
			}
		}

		/// <summary>
		/// ShowEffect uses this to choose between the full effects and a shake only.
		/// </summary>
		public bool isShowThumb
		{
			get
			{
				return this.goThumbnail != null && (this.currentDisplayMode == DisplayMode.Normal || this.currentDisplayMode == DisplayMode.Extended);
			}
		}

		public Transform CachedTransform
		{
			get
			{
				return this.cachedTransform;
			}
		}

		/// <summary>
		/// Looked up once from Camera.main and shared by all thumbnails until Dispose.
		/// </summary>
		private BattleCamera battleCamera {
			get {
				if (bc == null) {
					bc = Camera.main.GetComponent<BattleCamera>();
				}
				return bc;
			}
		}

		#region server method

		/// <summary>
		/// Calls CloseAll first so thumbnails left from an earlier battle are released before the
		/// material and the avoidance system are set up again.
		/// </summary>
		public static void Initialize()
		{
			CloseAll();
			DoubleSpriteMat = Resources.Load("Materials/ThumbnailDoubleSprite") as Material;
			BattleUIThumbAvoidance.Initialize ();
		}

		/// <summary>
		/// Clears only static state. Thumbnails are released by CloseAll or Close.
		/// </summary>
		public static void Dispose()
		{
			DoubleSpriteMat = null;
			displayAntiModel = null;
			bc = null;
			BattleUIThumbAvoidance.Dispose ();
		}

		/// <summary>
		/// Returns pool-managed thumbnails to the pool after destroying their double-sprite
		/// material, then empties the registry. Thumbnails that are not pool-managed are dropped
		/// from the registry but left in the scene.
		/// </summary>
		public static void CloseAll()
		{
			if ( null != BattleUIThumbAvoidance.Instance ) {
				// この時点でation-circleが配下にあるので、先に配置破棄
				BattleUIThumbAvoidance.Instance.RemoveAll();
			}
			foreach( var thumb in thumbnailDict.Values )
			{
				if ( thumb != null && ResourceManager.IsPoolManaged( thumb.cachedGameObject ) )
				{
					if (thumb.doubleSprite != null && thumb.doubleSprite.material != null) {
						Object.Destroy(thumb.doubleSprite.material);
					}
					ResourceManager.Unspawn( thumb.cachedGameObject );
				}
			}
			thumbnailDict.Clear();
		}

		/// <summary>
		/// Snaps each thumbnail to its agent's LocalPosition. Each thumbnail must have an agent,
		/// which Init creates only when BattleUIThumbAvoidance.Instance exists.
		/// </summary>
		public static void AdjustAllThumbPosition()
		{
			foreach( var thumb in thumbnailDict.Values )
			{
				thumb.AdjustPosition();
			}
		}

		/// <summary>
		/// Undoes Init for one model and returns quietly when the model is not registered.
		/// </summary>
		public static void Close(BattleBasicModel model)
		{
			BattleUIThumbBase thumb;
			if (!thumbnailDict.TryGetValue(model.ModelKey, out thumb)) return;

			if ( null != BattleUIThumbAvoidance.Instance ) {
				BattleUIThumbAvoidance.Instance.Remove( thumb );
			}
			// Restores normal scale and anchors, so a pooled object starts at normal size when it
			// is reused.
			thumb.SetExpand(false);
			if (thumb.antiText != null)
			{
				thumb.antiText.cachedGameObject.SetActive(false);
			}
			// When this model is the source of the current affinity display, the labels on every
			// thumbnail are hidden.
			if (model == displayAntiModel)
			{
				thumb.HideAnti(model);
			}
			
			thumb.ownerObject = null;
			thumb.ClearEffect();

			if (thumb.doubleSprite != null && thumb.doubleSprite.material != null) {
				Object.Destroy(thumb.doubleSprite.material);
			}

			// Unsubscribing before the object returns to the pool stops model events from reaching
			// a reused thumbnail.
			model.ParameterModel.OnHpChanged -= thumb.ShowHpEffect;
			model.ParameterModel.OnDamaged -= thumb.ShowDamageEffect;
			thumbnailDict.Remove(model.ModelKey);
			
			// The object is unspawned only when the pool reports it as in use.
			if (ResourceManager.IsContainsUsed(thumb.cachedGameObject))
			{
				ResourceManager.Unspawn(thumb.cachedGameObject);
			}
		}

		#endregion

		#region public method

		/// <summary>
		/// Destroys the shake tween and unregisters the avoidance agent when Unity destroys the
		/// object.
		/// </summary>
		public void OnDestroy()
		{
			if (this.goTween != null)
			{
				this.goTween.destroy ();
				this.goTween = null;
			}
			if (null != BattleUIThumbAvoidance.Instance) {
				BattleUIThumbAvoidance.Instance.Remove (this.avoidanceAgent);
				this.avoidanceAgent = null;
			}
		}

		/// <summary>
		/// 戦闘一時停止中の処理
		/// </summary>
		public static void PauseAll()
		{
			// Forwards to the virtual Pause, which does nothing in this class. Update limits
			// itself during a pause on its own.
			var volume = thumbnailDict.Values;
			foreach( var thumb in volume )
			{
				thumb.Pause();
			}
		}

		/// <summary>
		/// 戦闘一時停止解除時の処理
		/// </summary>
		public static void ResumeAll()
		{
			var volume = thumbnailDict.Values;
			foreach( var thumb in volume )
			{
				thumb.Resume();
			}
		}

		/// <summary>
		/// Uses the agent's current LocalPosition and does not advance the agent as GetMovePoint
		/// does in OnUpdate.
		/// </summary>
		public void AdjustPosition()
		{
			this.cachedTransform.localPosition = this.avoidanceAgent.LocalPosition;
		}

		/// <summary>
		/// 全てのサムネイルに相性の情報を表示する
		/// </summary>
		public void ShowAnti()
		{
			// 敵同士の相性表示は行わない
			// 建造物同士の相性表示もしない
			if (battleModel.IsEnemyGroup())
				return;
			// Neither enemies nor buildings can act as the source of the affinity display.
			if (battleModel is BattleBuildingModel)
				return;
			// Stored before the loop so that thumbnails created later can join through
			// AddShowAnti.
			displayAntiModel = battleModel;
			// Labels are set only on thumbnails that are not player-group, not dead and not in
			// None mode. Each label compares the source model with that thumbnail's model.
			foreach (var thumb in thumbnailDict.Values)
			{
				if (thumb.battleModel.IsPlayerGroup())
					continue;
				if (thumb.battleModel.ParameterModel.IsDead)
					continue;
				if (thumb.CurrentDisplayMode == DisplayMode.None)
					continue;
				
				thumb.SetAntiInfo(displayAntiModel);
			}
		}

		/// <summary>
		/// 相性表示中であれば、このサムネイルにも相性の情報を表示する
		/// </summary>
		public void AddShowAnti()
		{
			// Lets a thumbnail created while the affinity display is on show its label, with the
			// same player and dead filters as ShowAnti but without the None-mode check.
			if (!IsShowAnti())
			{
				return;
			}
			if (battleModel.IsPlayerGroup())
			{
				return;
			}
			if (battleModel.ParameterModel.IsDead)
			{
				return;
			}
			
			SetAntiInfo(displayAntiModel);
		}

		/// <summary>
		/// 全てのサムネイルの相性の情報を非表示にする
		/// </summary>
		public void HideAnti(BattleBasicModel model)
		{
			// Only the model that started the display can end it. Calls for any other model are
			// ignored.
			if (displayAntiModel == null)
			{
				return;
			}
			if (model != displayAntiModel)
			{
				return;
			}
			
			foreach (var thumb in thumbnailDict.Values)
			{
				if (thumb.battleModel.IsPlayerGroup())
					continue;
				if (thumb.battleModel.ParameterModel.IsDead)
					continue;
				
				// Only non-player, living thumbnails are hidden, matching the set that ShowAnti
				// could have labelled.
				thumb.antiText.cachedGameObject.SetActive(false);
			}

			displayAntiModel = null;
		}

		/// <summary>
		/// 現在、相性の表示を行っているかどうか
		/// </summary>
		public static bool IsShowAnti()
		{
			// A non-null displayAntiModel is the only flag for an active affinity display.
			return displayAntiModel != null;
		}

		/// <summary>
		/// イベントへ遷移した時、アンカーがずれる現象が発生したため
		/// サムネイルのアンカーをリセットする
		/// </summary>
		public void ResetAnchors()
		{
			// FetchCurrentDisplay calls this after every layout change.
			if( hpGauge != null ) hpGauge.backgroundWidget.ResetAnchors();
			if( goThumbWidget != null ) goThumbWidget.ResetAnchors();
		}

		/// <summary>
		/// ターゲットエフェクト開始
		/// </summary>
		public void ShowTargetEffect()
		{
			// When a blink tween already exists it is resumed. Otherwise the icon is shown fully
			// and an endless ping-pong tween of 1 second is created.
			if (this.targetIcon == null)
				return;
			
			if (this.targetBlinkEffectTween != null)
			{
				this.targetBlinkEffectTween.play();
				return;
			}
			
			targetIcon.alpha = 1.0f;

			var config = new GoTweenConfig()
				.setId(UIAnimationUtil.AnimationId)
				.setIterations(-1, GoLoopType.PingPong)
				.onUpdate((tweenInfo) =>
				          {
					// Subtracting the completed iterations gives the position inside the current
					// one-second cycle, and odd cycles are inverted. For example, totalElapsedTime
					// 1.3 with 1 completed iteration gives a raw 0.3, which becomes alpha 0.7.
					var valueRaw = tweenInfo.totalElapsedTime - tweenInfo.completedIterations;
					var value = valueRaw;
					if (tweenInfo.completedIterations % 2 != 0)
						value = 1.0f - value;
					
					targetIconEffect.alpha = value;
				});
			
			// The tween animates no property of the transform. It serves only as a clock for
			// onUpdate.
			this.targetBlinkEffectTween = Go.to(this.cachedTransform, 1.0f, config);
		}

		/// <summary>
		/// ターゲットエフェクト停止
		/// </summary>
		public void StopTargetEffect()
		{
			// Destroys the blink tween and hides the effect sprite. targetIcon keeps its alpha,
			// which lets HideTargetEffect fade it.
			if (null == this.targetIcon)
				return;
			
			if (null != this.targetBlinkEffectTween)
				this.targetBlinkEffectTween.destroy();
			this.targetBlinkEffectTween = null;
			this.targetIconEffect.alpha = 0;
		}

		/// <summary>
		/// ターゲットエフェクト終了 -> フェードアウト
		/// </summary>
		public void HideTargetEffect()
		{
			// After stopping the blink, fades targetIcon from 1 to 0 over 0.1 seconds.
			this.StopTargetEffect();
			if (null == this.targetIcon)
				return;
			
			var config = new GoTweenConfig()
				.setId(UIAnimationUtil.AnimationId)
				.onUpdate((tweenInfo) =>
				          {
					// The fraction elapsed over duration runs from 0 to 1, so the alpha falls
					// linearly.
					this.targetIcon.alpha = Mathf.Lerp(1.0f, 0.0f, tweenInfo.totalElapsedTime / tweenInfo.totalDuration);
				});
			
			var tween = Go.to(this.cachedTransform, 0.1f, config);
		}
		#endregion

		#region unity method

		/// <summary>
		/// During a pause the thumbnail only follows the agent's LocalPosition, without advancing
		/// the agent, the gauge or effects.
		/// </summary>
		void Update()
		{
			// ポーズ中は回避行動のみ
			if( BattleBaseCtrl.Instance.IsPause && this.cachedTransform != null && this.avoidanceAgent != null )
			{
				this.cachedTransform.localPosition = this.avoidanceAgent.LocalPosition;
			}
			else
			{
				OnUpdate();
			}
		}

		void LateUpdate()
		{
			// Effects get LateUpdate only while the battle is not paused.
			if( BattleBaseCtrl.Instance.IsPause ) return;

			if( 0 < effectDict.Count )
			{
				foreach( var effect in effectDict.Values )
				{
					effect.LateUpdate();
				}
			}
		}

		#endregion

		#region protected method

		/// <summary>
		/// マテリアルを取得する
		/// </summary>
		protected abstract Material GetMaterial();

		/// <summary>
		/// タイプアイコンを設定する
		/// </summary>
		protected abstract void SetTypeIcon();

		/// <summary>
		/// １フレームごとに処理を行う
		/// </summary>
		protected virtual void OnUpdate()
		{
			// GetMovePoint is used here to advance the avoidance movement each frame.
			if ( null != this.avoidanceAgent ) {
				this.cachedTransform.localPosition = this.avoidanceAgent.GetMovePoint();
			}
			UpdateHPGauge();

			if( 0 < effectDict.Count )
			{
				foreach( var effect in effectDict.Values )
				{
					// Ended effects stay in effectDict and are only skipped until ClearEffect or
					// their owner removes them.
					if( !effect.IsEnd() )
						effect.Update();
				}
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected virtual void Init(BattleBasicModel model)
		{
			// The caches must be set first, because Widget, the layer change and
			// FetchCurrentDisplay all depend on them.
			this.cachedGameObject = this.gameObject;
			this.cachedTransform = this.transform;

			if ( null != goThumbnail ) {
				cachedGoThumbTrans = goThumbnail.transform;
				goThumbWidget = goThumbnail.GetComponent<UIWidget>();
			}

			this.battleModel = model;
			this.ownerObject = DisplayObject.GetDisplayObject( model );
			// Throws if ModelKey is already registered.
			thumbnailDict.Add(model.ModelKey, this);

			if ( null != goThumbnail )
			{
				// サムネイル
				goThumbnail.SetActive(true);
				doubleSprite = this.cachedGameObject.GetComponentInChildren<UIDoubleSprite>();
			}

			// A subclass can choose a layer by setting PanelLayer before calling base Init.
			// Otherwise the layer defaults to Thumbnail.
			if ( this.PanelLayer == BattleUIController.BattleUILayer.None )
			{
				PanelLayer = BattleUIController.BattleUILayer.Thumbnail;
			}
			BattleUIController.Instance.ChangeLayer(cachedTransform, PanelLayer);
			// Runs after ChangeLayer because the starting depth comes from the panel layer.
			InitDepth();
			
			SetTypeIcon();
			hpGaugeSprite.spriteName = (model.IsPlayerGroup() ? "gauge-health-core-player" : "gauge-health-core-enemy");

			var onClick = this.GetComponent<UIButtonEvent>();
			// Clearing first stops a reused pooled object from collecting duplicate click
			// handlers.
			onClick.onClick.Clear();
			EventDelegate.Add( onClick.onClick, this.OnThumbClick );
			
			var parameterModel = model.ParameterModel;
			// These subscriptions are paired with the unsubscriptions in Close.
			parameterModel.OnHpChanged += ShowHpEffect;
			parameterModel.OnDamaged += ShowDamageEffect;
			if (antiText != null)
			{
				antiText.cachedGameObject.SetActive(false);
				if (model.IsEnemyGroup())
				{
					// Only enemy thumbnails get the label component that SetAntiInfo colours,
					// which fits ShowAnti reaching only non-player thumbnails.
					antiTextAOE = antiText.GetComponent<UILabelAOE>();
				}
			}

			// ターゲットエフェクト初期化
			if (targetIcon != null)
			{
				targetIcon.alpha = 0;
				targetIconEffect.alpha = 0;
			}

			// 回避エージェント登録
			if( BattleUIThumbAvoidance.Instance != null ) {
				// Fetch runs before the position is copied so the thumbnail starts at the agent's
				// computed spot.
				this.avoidanceAgent = BattleUIThumbAvoidance.Instance.Add( this, model );
				this.avoidanceAgent.Fetch();
				this.cachedTransform.localPosition = this.avoidanceAgent.LocalPosition;
			}

			// HPの初期設定
			this.InitHpEffect();

			// 表示モード初期化
			currentDisplayMode = BattleUIThumbBase.DisplayMode.None;	// 強制的に変化を起こす
			// With the mode forced to None, this hides the object and clears effects. The
			// thumbnail stays invisible until a caller sets CurrentDisplayMode to another mode,
			// which the setter then treats as a change.
			FetchCurrentDisplay();
		}

		/// <summary>
		/// サムネイルをセットする
		/// </summary>
		protected void SetThumbnail(string atlasName, string spriteName)
		{
			// Needs doubleSprite, which Init finds only when goThumbnail exists. Sprite A is the
			// group's button frame and sprite B comes from the given atlas.
			doubleSprite.spriteNameA = battleModel.IsPlayerGroup() ? "btn-unit-player" : "btn-unit-enemy";

			var thumbnailAtlas = ResourceManager.Get<GameObject>(atlasName, CategoryEnum.Default).GetComponent<UIAtlas>();
			var material = this.GetMaterial();
			// The atlas texture goes into the material's _TexB slot so the shader can draw sprite
			// B from it.
			material.SetTexture( "_TexB", thumbnailAtlas.texture );
			doubleSprite.material = material;
			doubleSprite.atlasB = thumbnailAtlas;
			doubleSprite.spriteNameB = spriteName;
			
			doubleSprite.ChangeColor(Color.white);
			doubleSprite.alpha = 1.0f;
		}

		/// <summary>
		/// 表示Depthの調整
		/// </summary>
		protected void InitDepth()
		{
			// For example, a panel depth of 100 with thumbnail widgets at three distinct depths
			// gives depths 101 to 103. The gauge then starts after 113, at 114, and the layer's
			// depth is refreshed.
			int panelDepth = BattleUIController.Instance.GetLayerDepth(PanelLayer);
			
			var endDepth = this.AdjustDepth(goThumbnail, panelDepth);
			this.AdjustDepth(this.hpGauge.gameObject, endDepth + BattleUIThumbBase.EFFECT_DEPTH_RANGE);
			
			BattleUIController.Instance.UpdateLayerDepth(PanelLayer);
		}

		/// <summary>
		/// 引数に渡されたゲームオブジェクトの子供のWidgetのデプスを調整
		/// </summary>
		/// <param name="rootGO">起点となるゲームオブジェクト</param>
		/// <param name="startDepth">開始デプス</param>
		/// <returns>終了時のデプス</returns>
		protected int AdjustDepth(GameObject rootGO, int startDepth)
		{
			// Renumbers widgets, inactive ones included, into consecutive depths above startDepth
			// while keeping ties tied. For example, depths 5, 5 and 9 with a start of 20 become
			// 21, 21 and 22, and 22 is returned. With no widgets, startDepth is returned
			// unchanged.
			var widgets = new List<UIWidget>();
			widgets.AddRange(rootGO.GetComponentsInChildren<UIWidget>(true));

			widgets.Sort((a, b) => { return a.depth - b.depth; });

			var depth = startDepth;
			var prevDepth = -1;
			for (int i = 0, max = widgets.Count; i < max; i++)
			{
				var w = widgets[i];
				
				if (w.depth != prevDepth)
				{
					prevDepth = w.depth;
					++depth;
				}
				w.depth = depth;
			}
			
			return depth;
		}

		/// <summary>
		/// HPゲージ更新
		/// </summary>
		protected void UpdateHPGauge()
		{
			float hpRate = (float)battleModel.HPPercent;

			// prevHpRate holds the target of the last animation started, not the value currently
			// shown.
			if( hpGaugeAnimationThreshold < Mathf.Abs(prevHpRate - hpRate) )
			{
				// ゲージ自体アニメーションは0.05秒間隔
				prevHpRate = hpRate;
				if (hpTween != null)
				{
					hpTween.destroy();
					hpTween = null;
				}
				
				// Starting from the value shown lets an interrupted animation continue without a
				// jump.
				var startValue = this.hpGauge.value;
				var baseDuration = (Mathf.Abs(startValue - hpRate) * 100.0f);
				// The duration is 0.05 seconds per percentage point. Going from 0.8 to 0.5 gives a
				// baseDuration of 30 and a duration of 1.5 seconds.
				var duration = baseDuration * 0.05f;
				
				var config = new GoTweenConfig()
					.onUpdate((t) =>
					          {
						// The easing maps elapsed time to a 0 to 1 fraction, which is used to
						// interpolate the gauge value.
						this.hpGauge.value = Mathf.Lerp(startValue, hpRate, Utility.GetEasingFuncCustomOut(t.totalElapsedTime, 0.0f, 1.0f, t.totalDuration));
					});
				
				this.hpTween = Go.to(this.hpGauge.cachedTransform, duration, config);
				// Clearing the field on completion makes the next HP change create a new tween.
				this.hpTween.setOnCompleteHandler((_) =>
				                          {
					this.hpTween.destroy();
					this.hpTween = null;
				});
				this.hpTween.play();
			}
		}

		/// <summary>
		/// サムネイルがタッチされた時の処理
		/// </summary>
		protected virtual void OnThumbClick()
		{
			// Taps are ignored while the camera refuses input and on thumbnails that are not
			// player-group.
			if( !battleCamera.CanReceiveInput() ) return;
			if( !battleModel.IsPlayerGroup() ) return;
			
			if ( RingMenuBase.Current != null )
			{
				RingMenuBase.Current.Close();
			}
			
			// （オートチェンジON中）オートチェンジされているパネルをタッチしたら閉じる
			BattleUIAllChangelAI.Hide();

			// Sends the tap on as if the unit itself had been tapped.
			battleCamera.SendTapMessageToDisplayObject( ownerObject );
		}

		/// <summary>
		/// 戦闘一時停止中の処理
		/// </summary>
		protected virtual void Pause() {}

		/// <summary>
		/// 戦闘一時停止解除時の処理
		/// </summary>
		protected virtual void Resume() {}

		/// <summary>
		/// エフェクトを表示
		/// </summary>
		protected void ShowEffect(EffectType type)
		{
			// An inactive thumbnail shows nothing. A thumbnail without a visible image only
			// shakes, and only for damage.
			if (!cachedGameObject.activeSelf)
			{
				return;
			}
			if (!isShowThumb)
			{
				if (type == EffectType.Damage || type == EffectType.CriticalDamage)
				{
					ShakeThumb();
				}
				return;
			}
			
			EffectBase effect;
			// effect stays null when this type has no cached instance.
			effectDict.TryGetValue(type, out effect);
			var parentTransform = cachedGoThumbTrans == null ? cachedTransform : cachedGoThumbTrans;
			var localPosition = Vector3.zero;
			var playAnimeName = string.Empty;
			
			switch (type)
			{
			case EffectType.Damage:
				// A cached damage effect is disposed and spawned again so it restarts from the
				// beginning.
				if (effect == null)
				{
					effect = this.PopEffect(BattleEffectManager.Instance.PopEffect("Effects.unity3d|Effects/Battle/battleThum/ba057_prefab", parentTransform, localPosition));
					effectDict.Add(type, effect);
					
				}
				else
				{
					effect.Dispose();
					effect.Spawn (parentTransform, localPosition);
				}
				
				effect.SetLoopCount(1);
				effect.IsAutoDispose = true;
				playAnimeName = "damageEff_anim";
				ShakeThumb();
				break;
			case EffectType.CriticalDamage :
				if (effect == null)
				{
					effect = this.PopEffect(BattleEffectManager.Instance.PopEffect("Effects.unity3d|Effects/Battle/battleThum/ba058_prefab", parentTransform, localPosition));
					effectDict.Add(type, effect);
				}
				else
				{
					effect.Dispose();
					effect.Spawn (parentTransform, localPosition);
				}
				effect.SetLoopCount(1);
				effect.IsAutoDispose = true;
				playAnimeName = "criticalEff_anim";
				ShakeThumb();
				break;
			// Created once and kept until HP reaches 25% or more, or until ClearEffect runs.
			case EffectType.Danger:
				if (effect == null)
				{
					effect = this.PopEffect(BattleEffectManager.Instance.PopNGUIEffect("Effects.unity3d|Effects/Battle/HeroStatusTab/Danger", parentTransform, localPosition));
					effectDict.Add(type, effect);
				}
				break;
			case EffectType.Healing :
				// Created anew on every call and never stored in effectDict, so ClearEffect and
				// the per-frame updates do not reach it.
				effect = this.PopEffect(BattleEffectManager.Instance.PopNGUIEffect("Effects.unity3d|Effects/Battle/HeroStatusTab/Healing", parentTransform, localPosition));
				break;
			case EffectType.Invincibility:
				if (effect == null)
				{
					effect = this.PopEffect(BattleEffectManager.Instance.PopNGUIEffect("Effects.unity3d|Effects/Battle/HeroStatusTab/Invincibility", parentTransform, localPosition));
					effectDict.Add(type, effect);
				}
				break;
			case EffectType.PositiveSkill :
				if (effect == null)
				{
					effect = this.PopEffect(BattleEffectManager.Instance.PopEffect("Effects.unity3d|Effects/Battle/battleThum/ba059_prefab", parentTransform, localPosition));
					effectDict.Add(type, effect);
				}
				playAnimeName = "upEff_anim";
				break;
			case EffectType.NegativeSkill :
				if (effect == null)
				{
					effect = this.PopEffect(BattleEffectManager.Instance.PopEffect("Effects.unity3d|Effects/Battle/battleThum/ba060_prefab", parentTransform, localPosition));
					effectDict.Add(type, effect);
				}
				playAnimeName = "downEff_anim";
				break;
			case EffectType.Dead :
				// 死亡エフェクトは速度を安定させるために、親（余分に動くものなど）の影響を受けたくないの
				
				parentTransform = cachedTransform.parent;
				localPosition = cachedTransform.localPosition;
				
				// The death effect copies the scale and rotation of the thumbnail image, or of the
				// root when there is no image.
				var transform = goThumbnail != null ? cachedGoThumbTrans : cachedTransform;
				var scale = transform.localScale;
				var rotation = transform.localRotation;
				
				if (effect == null)
				{
					effect = this.PopEffect(BattleEffectManager.Instance.PopEffect("Effects.unity3d|Effects/Battle/battleThum/ba061_prefab", parentTransform, localPosition, scale, rotation));
					effectDict.Add(type, effect);
				}
				else
				{
					effect.Dispose();
					effect.Spawn (parentTransform, cachedTransform.localPosition, scale, rotation);
				}
				effect.SetLoopCount(1);
				effect.IsAutoDispose = true;
				playAnimeName = "ba061_anim";
				break;
			}
			
			if ( null != effect )
			{
				// 短時間に同じエフェクトは処理しない
				CancelSameTimeEffect(type, effect);
				
				// AdjustDepth increments before it assigns, so effect widgets begin at the
				// thumbnail depth plus 2.
				int depth = goThumbWidget.depth + 1;
				this.AdjustDepth( effect.Target, depth );
				
				// NGUI tween effects play without arguments. Prefab effects play their named
				// animation only when their target is active.
				if (effect is NGUITweenEffect)
				{
					effect.Play();
				}
				else if ((effect is Effect) && effect.Target.activeSelf)
				{
					effect.Play(parentTransform, localPosition, playAnimeName);
				}
			}
		}

		/// <summary>
		/// 現在の表示モードに基づいて処理を切り替える
		/// </summary>
		protected void FetchCurrentDisplay()
		{
			switch (currentDisplayMode)
			{
			case BattleUIThumbBase.DisplayMode.None :
				// サムネイルごとけす
				cachedGameObject.SetActive(false);
				ClearEffect();
				break;
			case BattleUIThumbBase.DisplayMode.BarOnly :
				// HPバーのみ
				cachedGameObject.SetActive(true);
				if( Widget != null )
				{
					// ゲージのみの高さにする
					Widget.height = BattleUIThumbBase.BARONLY_WIDGET_Y;
				}
				if( goThumbnail != null )
				{
					goThumbnail.SetActive( false );
				}
				ClearEffect();
				break;
			case BattleUIThumbBase.DisplayMode.Normal :
				// HPバー＋サムネイル（ノーマル）
				cachedGameObject.SetActive(true);
				if( Widget != null )
				{
					Widget.height = BattleUIThumbBase.NORMAL_WIDGET_Y;
				}
				if( goThumbnail != null )
				{
					goThumbnail.SetActive( true );
					SetExpand( false );
				}
				break;
			case BattleUIThumbBase.DisplayMode.Extended :
				// HPバーまで表示＋サムネイルが拡大したもの
				cachedGameObject.SetActive(true);
				if( Widget != null )
				{
					Widget.height = BattleUIThumbBase.EXTENDS_WIDGET_Y;
				}
				if( goThumbnail != null )
				{
					goThumbnail.SetActive( true );
					SetExpand( true );
				}
				break;
			}
			// Anchors are reset after the height and expand changes so the widgets lay out against
			// the new sizes.
			ResetAnchors();
		}

		/// <summary>
		/// 死亡したサムネイルの無効化処理
		/// </summary>
		protected IEnumerator OnDead(System.Action callback)
		{
			// Checks once per end of frame until a Dead effect exists and reports itself disposed,
			// then disposes it and runs the callback.
			while( !effectDict.ContainsKey( EffectType.Dead ) || !effectDict[ EffectType.Dead ].IsAlreadyDispose )
			{
				// コルーチンの間隔に効率のよさそうな WaitForEndOfFrame を立て続けに指定してみます。
				yield return wfef;
			}
			effectDict[ EffectType.Dead ].Dispose();

			if( callback != null ) callback();
		}

		/// <summary>
		/// Effect消去
		/// </summary>
		protected void ClearEffect()
		{
			// Pool-managed effect objects are disposed for reuse, and any other effect object is
			// destroyed.
			foreach (EffectBase effect in effectDict.Values)
			{
				if ( ResourceManager.IsPoolManaged( effect.Target ) )
				{
					effect.Dispose();
				}
				else
				{
					Destroy( effect.Target );
				}
			}
			effectDict.Clear();
			
			// Stops the target blink, but the icon alphas are left as they are.
			if (this.targetBlinkEffectTween != null)
			{
				this.targetBlinkEffectTween.destroy();
				this.targetBlinkEffectTween = null;
			}
		}

		#endregion

		#region private method

		/// <summary>
		/// サムネイルの大小設定
		/// </summary>
		private void SetExpand(bool expand)
		{
			// Without a thumbnail image there is nothing to resize.
			if (this.goThumbnail == null) return;

			if( expand )
			{
				goThumbWidget.bottomAnchor.absolute = BattleUIThumbBase.EXTENDED_THUMBNAIL_ANCHOR_BOTTOM;
				goThumbWidget.topAnchor.absolute = BattleUIThumbBase.EXTENDED_THUMBNAIL_ANCHOR_TOP;
				cachedGoThumbTrans.localScale = BattleUIThumbBase.EXTENDED_BUTTON_SIZE;
			}
			else
			{
				goThumbWidget.bottomAnchor.absolute = BattleUIThumbBase.NORMAL_THUMBNAIL_ANCHOR_BOTTOM;
				goThumbWidget.topAnchor.absolute = BattleUIThumbBase.NORMAL_THUMBNAIL_ANCHOR_TOP;
				cachedGoThumbTrans.localScale = BattleUIThumbBase.NORMAL_BUTTON_SIZE;
			}
			// Anchors are reset to apply the new absolute offsets.
			goThumbWidget.ResetAnchors();
		}

		/// <summary>
		/// HPに応じてエフェクト表示を変更
		/// </summary>
		/// <param name="hp">Hp.</param>
		/// <param name="maxHp">Max hp.</param>
		private void ShowHpEffect(int hp, int maxHp)
		{
			// At zero HP the thumbnail is greyed. Below a quarter of max HP the Danger effect is
			// shown, and otherwise any Danger effect is removed. For example, 24 of 100 shows it
			// and 25 of 100 removes it.
			if (hp == 0)
			{
				if (doubleSprite != null)
				{
					doubleSprite.ChangeColor(Color.gray);
				}
			}
			var per = (float)hp / (float)maxHp;
			
			if (per < 0.25)
			{
				ShowEffect(EffectType.Danger);
			}
			else if (effectDict.ContainsKey(EffectType.Danger))
			{
				var effect = effectDict[EffectType.Danger];
				effectDict.Remove(EffectType.Danger);
				effect.Dispose();
			}
		}
		
		/// <summary>
		/// ダメージを受けた時のエフェクト表示
		/// </summary>
		/// <param name="damage">Damage.</param>
		/// <param name="isCritical">If set to <c>true</c> is critical.</param>
		private void ShowDamageEffect(int damage, bool isCritical)
		{
			// A negative value is a heal and shows no damage effect.
			if (damage < 0)
			{
				// 味方への回復攻撃
				return;
			}
			
			if (isCritical) ShowEffect(EffectType.CriticalDamage);
			else ShowEffect(EffectType.Damage);
		}

		private void ShakeThumb()
		{
			if (this.goTween != null )
			{
				this.goTween.destroy();
			}
			
			// Shakes transShake's position once for 0.3 seconds with magnitude 10 on x and y,
			// replacing any shake still running.
			this.goTween = transShake.shake(BattleUIThumbBase.SHAKE_DURATION, new Vector3(BattleUIThumbBase.SHAKE_MAGNITUDE, BattleUIThumbBase.SHAKE_MAGNITUDE), GoShakeType.Position, 1, true);
			this.goTween.setOnCompleteHandler((_) => {
				transShake.localPosition = Vector3.zero;
				this.goTween.destroy();
				this.goTween = null;
			});
		}

		/// <summary>
		/// Re-parents the popped effect to the thumbnail image, or to the root when there is no
		/// image, at local zero.
		/// </summary>
		private EffectBase PopEffect( EffectBase effect )
		{
			var parentTransform = cachedGoThumbTrans == null ? cachedTransform : cachedGoThumbTrans;
			return BattleEffectManager.Instance.PopUIEffect( effect, parentTransform, Vector3.zero );
		}

		/// <summary>
		/// Only PositiveSkill, NegativeSkill and Healing get past these checks. For those, the
		/// previous one-shot effect's life is updated before the new effect is recorded.
		/// </summary>
		private void CancelSameTimeEffect( EffectType type, EffectBase effect )
		{
			if (type == EffectType.Danger || type == EffectType.Invincibility)
				return;
			
			if (type == EffectType.Damage || type == EffectType.CriticalDamage)
				return;

			if (type == EffectType.Dead)
				return;
			
			if (this.currentOneShotEffect != null)
			{
				BattleEffectManager.Instance.UpdateEffectLife(this.currentOneShotEffect);
			}
			this.currentOneShotEffect = effect;
		}

		/// <summary>
		/// 対象モデルと相性を取り、相性文字を表示する
		/// </summary>
		/// <param name="baseModel">Base model.</param>
		private void SetAntiInfo(BattleBasicModel baseModel)
		{
			// Equal hides the label. High, Low and Risky each set localized text and a colour on
			// antiTextAOE.
			var compare = baseModel.CompareAnti(battleModel);
			
			antiText.cachedGameObject.SetActive(compare != BattleBasicModel.AntiCompare.Equal);
			if (compare == BattleBasicModel.AntiCompare.Equal)
				return;
			
			switch (compare)
			{
			case BattleBasicModel.AntiCompare.High :
				// 相性による
				antiText.text = DMUtility.GetDicMappedString("BATTLE_ARMY_DAMAGE_ADVANTAGE");
				antiTextAOE.FontColor = UILabelAOE.FontColorType.LightYellow;
				break;
			case BattleBasicModel.AntiCompare.Low :
				antiText.text = DMUtility.GetDicMappedString("BATTLE_ARMY_DAMAGE_DISADVANTAGE");
				antiTextAOE.FontColor = UILabelAOE.FontColorType.Purple;
				break;
			case BattleBasicModel.AntiCompare.Risky :
				antiText.text = DMUtility.GetDicMappedString("BATTLE_ARMY_DAMAGE_BOTH");
				antiTextAOE.FontColor = UILabelAOE.FontColorType.WarningLight;
				break;
			}
		}

		/// <summary>
		/// Sets the gauge directly with no animation and syncs prevHpRate, so the first
		/// UpdateHPGauge does not animate from 1.
		/// </summary>
		private void InitHpEffect()
		{
			if (hpTween != null)
			{
				hpTween.destroy();
				hpTween = null;
			}
			var parameter = battleModel.ParameterModel;
			ShowHpEffect(parameter.HP, parameter.MaxHP);
			var rate = Mathf.Clamp01((float)battleModel.HPPercent);
			hpGauge.value = rate;
			prevHpRate = rate;
		}

		#endregion
	}
}
