/*
 * Runs a battle tutorial step where the player must drag their own hero to a new spot. The
 * constructor picks the first hero model that IsSortying and is in the player group, and routes
 * drag messages from the given collider into the three swipe handlers. SetUp aims the camera at
 * that hero and then starts a looping hint that slides the tap effect from the hero up and to the
 * left. Each drag is replayed into BattleCamera as a Gesture. The step ends when the target hero
 * is left with a move anchor at least 50 units away; that runs the callback, stops the hint loop
 * and removes the listener.
 */
using UnityEngine;
using System;
using Battle;
using BattleModel;

public sealed class TutorialBattleSwipeEyesightHeroCommand: AbstractTutorialCommand
{
	private Action callback;
	private readonly BattleHeroModel TargetHeroModel;
	private readonly Hero TargetHeroObject;
	/// <summary>
	/// Set when the step succeeds; SwipeEndEffect's callback checks it so the hint loop stops
	/// restarting.
	/// </summary>
	private bool isEnd;
	
	private bool swipeAnim;
	private Vector3 swipeStartPosition;
	private Vector3 swipeEndPosition;
	/// <summary>
	/// Screen position where the current drag began, reused as startPosition in every Gesture of
	/// that drag.
	/// </summary>
	private Vector3 swipeStartScreenPos;
	private float t;
	private readonly float swipeTime = 0.5f;
	
	private BattleCamera battleCamera;
	
	public TutorialBattleSwipeEyesightHeroCommand(Action callback, GameObject swipeColliderObject, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		this.callback = callback;
		if (swipeColliderObject == null) {
			throw new UnityException("swipe handler object is null...");
		}
		
		var camera = Camera.main;
		battleCamera = camera.GetComponent<Battle.BattleCamera>();
		
		// Reuses a handler already on the collider instead of adding a second one, and points its
		// delegates at this command.
		var drag = swipeColliderObject.GetComponent<SwipeGestureHandler>()
			?? swipeColliderObject.AddComponent<SwipeGestureHandler>();
		drag.onSwipeStart = OnSwipeStart;
		drag.onSwipe = OnSwipe;
		drag.onSwipeEnd = OnSwipeEnd;
		
		// The order of HeroModels decides which hero is the target, because the loop stops at the
		// first match.
		foreach (var heroModel in BattleHeroModel.HeroModels) {
			if (heroModel.IsSortying() && heroModel.IsPlayerGroup()) {
				TargetHeroModel = heroModel;
				break;
			}
		}
		if (TargetHeroModel == null) {
			throw new UnityException("target hero model is not found...");
		}
		
		var target = DisplayObject.GetDisplayObject(TargetHeroModel);
		TargetHeroObject = target as Hero;
		if (null == TargetHeroObject) {
			throw new UnityException("target hero object is not found...");
		}
		
		if (null != Battle.UI.HeroRingMenu.Menu) {
			Battle.UI.HeroRingMenu.Menu.Close();
		}
	}
	
	/// <summary>
	/// Turns NGUI drag messages on the collider into screen positions taken from
	/// UICamera.lastTouchPosition with z set to 0; the drag delta is not used.
	/// </summary>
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
				
				// Destroys only this component, once the end handler accepts the swipe, so later
				// drags no longer reach the command.
				if (onSwipeEnd(pos)) {
					Destroy(this);
				}
			}
		}
	}
	
	public override bool NeedPreventDefault { get { return true; } }
	public override bool IsComplete { get { return true; } }
	
	public override bool IsChangeSceen {
		get { return false; }
	}
	
	public override void SetUp()
	{
		base.SetUp();
		
		var camera = Camera.main;
		var uiRoot = effectRoot.transform.root.GetComponent<UIRoot>();
		
		SetTapArea(Vector3.zero, Vector3.zero);
		
		var pos = TargetHeroModel.CenterPosition;
		// The screen positions are computed inside the callback handed to MoveAndZoomForTarget, so
		// they use the camera as it is then; the end point is 200 left and 100 up, e.g. a start of
		// (300, -50) gives (100, 50).
		battleCamera.MoveAndZoomForTarget(pos, battleCamera.CameraDistance, 350, false, () => {
			swipeStartPosition = battleCamera.WorldToNGUIScreen(TargetHeroModel.CenterPosition);
			swipeStartPosition.z = 0;
			swipeEndPosition = swipeStartPosition + new Vector3(-200, 100, 0);
			SwipeStartEffect();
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
		base.Update();
		
		var pickup = BattleCamera.CurrentPickedupObject as Hero;
		if (pickup != null && pickup.HeroModel.IsPlayerGroup()) {
			pickup.TutorialUpdate();
		}
		
		if (tapEffect != null && tapEffect.Target != null && swipeAnim) {
			t += Time.deltaTime;
			// Lerp clamps its fraction to 0..1, so with swipeTime 0.5 the effect is halfway after
			// 0.25 s and rests on the end point on the frame t passes 0.5.
			tapEffect.Target.transform.localPosition = Vector3.Lerp(swipeStartPosition, swipeEndPosition, t / swipeTime);
			if (t >= swipeTime) {
				SwipeEndEffect();
				swipeAnim = false;
			}
		}
	}
	
	
	/// <summary>
	/// The slide waits for the tuto002_anim callback to set swipeAnim, but t and the position reset
	/// at once. SwipeEndEffect's callback calls back here, which forms a loop that isEnd breaks.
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
		var garrison = DisplayObject.GetDisplayObject(BattleGarrisonModel.Get(TargetHeroModel.GroupId)) as Garrison;
		if (garrison != null) {
			garrison.DeviateOufOfSelectWithoutGauge();
		}
		
		// TutorialInput is raised before the start is forwarded and lowered again below if the
		// camera picked nothing or an enemy hero.
		Battle.BattleBaseCtrl.Instance.TutorialInput = true;
		
		var gesture = new Gesture();
		swipeStartScreenPos = screenPos;
		gesture.position = swipeStartScreenPos;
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
			TargetHeroObject.ClearMoveAnchor();
			return false;
		}
		
		var gesture = new Gesture();
		gesture.position = screenPos;
		gesture.startPosition = swipeStartScreenPos;
		battleCamera.HandleEasyTouchOn_SwipeEnd(gesture);
		
		// Rejects a swipe on another hero, or one whose anchor lies under 50 units from the hero.
		// SqrMagnitude is compared with 2500, so an anchor 30 units away (900) is cleared and the
		// handler waits for another drag.
		if (hero != TargetHeroObject || Vector3.SqrMagnitude(TargetHeroObject.ManualMovePosition.Value - TargetHeroObject.transform.position) < 50 * 50) {
			TargetHeroObject.ClearMoveAnchor();
			return false;
		}
		
		Battle.BattleBaseCtrl.Instance.TutorialInput = false;
		if (callback != null) {
			callback();
		}
		isEnd = true;
		return true;
	}
}
