/*
 * Runs A* pathfinding requests for one game object, then steers it along the result one waypoint
 * at a time. Each Start method stores the request and a one-shot callback, sets isNowScanning, and
 * hands the work to a Seeker. A completion callback then records the outcome, clears the flag and
 * notifies the caller once. Movement code polls GetCurrentTargetPosition and IsDeadEnd against the
 * stored single-target path. The static EnableArea is shared by all instances: a multi-target scan
 * records it, and constrained scans and AOESeeker requests use it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AOEPath : MonoBehaviour {
    /// <summary>
    /// This is the cosine of 89 degrees, about 0.0175. A dot product above it means two xz
    /// directions are less than 89 degrees apart, so the waypoint still lies ahead.
    /// </summary>
    private static readonly float DECIDE_WAYPOINT_THRESHOLD = Mathf.Cos(Mathf.PI/180*89);

	private Pathfinding.Path		astarPath;			//!< 計算結果格納先
	private Vector3					targetDeadEnd;		//!< ゴール

	private int						currentWaypoint = 0;//!<[read] GetCurrentTargetPosition内で次に目指す位置に移動後、位置を更新する

	private bool					isNowScanning;		//!<経路探索中判定
	private Vector3					prevStart;			//!<スキャン開始
	private Vector3					prevEnd;			//!<スキャン終了
	/// <summary>
	/// Copy of the multi-target ends, indexed in step with the result's vectorPaths so each
	/// returned path can be matched to its requested end.
	/// </summary>
	private Vector3[]				prevEnds;			//!<スキャン終了
	private System.Action<bool,Vector3>	callback;			//!<スキャン終了時の通知処理
	private System.Action<Vector3[]> multiCallback;		//!<マルチパススキャン終了時の通知処理

	private Seeker					seeker;				//!<スキャン用のインスタンス
	public Seeker Seeker {
		get {
			// Looked up lazily on first use; a seeker assigned through the setter takes
			// precedence.
			return seeker ?? (seeker = GetComponent<Seeker>());
		}
		set {
			seeker = value;
		}
	}

	private Transform				mTrans;				//!<参照用(trasformへのアクセスの高速化)
	private Transform				cachedTransform {	//!<参照用(trasformへのアクセスの高速化)
		get { 
			return mTrans ?? (mTrans = transform);
		}
	}

	public Vector3 TargetDeadEnd	{ get { return targetDeadEnd;	} }
	public Vector3 StartPos			{ get { return prevStart;		} }
	public Vector3 EndPos			{ get { return prevEnd;			} }
	/// <summary>
	/// Because this is static, the area learned by one object's multi-target scan steers later
	/// requests of every AOEPath. Zero means no area is known.
	/// </summary>
	public static uint EnableArea { get; private set; }

	/// <summary>現在向かっているターゲットWayPoint番号取得</summary>
	public int CurrentWaypoint {
		get { return currentWaypoint;	}
	}

	/// <summary>経路情報保持判定</summary>
	public bool IsCreatedPath {
		// A path needs at least two points to have a segment to follow.
		get { return astarPath != null && astarPath.vectorPath.Count > 1; }
	}

	/// <summary>ウェイポイント数取得</summary>
	public int PathCount {
		get { return astarPath != null ? astarPath.vectorPath.Count : 0; }
	}

	/// <summary>経路計算中判定</summary>
	public bool IsNowScanning {
		get { return isNowScanning; }
	}

	/// <summary>スクリーン経路のstart-end間距離(xz平面のみ)取得</summary>
	public float		CreateStartEndDistaneSqr {
		// Defined only for two-point paths, and zero otherwise. The value is the squared 3D
		// distance, with y included.
		get { 
			if (astarPath != null && astarPath.vectorPath.Count == 2) {
				return (astarPath.vectorPath [1] - astarPath.vectorPath [0]).sqrMagnitude;
			}
			return 0.0f;
		} 
	}

	/// <summary>スキャン終了コールバック(マルチターゲットパス用)</summary>
	/// <param name="p">探索した経路情報</param>
	void CompleteMultiPathCallback(Pathfinding.Path p) {
		// A target counts as reachable when its path exists and ends within 1 unit (squared
		// distance 1) of the requested end; unreachable ends are collected for the caller. The
		// first reachable path's first-node area becomes EnableArea, which the multi-target
		// StartPath reset to zero.
		var multi = p as Pathfinding.MultiTargetPath;

		List<Vector3>[]   vectorpath	= multi.vectorPaths;
		List<Pathfinding.GraphNode>[] nodeRoute = multi.nodePaths;

		var ends = new List<Vector3> ();
		for (int i = 0, size = vectorpath.Length; i < size; ++i) {
			List<Vector3> path = vectorpath [i];
			if (path == null || (prevEnds[i] - path[path.Count-1]).sqrMagnitude > 1.0f) {
				ends.Add (prevEnds [i]);
			} else {
				if(EnableArea == 0) 
					EnableArea = nodeRoute[i][0].Area;
			}
		}

		currentWaypoint = CalcCurrentWaypoint (cachedTransform.position);

		isNowScanning = false;
		if(multiCallback != null) {
			// The callback receives null rather than an empty array when every target is
			// reachable.
			multiCallback (ends.Count == 0 ? null : ends.ToArray());
			multiCallback = null;
		}

		ends.Clear ();
		ends = null;
		// No multi-target path is kept, so IsCreatedPath is false afterwards and only the
		// reachability report is delivered.
		astarPath = null;
	}

	/// <summary>スキャン終了コールバック</summary>
	/// <param name="p">探索した経路情報</param>
	void CompletePathCallback(Pathfinding.Path p) {
		// On error, the previously stored path and dead end stay as they were. The callback still
		// fires with the error flag and the requested end.
		if(!p.error) {
			astarPath = p;
			targetDeadEnd = astarPath.vectorPath[astarPath.vectorPath.Count-1];
		}

		// Resumes from the first segment whose start still lies ahead of the object instead of
		// always restarting at 0.
		currentWaypoint = CalcCurrentWaypoint (cachedTransform.position);

		isNowScanning = false;
		if (callback != null) {
			callback (p.error, prevEnd);
			// Cleared after one call, so a later completion cannot notify this caller again.
			callback = null;
		}
	}

	/// <summary>スキャン終了コールバック(制限区域パス用)</summary>
	/// <param name="p">探索した経路情報</param>
	void CompleteConstructPathCallback(Pathfinding.Path p) {
		if(!p.error) {
			astarPath = p;
			targetDeadEnd = astarPath.vectorPath[astarPath.vectorPath.Count-1];
		}

		// Constrained-area paths always start following from the first waypoint.
		currentWaypoint = 0;

		isNowScanning = false;
		if (callback != null) {
			callback (p.error, prevEnd);
			callback = null;
		}
	}

	/// <summary>経路スキャン開始:通常の地形(arcTurn_penalty使用)</summary>
	/// <param name="start">start.</param>
	/// <param name="end">end.</param>
	/// <param name="seeker">Seeker.</param>
	/// <param name="callback">Callback.</param>
	public void StartPath(Vector3 start, Vector3 end, Seeker seeker = null, System.Action<bool,Vector3> callback = null, float radius = 0) {
		// Requests are dropped silently while no graph exists or a scan is running, so the
		// callback never fires in that case.
		if (AstarPath.active.graphs == null || AstarPath.active.graphs.Length == 0 || isNowScanning) {
			return;
		}

		isNowScanning	= true;
		prevStart		= start;
		prevEnd			= end;
		this.callback	= callback;
		StartPathFromSeeker (seeker ?? Seeker, start, end, CompletePathCallback, radius);
	}

	/// <summary>経路スキャン開始:マルチターゲット</summary>
	/// <param name="start">start.</param>
	/// <param name="end">end.</param>
	/// <param name="seeker">Seeker.</param>
	/// <param name="callback">Callback.</param>
	public void StartPath(Vector3 start, Vector3[] end, Seeker seeker = null, System.Action<Vector3[]> callback = null) {
		if (AstarPath.active.graphs == null || AstarPath.active.graphs.Length == 0 || isNowScanning) {
			return;
		}

		isNowScanning	= true;
		prevEnds		= new Vector3[end.Length];
		end.CopyTo (prevEnds, 0);
		this.multiCallback	= callback;

		// Reset so the completion records the area of this scan's reachable target.
		EnableArea = 0;
		(seeker ?? Seeker).StartMultiTargetPath (
			start,
			end,
			true,
			CompleteMultiPathCallback,
			-1
		);
	}

	/// <summary>経路スキャン開始:通常の地形(arcTurn_penalty使用)</summary>
	/// <param name="start">start.</param>
	/// <param name="end">end.</param>
	/// <param name="seeker">Seeker.</param>
	/// <param name="callback">Callback.</param>
	public void StartPath(Vector3 start, Vector3 end, System.Action<bool,List<Vector3>> callback, Seeker seeker = null, float radius = 0) {
		// Unlike the other starts, this does not check isNowScanning. The stored callback is
		// cleared, so CompletePathCallback notifies nobody. The list callback then runs right
		// after it with the raw vectorPath, so callback must not be null.
		if (AstarPath.active.graphs == null || AstarPath.active.graphs.Length == 0) {
			return;
		}

		isNowScanning	= true;
		this.callback	= null;
		prevEnd			= end;
		StartPathFromSeeker (seeker ?? Seeker, start, end, (Pathfinding.Path p) => {
			CompletePathCallback(p);
			callback(p.error, p.vectorPath);
		}, radius);
	}

	/// <summary>経路スキャン開始:四角エリアに嵌った障害物用(制限区域内から開始しない)</summary>
	/// <param name="start">start.</param>
	/// <param name="end">end.</param>
	/// <param name="seeker">Seeker.</param>
	/// <param name="callback">Callback.</param>
	public void StartConstraintAreaPath(Vector3 start, Vector3 end, Seeker seeker = null, System.Action<bool,Vector3> callback = null) {
		if (AstarPath.active.graphs == null || AstarPath.active.graphs.Length == 0 || isNowScanning) {
			return;
		}

		isNowScanning	= true;
		prevStart		= start;
		prevEnd			= end;
		this.callback	= callback;
		var _seeker = seeker ?? Seeker;

		// The path is built by hand so its nearest-node constraint can be narrowed before the
		// search starts.
		var path = _seeker.GetNewPath (start, end);

		// With an EnableArea from an earlier multi-target scan, start and end snap only to
		// walkable nodes in that area. With EnableArea 0, the default constraint stays.
		if (path != null && path.nnConstraint != null && EnableArea > 0) {
				path.nnConstraint.constrainArea = true;
				path.nnConstraint.area = (int)EnableArea;
				path.nnConstraint.constrainWalkability = true;
		}

		_seeker.StartPath (path, CompleteConstructPathCallback, -1);
	}

	/// <summary>次の経路ノードの取得</summary>
	/// <returns>The current target position.</returns>
	/// <param name="position">Position.</param>
	/// <param name="length">distance with next waypoint</param>
	public Vector3 GetCurrentTargetPosition(Vector3 position, float length = 10.0f) {
		if (astarPath == null) {
			return position;
		}
		// Clamps to the last index. An empty vectorPath makes this -1, which the next check
		// handles.
		currentWaypoint = Mathf.Min (currentWaypoint, astarPath.vectorPath.Count-1);
		if (currentWaypoint < 0) {
			return position;
		}

		var target = astarPath.vectorPath [currentWaypoint];
		// Advances at most one waypoint per call, and never past the last. Example: with length 10
		// and the target 8 units away, 64 < 100, so the next waypoint is returned and kept.
		if (currentWaypoint < astarPath.vectorPath.Count - 1) {
			length = length * length;
			if ((target - position).sqrMagnitude < length) {
				currentWaypoint++;
				target = astarPath.vectorPath [currentWaypoint];
			}
		}
		return target;
	}

	/// <summary>指定ポジションの歩行可否を判定</summary>
	/// <returns><c>true</c>, if movable on path was ised, <c>false</c> otherwise.</returns>
	/// <param name="targetPos">Position.</param>
	public bool IsMovableOnPath(Vector3 targetPos) {
		if (AOEPathFinder.Instance == null || astarPath == null) {
			return false;
		}
		//・現在位置からnodeを検索
		var info = AOEPathFinder.Instance.GetNode (targetPos);
		//・制限範囲を考慮したnode(nullかもしれない)
		var destNode = info.constrainedNode ?? info.node; 

		// The node nearest targetPos, preferring the constrained node, is tested against the same
		// constraint the path was searched with.
		return astarPath.nnConstraint.Suitable (destNode);
	}

	/// <summary>行き止まり判定(ターゲットの近辺にたどり着いたか判断する)</summary>
	/// <returns><c>true</c>, if dead end was ised, <c>false</c> otherwise.</returns>
	/// <param name="position">判定位置</param>
	/// <param name="length">暫定ゴールとの距離</param>
	public bool IsDeadEnd(Vector3 position, float length = 10.0f) {
		if (astarPath == null) {
			return false;
		}
		var path = astarPath.vectorPath;
		// Only the final waypoint counts; being near an intermediate one returns false. length is
		// squared here, as in GetCurrentTargetPosition.
		if (currentWaypoint == path.Count - 1) {
			length = length * length;
			return (path [currentWaypoint] - position).sqrMagnitude <= length;
		}
		return false;
	}

	/// <summary>行き止まり判定(ターゲットの近辺にたどり着いたか判断する)</summary>
	/// <returns><c>true</c>, if dead end was ised, <c>false</c> otherwise.</returns>
	/// <param name="position">判定位置</param>
	/// <param name="length">暫定ゴールとの距離(二乗している)</param>
	public bool IsDeadEndSqrDistance(Vector3 position, float length = 100.0f) {
		if (astarPath == null) {
			return false;
		}
		// length arrives already squared, so the default 100 matches a 10-unit radius.
		if (currentWaypoint == astarPath.vectorPath.Count - 1 && (astarPath.vectorPath [currentWaypoint] - position).sqrMagnitude <= length) {
			return true;
		}
		return false;
	}

	/// <summary>設定し直し</summary>
	public void Clear() {
		// With nothing stored or pending, only the waypoint index is reset.
		if (astarPath == null && !isNowScanning) {
			currentWaypoint = 0;
			return;
		}
		if (Seeker != null) {
			var path = Seeker.GetCurrentPath ();
			if (path != null) {
				// Marks the seeker's in-flight path as errored.
				path.Error ();
			}
		}
		currentWaypoint = 0;
		astarPath	= null;
		prevStart	= Vector3.zero;
		prevEnd		= Vector3.zero;
		isNowScanning = false;
	}

	/// <summary>設定したseekerから探索パス取得</summary>
	/// <returns>The path from seeker.</returns>
	/// <param name="target">target.</param>
	/// <param name="start">start.</param>
	/// <param name="end">end.</param>
	/// <param name="callback">Callback.</param>
	private static Pathfinding.Path StartPathFromSeeker(Seeker target, Vector3 start, Vector3 end, OnPathDelegate callback, float radius = 0) {
		// An AOESeeker receives the radius and the shared EnableArea; a plain Seeker gets neither.
		var aoeSeeker = target as AOESeeker;
		if (aoeSeeker == null) {
			return target.StartPath (start, end, callback);
		}
		return aoeSeeker.StartAOEPath(start, end, radius, callback, -1, (int)EnableArea, true);
	}

	/// <summary>現在の目標を探索</summary>
	/// <returns>目標waypoint番号</returns>
	/// <param name="position">探索位置</param>
	private int CalcCurrentWaypoint(Vector3 position) {
		if (astarPath == null) {
			return 0;
		}
		var path = astarPath.vectorPath;

		// For each segment i, compares the segment direction with the vector from the position to
		// waypoint i on the xz plane. Example: for path (0,0),(10,0),(20,0) at position (5,0),
		// waypoint 0 lies behind (dot -1) and waypoint 1 ahead (dot 1), giving 1. If no segment
		// qualifies the result is 0, and standing exactly on a waypoint gives a zero vector that
		// never qualifies.
		for (int i = 0, size = path.Count - 1; i < size; ++i) {
			var dirVec = new Vector2(path [i+1].x - path [i].x, path [i+1].z - path [i].z);
			var currentVec = new Vector2(path [i].x - position.x, path [i].z - position.z);

			var cor = dirVec.normalized;
			var cur = currentVec.normalized;

			if (Vector2.Dot (cor, cur) > DECIDE_WAYPOINT_THRESHOLD) {
				return i;
			}
		}
		return 0;
	}

	//enable Area初期化
	public static void ResetEnableArea() {
		EnableArea = 0;
	}
	/// <summary>
	/// Drops the cached transform so it is fetched again after re-enabling.
	/// </summary>
	void OnDisable() {
		mTrans = null;
	}
}
