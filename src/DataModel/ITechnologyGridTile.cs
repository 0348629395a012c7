/*
 * One grid cell: its owning grid, its X and Y position, its mesh and its technology.
 */
using Sisters;


namespace DataModel{
	public interface ITechnologyGridTile{
		ITechnologyGrid Grid {get;}
		int X {get;}
		int Y {get;}
		TechnologyTileMesh Mesh {get;}
		ITechnology Technology {get;}
	}
}
