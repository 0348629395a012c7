/*
 * Runs a battle tutorial step where the player drags the first player hero that IsSortying to a
 * new position. The constructor finds that hero and hooks a drag listener on the given collider.
 * SetUp moves the camera onto the hero and then loops a hint that slides the tap effect 200 left
 * and 100 up. Each drag start closes the hero ring menu and hides the footer window before the
 * drag is forwarded to BattleCamera. On every rejected end, TutorialInput is lowered and the move
 * anchor is cleared. A successful end runs the callback and stops both the hint and the listener.
 */
using UnityEngine;
using System;
using Battle;
using BattleModel;

public sealed class TutorialBattleSwipeHeroCommand: AbstractTutorialCommand
{
	private Action callback;
	private readonly BattleHeroModel TargetHeroModel;
	private readonly Hero TargetHeroObject;
	private bool isEnd;

	private bool swipeAnim;
	private Vector3 swipeStartPosition;
	private Vector3 swipeEndPosition;
	private Vector3 swipeStartScreenPos;
	private float t;
	/// <summary>
	/// Length in seconds of one hint slide; Update divides the elapsed t by it to get the Lerp
	/// fraction.
	/// </summary>
	private readonly float swipeTime = 0.5f;

	private BattleCamera battleCamera;
	
	public TutorialBattleSwipeHeroCommand(Action callback, GameObject swipeColliderObject, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		this.callback = callback;
		if (swipeColliderObject == null) {
			throw new UnityException("swipe handler object is null...");
		}

		var camera = Camera.main;
		battleCamera = camera.GetComponent<Battle.BattleCamera>();
		
		// Reuses an existing handler on the collider and overwrites its delegates, so only this
		// command receives the drags.
		var drag = swipeColliderObject.GetComponent<SwipeGestureHandler>()
			?? swipeColliderObject.AddComponent<SwipeGestureHandler>();
		drag.onSwipeStart = OnSwipeStart;
		drag.onSwipe = OnSwipe;
		drag.onSwipeEnd = OnSwipeEnd;
		
		// Stops at the first hero model that IsSortying and is in the player group; later matches
		// are ignored.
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
	}
	
	class SwipeGestureHandler : MonoBehaviour
	{
		public Action<Vector3> onSwipeStart;
		public Action<Vector3> onSwipe;
		public Func<Vector3, bool> onSwipeEnd;

		void OnDragStart()
		{
			if (onSwipeStart != null) {
				// Runs on every drag start while onSwipeStart is set, so the ring menu and footer
				// window are closed again on each retry.
				if (null != Battle.UI.HeroRingMenu.Menu) {
					Battle.UI.HeroRingMenu.Menu.Close();
				}
				Battle.UI.BattleUIFooter.Instance.HideFooterWindow();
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
				
				// A true result means the step finished; removing this component then detaches all
				// three callbacks at once.
				if (onSwipeEnd(pos)) {
					Destroy(this);
				}
			}
		}
	}
	
	public override bool NeedPreventDefault { get { return true; } }
	public override bool IsComplete { get { return true; } }
	public override bool IsChangeSceen { get { return false; } }
	
	public override void SetUp()
	{
		base.SetUp();
		
		var uiRoot = effectRoot.transform.root.GetComponent<UIRoot>();
		SetTapArea(Vector3.zero, Vector3.zero);
		
		var pos = TargetHeroModel.CenterPosition;
		// The positions are set in the callback passed to MoveAndZoomForTarget, so they follow the
		// camera's final framing. For example, a hero at screen (0, 0) gives an end point of
		// (-200, 100).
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
			// With swipeTime 0.5, a frame at t = 0.4 puts the effect 80% of the way along; Lerp
			// clamps any overshoot past 0.5 to the end point.
			tapEffect.Target.transform.localPosition = Vector3.Lerp(swipeStartPosition, swipeEndPosition, t / swipeTime);
			if (t >= swipeTime) {
				SwipeEndEffect();
				swipeAnim = false;
			}
		}
	}
	
	
	/// <summary>
	/// Begins one hint cycle. The slide itself starts only when tuto002_anim reports back, and
	/// SwipeEndEffect re-enters here until isEnd is set.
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
		// TutorialInput stays raised only if the camera picked a player hero; it is lowered below
		// otherwise.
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
			// Every rejection path lowers TutorialInput and returns false, so the listener stays
			// and the player can swipe again.
			TargetHeroObject.ClearMoveAnchor();
			Battle.BattleBaseCtrl.Instance.TutorialInput = false;
			return false;
		}
		
		var gesture = new Gesture();
		gesture.position = screenPos;
		gesture.startPosition = swipeStartScreenPos;
		battleCamera.HandleEasyTouchOn_SwipeEnd(gesture);
		
		// The swipe counts only if it moved the target hero itself and left its manual move
		// position at least 50 units away (squared distance 2500 or more); a 40-unit move (1600)
		// is undone.
		if (hero != TargetHeroObject || Vector3.SqrMagnitude(TargetHeroObject.ManualMovePosition.Value - TargetHeroObject.transform.position) < 50 * 50) {
			TargetHeroObject.ClearMoveAnchor();
			Battle.BattleBaseCtrl.Instance.TutorialInput = false;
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
