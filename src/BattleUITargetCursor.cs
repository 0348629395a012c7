/*
 * Shows and animates battle target cursors over units and buildings, and keeps every live cursor
 * in one static list. Initialize must run before any cursor is made, because Create spawns a
 * prefab, Setup builds its materials and textures, and Setup then adds the cursor to that list.
 * Static methods such as OpenAll, CloseAll, ForceCloseAll and CheckNearSwipePosition walk the list
 * and move each cursor through the State values: Close, Open, Near, Pickup, PickupBuilding and
 * Decide. Most instance methods destroy the running tween, start a new GoTween flow and then set
 * the state, which fires the onStateChange callback. Finalize tears the cursors down and frees
 * their materials.
 */
using UnityEngine;
using System.Collections.Generic;
using Battle;
using BattleModel;

public class BattleUITargetCursor : MonoBehaviour {

	[SerializeField]
	Transform targetCursorTransform;

	[SerializeField]
	MeshRenderer targetCursorRenderer;

	[SerializeField]
	MeshRenderer targetCursorEffectRenderer;

	[SerializeField]
	GameObject fixCursorObject;

	[SerializeField]
	MeshRenderer fixCursorRenderer;

	[SerializeField]
	Transform selectCircleTransform;

	[SerializeField]
	MeshRenderer selectCircleRenderer;
	/// <summary>
	/// Backing field for currentState. PickupBuilding and the tween completion checks use it
	/// directly, and writing it directly does not raise onStateChange.
	/// </summary>
	State state;
	CursorType cursorType;

	/// <summary>
	/// The spawned prefab instance. Create passes the same object that holds this component, and
	/// Destroy hands it back to ResourceManager.
	/// </summary>
	GameObject targetCursor;
	/// <summary>
	/// Set in Setup and cleared in Destroy. Tween completion handlers check it for null so they
	/// stop once the cursor has been destroyed.
	/// </summary>
	Transform cachedTransform;
	Material cursorMaterial, effectMaterial;

	public Vector3 Position {
		get {
			return cachedTransform.position;
		}
	}

	public static bool IsOpenAll { get; private set; }

	public bool IsNearSwipePosition {
		get {
			// Near and Pickup both count as being near the swipe point. They are also the states
			// CheckNearSwipePosition treats as the cursor currently in focus.
			return currentState == State.Near || currentState == State.Pickup;
		}
	}

	State currentState {
		get {
			return state;
		}
		set {
			state = value;

			if (onStateChange != null) {
				onStateChange(state);
			}
		}
	}

	static int myGroupId {
		get {
			return DataModel.BattleCondition.MyArmy.GroupID;
		}
	}

	public enum CursorType {
		Hero,
		Weapon,
		Building,
	}

	Battle.DisplayObject followObject;

	BattleModel.BattleMilitaryModel followModel;

	/// <summary>
	/// Holds the squared focus radius, so it can be compared with Vector3.SqrMagnitude without a
	/// square root. For example, a constant of 3 is stored as 9.
	/// </summary>
	static int FocusDistanceSqr;

	bool isCompleteDecideEffect;

	const float AnimationDuration = 0.1f;

	/// <summary>
	/// Set per instance at the end of Setup and cleared in FinalizeCursor. A later Setup on the
	/// same instance therefore reuses its materials instead of making new ones.
	/// </summary>
	bool isAlreadyCreateMaterial;

	/// <summary>
	/// Holds one divided by the target frame rate, so durations are written as frame counts. At 60
	/// this is about 0.0167, which makes FrameMillis * 8f about 0.133 seconds.
	/// </summary>
	static readonly float FrameMillis = 1f / UnityEngine.Application.targetFrameRate;

	const string UseTargetCursorShader = "Sprites/Default";

	const string UseSelectCircleShader = "Custom/TargetCursor_AddColor";

	const string AimingUnitBgTexture = "ui-battle.unity3d|bg-unit-tap-aiming-enemy";

	const string AimingUnitCursorEffectTexture = "ui-battle.unity3d|btef-unit-tap-aiming";

	const string AimingBuildingBgTexture = "ui-battle.unity3d|bg-build-tap-aiming-enemy";

	const string AimingBuildingCursorEffectTexture = "ui-battle.unity3d|btef-build-tap-aiming";

	const string TapAreaHero = "ui-battle.unity3d|bg-unit-tap-area-enemy";

	const string TapAreaWeapon = "ui-battle.unity3d|bg-weapon-tap-area-enemy";

	GoTweenFlow openTween;

	static List<BattleUITargetCursor> cursors;

	static Transform rootTransform;

	static readonly float AimingStartScale = 1.4f;

	static readonly float AimingEndScale = 1.55f;

	static readonly Color StartEfColor = new Color(1f, 1f, 1f, 0f);

	static readonly Color EndEfColor = Color.white;

	GoTween circleBlinkTween;

	GoTween selectedTween;

	System.Action<State> onStateChange;

	System.Action<bool> onFocus;

	/// <summary>
	/// Needs Initialize to have run first, because Setup adds the cursor to the static list and
	/// would throw if the list were null. The callbacks are stored before Setup so they are in
	/// place for any later state change.
	/// </summary>
	public static BattleUITargetCursor Create(Battle.DisplayObject followObject, UnityEngine.Vector3 initPosition, CursorType cursorType, System.Action<State> onStateChange, System.Action<bool> onFocus) {

		LoadResource();

		if (rootTransform == null) {
			rootTransform = Battle.DisplayObject.UnitsRoot.transform;
		}

		var temp = ResourceManager.Spawn("Prefabs/SceneBattle/Object/TargetCursor", rootTransform, Daughters.CategoryEnum.Battle, false);
		var targetCursor = temp.GetComponent<BattleUITargetCursor>();
		targetCursor.onStateChange = onStateChange;
		targetCursor.onFocus = onFocus;
		targetCursor.Setup(temp, followObject, initPosition, cursorType);

		return targetCursor;
	}

	/// <summary>
	/// Toggles all four renderers at once. When units are shown again, it repeats the current state
	/// to onStateChange, except for Decide, Pickup and Close, so the listener can restore what it
	/// shows. Hiding and building cursors send no callback.
	/// </summary>
	public void DisplayRenderer(bool isDisplay) {
		this.targetCursorRenderer.enabled = isDisplay;
		this.targetCursorEffectRenderer.enabled = isDisplay;
		this.fixCursorRenderer.enabled = isDisplay;
		this.selectCircleRenderer.enabled = isDisplay;

		if (!isDisplay || this.cursorType == CursorType.Building) {
			return;
		}

		if (currentState != State.Decide
			&& currentState != State.Pickup
			&& currentState != State.Close) {
			if (onStateChange != null) {
				onStateChange(currentState);
			}
		}
	}

	/// <summary>
	/// Only unit cursors with a military model track their object each frame. The position is
	/// copied without the initPosition offset that Setup added, so a building cursor keeps its
	/// Setup position.
	/// </summary>
	public void OnUpdate() {
		if (cachedTransform == null || cursorType == CursorType.Building || followModel == null) {
			return;
		}

		cachedTransform.position = followObject.CachedTransform.position;
	}

	/// <summary>
	/// Calling this again finalizes the cursors left from the previous list before making a new
	/// empty one. It also loads resources and squares the focus distance.
	/// </summary>
	public static void Initialize() {
		if (cursors != null) {
			Finalize();
		}
		cursors = new List<BattleUITargetCursor>();

		LoadResource();

		FocusDistanceSqr = Model.Instance.D.Constant.BATTLE_SWIPE_CTRL_FOCUS_DISTANCE;
		FocusDistanceSqr *= FocusDistanceSqr;

		IsOpenAll = false;
	}

	public static void Finalize() {
		if (cursors == null) {
			return;
		}

		// Goes backwards because FinalizeCursor ends in Destroy, which removes the cursor from
		// this list while the loop is running.
		for (var i = cursors.Count - 1; i > -1; i--) {
			cursors[i].FinalizeCursor();
		}
		cursors = null;
		rootTransform = null;
	}

	/// <summary>
	/// Unlike Finalize, this only drops the list and root reference. It does not free cursor
	/// materials or unspawn the prefabs.
	/// </summary>
	public static void OnDestroyCursors() {
		if (cursors == null) {
			return;
		}

		cursors.Clear();
		cursors = null;
		rootTransform = null;
	}

	/// <summary>
	/// Only runs when IsOpenAll flips from false to true. Building cursors skip the open animation
	/// and only update their fix cursor. Unit cursors open only when they have a military model
	/// whose IsSortying returns true.
	/// </summary>
	public static void OpenAll() {
		if (IsOpenAll) {
			return;
		}

		IsOpenAll = true;

		for (int i = 0, count = cursors.Count; i < count; i++) {
			var cursor = cursors[i];

			if (cursor.cursorType == CursorType.Building) {
				cursor.OpenBuildingCursor();
				continue;
			}

			if (cursor.followModel == null) {
				continue;
			}

			if (!cursor.followModel.IsSortying()) {
				continue;
			}

			cursors[i].Open();
		}
	}

	/// <summary>
	/// Mirrors OpenAll but leaves cursors in Decide untouched, so a decided target keeps its fix
	/// cursor shown.
	/// </summary>
	public static void CloseAll() {
		if (!IsOpenAll) {
			return;
		}

		IsOpenAll = false;

		for (int i = 0, count = cursors.Count; i < count; i++) {
			var cursor = cursors[i];

			if (cursor.currentState == State.Decide) {
				continue;
			}

			if (cursor.cursorType == CursorType.Building || cursor.followModel == null) {
				continue;
			}

			if (!cursor.followModel.IsSortying()) {
				continue;
			}

			cursors[i].Close();
		}
	}

	/// <summary>
	/// Sets IsOpenAll to false even if it already was. In free mode decided cursors are kept.
	/// Building cursors close whether or not they are sortying, but any cursor without a
	/// followModel is skipped.
	/// </summary>
	public static void ForceCloseAll(bool isFreeMode) {
		IsOpenAll = false;

		for (int i = 0, count = cursors.Count; i < count; i++) {
			var cursor = cursors[i];

			if (isFreeMode && cursor.currentState == State.Decide) {
				continue;
			}

			if (cursor.followModel == null) {
				continue;
			}

			if (cursor.cursorType != CursorType.Building && !cursor.followModel.IsSortying()) {
				continue;
			}

			cursors[i].CloseImmediate();
		}
	}

	/// <summary>
	/// Finds the closest eligible unit cursor within the focus radius and moves focus to it.
	/// Example with FocusDistanceSqr 9 and cursors at squared distances 16 then 4: the first sets
	/// the best distance to 16 but is outside the radius, and the second lowers it to 4 and becomes
	/// nearTarget.
	/// </summary>
	public static void CheckNearSwipePosition(Vector3 groundPosition) {
		var lastDistanceSqr = float.MaxValue;

		BattleUITargetCursor nearTarget = null;
		BattleUITargetCursor outTarget = null;
		for (int i = 0, count = cursors.Count; i < count; i++) {
			var cursor = cursors[i];

			if (cursor.cursorType == CursorType.Building || cursor.followModel == null) {
				continue;
			}

			if (!cursor.followModel.IsSortying()) {
				continue;
			}
		
			// outTarget ends up as the last cursor in the list that is already Near or Pickup,
			// that is, the one currently holding focus.
			if (cursor.currentState == State.Near || cursor.currentState == State.Pickup) {
				outTarget = cursor;
			}

			var distanceSqr = Vector3.SqrMagnitude(groundPosition - cursor.cachedTransform.position);
			
			// A tie at the same distance does not skip, so the later cursor in the list wins.
			if (lastDistanceSqr < distanceSqr) {
				continue;
			}

			lastDistanceSqr = distanceSqr;
			// The best distance is updated before the radius test. A closer cursor that lies
			// outside the radius still blocks farther cursors that come after it.
			if (lastDistanceSqr > FocusDistanceSqr) {
				continue;
			}
			nearTarget = cursor;
		}

		// When nothing is in range, the cursor that had focus loses it.
		if (nearTarget == null) {
			if (outTarget != null) {
				outTarget.OutOfFocus();
			}
			return;
		}

		// Stops here when the same cursor is already Near, which avoids restarting its tween every
		// frame. If that cursor is in Pickup instead, it falls through and Focus takes it back to
		// Near.
		if (outTarget == nearTarget && outTarget.currentState == State.Near) {
			return;
		}

		if (nearTarget.state != State.Decide) {
			nearTarget.Focus();
		}

		if (outTarget != null && outTarget != nearTarget) {
			outTarget.OutOfFocus();
		}
	}

	/// <summary>
	/// Fades the select circle from transparent black to opaque black and grows it from 0.8 to full
	/// scale over AnimationDuration. When the flow finishes, OnCompleteCircleOpen starts the blink,
	/// but only if the state is still Open.
	/// </summary>
	public void Open() {
		DestroyTween();

		var selectCircleColor = Color.black;
		selectCircleColor.a = 0f;
		selectCircleRenderer.material.color = selectCircleColor;
		selectCircleTransform.localScale = Vector3.one * 0.8f;

		var collectionConfig = new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId);
		openTween = new GoTweenFlow(collectionConfig);

		openTween.insert(0f, Go.to(selectCircleTransform, AnimationDuration, new GoTweenConfig().materialColor(Color.black, "_Color")));
		openTween.insert(0f, selectCircleTransform.scaleTo(AnimationDuration, Vector3.one));

		openTween.setOnCompleteHandler(_ => OnCompleteCircleOpen(State.Open));
		openTween.play();

		currentState = State.Open;
		if (!followObject.ExistTargetedMyHero()) {
			fixCursorObject.SetActive(false);
		}

		if (onFocus != null) {
			onFocus(false);
		}
	}

	/// <summary>
	/// Jumps straight to the end values of Open with no tween, so no blink is started here.
	/// </summary>
	public void OpenImmediate() {
		DestroyTween();

		selectCircleRenderer.material.color = Color.black;
		selectCircleTransform.localScale = Vector3.one;

		currentState = State.Open;
		if (!followObject.ExistTargetedMyHero()) {
			fixCursorObject.SetActive(false);
		}

		if (onFocus != null) {
			onFocus(false);
		}
	}

	public void Focus() {
		if (!followObject.ExistTargetedMyHero()) {
			fixCursorObject.SetActive(false);
		}

		DestroyTween();

		var collectionConfig = new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId);
		openTween = new GoTweenFlow(collectionConfig);

		// Grows the select circle by the collider focus rate. When coming from Pickup, it also
		// fades the target cursor back to transparent.
		openTween.insert(0f, selectCircleTransform.scaleTo(AnimationDuration, Vector3.one * (float)DisplayObject.UnitColliderCustomFocusRate));
		
		if (currentState == State.Pickup) {
			Color temp = Color.white;
			temp.a = 0f;
			openTween.insert(0f, Go.to(targetCursorTransform, AnimationDuration, new GoTweenConfig().materialColor(temp, "_Color")));
		}

		openTween.setOnCompleteHandler(_ => OnCompleteCircleOpen(State.Near));
		openTween.play();


		currentState = State.Near;
		if (onFocus != null) {
			onFocus(true);
		}
	}

	/// <summary>
	/// Does nothing if the cursor is already Open. Otherwise it shrinks the circle back to unit
	/// scale, fades out the target cursor when leaving Near or Pickup, and returns to Open.
	/// </summary>
	public void OutOfFocus() {
		if (currentState == State.Open) {
			return;
		}

		if (!followObject.ExistTargetedMyHero()) {
			fixCursorObject.SetActive(false);
		}

		DestroyTween();

		var collectionConfig = new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId);
		openTween = new GoTweenFlow(collectionConfig);

		openTween.insert(0f, selectCircleTransform.scaleTo(AnimationDuration, Vector3.one));
		if (currentState == State.Pickup || currentState == State.Near) {
			Color temp = Color.white;
			temp.a = 0f;
			openTween.insert(0f, Go.to(targetCursorTransform, AnimationDuration, new GoTweenConfig().materialColor(temp, "_Color")));
		}

		openTween.setOnCompleteHandler(_ => OnCompleteCircleOpen(State.Open));
		openTween.play();

		currentState = State.Open;
		if (onFocus != null) {
			onFocus(false);
		}
	}

	/// <summary>
	/// Ignored if the cursor is already picked up. Other cursors in Near lose focus first. The
	/// target cursor then grows and turns opaque white while the select circle shrinks to zero and
	/// fades. The blink is stopped because the circle is being hidden.
	/// </summary>
	public void Pickup() {
		if (currentState == State.Pickup) {
			return;
		}

		OutOfFocusOtherCursors();
		DestroyTween();

		var collectionConfig = new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId);

		openTween = new GoTweenFlow(collectionConfig);
		openTween.insert(0f, Go.to(targetCursorTransform, AnimationDuration, new GoTweenConfig().scale((float)DisplayObject.UnitColliderCustomFocusRate)));
		openTween.insert(0f, Go.to(targetCursorTransform, AnimationDuration, new GoTweenConfig().materialColor(Color.white, "_Color")));

		openTween.insert(0f, Go.to(selectCircleTransform, AnimationDuration, new GoTweenConfig().scale(0f)));
		var selectCircleColor = Color.black;
		selectCircleColor.a = 0f;
		openTween.insert(0f, Go.to(selectCircleTransform, AnimationDuration, new GoTweenConfig().materialColor(selectCircleColor, "_Color")));

		openTween.setOnCompleteHandler(_ => BattleSound.EventManager.Instance.PlayTargetCursorEvent(false));
		openTween.play();

		currentState = State.Pickup;

		if (circleBlinkTween != null) {
			circleBlinkTween.destroy();
			circleBlinkTween = null;
		}

		if (onFocus != null) {
			onFocus(true);
		}
	}

	/// <summary>
	/// Writes state directly, so onStateChange is not raised. The cursor pops to AimingStartScale
	/// in 8 frames. If the state is still PickupBuilding at that point, it starts an endless
	/// ping-pong to AimingEndScale over 16 frames and plays the cursor sound.
	/// </summary>
	public void PickupBuilding() {

		DestroyTween();

		cursorMaterial.color = Color.white;
		targetCursorTransform.localScale = Vector3.zero;

		var tween = targetCursorTransform.scaleTo(FrameMillis * 8f, Vector3.one * AimingStartScale);

		tween.setOnCompleteHandler(_ => {
			tween.destroy();

			if (cachedTransform == null) {
				return;
			}

			if (state == State.PickupBuilding) {
				var config = new GoTweenConfig().scale(Vector3.one * AimingEndScale)
					.setIterations(-1)
					.setId(UIAnimationUtil.AnimationId);
				config.loopType = GoLoopType.PingPong;
				selectedTween = Go.to(targetCursorTransform, FrameMillis * 16f, config);
				selectedTween.play();

				BattleSound.EventManager.Instance.PlayTargetCursorEvent(false);
			}
		});

		state = State.PickupBuilding;
	}

	public void Decide() {
		DestroyTween();

		if (circleBlinkTween != null) {
			circleBlinkTween.destroy();
			circleBlinkTween = null;
		}

		cursorMaterial.color = Color.white;

		// Overshoot scale is the focus rate plus 0.55 (AimingEndScale minus 1). For example, a
		// rate of 1.2 gives 1.75.
		var scaleToEnlarge = new GoTweenConfig().scale(Vector3.one * ((float)DisplayObject.UnitColliderCustomFocusRate + (AimingEndScale - 1f)));
		scaleToEnlarge.easeType = GoEaseType.ExpoOut;

		var scaleToNormal = new GoTweenConfig().scale(Vector3.one);
		scaleToNormal.easeType = GoEaseType.ExpoIn;

		targetCursorTransform.localScale = Vector3.one * (float)DisplayObject.UnitColliderCustomFocusRate;

		// Timeline in frames: the cursor enlarges during 0–4, shrinks to unit scale during 4–10,
		// the effect fades in during 8–14 and out during 14–20. At 60 this totals about 0.33
		// seconds.
		float inTime = FrameMillis * 4f;
		var collectionConfig = new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId);
		var timeline = new GoTweenFlow(collectionConfig);
		timeline.insert(0f, Go.to(targetCursorTransform, FrameMillis * 4f, scaleToEnlarge));
		timeline.insert(inTime, Go.to(targetCursorTransform, FrameMillis * 6f, scaleToNormal));
		timeline.insert(FrameMillis * 4f + inTime, Go.to(effectMaterial, FrameMillis * 6f, new GoTweenConfig().materialColor(EndEfColor, "_Color")));
		timeline.insert(FrameMillis * 10f + inTime, Go.to(effectMaterial, FrameMillis * 6f, new GoTweenConfig().materialColor(StartEfColor, "_Color")));

		// The circle only fades out if it is currently visible, which it is not after Pickup has
		// hidden it.
		if (selectCircleRenderer.material.color.a > 0f) {
			var circleColor = Color.black;
			circleColor.a = 0f;
			timeline.insert(0f, Go.to(selectCircleTransform, AnimationDuration, new GoTweenConfig().materialColor(circleColor, "_Color")));
		}

		// Because autoRemoveOnComplete is false below, the handler destroys the flow itself. It
		// then hides the animated cursor and shows the fix cursor. isCompleteDecideEffect becomes
		// true so SetAlpha starts applying.
		timeline.setOnCompleteHandler(_ => {
			timeline.destroy();
			timeline = null;

			isCompleteDecideEffect = true;
			targetCursorTransform.localScale = Vector3.zero;
			fixCursorObject.SetActive(true);
		});
		
		timeline.autoRemoveOnComplete = false;
		timeline.play();

		BattleSound.EventManager.Instance.PlayTargetCursorEvent(true);
			
		currentState = State.Decide;
	}

	public void Close() {
		// Completing first lets the open flow reach its end values and run its handler before it
		// is destroyed below. The blink that handler may start is removed a few lines later.
		if (openTween != null) {
			openTween.complete();
		}

		DestroyTween();

		// Buildings have no select circle, so their target cursor is what shrinks away.
		var targetTransform = cursorType == CursorType.Building ? targetCursorTransform : selectCircleTransform;
		var tween = targetTransform.scaleTo(AnimationDuration, Vector3.zero);
		tween.setOnCompleteHandler(_ => {
			// Remaining tweens are killed only if nothing reopened the cursor while it was
			// shrinking.
			if (state == State.Close) {
				Go.killAllTweensWithTarget(targetCursorTransform);
				Go.killAllTweensWithTarget(selectCircleTransform);
			}

			tween.destroy();
		});

		if (circleBlinkTween != null) {
			circleBlinkTween.destroy();
			circleBlinkTween = null;
		}

		tween.play();

		currentState = State.Close;
	}

	/// <summary>
	/// Sets every end value at once: both transforms go to zero scale and all their tweens are
	/// killed. The fix cursor stays shown only while a hero still targets the followed object.
	/// </summary>
	public void CloseImmediate() {
		DestroyTween();

		if (circleBlinkTween != null) {
			circleBlinkTween.destroy();
			circleBlinkTween = null;
		}

		targetCursorTransform.localScale = Vector3.zero;
		selectCircleTransform.localScale = Vector3.zero;
		Go.killAllTweensWithTarget(targetCursorTransform);
		Go.killAllTweensWithTarget(selectCircleTransform);

		if (!followObject.ExistTargetedMyHero()) {
			fixCursorObject.SetActive(false);
		}

		currentState = State.Close;
	}

	/// <summary>
	/// Kills tweens and returns the prefab to ResourceManager, then clears the references so
	/// pending tween handlers see cachedTransform as null and stop.
	/// </summary>
	public void Destroy() {

		Go.killAllTweensWithTarget(targetCursorTransform);
		Go.killAllTweensWithTarget(selectCircleTransform);

		if (targetCursor != null && ResourceManager.IsContainsUsed(targetCursor)) {
			ResourceManager.Unspawn(targetCursor);
		}

		targetCursor = null;
		cachedTransform = null;
		cursorMaterial = null;
		effectMaterial = null;
		followObject = null;

		if (cursors != null) {
			cursors.Remove(this);
		}
	}

	/// <summary>
	/// Has no effect until the Decide effect has finished, or when the alpha is unchanged. Building
	/// cursors also apply the alpha to their target cursor material.
	/// </summary>
	public void SetAlpha(float alpha) {
		if (!isCompleteDecideEffect) {
			return;
		}

		var material = fixCursorRenderer.material.color;
		if (material.a == alpha) {
			return;
		}

		material.a = alpha;
		if (cursorType == CursorType.Building) {
			cursorMaterial.color = material;
		}

		fixCursorRenderer.material.color = material;
	}

	void Setup(GameObject go, Battle.DisplayObject followObject, UnityEngine.Vector3 initPosition, CursorType cursorType) {

		this.cursorType = cursorType;

		targetCursor = go;
		cachedTransform = transform;
		// initPosition is an offset from the followed object, and only this first placement uses
		// it.
		cachedTransform.position = followObject.CachedTransform.position + initPosition;
		targetCursorTransform.localScale = Vector3.zero;

		// Makes fresh material instances only the first time for this instance. The select circle
		// uses the additive shader and starts black.
		if (!isAlreadyCreateMaterial) {
			var material = new Material(Shader.Find(UseTargetCursorShader));
			var effect = new Material(Shader.Find(UseTargetCursorShader));
			var newShader = new Material(Shader.Find(UseSelectCircleShader));
			targetCursorRenderer.material = material;
			targetCursorEffectRenderer.material = effect;
			fixCursorRenderer.material = new Material(Shader.Find(UseTargetCursorShader));
			newShader.SetColor("_Color", Color.black);
			selectCircleRenderer.material = newShader;
		}

		var useBuilding = cursorType == CursorType.Building;
		var baseBgTexture = useBuilding ? AimingBuildingBgTexture : AimingUnitBgTexture;
		var cursorEffectTexture = useBuilding ? AimingBuildingCursorEffectTexture : AimingUnitCursorEffectTexture;
		targetCursorRenderer.material.mainTexture = ResourceManager.Get<Texture2D>(baseBgTexture);
		fixCursorRenderer.material.mainTexture = ResourceManager.Get<Texture2D>(baseBgTexture);
		targetCursorEffectRenderer.material.mainTexture = ResourceManager.Get<Texture2D>(cursorEffectTexture);

		cursorMaterial = targetCursorRenderer.material;
		var cursorMaterialColor = cursorMaterial.color;
		cursorMaterialColor.a = 0f;
		cursorMaterial.color = cursorMaterialColor;

		effectMaterial = targetCursorEffectRenderer.material;
		effectMaterial.color = StartEfColor;

		targetCursor.SetActive(true);
		fixCursorObject.SetActive(false);

		// Buildings get a smaller root scale, 8 against 10 for units.
		int scale = useBuilding ? 8 : 10;
		cachedTransform.localScale = new Vector3(scale, scale, scale);

		isCompleteDecideEffect = false;

		var existSelectCircle = cursorType != CursorType.Building;
		selectCircleTransform.gameObject.SetActive(existSelectCircle);

		this.followObject = followObject;
		// Becomes null when the data model is not a BattleMilitaryModel. In that case OnUpdate and
		// the static open, close and focus loops skip the cursor.
		followModel = followObject.ModelAdaptor.BattleDataModel as BattleMilitaryModel;

		if (existSelectCircle) {
			InitSelectCursor(cursorType);
		}

		//ターゲットカーソルを持っている
		cursors.Add(this);

		isAlreadyCreateMaterial = true;
	}

	void DestroyTween() {
		if (selectedTween != null) {
			selectedTween.destroy();
			selectedTween = null;
		}

		if (openTween != null) {
			openTween.destroy();
			openTween = null;
		}
	}

	/// <summary>
	/// Ignores stale completions: if the state has changed since the tween started, nothing
	/// happens. Otherwise it clears the flow and, unless a blink already exists, starts an endless
	/// 2 second black-to-white ping-pong on the circle.
	/// </summary>
	void OnCompleteCircleOpen(State checkState) {
		if (state != checkState) {
			return;
		}

		openTween.destroy();
		if (cachedTransform == null) {
			return;
		}

		openTween = null;

		if (circleBlinkTween != null) {
			return;
		}

		selectCircleRenderer.material.color = Color.black;

		var colorTween = new GoTweenConfig().setIterations(-1)
			.setId(UIAnimationUtil.AnimationId);
		colorTween.materialColor(Color.white, "_Color");
		colorTween.loopType = GoLoopType.PingPong;
		circleBlinkTween = Go.to(selectCircleTransform, 2f, colorTween);
		circleBlinkTween.play();
	}

	/// <summary>
	/// For each prefab and texture, reserves it if it is already held or else queues a synchronous
	/// load, so later Get and Spawn calls can find it.
	/// </summary>
	static void LoadResource() {
		if (!ResourceManager.ReserveIfContains("Prefabs/SceneBattle/Object/TargetCursor")) {
			ResourceManager.AddLoadRequest("Prefabs/SceneBattle/Object/TargetCursor", Daughters.PriorityEnum.Synchronous);
		}

		if (!ResourceManager.ReserveIfContains(AimingUnitBgTexture)) {
			ResourceManager.AddLoadRequest<Texture2D>(AimingUnitBgTexture, Daughters.PriorityEnum.Synchronous);
		}

		if (!ResourceManager.ReserveIfContains(AimingUnitCursorEffectTexture)) {
			ResourceManager.AddLoadRequest<Texture2D>(AimingUnitCursorEffectTexture, Daughters.PriorityEnum.Synchronous);
		}

		if (!ResourceManager.ReserveIfContains(AimingBuildingBgTexture)) {
			ResourceManager.AddLoadRequest<Texture2D>(AimingBuildingBgTexture, Daughters.PriorityEnum.Synchronous);
		}

		if (!ResourceManager.ReserveIfContains(AimingBuildingCursorEffectTexture)) {
			ResourceManager.AddLoadRequest<Texture2D>(AimingBuildingCursorEffectTexture, Daughters.PriorityEnum.Synchronous);
		}

		if (!ResourceManager.ReserveIfContains(TapAreaHero)) {
			ResourceManager.AddLoadRequest<Texture2D>(TapAreaHero, Daughters.PriorityEnum.Synchronous);
		}

		if (!ResourceManager.ReserveIfContains(TapAreaWeapon)) {
			ResourceManager.AddLoadRequest<Texture2D>(TapAreaWeapon, Daughters.PriorityEnum.Synchronous);
		}
	}

	void InitSelectCursor(CursorType cursorType) {
		var texture = cursorType == CursorType.Hero ? TapAreaHero : TapAreaWeapon;
		selectCircleRenderer.material.mainTexture = ResourceManager.Get<Texture2D>(texture);
		selectCircleTransform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Clears the textures and destroys the material instances that Setup made. It then resets the
	/// flag so a later Setup creates new materials, and finishes with Destroy.
	/// </summary>
	void FinalizeCursor() {

		targetCursorRenderer.material.mainTexture = null;
		targetCursorEffectRenderer.material.mainTexture = null;
		fixCursorRenderer.material.mainTexture = null;
		selectCircleRenderer.material.mainTexture = null;

		Destroy(targetCursorRenderer.material);
		Destroy(targetCursorEffectRenderer.material);
		Destroy(fixCursorRenderer.material);
		Destroy(selectCircleRenderer.material);

		targetCursorRenderer.material = null;
		targetCursorEffectRenderer.material = null;
		fixCursorRenderer.material = null;
		selectCircleRenderer.material = null;

		isAlreadyCreateMaterial = false;

		Destroy();
	}

	void OpenBuildingCursor() {
		if (!followObject.ExistTargetedMyHero()) {
			fixCursorObject.SetActive(false);
		}
	}

	/// <summary>
	/// Matches by followed object, so this cursor and any other cursor on the same object are left
	/// alone. Only cursors in Near lose focus.
	/// </summary>
	void OutOfFocusOtherCursors() {
		for (int i = 0, count = cursors.Count; i < count; i++) {
			var cursor = cursors[i];
			if (cursor.followObject == followObject) {
				continue;
			}

			if (cursor.state != State.Near) {
				continue;
			}

			cursor.OutOfFocus();
		}
	}

	public enum State {
		Close,
		Open,
		Near,
		Pickup,
		PickupBuilding,
		Decide,
	}
}
