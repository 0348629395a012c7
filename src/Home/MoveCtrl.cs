/*
 * Base controller for units that walk along pathfinding paths. Awake attaches a path, a seeker
 * that snaps both ends to nodes and a smoothing modifier. SetMoveTarget plans a path and remembers
 * the target, and MovePath moves the unit along it on each call and calls OnMoveEnd at a dead end.
 * StartUpdatePath plans again toward the remembered target, and InitLeave fades the unit out with
 * ShutDown as the fade's callback.
 */
namespace Home
{
	public class MoveCtrl : ObjectCtrl 
	{
		protected const float NextTargetPositionLength = 1.0f;
		protected const float JudgeDeadEndLength = 1.0f;
		private const float PathModifierSegmentLength = 4.0f;
		protected AOEPath path;
		protected Seeker seeker;
		
		
		[UnityEngine.SerializeField]
		protected float leaveTime;
		private UnityEngine.Vector3 moveTargetPosition;
		protected bool isLeavedIdle = true;

		protected override void Awake()
		{
			base.Awake();

			path = base.gameObject.AddComponent<AOEPath>();
			seeker = base.gameObject.AddComponent<Seeker>();
			seeker.startEndModifier.exactStartPoint = Pathfinding.StartEndModifier.Exactness.SnapToNode;
			seeker.startEndModifier.exactEndPoint = Pathfinding.StartEndModifier.Exactness.SnapToNode;

			Pathfinding.SimpleSmoothModifier simpleSmoothModifier = base.gameObject.AddComponent<Pathfinding.SimpleSmoothModifier>();
			// Smoothing splits the path into segments of at most 4 units.
			simpleSmoothModifier.maxSegmentLength = PathModifierSegmentLength;
		}

		protected override void ShutDown()
		{
			// base.ShutDown runs the callback and schedules this component for destruction; Unity
			// destroys objects at the end of the frame, so the removal of path and seeker below
			// still runs.
			base.ShutDown();
			UnityEngine.Object.Destroy(path);
			UnityEngine.Object.Destroy(seeker);
		}

		public virtual void UpdatePath()
		{

		}


		/// <summary>
		/// Leaveときにモードを変更
		/// </summary>
		protected virtual void InitLeave()
		{
			if (this.isLeavedIdle)
			{
				this.baseObject.GetComponent<MoveObject>().SetMotionIdle();
			}
			// ShutDown is passed as the fade's completion callback, together with leaveTime as its
			// duration.
			UnitMaterialManager.Instance.StartFadeOut(this.baseObject.CachedModelRenderers, this.leaveTime, this.ShutDown);
		}

		protected void SetRandomMoveTarget()
		{
			SetMoveTarget(Util.GetRandomTargetPos());
		}

		/// <summary>
		/// ターゲットまでのパスをセットする.
		/// </summary>
		/// <param name="moveTarget">Move target.</param>
		protected void SetMoveTarget(UnityEngine.Vector3 moveTarget)
		{
			var basePosition = this.baseObject.CachedTransform.position;
			// The target is stored so that StartUpdatePath can plan to it again later from a new
			// position.
			this.moveTargetPosition = moveTarget;
			path.StartPath(basePosition, moveTarget, seeker);

			this.baseObject.CachedTransform.localRotation = UnityEngine.Quaternion.LookRotation(moveTarget - basePosition);
		}

		/// <summary>
		/// パスを移動する
		/// </summary>
		protected void MovePath(float moveSpeed)
		{
			UnityEngine.Vector3 basePosition = this.baseObject.CachedTransform.localPosition;
			UnityEngine.Vector3 currentTargetPosition = path.GetCurrentTargetPosition(basePosition, NextTargetPositionLength);

			// Step length is speed times frame time; for example, speed 5 at 0.02 s moves 0.1
			// units toward the current waypoint.
			float distance = moveSpeed * UnityEngine.Time.deltaTime;
			UnityEngine.Vector3 moveVector = distance * UnityEngine.Vector3.Normalize(currentTargetPosition - basePosition);
			basePosition = basePosition + moveVector;

			UnityEngine.Vector3 forward = currentTargetPosition - basePosition;
			// Rotation is skipped when the unit is already on the waypoint, because LookRotation
			// needs a non-zero direction.
			if (UnityEngine.Vector3.SqrMagnitude(forward) > 0f)
			{
				this.baseObject.CachedTransform.localRotation = UnityEngine.Quaternion.LookRotation(forward);
			}
			this.baseObject.CachedTransform.localPosition = basePosition;

			if (path.IsDeadEnd(basePosition, JudgeDeadEndLength))
			{
				this.OnMoveEnd();
			}
		}

		/// <summary>
		/// 移動終了.
		/// </summary>
		protected virtual void OnMoveEnd()
		{

		}

		/// <summary>
		/// 引き継ぎPath修正.
		/// </summary>
		protected virtual void StartUpdatePath()
		{
			UnityEngine.Vector3 basePosition = this.baseObject.CachedTransform.position;
			path.StartPath(basePosition, this.moveTargetPosition, seeker);
			this.baseObject.CachedTransform.localRotation = UnityEngine.Quaternion.LookRotation(this.moveTargetPosition - basePosition);
		}

		/// <summary>
		/// タウンセンターのポジションを返す
		/// </summary>
		/// <returns>The town center position.</returns>
		protected UnityEngine.Vector3 GetTownCenterPosition()
		{
			var townCenter = Util.SearchTownCenter();
			var centerPos = Util.ConvTileToWorldPos(townCenter.X, townCenter.Y);
			return centerPos;
		}
	}
}
