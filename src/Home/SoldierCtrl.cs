/*
 * Runs one soldier as a mode-driven state machine built on MoveCtrl: handlers registered in Awake
 * run once on entering a mode and then every frame. A soldier fades in, wanders to random points
 * near its linked military yard, idles for 2 to 4 seconds and wanders again. The GoMilitaryYard
 * and GoTarget modes run along a found path and then idle briefly. Show and Hide toggle
 * visibility, and leaving the Leave mode shuts the controller down.
 */
using UnityEngine;
using DataModel;

namespace Home
{
	public class SoldierCtrl : MoveCtrl
	{
		public enum Mode
		{
			FadeIn,
			GoMilitaryYard,
			GoTarget,
			Goal,
			Wander,
			Wait,
			Leave,
			Show,
			Hide,
		}

		/// <summary>
		/// フェードイン時間
		/// </summary>
		static readonly float fadeInTime = 2f;

		/// <summary>
		/// 待機時間
		/// </summary>
		private float waitTime;

		/// <summary>
		/// 兵士Object
		/// </summary>
		private SoldierObject cachedSoldierObject;

		/// <summary>
		/// 表示・非表示
		/// </summary>
		private bool isShow = true;

		/// <summary>
		/// Caches the SoldierObject on first use and returns null while baseObject is null;
		/// DestLeave clears the cache.
		/// </summary>
		private SoldierObject soldierObject
		{
			get
			{
				if (cachedSoldierObject == null)
				{
					if (baseObject == null)
					{
						return null;
					}
					cachedSoldierObject = baseObject.GetComponent<SoldierObject>();
				}
				return cachedSoldierObject;
			}
		}

		private IBuilding militaryYard;

		private Vector3 targetPos;

		private float walkSpeed = 3f;

		private float runSpeed = 10f;

		#region FSM
		protected override void Awake()
		{
			base.Awake();

			// Goal, Wait, Leave, Show and Hide all share ExecWait, so each falls back to Wander
			// once waitTime runs out; Show and Hide don't reset waitTime.
			SetMode((int)Mode.FadeIn, InitFadeIn, ExecFadeIn);
			SetMode((int)Mode.GoMilitaryYard, InitGoTarget, ExecGoTarget);
			SetMode((int)Mode.GoTarget, InitGoTarget, ExecGoTarget);
			SetMode((int)Mode.Goal, InitGoal, ExecWait);
			SetMode((int)Mode.Wander, InitWander, ExecWander);
			SetMode((int)Mode.Wait, InitWait, ExecWait);
			SetMode((int)Mode.Leave, InitLeave, ExecWait, DestLeave);
			SetMode((int)Mode.Show, InitShow, ExecWait);
			SetMode((int)Mode.Hide, InitHide, ExecWait);

			leaveTime = 2f;
		}

		protected override void Start()
		{
			base.Start();

			if (soldierObject.Horse)
			{
				// A mounted soldier runs 1.5 times faster, so 10 becomes 15 units per second.
				runSpeed = runSpeed * 1.5f;
			}
			isShow = true;
		}
		#endregion

		#region InterFace

		public void LinkMilitaryYard(IBuilding linkObj)
		{
			militaryYard = linkObj;
		}

		public IBuilding GetMilitaryYard()
		{
			return militaryYard;
		}

		public void SetInitPos(Vector3 initPos)
		{
			baseObject.CachedTransform.localPosition = initPos;
		}
		#endregion

		public override void Change(int mode, bool force = false)
		{
			// A Show request is ignored during GoTarget, so the run continues uninterrupted.
			if(IsMode((int)Mode.GoTarget) && mode == (int)Mode.Show)
			{
				return;
			}
			base.Change(mode, force);
		}


		private void InitFadeIn()
		{
			waitTime = fadeInTime;
			soldierObject.SetMotionIdle();

			UnitMaterialManager.Instance.StartFadeIn(baseObject.CachedModelRenderers, fadeInTime, null);
		}

		private void ExecFadeIn()
		{
			waitTime -= Time.deltaTime;

			if (waitTime <= 0f)
			{
				Change((int)Mode.Wander);
			}
		}

		private void InitGoTarget()
		{
			Vector3 currentPos = baseObject.CachedTransform.position;
			Vector3 origin = Util.ConvTileToWorldPos(militaryYard.X, militaryYard.Y);
			// The target is a random point in a 20 by 20 square cornered at the yard's tile
			// origin.
			targetPos.x = Random.Range(origin.x, origin.x + 20f);
			targetPos.y = 0f;
			targetPos.z = Random.Range(origin.z, origin.z + 20f);

			path.StartPath(currentPos, targetPos, seeker);
			
			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(targetPos - currentPos);
			
			soldierObject.SetMotionRun();
		}

		private void ExecGoTarget()
		{
			Vector3 nextWayPoint = path.GetCurrentTargetPosition(baseObject.CachedTransform.localPosition);

			float runSpeedPreFrame = runSpeed * Time.deltaTime;

			// Each frame moves runSpeed * deltaTime toward the current waypoint, for example 10 *
			// 0.02 = 0.2 units.
			Vector3 nextVector = runSpeedPreFrame * Vector3.Normalize(nextWayPoint - baseObject.CachedTransform.localPosition);

			baseObject.CachedTransform.localPosition += nextVector;

			Vector3 nextMoveVector = nextWayPoint - baseObject.CachedTransform.localPosition;
			// LookRotation needs a non-zero direction, so facing is kept when the soldier sits
			// exactly on the waypoint.
			if (nextMoveVector.sqrMagnitude > 0)
			{
				baseObject.CachedTransform.localRotation = Quaternion.LookRotation(nextMoveVector);
			}
			if (path.IsDeadEnd(baseObject.CachedTransform.localPosition))
			{
				// Only an arrival in GoMilitaryYard asks the object manager to update soldiers;
				// both modes then go to Goal, which idles for 1 second.
				if (IsMode((int)Mode.GoMilitaryYard) && HomeCtrl.Instance != null)
				{
					HomeCtrl.Instance.ObjManager.UpdateSoldier();
				}

				Change((int)Mode.Goal);
			}
		}

		private void InitGoal()
		{
			waitTime = 1f;
			soldierObject.SetMotionIdle();
		}

		private void InitWander()
		{
			Vector3 currentPos = baseObject.CachedTransform.localPosition;
			Vector3 origin = Util.ConvTileToWorldPos(militaryYard.X, militaryYard.Y);

			// Wandering uses a wider 25 by 25 square than the run target.
			targetPos.x = Random.Range(origin.x, origin.x + 25f);
			targetPos.y = 0f;
			targetPos.z = Random.Range(origin.z, origin.z + 25f);

			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(targetPos - currentPos);

			soldierObject.SetMotionWalk();
		}

		private void ExecWander()
		{
			float walkSpeedPreFrame = walkSpeed * Time.deltaTime;

			Vector3 nextVector = walkSpeedPreFrame * Vector3.Normalize(targetPos - baseObject.CachedTransform.localPosition);

			baseObject.CachedTransform.localPosition += nextVector;

			baseObject.CachedTransform.localRotation = Quaternion.LookRotation(targetPos - baseObject.CachedTransform.localPosition);

			// Within 1 unit counts as arrived.
			if (Vector3.Distance(baseObject.CachedTransform.localPosition, targetPos) <= 1f) 
			{
				Change((int)Mode.Wait);
			}
		}

		private void InitWait()
		{
			waitTime = Random.Range(2f, 4f);
			
			soldierObject.SetMotionIdle();
		}

		private void ExecWait()
		{
			waitTime -= Time.deltaTime;

			if (waitTime <= 0f)
			{
				Change((int)Mode.Wander);
			}
		}

		private void DestLeave()
		{
			ShutDown();
			cachedSoldierObject = null;
		}

		private void InitShow()
		{
			// Visibility is changed only when it differs from the current state, so repeated Show
			// or Hide calls do nothing.
			if (isShow)
			{
				return;
			}

			baseObject.SetVisible(true);
			isShow = true;
		}

		private void InitHide()
		{
			if (!isShow)
			{
				return;
			}

			baseObject.SetVisible(false);
			isShow = false;
		}
	}
}
