// Stand-in for the A* Pathfinding Project's Seeker and paths (Path, ABPath, MultiTargetPath) and
// the path modifiers (StartEndModifier, SimpleSmoothModifier, FunnelModifier): a request is
// answered on AstarPath's next Update with the node route and its vectorPath, passed through the
// modifiers by priority (highest first), written from the calls in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;

public delegate void OnPathDelegate(Path p);

public class Seeker : MonoBehaviour
{
	public StartEndModifier startEndModifier = new StartEndModifier();
	Path current;

	public Path GetCurrentPath() { return current; }

	// True when no path of this seeker is waiting for its answer.
	public bool IsDone() { return current == null || current.done; }

	public ABPath GetNewPath(Vector3 start, Vector3 end)
	{
		return new ABPath(start, end);
	}

	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null, int graphMask = -1)
	{
		return StartPath(GetNewPath(start, end), callback, graphMask);
	}

	/// <summary>
	/// graphMask is ignored in this stub, so the nearest node may come from any graph. The A*
	/// Pathfinding Project looks only in the graphs that the mask selects.
	/// </summary>
	public Path StartPath(Path p, OnPathDelegate callback = null, int graphMask = -1)
	{
		if (current != null && !current.done) current.superseded = true;
		current = p;
		p.seeker = this;
		p.callback = callback;
		if (AstarPath.active == null) {
			Debug.LogError("Seeker.StartPath: there is no AstarPath in the scene");
			p.Error();
			p.Finish();
		} else AstarPath.active.Enqueue(p);
		return p;
	}

	/// <summary>
	/// pathsForAll is ignored here, and a route to every target is always searched. In the A*
	/// Pathfinding Project, a false value returns only the path to the closest target.
	/// </summary>
	public MultiTargetPath StartMultiTargetPath(Vector3 start, Vector3[] endPoints, bool pathsForAll, OnPathDelegate callback = null, int graphMask = -1)
	{
		var p = new MultiTargetPath(start, endPoints);
		StartPath(p, callback, graphMask);
		return p;
	}

	internal void PostProcess(Path p)
	{
		var modifiers = new List<IPathModifier> { startEndModifier };
		modifiers.AddRange(GetComponents<MonoModifier>().Where(m => m.enabled));
		foreach (var modifier in modifiers.OrderByDescending(m => m.Priority)) modifier.Apply(p);
	}
}

namespace Pathfinding
{
	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();
		public List<GraphNode> path = new List<GraphNode>();
		public NNConstraint nnConstraint = NNConstraint.Default;
		public bool error { get; private set; }
		public Vector3 startPoint, endPoint;
		internal Seeker seeker;
		internal OnPathDelegate callback;
		internal bool done, superseded;

		// Marks the path as failed; one still waiting is answered with the error and not searched.
		public void Error() { error = true; }

		internal void Calculate(AstarPath astar)
		{
			if (superseded) { done = true; return; }
			if (!error) Search(astar);
			if (!error && seeker != null) seeker.PostProcess(this);
			Finish();
		}

		internal void Finish()
		{
			done = true;
			if (callback != null) callback(this);
		}

		protected virtual void Search(AstarPath astar) { }

		// Grid A* from start to goal; false if the goal cannot be reached.
		internal static bool Route(GraphNode start, GraphNode goal, List<GraphNode> route)
		{
			route.Clear();
			var graph = start.graph;
			var cost = new Dictionary<GraphNode, float> { { start, 0f } };
			var from = new Dictionary<GraphNode, GraphNode>();
			var closed = new HashSet<GraphNode>();
			var open = new SortedSet<KeyValuePair<float, int>>(Comparer<KeyValuePair<float, int>>.Create((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : a.Value.CompareTo(b.Value)));
			var byIndex = new Dictionary<int, GraphNode>();
			Func<GraphNode, int> index = n => n.gz * graph.width + n.gx;
			Func<GraphNode, GraphNode, float> distance = (a, b) => {
				float dx = a.gx - b.gx, dz = a.gz - b.gz;
				return (float)Math.Sqrt(dx * dx + dz * dz) * graph.nodeSize;
			};
			open.Add(new KeyValuePair<float, int>(distance(start, goal), index(start)));
			byIndex[index(start)] = start;
			while (open.Count > 0) {
				var top = open.Min;
				open.Remove(top);
				var node = byIndex[top.Value];
				if (!closed.Add(node)) continue;
				if (node == goal) {
					for (var n = goal; n != null; n = from.ContainsKey(n) ? from[n] : null) route.Add(n);
					route.Reverse();
					return true;
				}
				foreach (var next in graph.neighbours(node)) {
					if (closed.Contains(next)) continue;
					float g = cost[node] + distance(node, next) + next.Penalty * 0.001f;
					float old;
					if (cost.TryGetValue(next, out old) && old <= g) continue;
					cost[next] = g;
					from[next] = node;
					byIndex[index(next)] = next;
					open.Add(new KeyValuePair<float, int>(g + distance(next, goal), index(next)));
				}
			}
			return false;
		}

		// The start node and the node to aim for: the end's nearest node in the start's region.
		internal bool Ends(AstarPath astar, Vector3 end, out GraphNode startNode, out GraphNode endNode)
		{
			startNode = astar.GetNearest(startPoint, nnConstraint).node;
			endNode = null;
			if (startNode == null) return false;
			var reachable = new NNConstraint {
				constrainArea = true, area = (int)startNode.Area, constrainWalkability = nnConstraint.constrainWalkability,
				walkable = nnConstraint.walkable, constrainTags = nnConstraint.constrainTags, tags = nnConstraint.tags, constrainDistance = false
			};
			// The end is searched for only among nodes of the start's area, so an unreachable end
			// point gives a route to the nearest reachable node. The A* Pathfinding Project's
			// ABPath fails with an error when the two areas differ.
			endNode = startNode.graph.GetNearest(end, reachable, float.PositiveInfinity).node;
			return endNode != null;
		}
	}

	public class ABPath : Path
	{
		public ABPath(Vector3 start, Vector3 end)
		{
			startPoint = start;
			endPoint = end;
		}

		protected override void Search(AstarPath astar)
		{
			GraphNode startNode, endNode;
			if (!Ends(astar, endPoint, out startNode, out endNode) || !Route(startNode, endNode, path)) { Error(); return; }
			vectorPath = path.Select(n => (Vector3)n.position).ToList();
		}
	}

	public class MultiTargetPath : ABPath
	{
		public Vector3[] targetPoints;
		public List<Vector3>[] vectorPaths;
		public List<GraphNode>[] nodePaths;

		public MultiTargetPath(Vector3 start, Vector3[] targets) : base(start, targets.Length > 0 ? targets[0] : start)
		{
			targetPoints = targets;
		}

		protected override void Search(AstarPath astar)
		{
			vectorPaths = new List<Vector3>[targetPoints.Length];
			nodePaths = new List<GraphNode>[targetPoints.Length];
			for (int i = 0; i < targetPoints.Length; i++) {
				GraphNode startNode, endNode;
				var route = new List<GraphNode>();
				if (!Ends(astar, targetPoints[i], out startNode, out endNode) || !Route(startNode, endNode, route)) continue;
				nodePaths[i] = route;
				vectorPaths[i] = route.Select(n => (Vector3)n.position).ToList();
				if (endNode.graph.cellOf(targetPoints[i]) == endNode) vectorPaths[i][vectorPaths[i].Count - 1] = endNode.graph.clampToCell(endNode, targetPoints[i]);
			}
			if (vectorPaths.All(v => v == null)) Error();
		}
	}

	public interface IPathModifier
	{
		int Priority { get; }
		void Apply(Path p);
	}

	// Where a path's first and last points go: onto the node centres, the requested points
	// themselves, or the requested points moved onto the first and last node's cells.
	public class StartEndModifier : IPathModifier
	{
		public enum Exactness { SnapToNode, Original, ClosestOnNode }

		public Exactness exactStartPoint = Exactness.ClosestOnNode;
		public Exactness exactEndPoint = Exactness.ClosestOnNode;
		public int priority;

		public int Priority { get { return priority; } }

		public void Apply(Path p)
		{
			if (p.vectorPath.Count == 0 || p.path.Count == 0) return;
			if (p.vectorPath.Count == 1) p.vectorPath.Add(p.vectorPath[0]);
			var first = p.path[0];
			var last = p.path[p.path.Count - 1];
			if (exactStartPoint == Exactness.Original) p.vectorPath[0] = p.startPoint;
			else if (exactStartPoint == Exactness.ClosestOnNode) p.vectorPath[0] = first.graph.clampToCell(first, p.startPoint);
			if (exactEndPoint == Exactness.Original) p.vectorPath[p.vectorPath.Count - 1] = p.endPoint;
			else if (exactEndPoint == Exactness.ClosestOnNode) p.vectorPath[p.vectorPath.Count - 1] = last.graph.clampToCell(last, p.endPoint);
		}
	}

	public abstract class MonoModifier : MonoBehaviour, IPathModifier
	{
		public int priority;

		public int Priority { get { return priority; } }

		public abstract void Apply(Path p);
	}

	// Cuts the segments to at most maxSegmentLength and rounds the corners a little.
	public class SimpleSmoothModifier : MonoModifier
	{
		public float maxSegmentLength = 2f;
		public int iterations = 2;
		public float strength = 0.5f;

		public override void Apply(Path p)
		{
			var points = p.vectorPath;
			if (points.Count < 3 || maxSegmentLength <= 0f) return;
			var result = new List<Vector3> { points[0] };
			for (int i = 1; i < points.Count; i++) {
				var a = points[i - 1];
				var b = points[i];
				int steps = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(a, b) / maxSegmentLength));
				for (int s = 1; s <= steps; s++) result.Add(a + (b - a) * ((float)s / steps));
			}
			for (int it = 0; it < iterations; it++) {
				var prev = result[0];
				for (int i = 1; i < result.Count - 1; i++) {
					var here = result[i];
					result[i] = here + ((prev + result[i + 1]) * 0.5f - here) * strength;
					prev = here;
				}
			}
			p.vectorPath = result;
		}
	}

	// Pulls the path straight: keeps only the corners needed so that each straight stretch
	// crosses walkable nodes only.
	public class FunnelModifier : MonoModifier
	{
		public override void Apply(Path p)
		{
			var points = p.vectorPath;
			if (points.Count < 3 || p.path.Count == 0) return;
			var graph = p.path[0].graph;
			var result = new List<Vector3> { points[0] };
			int anchor = 0;
			for (int i = 2; i < points.Count; i++) {
				if (clear(graph, points[anchor], points[i])) continue;
				anchor = i - 1;
				result.Add(points[anchor]);
			}
			result.Add(points[points.Count - 1]);
			p.vectorPath = result;
		}

		static bool clear(GridGraph graph, Vector3 a, Vector3 b)
		{
			float length = Vector3.Distance(a, b);
			// Each straight stretch is tested by sampling cells every quarter node along the line.
			// The A* Pathfinding Project's FunnelModifier instead runs a funnel over the node
			// portals.
			int steps = Math.Max(1, (int)Math.Ceiling(length / (graph.nodeSize * 0.25f)));
			for (int s = 0; s <= steps; s++) {
				var node = graph.cellOf(a + (b - a) * ((float)s / steps));
				if (node == null || !node.Walkable) return false;
			}
			return true;
		}
	}
}
