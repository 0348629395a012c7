/*
 * Drives a visitor character as a mode machine: Awake registers an init callback and a per-frame
 * exec callback for each Mode with the base controller, and Change switches between them. Left
 * alone, a visitor loops from GoTarget to Greeting or Wait and back to GoTarget, walking a seeker
 * path to a random target. SearchStart, called from outside, shows a head icon for a while, then
 * SearchMove walks to a random border point and Leave fades the model while it drifts on.
 * targetPos and waitTime are shared by all modes, so each mode's init resets whatever its exec
 * counts on.
 */
using UnityEngine;
using System;
using DataModel;
using Daughters;

namespace Home
{
	/// <summary>
	/// visitor controller
	/// </summary>
	public class VisitorCtrl : MoveCtrl
	{
		/// <summary>
		/// ExecGoTarget picks a random mode between Greeting and Wait by integer value, so
		/// reordering these members changes which modes it can enter.
		/// </summary>
		public enum Mode
		{
			GoTarget,
			Harvest,
			Greeting,
			Wait,
			Carry,
			EverWait,
			SearchStart,
			SearchMove,
			Leave,
			UpdatePath,
		}

		private IBuilding targetBuilding;
		private VisitorObject visitorObject;
		private UIWidget headIconWidget;
		private GameObject headIconObject;
		/// <summary>
		/// Static, so every visitor shares one camera reference, overwritten by each Awake.
		/// </summary>
		private static Camera mainCamera;
		private Vector3 targetPos;
		private float waitTime;
		private Vector3 targetDir;
		/// <summary>
		/// Set by SearchStart, then invoked once and cleared when SearchMove begins.
		/// </summary>
		private Action searchCompCallback;
		private float moveSpeed = 4.0f;

		protected override void Awake()
		{
			base.Awake();

			SetMode((int)Mode.GoTarget, InitGoTarget, ExecGoTarget, null);
			SetMode((int)Mode.Harvest, InitHarvest, ExecHarvest, null);
			SetMode((int)Mode.Greeting, InitGreeting, ExecGreeting, null);
			SetMode((int)Mode.Wait, InitWait, ExecWait, null);
			SetMode((int)Mode.Carry, InitCarry, ExecCarry, null);
			SetMode((int)Mode.EverWait, InitEverWait, ExecEverWait, null);
			SetMode((int)Mode.SearchStart, InitSearchStart, ExecSearchStart, null);
			SetMode((int)Mode.SearchMove, InitSearchMove, ExecSearchMove, null);
			SetMode((int)Mode.Leave, InitLeave, ExecLeave, null);
			// UpdatePath reuses ExecGoTarget, so after a path refresh the visitor keeps walking
			// and finishes the way GoTarget does.
			SetMode((int)Mode.UpdatePath, InitUpdatePath, ExecGoTarget, null);

			// Looked up by object name; if nothing is named "Main Camera", Find returns null and
			// the next line throws.
			var camera = GameObject.Find("Main Camera");
			mainCamera = camera.GetComponent<Camera>();

			//initial setting
			baseObject.CachedTransform.localPosition = Util.GetRandomTargetPos();

			// Supplies the anchor point for the search icon; VisitorObject.Create adds it to the
			// object before this controller.
			this.visitorObject = baseObject.GetComponent<VisitorObject>();
		}
			
		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();
		}

		protected override void ShutDown()
		{
			base.ShutDown();
		}

		public override void UpdatePath()
		{
			// Recomputes the path to the current targetPos without calling Change, so the current
			// mode and its exec stay as they are.
			InitUpdatePath();
		}

		public void LinkTargetBuilding(IBuilding linkObj)
		{
			targetBuilding = linkObj;
		}

		public void SearchStart(Action callback)
		{
			searchCompCallback = callback;
			Change((int)Mode.SearchStart, false);
		}

		private void InitGoTarget()
		{
			var startPos = baseObject.CachedTransform.position;
			targetPos = Util.GetRandomTargetPos();
			path.StartPath(startPos, targetPos, seeker);

			var dir = targetPos - startPos;
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(dir);

			baseObject.GetComponent<MoveObject>().SetMotionWalk();
		}

		private void ExecGoTarget()
		{
			// Example step: with moveSpeed 4 and a 0.02 s frame the visitor moves 0.08 units
			// toward the path's next point; Vector3.Normalize of a zero vector gives zero, so it
			// stands still when exactly on that point.
			var nextPos = path.GetCurrentTargetPosition(baseObject.CachedTransform.localPosition, 1.0f);

			var speed = moveSpeed * Time.deltaTime;
			var vec = speed * Vector3.Normalize(nextPos - baseObject.CachedTransform.localPosition);
			baseObject.CachedTransform.localPosition += vec;

			var dir = nextPos - baseObject.CachedTransform.localPosition;
			// Quaternion.LookRotation needs a non-zero vector, so the last facing is kept when the
			// visitor is on the point.
			if (dir.sqrMagnitude > 0)
			{
				baseObject.CachedTransform.localRotation = Quaternion.LookRotation(dir);
			}

			if (path.IsDeadEnd(baseObject.CachedTransform.localPosition, 1.0f))
			{
				// Integer Random.Range excludes its upper bound, so Range(2, 4) returns 2 or 3:
				// Greeting or Wait, never Harvest or Carry.
				var nextMode = UnityEngine.Random.Range((int)Mode.Greeting, (int)Mode.Wait + 1);

				Change(nextMode, false);
			}
		}

		private void InitUpdatePath()
		{
			var startPos = baseObject.CachedTransform.position;
			path.StartPath(startPos, targetPos, seeker);

			var dir = targetPos - startPos;
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(dir);

			baseObject.GetComponent<MoveObject>().SetMotionWalk();
		}

		private void InitHarvest()
		{
			// Float Random.Range includes both ends, so the pose lasts 2 to 4 seconds before
			// Carry.
			waitTime = UnityEngine.Random.Range(2.0f, 4.0f);
			baseObject.GetComponent<MoveObject>().SetMotionHarvest();
		}

		private void ExecHarvest()
		{
			waitTime -= Time.deltaTime;

			if (waitTime <= 0.0f)
			{
				Change((int)Mode.Carry, false);
			}
		}

		private void InitGreeting()
		{
			waitTime = UnityEngine.Random.Range(2.0f, 4.0f);
			baseObject.GetComponent<MoveObject>().SetMotionGreeting();
			// Uses the camera's x and z with the visitor's own height so it turns toward the
			// camera without tilting; this local hides the targetPos field, which stays unchanged.
			Vector3 targetPos = new Vector3(mainCamera.transform.position.x, baseObject.CachedTransform.localPosition.y, mainCamera.transform.position.z);

			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(targetPos - baseObject.CachedTransform.localPosition);
		}

		private void ExecGreeting()
		{
			waitTime -= Time.deltaTime;

			if (waitTime <= 0.0f)
			{
				Change((int)Mode.Wait, false);
			}
		}

		private void InitWait()
		{
			// A fixed one-second idle, then GoTarget again with a new random target.
			waitTime = 1.0f;
			baseObject.GetComponent<MoveObject>().SetMotionIdle();
		}

		private void ExecWait()
		{
			waitTime -= Time.deltaTime;

			if (waitTime <= 0.0f)
			{
				Change((int)Mode.GoTarget, false);
			}
		}

		private void InitCarry()
		{
			var startPos = baseObject.CachedTransform.position;
			var center = Util.SearchTownCenter();
			var centerPos = Util.ConvTileToWorldPos(center.X, center.Y);
			// Target is a random point in a 30 by 30 square whose low x/z corner is the town
			// center's world position, on the ground plane y = 0.
			targetPos.x = UnityEngine.Random.Range(centerPos.x, centerPos.x + 30.0f);
			targetPos.y = 0.0f;
			targetPos.z = UnityEngine.Random.Range(centerPos.z, centerPos.z + 30.0f);
			path.StartPath(startPos, targetPos, seeker);

			var dir = targetPos - startPos;
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(dir);

			baseObject.GetComponent<MoveObject>().SetMotionCarring();
		}

		private void ExecCarry()
		{
			var nextPos = path.GetCurrentTargetPosition(baseObject.CachedTransform.localPosition, 1.0f);

			var speed = moveSpeed * Time.deltaTime;
			var vec = speed * Vector3.Normalize(nextPos - baseObject.CachedTransform.localPosition);
			baseObject.CachedTransform.localPosition += vec;

			var dir = nextPos - baseObject.CachedTransform.localPosition;
			if (dir.sqrMagnitude > 0)
			{
				baseObject.CachedTransform.localRotation = Quaternion.LookRotation(dir);
			}

			if (path.IsDeadEnd(baseObject.CachedTransform.localPosition, 1.0f))
			{
				// Leave moves along targetDir, which only ExecSearchMove assigns.
				Change((int)Mode.Leave, false);
			}
		}

		private void InitEverWait()
		{
			baseObject.GetComponent<MoveObject>().SetMotionIdle();
			// Faces the camera as Greeting does but with no timer; ExecEverWait is empty, so the
			// visitor stays here until another caller changes the mode.
			Vector3 targetPos = new Vector3(mainCamera.transform.position.x, baseObject.CachedTransform.localPosition.y, mainCamera.transform.position.z);

			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(targetPos - baseObject.CachedTransform.localPosition);
		}

		private void ExecEverWait()
		{
			
		}

		private void InitSearchStart()
		{
			// Spawned under the UI root rather than under the visitor, so it must be re-anchored
			// each frame and unspawned explicitly.
			headIconObject = ResourceManager.Spawn(
				"Movies/NGUI_eff/TownText/tt005/tt005_prefab",
				NGUIToolsAOE.GetUIRoot().transform,
				CategoryEnum.Default,
				true);

			headIconWidget = headIconObject.GetComponent<UIWidget>();

			Utility.SetLayerRecursively(gameObject, LayerConst.Character);
			NGUIToolsAOE.SetWidgetAnchorsToGameObject(headIconWidget, visitorObject.CenterPointObj);

			// The icon shows for three seconds before the walk away.
			waitTime = 3.0f;
		}

		private void ExecSearchStart()
		{
			if(headIconObject)
			{
				NGUIToolsAOE.SetWidgetAnchorsToGameObject(headIconWidget, visitorObject.CenterPointObj);
			}

			waitTime -= Time.deltaTime;

			if (waitTime <= 0.0f)
			{
				// Switches to SearchMove, then unspawns the icon and clears both references, so
				// the null check above skips re-anchoring afterwards.
				Change((int)Mode.SearchMove, false);

				ResourceManager.Unspawn(headIconObject);
				headIconObject = null;
				headIconWidget = null;
			}
		}

		private void InitSearchMove()
		{
			var startPos = baseObject.CachedTransform.position;
			// A border target makes the visitor walk toward the edge of the town.
			targetPos = Util.GetRandomBorderPos();
			path.StartPath(startPos, targetPos, seeker);

			var dir = targetPos - startPos;
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(dir);

			baseObject.GetComponent<MoveObject>().SetMotionWalk();

			// Fires as soon as the walk starts, not when it ends, and is cleared so a later entry
			// into SearchMove does not repeat it.
			if(searchCompCallback != null)
			{
				searchCompCallback();
				searchCompCallback = null;
			}
		}

		private void ExecSearchMove()
		{
			var nextPos = path.GetCurrentTargetPosition(baseObject.CachedTransform.localPosition, 1.0f);

			float speed = moveSpeed * Time.deltaTime;
			Vector3 vec = speed * Vector3.Normalize(nextPos - baseObject.CachedTransform.localPosition);
			baseObject.CachedTransform.localPosition += vec;

			var dir = nextPos - baseObject.CachedTransform.localPosition;
			if (dir.sqrMagnitude > 0)
			{
				baseObject.CachedTransform.localRotation = Quaternion.LookRotation(dir);
			}

			if (path.IsDeadEnd(baseObject.CachedTransform.localPosition, 1.0f))
			{
				// Keeps the last frame's step vector; ExecLeave adds it every frame, so the
				// visitor drifts on in the same direction by that fixed distance per frame.
				targetDir = vec;

				Change((int)Mode.Leave, false);
			}
		}

		override protected void InitLeave()
		{
			// leaveTime is inherited; the fade lasts three seconds before ShutDown.
			leaveTime = 3.0f;

			baseObject.ChangeAlphaDiffuseShader();
		}

		private void ExecLeave()
		{
			leaveTime -= Time.deltaTime;
			if (leaveTime <= 0.0f)
			{
				ShutDown();
			}
			else
			{
				// Alpha equals the remaining seconds, e.g. 0.5 with half a second left; it is
				// above one during the first two seconds.
				baseObject.SetAlpha(leaveTime);
			}

			// Drift and facing are still applied in the frame that calls ShutDown, and the step is
			// not scaled by deltaTime.
			baseObject.CachedTransform.localPosition += targetDir;

			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(targetDir);
		}
	}
}
