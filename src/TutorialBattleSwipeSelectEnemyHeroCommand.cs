/*
 * Runs a battle tutorial step where the player swipes from their hero onto an enemy hero to target
 * it. The constructor picks the first player hero that IsSortying and the sortying enemy with the
 * highest HPPercent, then switches that enemy to FreeMode AI. SetUp frames the player hero and
 * then loops a hint that slides from the player hero's screen position to the enemy's. Update does
 * nothing until that setup callback has run. Drags are forwarded to BattleCamera, and only a swipe
 * whose pickup target is the chosen enemy completes the step and runs the callback.
 */
using UnityEngine;
using System;
using Battle;
using BattleModel;

public class TutorialBattleSwipeSelectEnemyHeroCommand: AbstractTutorialCommand
{
	private Action callback;
	private readonly BattleHeroModel TargetHeroModel;
	private readonly BattleHeroModel TargetEnemyHeroModel;
	private readonly Hero TargetHeroObject;
	private readonly Hero TargetEnemyHeroObject;
	/// <summary>
	/// Set at the end of the camera callback in SetUp; Update skips everything, base.Update
	/// included, until then.
	/// </summary>
	private bool setupComplete;
	/// <summary>
	/// Set on success so SwipeEndEffect's callback stops restarting the hint loop.
	/// </summary>
	private bool isEnd;
	
	private bool swipeAnim;
	private Vector3 swipeStartPosition;
	private Vector3 swipeEndPosition;
	private Vector3 swipeStartScreenPos;
	private float t;
	private readonly float swipeTime = 0.5f;
	
	private BattleCamera battleCamera;

	public TutorialBattleSwipeSelectEnemyHeroCommand(Action callback, GameObject swipeColliderObject, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		this.callback = callback;
		if (swipeColliderObject == null) {
			throw new UnityException("swipe handler object is null...");
		}
		
		var camera = Camera.main;
		battleCamera = camera.GetComponent<Battle.BattleCamera>();
		// Reuses a handler already on the collider; its delegates are replaced with this command's
		// methods.
		var drag = swipeColliderObject.GetComponent<SwipeGestureHandler>()
			?? swipeColliderObject.AddComponent<SwipeGestureHandler>();
		drag.onSwipeStart = OnSwipeStart;
		drag.onSwipe = OnSwipe;
		drag.onSwipeEnd = OnSwipeEnd;
		
		// 操作可能キャラと敵を取得する
		foreach (var heroModel in BattleHeroModel.HeroModels) {
			// The player target is the first match, because the null check blocks later ones. An
			// enemy replaces the current pick only on strictly higher HPPercent, so enemies at 40,
			// 80, 80 yield the first one at 80.
			if (heroModel.IsSortying() && heroModel.IsPlayerGroup() && TargetHeroModel == null) {
				TargetHeroModel = heroModel;
			}
			if (heroModel.IsSortying() && heroModel.IsEnemyGroup()) {
				if (TargetEnemyHeroModel == null) {
					TargetEnemyHeroModel = heroModel;
				}
				else if (TargetEnemyHeroModel.HPPercent < heroModel.HPPercent) {
					TargetEnemyHeroModel = heroModel;
				}
			}
		}
		if (TargetHeroModel == null) {
			throw new UnityException("target hero model is not found...");
		}
		if (TargetEnemyHeroModel == null) {
			throw new UnityException("target enemy hero model is not found...");
		}
		
		var target = DisplayObject.GetDisplayObject(TargetHeroModel);
		TargetHeroObject = target as Hero;
		if (null == TargetHeroObject) {
			throw new UnityException("target hero object is not found...");
		}
		
		var enemy = DisplayObject.GetDisplayObject(TargetEnemyHeroModel);
		TargetEnemyHeroObject = enemy as Hero;
		if (null == TargetEnemyHeroObject) {
			throw new UnityException("target enemy hero object is not found...");
		}
		// Switches the chosen enemy to Hero.HeroAIGroupID.FreeMode.
		TargetEnemyHeroObject.ChangeHeroAI (Hero.HeroAIGroupID.FreeMode);
	}
	
	public override bool NeedPreventDefault { get { return true; } }
	public override bool IsComplete { get { return true; } }
	public override bool IsChangeSceen { get { return false; } }
	public override void SetUp()
	{
		base.SetUp();
		
		var camera = Camera.main;
		var uiRoot = effectRoot.transform.root.GetComponent<UIRoot>();
		SetTapArea(Vector3.zero, Vector3.zero);

		var pos = TargetHeroModel.CenterPosition;
		battleCamera.MoveAndZoomForTarget(pos, battleCamera.CameraDistance, 350, false, () => {
			swipeStartPosition = battleCamera.WorldToNGUIScreen(TargetHeroModel.CenterPosition);
			swipeStartPosition.z = 0;
			// The end point is the enemy's screen position, so the hint traces the exact swipe the
			// player must make.
			swipeEndPosition = battleCamera.WorldToNGUIScreen(TargetEnemyHeroModel.CenterPosition);
			swipeEndPosition.z = 0;
			SwipeStartEffect();
			setupComplete = true;
		});
	}
	
	public override bool Complete()
	{
		if (base.Complete()) {
			return true;
		}
		return false;
	}
	
	public override void Update()
	{
		if (!setupComplete) {
			return;
		}
		base.Update();
		
		var pickup = BattleCamera.CurrentPickedupObject as Hero;
		// マニュアル移動キャラ
		if (pickup != null && pickup.HeroModel.IsPlayerGroup()) {
			pickup.TutorialUpdate();
		}
		// タップキャラオブジェクトエフェクト
		if (null != TargetEnemyHeroObject) {
			// The chosen enemy gets TutorialUpdate every frame, whether or not it is picked.
			TargetEnemyHeroObject.TutorialUpdate();
		}
		if (tapEffect != null && tapEffect.Target != null && swipeAnim) {
			t += Time.deltaTime;
			// The slide runs between the two heroes' screen positions as they were when setup
			// finished; it does not follow heroes that move afterwards.
			tapEffect.Target.transform.localPosition = Vector3.Lerp(swipeStartPosition, swipeEndPosition, t / swipeTime);
			if (t >= swipeTime) {
				SwipeEndEffect();
				swipeAnim = false;
			}
		}
	}
	
	/// <summary>
	/// Starts one hint cycle. The tuto002_anim callback sets swipeAnim, Update drives the slide,
	/// and SwipeEndEffect calls back here until isEnd is true.
	/// </summary>
	void SwipeStartEffect()
	{
		ShowEffect(Vector3.zero, Quaternion.Euler(0, 0, 0), "tuto002_anim",
		           () => {
		           	swipeAnim = true;
		           });
		
		t = 0;
		tapEffect.Target.transform.localPosition = swipeStartPosition;
	}
	
	void SwipeEndEffect()
	{
		ShowEffect(Vector3.zero, Quaternion.Euler(0, 0, 0), "tuto003_anim",
		           () =>
		           {
		           	if (!isEnd) {
		           		SwipeStartEffect();
		           	}
		           });
		tapEffect.Target.transform.localPosition = swipeEndPosition;
	}

	void OnSwipeStart(Vector3 screenPos)
	{
		// TutorialInput is raised before the start is forwarded and lowered again if the camera
		// picked nothing or an enemy hero.
		Battle.BattleBaseCtrl.Instance.TutorialInput = true;
		
		var gesture = new Gesture();
		swipeStartScreenPos = screenPos;
		gesture.position = screenPos;
		gesture.startPosition = swipeStartScreenPos;
		battleCamera.HandleEasyTouchOn_SwipeStart(gesture);
		
		var hero = BattleCamera.CurrentPickedupObject as Hero;
		if (hero == null || hero.HeroModel.IsEnemyGroup()) {
			Battle.BattleBaseCtrl.Instance.TutorialInput = false;
		}
	}
	
	void OnSwipe(Vector3 screenPos)
	{
		var hero = BattleCamera.CurrentPickedupObject as Hero;
		if (hero == null || hero.HeroModel.IsEnemyGroup()) {
			return;
		}
		var gesture = new Gesture();
		gesture.position = screenPos;
		gesture.startPosition = swipeStartScreenPos;
		battleCamera.HandleEasyTouchOn_Swipe(gesture);
	}
	
	bool OnSwipeEnd(Vector3 screenPos)
	{
		var hero = BattleCamera.CurrentPickedupObject as Hero;
		if (hero == null || hero.HeroModel.IsEnemyGroup()) {
			// A drag with no player hero picked clears the anchor and all target cursors and
			// leaves the handler in place.
			TargetHeroObject.ClearMoveAnchor();
			BattleUITargetCursor.CloseAll();
			return false;
		}
		// ターゲットキャラ以外は受け付けない
		if((TargetHeroObject.PickupTarget as Hero) != TargetEnemyHeroObject){
			// When the swipe ends on anything but the chosen enemy, the camera swipe is paused and
			// the end event is never forwarded, so no order is issued.
			battleCamera.PauseSwipe(true);
			BattleUITargetCursor.CloseAll();
			return false;
		}
		
		// Reached only when a player hero is picked and TargetHeroObject's PickupTarget is the
		// chosen enemy; only then does the camera receive the end event.
		var gesture = new Gesture();
		gesture.position = screenPos;
		gesture.startPosition = swipeStartScreenPos;
		battleCamera.HandleEasyTouchOn_SwipeEnd(gesture);
		
		Battle.BattleBaseCtrl.Instance.TutorialInput = false;
		if (callback != null) {
			callback();
		}
		isEnd = true;
		// Returning true makes the handler destroy itself, ending drag input for this step.
		return true;
	}

	class SwipeGestureHandler : MonoBehaviour
	{
		public Action<Vector3> onSwipeStart;
		public Action<Vector3> onSwipe;
		public Func<Vector3, bool> onSwipeEnd;
		
		void OnDragStart()
		{
			if (onSwipeStart != null) {
				var pos = new Vector3(
					UICamera.lastTouchPosition.x,
					UICamera.lastTouchPosition.y,
					0F);
				
				onSwipeStart(pos);
			}
		}
		
		void OnDrag(Vector2 delta)
		{
			if (onSwipe != null) {
				var pos = new Vector3(
					UICamera.lastTouchPosition.x,
					UICamera.lastTouchPosition.y,
					0F);
				onSwipe(pos);
			}
		}
		
		void OnDragEnd()
		{
			if (onSwipeEnd != null) {
				var pos = new Vector3(
					UICamera.lastTouchPosition.x,
					UICamera.lastTouchPosition.y,
					0F);
				
				if (onSwipeEnd(pos)) {
					Destroy(this);
				}
			}
		}
	}
	
}
