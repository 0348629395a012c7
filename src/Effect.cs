/*
 * Drives an effect through the single Animator found under the spawned object, starting named
 * states instead of whole effects. Initialize finds the Animator, hooks string animation events to
 * OnStringEvent, and leaves the object paused and inactive; if no Animator exists, it releases a
 * pooled object and clears isInit. Play with a state name activates, resumes and restarts that
 * state. Each frame, Update asks IsEnd, optionally stops the effect, runs a one-shot end callback
 * and adds unscaled elapsed time. Pause and Resume work by setting the animator speed to 0 or 1,
 * and the constants name the states passed to Play.
 */
using System;
using UnityEngine;

public partial class Effect
	: EffectBase
{
	public const string BattleEnableEffectStart = "bt010_anim_start";
	public const string BattleEnableEffectLoop = "bt009_anim_loop";
	public const string CampaignBadgeEvent = "Highlight";
	public const string TreasureBoxOpenEvent = "wmap001_anim";
	public const string PlayMainBattleInEvent = "BattleIn";
	public const string PlayMainBattleOutEvent = "BattleOut";
	public const string PlayContentsBattleInEvent = "ContentsBattleIn";
	public const string PlayContentsBattleOutEvent = "ContentsBattleOut";
	public const string PlayContentsDetailInEvent = "ContentsDetailIn";
	public const string PlayContentsDetailOutEvent = "ContentsDetailOut";
	public const string PlayContentsDetailBattleOutEvent = "ContentsBattleDetailOut";
	public const string PlayWorldMapCategoryClear = "wmap002_anim";
	public const string PreBattleArenaWinCount = "online007_anim";
	public const string UnlockEffectEvent = "TechUnlockEffect";
	public const string TechnologyReset = "tree002_anim";
	public const string HeroEnchantSuccsessEvent = "com011_anim";
	public const string HeroEnchantGreatEvent = "com012_anim";
	public const string HeroEnchantUltimateEvent = "com013_anim";
	public const string SecretBoxBonusEvent = "BonusEffect";
	/// <summary>
	/// HeroListSummonEvent and HeroListThumbnailEvent hold the same state name.
	/// </summary>
	public const string HeroListSummonEvent = "start";
	public const string HeroListThumbnailEvent = "start";
	public const string ObjectiveClearEvent = "missonCleared";
	public const string HeroSkillChargedStart = "ba071_start";
	public const string HeroSkillChargedLoop = "ba071_loop";
	public const string BattleResultWin = "bt009_anim";
	public const string BattleResultLose = "bt010_anim";
	public const string BattleResultDraw = "bt018_01_anim";
	public const string HeroLevelUp = "HeroLevelUp";
	public const string HeroLevelUpLoop = "HeroLevelUp_loop";
	public const string CivilLevelUp = "CivilLevelUp_anim";
	public const string PlayerLevelUp = "PlayerLevelUp";
	public const string BattleResultClassPromote = "tier001_anim";
	public const string BattleResultTierPromote = "tier003_anim";
	public const string BattleResultClassDemote = "tier002_anim";
	public const string BattleResultTierDemote = "tier004_anim";
	public const string BattleResultBoosted = "bt016_anim";
	public const string BattleResultArenaPromotionBattle = "online001_prefab";
	public const string BattleResultArenaDemotionBattle = "online002_anim";
	public const string BattleResultArenaPromotion = "online005_01_anim";
	public const string BattleResultArenaDemotion = "online004_01_anim";
	public const string BattleResultArenaUnchanged = "online009_anim";
	/// <summary>
	/// This holds the same state name as BattleResultArenaPromotion.
	/// </summary>
	public const string BattleResultArenaGrandMaster = "online005_01_anim";
	public const string BattleResultArenaFullGuage = "online006_anim";
	public const string BattleResultArenaWinCount = "online008_anim";
	public const string TutorialTap = "tuto001_anim";
	public const string TutorialTapDown = "tuto002_anim";
	public const string TutorialTapUp = "tuto003_anim";
	public const string TutorialSelect = "tuto004_anim";
	public const string BattleThumbDamage = "damageEff_anim";
	public const string BattleThumbCriticalDamage = "criticalEff_anim";
	public const string BattleThumbBuff = "upEff_anim";
	public const string BattleThumbDebuf = "downEff_anim";
	public const string BattleThumbDead = "ba061_anim";
	public const string BattleConditionShineWin = "bt013_start";
	public const string BattleConditionShineLose = "bt014";

	/// <summary>
	/// イベントデータのタイプ定数
	/// </summary>
	public class EventDataType
	{
		/// <summary>
		/// The type key that the constructor registers in formats.
		/// </summary>
		public const string Se = "se";
	}

	/// <summary>
	/// イベントデータの引数定数
	/// </summary>
	public class EventDataArgs
	{
		/// <summary>
		/// The argument names that go with the "se" event type.
		/// </summary>
		public static readonly string[] Se = { "sound_event_name" };
	}

	/// <summary>
	/// Pairs an event type with its argument strings.
	/// </summary>
	public class	EventDataInfo {
		public		EventDataInfo(string type, string[] args) {
			Type = type;
			Args = args;
		}

		public		string		Type { get; private set; }
		public		string[]	Args { get; private set; }
	}

	/// <summary>
	/// エフェクトのアニメーター
	/// </summary>
	private	Animator			anim;
	private	AnimationEventDitector	animEvent;
	/// <summary>
	/// その時点で使っているAnimationState
	/// </summary>
	private	int					index;

	/// <summary>
	/// Runs once, when Update first sees the effect as finished after a three-argument Play.
	/// </summary>
	private System.Action animEndCallback = null;

	/// <summary>
	/// オートストップ
	/// </summary>
	private bool autoStop = true;

	public Effect(string path, Daughters.CategoryEnum category) : base(path, category) {
		// Registers the "se" type with its argument names in the base class's formats collection.
		this.formats.Add("se", EventDataArgs.Se);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public override	void	Update() {
		// While the effect is uninitialized, inactive or paused, nothing runs, and elapsedTime
		// does not advance either.
		if (!isInit || null == go || go.activeSelf == false || isPause == true) return;

		if (IsEnd())
		{
			if (autoStop)
			{
				Stop();
			}

			if (null != animEndCallback)
			{
				// The field is cleared before the call, so a callback that starts a new Play with
				// its own callback keeps that new one.
				var cb = animEndCallback;
				animEndCallback = null;
				cb();
			}
		}
		// Unscaled time keeps counting when Time.timeScale is 0.
		elapsedTime += Time.unscaledDeltaTime;
	}

	/// <summary>
	/// 再生
	/// </summary>
	public override void	Play() {
		// Effects driven by this class must be started with a state name.
		throw new NotImplementedException("Effect.Play needs EventName.");
	}

	/// <summary>
	/// 再生
	/// </summary>
	/// <param name="eventName">アニメーションイベントのラベル</param>
	/// <param name="autoStop">終了時にStopが呼ばれます</param>
	public void Play(string eventName, bool autoStop = true, System.Action animEndCallback = null)
	{
		// Both options are replaced on every call; passing no callback clears any earlier one.
		this.autoStop = autoStop;
		this.animEndCallback = animEndCallback;
		base.Play();
		SetActive(true);
		// Resume restores speed 1 after Initialize or Stop left it at 0.
		Resume();
		// A normalized time of 0 starts the named state from its beginning on layer index.
		anim.Play(eventName, index, 0);
	}

	/// <summary>
	/// 再生
	/// </summary>
	/// <param name="eventName">アニメーションイベントのラベル</param>
	public override void Play(string eventName) {
		// This overload keeps autoStop and the callback from the last three-argument call and does
		// not call SetActive itself.
		Resume();
		base.Play(eventName);
		anim.Play(eventName, index, 0);
	}

	/// <summary>
	/// 停止
	/// </summary>
	public override void	Stop() {
		if (!isInit) return;
		base.Stop();
		// Setting speed to 0 before deactivating means the next Play must call Resume.
		Pause();
		SetActive(false);
	}

	/// <summary>
	/// 一時中断
	/// </summary>
	public override void	Pause() {
		if (!isInit) return;
		isPause = true;
		anim.speed = 0;
	}

	/// <summary>
	/// 再開
	/// </summary>
	public override void Resume()
	{
		if (!isInit) return;
		isPause = false;
		anim.speed = 1;
	}

	/// <summary>
	/// エフェクト再生中か
	/// </summary>
	/// <returns>result</returns>
	public override bool	IsEnd() {
		// stateUpdate comes from the base class; while it is false the effect never counts as
		// finished.
		if (!stateUpdate) return false;
		if (!isInit) return false;

		if (null != anim)
		{
			if (loopCount > -1)
			{
				var stateInfo = GetAnimatorStateInfo(anim, index);
				// The check is strictly greater. With loopCount 1, normalizedTime 1.7 gives 1 and
				// keeps playing, and the effect ends only at 2.0.
				currentCount = (int)(stateInfo.normalizedTime);
				if (currentCount > loopCount)
				{
					return true;
				}
				return false;
			}
			return false;
		}
		// Without an animator the effect counts as finished.
		return true;
	}

	/// <summary>
	/// クローン
	/// </summary>
	/// <returns>作ったオブジェクト</returns>
	public override EffectBase Clone() {
		return new Effect(path, category);
	}

	/// <summary>
	/// 廃棄
	/// </summary>
	public override void	Dispose() {
		// Cleared so that a disposed effect never runs the callback.
		this.animEndCallback = null;
		base.Dispose();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parent">エフェクトの親となるTransform</param>
	protected override void Initialize(Transform parent)
	{
		base.Initialize(parent);
		// Activated first because GetComponentInChildren without includeInactive skips inactive
		// objects.
		SetActive(true);
		index = 0;

		anim = go.GetComponentInChildren<Animator>();
		if (anim == null)
		{
			Debug.LogWarning("Animatorが付いていません");
			// Clearing isInit makes Stop, Pause, Resume and Update do nothing for this effect.
			this.isInit = false;

			if (null != go && ResourceManager.IsPoolManaged(go))
			{
				ResourceManager.Unspawn(go);
			}
			return ;
		}

        // The event relay is optional; without it, animation string events are not forwarded.
        animEvent = go.GetComponentInChildren<AnimationEventDitector>();
        if(animEvent != null)
        {
            animEvent.OnStringEventCheck = new AnimationEventDitector.OnStringEvent(OnStringEvent);
        }
		//停止中にする		
		Pause();
		// The effect stays paused and hidden until Play resumes and activates it.
		SetActive(false);
	}

	/// <summary>
	/// Reads the target state during a transition, so loop counting follows the state being
	/// entered.
	/// </summary>
	private AnimatorStateInfo GetAnimatorStateInfo(Animator animator, int index)
	{
		if (animator.IsInTransition(index))
			return animator.GetNextAnimatorStateInfo(index);
		else
			return animator.GetCurrentAnimatorStateInfo(index);
	}
}
