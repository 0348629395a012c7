// Stand-in for the A* Pathfinding Project's AstarPath component: holds the graphs, scans them,
// applies queued GraphUpdateObjects and answers the queued path requests (grid A*, 8
// neighbours) one frame after they are made, written from the calls in src/.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public enum PathLog { None, Normal }

public struct Progress
{
	public readonly float progress;
	public readonly string description;

	public Progress(float progress, string description)
	{
		this.progress = progress;
		this.description = description;
	}
}

public delegate void OnScanStatus(Progress progress);

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;
	public AstarData astarData = new AstarData();
	public PathLog logPathResults;
	public bool isScanning { get; private set; }
	// How far (world units) a nearest-node lookup with constrainDistance may reach.
	public float maxNearestNodeDistance = 100f;

	readonly Queue<GraphUpdateObject> graphUpdates = new Queue<GraphUpdateObject>();
	readonly Queue<Path> paths = new Queue<Path>();

	public NavGraph[] graphs { get { return astarData.graphs; } }

	void Awake()
	{
		active = this;
	}

	void OnDestroy()
	{
		if (active == this) active = null;
	}

	void Update()
	{
		FlushGraphUpdates();
		int count = paths.Count;
		while (count-- > 0) paths.Dequeue().Calculate(this);
	}

	public void Scan()
	{
		ScanLoop(null);
	}

	public void ScanLoop(OnScanStatus statusCallback)
	{
		isScanning = true;
		graphUpdates.Clear();
		for (int i = 0; i < graphs.Length; i++) {
			if (statusCallback != null) statusCallback(new Progress((float)i / graphs.Length, "Scanning graph " + (i + 1)));
			graphs[i].ScanInternal();
		}
		isScanning = false;
		if (statusCallback != null) statusCallback(new Progress(1f, "Done"));
	}

	public void UpdateGraphs(GraphUpdateObject update)
	{
		graphUpdates.Enqueue(update);
	}

	public void FlushGraphUpdates()
	{
		while (graphUpdates.Count > 0) {
			var update = graphUpdates.Dequeue();
			foreach (var graph in graphs) graph.UpdateArea(update);
		}
	}

	public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
	{
		var best = new NNInfo();
		float bestSqr = float.PositiveInfinity;
		foreach (var graph in graphs) {
			var info = graph.GetNearest(position, constraint, maxNearestNodeDistance);
			if (info.node == null) continue;
			var d = info.clampedPosition - position;
			if (d.sqrMagnitude < bestSqr) { bestSqr = d.sqrMagnitude; best = info; }
		}
		return best;
	}

	internal void Enqueue(Path path)
	{
		paths.Enqueue(path);
	}
}
