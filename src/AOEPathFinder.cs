/*
 * Owns the grid graph used for pathfinding and exposes scanning, graph updates, nearest-node
 * queries and a path smoother. The first component to run Start becomes Instance, and callers such
 * as AOEPath reach it through that static. UpdateScan must run before GetNearNodes or
 * GetAreaNodes, because it creates and configures the grid for the given scene on its first call
 * and then scans; gridGraph stays null until then. SmoothSimple is static and does not touch the
 * graph.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// Path finding: 経路探索処理
/// </summary>
public class AOEPathFinder : MonoBehaviour {

	public enum SceneType {
		Home,
		Battle,
	}

	// シングルトンパターン
	public static AOEPathFinder Instance {
		get {
			return instance;
		}
	}
	static AOEPathFinder instance;	//!<自身のインスタンス

	GridGraph gridGraph;			// バトル画面用の道順探索情報
	/// <summary>
	/// Gives one subdivision point per 20 world units in SmoothSimple; the literal 20f in its
	/// remainder step has to match this.
	/// </summary>
	static readonly float segmentRatio = 1 / 20.0f;				//1:20単位で細かくを要素を追加する


	/// <summary>
	/// 探索用情報をスキャンします
	/// </summary>
	/// <param name="type">スキャン対象画面</param>
	/// <param name="onEndScan">スキャン終了時にコールされるコールバック</param>
	public void UpdateScan(SceneType type, System.Action onEndScan = null) {
		AstarData data = AstarPath.active.astarData;
		// The graph is built once; later calls only rescan, and the type argument is then ignored.
		if (gridGraph == null) {
			if (type == SceneType.Battle) {
				gridGraph = data.AddGraph (typeof(GridGraph)) as GridGraph;				/* バトル画面の設定 */
				// Battle grid: one node per map cell, each 10 units, centred at half the map's
				// width and height.
				int width = BattleModel.BattleMapModel.MapMassWidth;
				int height = BattleModel.BattleMapModel.MapMassHeight;
				float centerWidth = DataModel.BattleCondition.MapWidth * 0.5f;
				float centerHeight = DataModel.BattleCondition.MapHeight * 0.5f;
				gridGraph.width = width;
				gridGraph.depth = height;
				gridGraph.center = new Vector3 (centerWidth, 0, centerHeight);
				gridGraph.nodeSize = 10;
				gridGraph.UpdateSizeFromWidthDepth ();
				gridGraph.collision.heightCheck = false;
				gridGraph.collision.mask = LayerConst.PathCollisionMask;
			} else if (type == SceneType.Home) {
				gridGraph = data.AddGraph (typeof(GridGraph)) as GridGraph;				/* ホーム画面の設定 */
				// Home grid: 60 by 60 nodes of 4 units, 240 units square, centred at 120 so it
				// spans 0 to 240 on x and z.
				gridGraph.width = 60;
				gridGraph.depth = 60; 
				gridGraph.center = new Vector3(120.0f, 0, 120.0f);
				gridGraph.nodeSize = 4;
				// Diagonal moves past obstacle corners are disallowed on the home grid.
				gridGraph.cutCorners = false;
				gridGraph.UpdateSizeFromWidthDepth ();
				gridGraph.collision.heightCheck = false;
				gridGraph.collision.mask = LayerConst.BuildingAreaMask | LayerConst.PathCollisionMask;
			}
		}

		AstarPath.active.logPathResults = PathLog.None;
		// ScanLoop reports progress repeatedly. onEndScan runs on the first report after scanning
		// has ended, and is then nulled so it fires once.
		AstarPath.active.ScanLoop(status => {
			if (!AstarPath.active.isScanning && onEndScan != null) {
				onEndScan();
				onEndScan = null;
			}
		});
	}

	/// <summary>Nodeの有効不能範囲を表示する</summary>
	public void UpdateIgnoreNode(System.Action<Vector3> ignoreNodeCallback) {
		if (gridGraph == null) {
			return;
		}
		gridGraph.GetNodes (node => {
			// Reports every node whose Area is not 1. Node positions are integer coordinates
			// scaled by 1000, hence the 0.001 factor, and returning true keeps the iteration
			// going.
			if (node.Area != 1) {
				var nodePosition = node.position;
				ignoreNodeCallback (new Vector3(nodePosition[0] * 0.001f, nodePosition[1] * 0.001f, nodePosition[2] * 0.001f));
			}
			return true;
		});
	}

	/// <summary>
	/// 探索用情報をスキャンします
	/// </summary>
	public void Scan() {
		AstarPath.active.Scan();
	}

	/// <summary>渡されたコライダーの範囲内の探索情報を更新</summary>
	/// <param name="colliderBounds">Collider bounds.</param>
	public void UpdateGraphs(Bounds colliderBounds) {
		UpdateGraphs(new GraphUpdateObject(colliderBounds));
	}
	public void UpdateGraphs(GraphUpdateObject updateGraph) {
		AstarPath.active.UpdateGraphs(updateGraph);
	}

	/// <summary>更新中の探索情報を即時反映させる</summary>
	public void FlushGraphs() {
		AstarPath.active.FlushGraphUpdates ();
	}

	/// <summary>指定した場所の近辺のnodeを取得</summary>
	/// <returns>The near nodes.</returns>
	/// <param name="pos">Position.</param>
	public List<GraphNode> GetNearNodes(Vector3 pos) {
		// Queries a box one node size wide on each axis, centred on pos.
		return GetAreaNodes (new Bounds (pos, new Vector3 (gridGraph.nodeSize, gridGraph.nodeSize, gridGraph.nodeSize)));
	}

	/// <summary>指定した範囲のnodeを取得</summary>
	/// <returns>The area nodes.</returns>
	/// <param name="bounds">Bounds.</param>
	public List<GraphNode> GetAreaNodes(Bounds bounds) {
		return gridGraph.GetNodesInArea (bounds);
	}

	/// <summary>指定した位置がnode反映範囲内の場合、最寄りnodeを取得する</summary>
	/// <returns>The node.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="constraint">Constraint.</param>
	/// <param name="fullScan">If set to <c>true</c> full scan.</param>
	public NNInfo GetNode(Vector3 pos, NNConstraint constraint = null, bool fullScan = false) {
		constraint = constraint ?? NNConstraint.None;
		// With fullScan false the search is limited by distance. The flag is written onto the
		// caller's own constraint object.
		constraint.constrainDistance = !fullScan;

		return AstarPath.active.GetNearest (pos, constraint);
	}

	/// <summary>指定した位置情報が、有効範囲内かを判定</summary>
	/// <returns><c>true</c>, if putable was ised, <c>false</c> otherwise.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="constraint">Constraint.</param>
	public bool IsPutable(Vector3 pos, NNConstraint constraint) {
		// The nearest node is found without the constraint and only then tested against it; a null
		// constraint falls back to NNConstraint.Default.
		var info = GetNode (pos);
		var endNode = info.constrainedNode ?? info.node;  //・制限範囲を考慮したnodeを取得

		if (endNode == null) {
			return false;
		}
		constraint = constraint ?? NNConstraint.Default;

		return constraint.Suitable (endNode);
	}

	/// <summary>ターゲットのnodeから近い自分のnodeをもとめる</summary>
	/// <returns>The nearest position.</returns>
	/// <param name="nodePosition">Ridge position.</param>
	/// <param name="constraint">Constraint.</param>
	/// <param name="fullScan">If set to <c>true</c> full scan.</param>
	public Vector3 GetNearestPosition(Vector3 nodePosition, NNConstraint constraint = null, bool fullScan = false) {
		if (AstarPath.active != null) {								//・AstarPathが有効な場合
			//・現在自分の指定はう有効か？
			constraint = constraint ?? NNConstraint.Default;
			// An already suitable position is returned unchanged. Otherwise it is snapped onto the
			// nearest node, using the constrained clamped position when a constrained node exists.
			if (!IsPutable(nodePosition, constraint)) {
				//・現在自分がいる座標から近いnodeを見つける
				var info = GetNode(nodePosition, constraint, fullScan);
				//・制限範囲を考慮したnode自分のnodeを取得
				nodePosition = info.constrainedNode == null ? info.clampedPosition : info.constClampedPosition;
			}
		}
		return nodePosition;
	}

	/// <summary>パスをなるべく直線に平滑化する</summary>
	/// <returns>The simple.</returns>
	/// <param name="path">Path.</param>
	public static List<Vector3> SmoothSimple(List<Vector3> path) {
		// Fewer than two points returns the same list instance.
		if (path.Count < 2) {
			return path;
		}
		// ・細かく分割した後の情報数を求める
		int subPointCount = 0;
		// This first pass only sizes the list: floor(length/20) points per segment, ignoring the
		// carry the second pass adds.
		for (int i = 0, size = path.Count - 1; i < size; ++i) {
			float distance = Vector3.Distance(path[i], path[i + 1]);
			subPointCount += Mathf.FloorToInt(distance * segmentRatio);
		}
		//・細かく分割していく
		var subList	= new List<Vector3>(subPointCount + 1);
		int subCnt = 0;
		float amari = 0.0f;
		for (int i = 0, size = path.Count - 1; i < size; ++i) {
			float distance = Vector3.Distance(path[i], path[i + 1]);
			// Without carry, the points divide the segment evenly from its start; with carry
			// amari, they continue the 20-unit spacing. Example: segments of 50 then 30 give
			// points at 0 and 25 with a carry of 10, then floor(40/20)=2 points at 10 and 30 units
			// along the second segment, with a carry of 0.
			int cutNum = Mathf.FloorToInt((distance + amari) * segmentRatio);
			float sikisaki = amari / distance;
			Vector3 vec = path[i + 1] - path[i];
			for (int n = 0; n < cutNum; n++) {
				subList.Add(vec * System.Math.Max(0f, (amari > 0f ? (n + 1) / segmentRatio / distance - sikisaki : (float)n / (float)cutNum)) + path[i]);
				subCnt++;
			}
			amari = (distance + amari) % 20f;
		}
		// The final point is always appended, so a two-point path shorter than 20 units comes back
		// as only its end point.
		subList.Add(path[path.Count - 1]);
		// ・無駄な箇所の削除
		for(int i = 0; i < 2; ++i) {
			// Two relaxation passes move each interior point halfway toward the midpoint of its
			// neighbours, using the previous point's unsmoothed value; the first and last points
			// never move.
			Vector3 prePos = subList[0];
			for (int t = 1, size = subList.Count - 1; t < size; ++t) {
				Vector3 currentPos = subList[t];
				subList[t] = Vector3.Lerp(currentPos, (prePos + subList[t + 1]) * 0.5f, 0.5f);
				prePos = currentPos;
			}
		}

		return subList;
	}

	void Start () {
		// The first instance to start wins, and Instance is null until then.
		if (instance == null) {
			instance = this;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
