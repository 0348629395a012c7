/*
 * Drives a worker character through a repeating work cycle as a mode machine. Awake registers init
 * and exec callbacks for each Mode and places the worker near the town center. GoTarget walks to a
 * random point and then picks Harvest or Wait at random; Wait returns to GoTarget, while Harvest
 * leads to Carry, a walk to a random spot near the town center, and then Leave. Leave fades the
 * renderers out and switches to Ready, which hides the model until something changes to Start,
 * which fades it back in at the town center and resumes GoTarget.
 */
using UnityEngine;
using System;
using DataModel;
using Daughters;

namespace Home
{
	/// <summary>
	/// worker controller
	/// </summary>
	public class WorkerCtrl : MoveCtrl
	{
		/// <summary>
		/// ExecGoTarget picks between Harvest and Wait by integer value, so their positions in this
		/// enum matter.
		/// </summary>
		public enum Mode
		{
			GoTarget,
			Harvest,
			Wait,
			Carry,
			Leave,
			Ready,
			Start,
			UpdatePath,
		}

		private IBuilding targetBuilding;
		private WorkerObject workerObject;
		private Vector3 targetPos;
		private float waitTime;
		private float moveSpeed = 4.0f;

		protected override void Awake()
		{
			base.Awake();

			SetMode((int)Mode.GoTarget, InitGoTarget, ExecGoTarget, null);
			SetMode((int)Mode.Harvest, InitHarvest, ExecHarvest, null);
			SetMode((int)Mode.Wait, InitWait, ExecWait, null);
			SetMode((int)Mode.Carry, InitCarry, ExecCarry, null);
			// Leave, Ready and Start have no exec; their inits either finish at once or rely on a
			// fade callback.
			SetMode((int)Mode.Leave, InitLeave, null, null);
			SetMode((int)Mode.Ready, InitReady, null, null);
			SetMode((int)Mode.Start, InitStart, null, null);
			SetMode((int)Mode.UpdatePath, InitUpdatePath, ExecGoTarget, null);

			//setting baseObject.CachedTransform.localPosition
			var centerBuilding = Util.SearchTownCenter();
			// Spawn point is the town center tile's world position plus a 5, 0, 5 offset.
			baseObject.CachedTransform.localPosition = Util.ConvTileToWorldPos(centerBuilding.X, centerBuilding.Y);

			//set a marginPos.
			var marginPos = new Vector3(5.0f, 0.0f, 5.0f);
			baseObject.CachedTransform.localPosition += marginPos;

			// leaveTime is inherited; here it is the fade duration, 0.5 seconds, for both fade out
			// and fade in.
			leaveTime = 0.5f;
			isLeavedIdle = false;
		}

		public override void UpdatePath()
		{
			// Goes through a mode change; UpdatePath reuses ExecGoTarget, so the walk ends the way
			// GoTarget does.
			Change((int)Mode.UpdatePath, true);
		}


		public void LinkTargetBuilding(IBuilding linkObj)
		{
			targetBuilding = linkObj;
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
				// Integer Range(1, 3) returns 1 or 2: Harvest or Wait.
				var nextMode = UnityEngine.Random.Range((int)Mode.Harvest, (int)Mode.Wait + 1);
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
			waitTime = UnityEngine.Random.Range(2.0f, 4.0f);
			// Harvest plays the idle motion for 2 to 4 seconds before Carry.
			baseObject.GetComponent<MoveObject>().SetMotionIdle();
		}

		private void ExecHarvest()
		{
			waitTime -= Time.deltaTime;

			if (waitTime <= 0.0f)
			{
				Change((int)Mode.Carry, false);
			}
		}

		private void InitWait()
		{
			waitTime = UnityEngine.Random.Range(2.0f, 4.0f);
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
			// Random point in a 30 by 30 square whose low x/z corner is the town center's world
			// position, at y = 0.
			targetPos.x = UnityEngine.Random.Range(centerPos.x, centerPos.x + 30.0f);
			targetPos.y = 0.0f;
			targetPos.z = UnityEngine.Random.Range(centerPos.z, centerPos.z + 30.0f);
			path.StartPath(startPos, targetPos, seeker);

			var dir = targetPos - startPos;
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(dir);

			baseObject.GetComponent<MoveObject>().SetMotionWalk();
		}

		private void ExecCarry()
		{
			var nextPos = path.GetCurrentTargetPosition(baseObject.CachedTransform.localPosition, 1.0f);

			float speed = moveSpeed * Time.deltaTime;
			Vector3 vec = speed * Vector3.Normalize(nextPos - baseObject.CachedTransform.localPosition);
			baseObject.CachedTransform.localPosition += vec;

			var dir = nextPos - baseObject.CachedTransform.localPosition;
			if(dir.sqrMagnitude > 0)
			{
				baseObject.CachedTransform.localRotation = Quaternion.LookRotation(dir);
			}

			if (path.IsDeadEnd(baseObject.CachedTransform.localPosition, 1.0f))
			{
				Change((int)Mode.Leave, false);
			}
		}

		override protected void InitLeave()
		{
			// The switch to Ready runs from the fade-out callback, so the worker stays in Leave,
			// standing still, until the fade finishes.
			UnitMaterialManager.Instance.StartFadeOut(baseObject.GetComponentsInChildren<Renderer>(), leaveTime, () =>
			{
				Change((int)Mode.Ready);
			});
		}

		private void InitReady()
		{
			baseObject.SetVisible(false);
		}

		/// <summary>
		/// No mode in this class changes to Start; a caller outside it must.
		/// </summary>
		private void InitStart()
		{
			baseObject.SetVisible(true);
			var renderers = baseObject.GetComponentsInChildren<Renderer>();
			UnitMaterialManager.Instance.StartFadeIn(renderers, leaveTime);

			var center = Util.SearchTownCenter();
			// Placed on the town center tile itself, without the 5, 0, 5 margin used in Awake.
			baseObject.CachedTransform.localPosition = Util.ConvTileToWorldPos(center.X, center.Y);

			Change((int)Mode.GoTarget);
		}
	}
}
