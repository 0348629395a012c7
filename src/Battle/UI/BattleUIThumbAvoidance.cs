namespace Battle.UI
{
	using System.Collections.Generic;
	using BattleModel;
	using UnityEngine;

	/// <summary>
	/// サムネイル回避
	/// Keeps the battle thumbnails from covering each other. Every frame each agent is placed over
	/// its model; then, where two shown thumbnails overlap, the one that has held its place longer
	/// (a selected thumbnail always) stays and the other is pushed out along the line between
	/// them, and clamped to the screen again.
	/// </summary>
	public class BattleUIThumbAvoidance
	{
		/// <summary>Passes over the overlapping pairs per frame.</summary>
		private const int ResolvePassCount = 3;

		public static BattleUIThumbAvoidance Instance { get; private set; }

		private readonly List<ThumbAvoidanceAgent> agents = new List<ThumbAvoidanceAgent>();

		private BattleUIThumbAvoidance()
		{
		}

		public static void Initialize()
		{
			Instance = new BattleUIThumbAvoidance();
		}

		/// <summary>
		/// Ends the avoidance of this battle; the agents' shared camera and screen values go with it.
		/// </summary>
		public static void Dispose()
		{
			Instance = null;
			ThumbAvoidanceAgent.Dispose();
		}

		public ThumbAvoidanceAgent Add(BattleUIThumbBase thumb, BattleBasicModel model)
		{
			Remove(thumb);
			var agent = new ThumbAvoidanceAgent(thumb, model);
			agents.Add(agent);
			return agent;
		}

		public void Remove(BattleUIThumbBase thumb)
		{
			agents.RemoveAll(a => a.Target == thumb);
		}

		public void Remove(ThumbAvoidanceAgent agent)
		{
			if (agent != null)
			{
				agents.Remove(agent);
			}
		}

		public void RemoveAll()
		{
			agents.Clear();
		}

		public void Update()
		{
			for (int i = 0, count = agents.Count; i < count; i++)
			{
				agents[i].Fetch();
				agents[i].IsCenter = false;
			}

			var moved = new HashSet<ThumbAvoidanceAgent>();
			for (int pass = 0; pass < ResolvePassCount; pass++)
			{
				bool anyMoved = false;
				for (int i = 0, count = agents.Count; i < count; i++)
				{
					for (int j = i + 1; j < count; j++)
					{
						ThumbAvoidanceAgent a = agents[i];
						ThumbAvoidanceAgent b = agents[j];
						if (a.IgnoreOverlap || b.IgnoreOverlap || !a.PositionBounds.Intersects(b.PositionBounds))
						{
							continue;
						}
						bool aStays = a.IsSelect || (!b.IsSelect && (a.FrameWeight > b.FrameWeight || (a.FrameWeight == b.FrameWeight && a.ID < b.ID)));
						ThumbAvoidanceAgent center = aStays ? a : b;
						ThumbAvoidanceAgent other = aStays ? b : a;
						PushOut(center, other);
						moved.Add(other);
						anyMoved = true;
					}
				}
				if (!anyMoved)
				{
					break;
				}
			}

			for (int i = 0, count = agents.Count; i < count; i++)
			{
				var agent = agents[i];
				agent.FrameWeight = moved.Contains(agent) ? 0 : agent.FrameWeight + 1;
			}
		}

		/// <summary>
		/// Moves other out of center's bounds along the axis that needs the shorter move, on the
		/// side of the line from center to other.
		/// </summary>
		private static void PushOut(ThumbAvoidanceAgent center, ThumbAvoidanceAgent other)
		{
			center.IsCenter = true;
			Vector3 offset = other.LocalPosition - center.LocalPosition;
			other.DistanceFromCenterAgent = offset.magnitude;
			other.NormVecFromCenter = other.DistanceFromCenterAgent > 0f ? offset / other.DistanceFromCenterAgent : Vector3.up;

			Vector3 extents = center.PositionBounds.extents + other.PositionBounds.extents;
			float moveX = extents.x - Mathf.Abs(offset.x);
			float moveY = extents.y - Mathf.Abs(offset.y);
			Vector3 lpos = other.LocalPosition;
			if (moveY <= moveX)
			{
				lpos.y += other.NormVecFromCenter.y < 0f ? -moveY : moveY;
			}
			else
			{
				lpos.x += other.NormVecFromCenter.x < 0f ? -moveX : moveX;
			}
			other.LocalPosition = lpos;
			other.FetchScreen();
		}
	}
}
