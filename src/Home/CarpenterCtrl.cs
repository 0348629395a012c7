/*
 * Drives a worker figure through a small state machine tied to one linked building. It paths to a
 * random point near the building, then stands facing the building's center playing a building
 * motion for two to four seconds. After that it walks straight to fresh random points nearby and
 * waits again, repeating. Awake registers an init and a per-frame handler for each mode. Update
 * forces Leave once the building's status is neither 0 nor RAISING_LEVEL. LinkTargetBuilding must
 * run before any mode that reads the building starts.
 */
using UnityEngine;
using DataModel;
using Sisters;

namespace Home
{
	public class CarpenterCtrl : MoveCtrl
	{
		/// <summary>
		/// The values are cast to int and used as keys for the base class's SetMode, Change and
		/// IsMode.
		/// </summary>
		public enum Mode
		{
			GoTarget,
			Wander,
			Wait,
			Leave,
			UpdatePath,
		}

		private IBuilding targetBuilding;
		private WorkerObject workerObject;
		private Vector3 targetPos;
		/// <summary>
		/// World units per second; each frame moves 8 * deltaTime, about 0.13 at 60 frames per
		/// second.
		/// </summary>
		private float moveSpeed = 8f;
		private float waitTime;

		protected override void Awake()
		{
			base.Awake();
			// Each registration pairs an init with a per-frame handler. Leave has no per-frame
			// handler, and UpdatePath reuses ExecGoTarget so a replanned path is followed the same
			// way.
			SetMode((int)Mode.GoTarget, InitGoTarget, ExecGoTarget);
			SetMode((int)Mode.Wander, InitWander, ExecWander);
			SetMode((int)Mode.Wait, InitWait, ExecWait);
			SetMode((int)Mode.Leave, InitLeave, null);
			SetMode((int)Mode.UpdatePath, InitUpdatePath, ExecGoTarget);
			leaveTime = 0.5f;
		}

		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();
			// The IsMode guard keeps Leave from being re-entered on every frame while the building
			// stays in another status.
			if (!IsMode((int)Mode.Leave) 
				&& targetBuilding != null && targetBuilding.Status != 0 && targetBuilding.Status != BuildingStatus.RAISING_LEVEL) Change((int)Mode.Leave, true);
		}

		public override void UpdatePath()
		{
			// Replanning keeps the stored targetPos, because InitUpdatePath restarts the path
			// toward it instead of picking a new random point.
			Change((int)Mode.UpdatePath, true);
		}

		public void LinkTargetBuilding(IBuilding linkObj)
		{
			targetBuilding = linkObj;
		}

		/// <summary>
		/// Matches by BuildingId only and returns false while no building is linked; buildData must
		/// not be null.
		/// </summary>
		public bool CheckTargetBuilding(IBuilding buildData)
		{
			if (targetBuilding == null) return false;
			if (targetBuilding.BuildingId != buildData.BuildingId) return false;
			return true;
		}

		public void SetStartPosition(int startPosIndex)
		{
			// This local shadows the field: cases 1 to 3 offset from the town center, while the
			// default case uses the linked building's tile. With a building size of 3, case 1
			// shifts x by 30.
			IOtherBuilding targetBuilding = Util.SearchTownCenter();
			Vector3 pos = Util.ConvTileToWorldPos(targetBuilding.X, targetBuilding.Y);
			int tileNum = Model.Instance.D.City.GetBuildingSize(targetBuilding.BuildingClassId);
			switch(startPosIndex) {
				case 1:
					pos.x += 10 * tileNum;
					break;
				case 2:
					pos.z += 10 * tileNum;
					break;
				case 3:
					pos.x += 10 * tileNum;
					pos.z += 10 * tileNum;
					break;
				default:
					pos = Util.ConvTileToWorldPos(this.targetBuilding.X, this.targetBuilding.Y);
					break;
			}
			baseObject.CachedTransform.localPosition = pos;
		}

		private void InitGoTarget()
		{
			Vector3 startPos = baseObject.CachedTransform.position;
			Vector3 targetPos = Util.ConvTileToWorldPos(targetBuilding.X, targetBuilding.Y);
			// Picks a point in a 20 by 20 square whose low corner is the building's tile position,
			// flattened to y 0. It is kept in the field so InitUpdatePath can path to the same
			// point again.
			this.targetPos.x =  Random.Range(targetPos.x, targetPos.x + 20);
			this.targetPos.y =  0;
			this.targetPos.z =  Random.Range(targetPos.z, targetPos.z + 20);
			path.StartPath(startPos, this.targetPos, seeker, null, 0);
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(this.targetPos - startPos);
			baseObject.GetComponent<MoveObject>().SetMotionWalk();
		}

		private void ExecGoTarget()
		{
			// Steps toward the point the path reports. Rotation is only set when the remaining
			// vector is non-zero, since LookRotation needs a direction. When the path reports a
			// dead end, the mode switches to Wait.
			Vector3 targetPos = path.GetCurrentTargetPosition(baseObject.CachedTransform.localPosition, 1f);
			float distance = moveSpeed * Time.deltaTime;
			Vector3 moveDir = distance * Vector3.Normalize(targetPos - baseObject.CachedTransform.localPosition);
			baseObject.CachedTransform.localPosition += moveDir;
			Vector3 angle = targetPos - baseObject.CachedTransform.localPosition;
			if (angle.sqrMagnitude > 0) baseObject.CachedTransform.localRotation = Quaternion.LookRotation(angle);
			if (path.IsDeadEnd(baseObject.CachedTransform.localPosition, 1f)) Change((int)Mode.Wait);
		}

		private void InitUpdatePath()
		{
			Vector3 startPos = baseObject.CachedTransform.position;
			path.StartPath(startPos, targetPos, seeker, null, 0);
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(targetPos - startPos);
			baseObject.GetComponent<MoveObject>().SetMotionWalk();
		}

		private void InitWander()
		{
			// Wander does no pathfinding; ExecWander moves in a straight line to this point.
			Vector3 startPos = baseObject.CachedTransform.localPosition;
			Vector3 targetPos = Util.ConvTileToWorldPos(targetBuilding.X, targetBuilding.Y);
			this.targetPos.x =  Random.Range(targetPos.x, targetPos.x + 20);
			this.targetPos.y =  0;
			this.targetPos.z =  Random.Range(targetPos.z, targetPos.z + 20);
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(this.targetPos - startPos);
			baseObject.GetComponent<MoveObject>().SetMotionWalk();
		}

		private void ExecWander()
		{
			float distance = moveSpeed * Time.deltaTime;
			Vector3 moveDir = distance * Vector3.Normalize(targetPos - baseObject.CachedTransform.localPosition);
			baseObject.CachedTransform.localPosition += moveDir;
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(targetPos - baseObject.CachedTransform.localPosition);
			// Arrival is any distance within 1 unit, so a step of 8 * deltaTime cannot skip past
			// it at normal frame rates.
			if (Vector3.Distance(baseObject.CachedTransform.localPosition, targetPos) <= 1f) Change((int)Mode.Wait);
		}

		private void InitWait()
		{
			// The figure faces the building's center, which is its tile position plus a per-class
			// offset, not the random point it walked to.
			waitTime = Random.Range(2f, 4f);
			Vector3 targetPos = Util.ConvTileToWorldPos(targetBuilding.X, targetBuilding.Y) + Util.GetBuildingCenterOffset(targetBuilding.BuildingClassId);
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(targetPos - baseObject.CachedTransform.localPosition);
			baseObject.GetComponent<MoveObject>().SetMotionBuilding();
		}

		private void ExecWait()
		{
			waitTime -= Time.deltaTime;
			// When the countdown ends, Wander picks a new point, so Wander and Wait alternate
			// until Leave.
			if (waitTime <= 0) Change((int)Mode.Wander);
		}
	}
}
