/*
 * Immutable holder for a building id, set once through the constructor.
 */
using UnityEngine;

namespace DataModel.BuildingClasses
{
	public class ResultBuild
	{
		public ResultBuild(int buildingId)
		{
			BuildingId = buildingId;
		}

		public int BuildingId { get; private set; }
	}
}
