using Pathfinding;
using UnityEngine;

/// <summary>
/// Seeker whose paths keep to one area of the graph (AOEPath passes the area of its last
/// multi-target search; 0 means no area yet, so no restriction).
/// The grid holds no clearance per node, so the unit radius does not narrow the search.
/// </summary>
public class AOESeeker : Seeker
{
	public Path StartAOEPath(Vector3 start, Vector3 end, float radius, OnPathDelegate callback, int graphMask, int area, bool constrainArea)
	{
		ABPath path = GetNewPath(start, end);
		path.nnConstraint.constrainArea = constrainArea && area > 0;
		path.nnConstraint.area = area;
		return StartPath(path, callback, graphMask);
	}
}
