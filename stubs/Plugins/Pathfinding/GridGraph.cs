// Stand-in for the A* Pathfinding Project's grid graph (namespace Pathfinding): GridGraph of
// GraphNodes (walkable flag, connected area, tag, position in Int3 millimetres), the collision
// scan against the colliders of the mask, GraphUpdateObject and the nearest-node constraints,
// written from the calls in src/.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	// A position in thousandths of a world unit.
	public struct Int3
	{
		public const int Precision = 1000;
		public int x, y, z;

		public Int3(Vector3 position)
		{
			x = (int)Math.Round(position.x * Precision);
			y = (int)Math.Round(position.y * Precision);
			z = (int)Math.Round(position.z * Precision);
		}

		public int this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }

		public static explicit operator Vector3(Int3 p) { return new Vector3(p.x * 0.001f, p.y * 0.001f, p.z * 0.001f); }
	}

	public class GraphNode
	{
		public Int3 position;
		public bool Walkable;
		// Nodes joined by walkable steps share an area number (from 1); unwalkable nodes have 0.
		public uint Area;
		public uint Tag;
		public uint Penalty;
		internal readonly GridGraph graph;
		internal readonly int gx, gz;

		internal GraphNode(GridGraph graph, int gx, int gz)
		{
			this.graph = graph;
			this.gx = gx;
			this.gz = gz;
		}

		internal Vector3 worldPosition { get { return (Vector3)position; } }
	}

	public delegate bool GraphNodeDelegateCancelable(GraphNode node);

	public abstract class NavGraph
	{
		internal abstract void ScanInternal();
		internal abstract NNInfo GetNearest(Vector3 position, NNConstraint constraint, float maxDistance);
		internal abstract void UpdateArea(GraphUpdateObject update);
	}

	public class GraphCollision
	{
		public int mask;
		public bool heightCheck = true;
		// Fraction of the node size that must be free of colliders around the node's centre.
		public float diameter = 1f;
	}

	public class GridGraph : NavGraph
	{
		public int width, depth;
		public Vector3 center;
		public float nodeSize = 1f;
		public bool cutCorners = true;
		public GraphCollision collision = new GraphCollision();
		public GraphNode[] nodes;
		Vector3 origin;

		// Fits the graph's extent to width x depth nodes of nodeSize around center.
		public void UpdateSizeFromWidthDepth()
		{
			origin = center - new Vector3(width * nodeSize * 0.5f, 0f, depth * nodeSize * 0.5f);
		}

		internal GraphNode nodeAt(int gx, int gz)
		{
			return gx < 0 || gz < 0 || gx >= width || gz >= depth ? null : nodes[gz * width + gx];
		}

		internal override void ScanInternal()
		{
			UpdateSizeFromWidthDepth();
			nodes = new GraphNode[width * depth];
			var colliders = blockingColliders();
			for (int z = 0; z < depth; z++)
				for (int x = 0; x < width; x++) {
					var node = nodes[z * width + x] = new GraphNode(this, x, z);
					node.position = new Int3(origin + new Vector3((x + 0.5f) * nodeSize, 0f, (z + 0.5f) * nodeSize));
					node.Walkable = !blocked(node.worldPosition, colliders);
				}
			FloodFill();
		}

		List<Collider> blockingColliders()
		{
			var list = new List<Collider>();
			foreach (var c in UnityEngine.Object.FindObjectsOfType<Collider>())
				if (c.enabled && c.gameObject.activeInHierarchy && (collision.mask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			return list;
		}

		/// <summary>
		/// Tests only each collider's bounding box seen from above, against a circle of nodeSize ×
		/// diameter around the node, and never reads heightCheck, so every node stays at the grid's
		/// own height. The library's grid graph instead checks the collider shapes with physics
		/// overlap tests and, with heightCheck on, raycasts down to set each node's height.
		/// </summary>
		bool blocked(Vector3 p, List<Collider> colliders)
		{
			float r = nodeSize * collision.diameter * 0.5f;
			foreach (var c in colliders) {
				Bounds b = c.bounds;
				float dx = Math.Max(0f, Math.Max(b.min.x - p.x, p.x - b.max.x));
				float dz = Math.Max(0f, Math.Max(b.min.z - p.z, p.z - b.max.z));
				if (dx * dx + dz * dz < r * r) return true;
			}
			return false;
		}

		static readonly int[] dx8 = { 1, 0, -1, 0, 1, -1, -1, 1 };
		static readonly int[] dz8 = { 0, 1, 0, -1, 1, 1, -1, -1 };

		// The walkable neighbours one step away (8 directions; a diagonal needs free sides,
		// both of them when corners may not be cut).
		internal IEnumerable<GraphNode> neighbours(GraphNode node)
		{
			for (int i = 0; i < 8; i++) {
				var other = nodeAt(node.gx + dx8[i], node.gz + dz8[i]);
				if (other == null || !other.Walkable) continue;
				if (i >= 4) {
					var a = nodeAt(node.gx + dx8[i], node.gz);
					var b = nodeAt(node.gx, node.gz + dz8[i]);
					bool freeA = a != null && a.Walkable, freeB = b != null && b.Walkable;
					if (cutCorners ? !(freeA || freeB) : !(freeA && freeB)) continue;
				}
				yield return other;
			}
		}

		// Numbers the connected walkable regions from 1, in node order.
		internal void FloodFill()
		{
			foreach (var node in nodes) node.Area = 0;
			uint area = 0;
			var stack = new Stack<GraphNode>();
			foreach (var start in nodes) {
				if (!start.Walkable || start.Area != 0) continue;
				start.Area = ++area;
				stack.Push(start);
				while (stack.Count > 0)
					foreach (var next in neighbours(stack.Pop()))
						if (next.Area == 0) { next.Area = area; stack.Push(next); }
			}
		}

		public void GetNodes(GraphNodeDelegateCancelable del)
		{
			if (nodes == null) return;
			foreach (var node in nodes) if (!del(node)) return;
		}

		void cellRange(Bounds bounds, out int x0, out int z0, out int x1, out int z1)
		{
			x0 = Math.Max(0, (int)Math.Ceiling((bounds.min.x - origin.x) / nodeSize - 0.5f));
			z0 = Math.Max(0, (int)Math.Ceiling((bounds.min.z - origin.z) / nodeSize - 0.5f));
			x1 = Math.Min(width - 1, (int)Math.Floor((bounds.max.x - origin.x) / nodeSize - 0.5f));
			z1 = Math.Min(depth - 1, (int)Math.Floor((bounds.max.z - origin.z) / nodeSize - 0.5f));
		}

		// The nodes whose centres lie inside the bounds (seen from above).
		public List<GraphNode> GetNodesInArea(Bounds bounds)
		{
			var list = new List<GraphNode>();
			if (nodes == null) return list;
			int x0, z0, x1, z1;
			cellRange(bounds, out x0, out z0, out x1, out z1);
			for (int z = z0; z <= z1; z++)
				for (int x = x0; x <= x1; x++) list.Add(nodes[z * width + x]);
			return list;
		}

		internal override void UpdateArea(GraphUpdateObject update)
		{
			if (nodes == null) return;
			var colliders = update.updatePhysics ? blockingColliders() : null;
			foreach (var node in GetNodesInArea(update.bounds)) {
				if (update.updatePhysics) node.Walkable = !blocked(node.worldPosition, colliders);
				if (update.modifyWalkability) node.Walkable = update.setWalkability;
				node.Penalty = (uint)Math.Max(0, node.Penalty + update.addPenalty);
			}
			FloodFill();
		}

		internal GraphNode cellOf(Vector3 position)
		{
			int x = Mathf.Clamp((int)Math.Floor((position.x - origin.x) / nodeSize), 0, width - 1);
			int z = Mathf.Clamp((int)Math.Floor((position.z - origin.z) / nodeSize), 0, depth - 1);
			return nodeAt(x, z);
		}

		internal Vector3 clampToCell(GraphNode node, Vector3 position)
		{
			var c = node.worldPosition;
			float h = nodeSize * 0.5f;
			return new Vector3(Mathf.Clamp(position.x, c.x - h, c.x + h), c.y, Mathf.Clamp(position.z, c.z - h, c.z + h));
		}

		// The closest node that the constraint accepts, searched in growing rings of cells.
		internal override NNInfo GetNearest(Vector3 position, NNConstraint constraint, float maxDistance)
		{
			var info = new NNInfo();
			if (nodes == null || nodes.Length == 0) return info;
			var home = cellOf(position);
			GraphNode best = null;
			float bestSqr = float.PositiveInfinity;
			int rings = Math.Max(width, depth);
			for (int r = 0; r <= rings; r++) {
				if (best != null && (r - 1) * nodeSize > Math.Sqrt(bestSqr)) break;
				if (constraint != null && constraint.constrainDistance && (r - 1) * nodeSize > maxDistance) break;
				int cells = r == 0 ? 1 : 8 * r;
				for (int i = 0; i < cells; i++) {
					// Walks the ring of cells at distance r around home.
					int side = r == 0 ? 0 : i / (2 * r), step = r == 0 ? 0 : i % (2 * r);
					int x = side == 0 ? -r + step : side == 1 ? r : side == 2 ? r - step : -r;
					int z = side == 0 ? -r : side == 1 ? -r + step : side == 2 ? r : r - step;
					var node = nodeAt(home.gx + x, home.gz + z);
					if (node == null || (constraint != null && !constraint.Suitable(node))) continue;
					var d = clampToCell(node, position) - position;
					float sqr = d.x * d.x + d.z * d.z;
					if (constraint != null && constraint.constrainDistance && sqr > maxDistance * maxDistance) continue;
					if (sqr < bestSqr) { bestSqr = sqr; best = node; }
				}
			}
			if (best != null) {
				info.node = best;
				info.clampedPosition = clampToCell(best, position);
			}
			return info;
		}
	}

	public class AstarData
	{
		public NavGraph[] graphs = new NavGraph[0];

		public GridGraph gridGraph
		{
			get { foreach (var g in graphs) if (g is GridGraph) return (GridGraph)g; return null; }
		}

		public NavGraph AddGraph(Type type)
		{
			var graph = (NavGraph)Activator.CreateInstance(type);
			var list = new List<NavGraph>(graphs) { graph };
			graphs = list.ToArray();
			return graph;
		}
	}

	public class GraphUpdateObject
	{
		public Bounds bounds;
		public bool updatePhysics = true;
		public bool modifyWalkability;
		public bool setWalkability;
		public int addPenalty;

		public GraphUpdateObject(Bounds bounds) { this.bounds = bounds; }
	}

	public struct NNInfo
	{
		public GraphNode node;
		public GraphNode constrainedNode;
		public Vector3 clampedPosition;
		public Vector3 constClampedPosition;
	}

	public class NNConstraint
	{
		public bool constrainArea;
		public int area = -1;
		public bool constrainWalkability = true;
		public bool walkable = true;
		public bool constrainTags = true;
		public int tags = -1;
		public bool constrainDistance = true;

		// A fresh constraint each time: walkable nodes only.
		public static NNConstraint Default { get { return new NNConstraint(); } }

		// A fresh constraint each time that accepts every node.
		public static NNConstraint None
		{
			get { return new NNConstraint { constrainWalkability = false, constrainTags = false, constrainDistance = false }; }
		}

		public virtual bool Suitable(GraphNode node)
		{
			if (node == null) return false;
			if (constrainWalkability && node.Walkable != walkable) return false;
			if (constrainArea && area >= 0 && node.Area != area) return false;
			if (constrainTags && ((tags >> (int)node.Tag) & 1) == 0) return false;
			return true;
		}
	}

	// A constraint that can also require the nodes within a radius around the candidate to be
	// in the area, walkable and of allowed tags, and (constrainNodeDistance) to stay in the
	// region of the start node given to SetStart.
	public class AreaNNConstraint : NNConstraint
	{
		public float radius;
		public bool checkAround;
		public bool constrainAroundArea;
		public bool constrainAroundWalkability = true;
		public bool constrainAroundTags;
		public bool constrainNodeDistance;
		GraphNode start;

		public AreaNNConstraint(float radius, bool checkAround)
		{
			this.radius = radius;
			this.checkAround = checkAround;
		}

		public void SetStart(GraphNode node) { start = node; }

		public override bool Suitable(GraphNode node)
		{
			if (!base.Suitable(node)) return false;
			if (constrainNodeDistance && start != null && node.Area != start.Area) return false;
			if (!checkAround || radius <= 0f || !(constrainAroundArea || constrainAroundWalkability || constrainAroundTags)) return true;
			var c = node.worldPosition;
			var around = node.graph.GetNodesInArea(new Bounds(c, new Vector3(radius * 2f, 1f, radius * 2f)));
			foreach (var other in around) {
				var d = other.worldPosition - c;
				if (d.x * d.x + d.z * d.z > radius * radius) continue;
				if (constrainAroundWalkability && !other.Walkable) return false;
				if (constrainAroundArea && area >= 0 && other.Area != area) return false;
				if (constrainAroundTags && ((tags >> (int)other.Tag) & 1) == 0) return false;
			}
			return true;
		}
	}
}
