/*
 * A technology grid of Width by Heigth tiles, stored in a dictionary keyed twice by int, with its
 * mesh category.
 */
using System.Collections.Generic;
using Sisters;


namespace DataModel
{
	public interface ITechnologyGrid
	{
		int Width {get;}
		int Heigth {get;}
		IDictionary<int, IDictionary<int, ITechnologyGridTile>> Tiles {get;}
		/// マップデータ取得していない場合は TiledMapUIForTechM.Undefined が設定されている
		TechnologyTileMeshCategory Category {get;}
	}
}
