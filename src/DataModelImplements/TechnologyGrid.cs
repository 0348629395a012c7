/*
 * Turns the sparse tile-mesh records of one technology category into a dense width-by-height grid
 * of tiles. The constructor first indexes each record by packed coordinates and widens the grid to
 * fit it. It then fills every cell, using a null technology and an EMPTY mesh where no record
 * exists. Each tile keeps a reference to its grid and resolves its technology only when asked.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using DataModelRemote;

namespace DataModelImplements
{
    public class TechnologyGrid : ITechnologyGrid
    {
        public TechnologyGrid(TechnologyTileMeshCategory category)
        {
            Category = category;
            // Size starts at zero, so a category with no records yields an empty grid.
            Width = Heigth = 0;
            var dic = new Dictionary<int, int?>();
            var tmdic = new Dictionary<int, TechnologyTileMesh>();
            foreach (var t in G.technologyMRepos.GetTechnologyTileMeshMaster(category)) {
                // Width and height become the largest index plus one; records at x 0 and x 4 give
                // width 5.
                Width = Math.Max(Width, t.x + 1);
                Heigth = Math.Max(Heigth, t.y + 1);
                // Packs x into the high bits and y into the low 16 bits, e.g. x 2, y 3 gives
                // 131075. Keys stay distinct only while y is below 65536.
                var k = (t.x << 16) | t.y;
                // Dictionary.Add throws ArgumentException if two records share the same x and y.
                dic.Add(k, t.technology_m_id);
                tmdic.Add(k, t.tile_type);
            }
            // Tiles is indexed as Tiles[x][y], with every cell from 0 to Width-1 and 0 to Heigth-1
            // present.
            Tiles = new Dictionary<int, IDictionary<int, ITechnologyGridTile>>();
            for (int x = 0; x < Width; x++) {
                Tiles.Add(x, new Dictionary<int, ITechnologyGridTile>());
                for (int y = 0; y < Heigth; y++) {
                    var k = (x << 16) | y;
                    // Cells with no record get a null technology id, so their Technology property
                    // returns null.
                    var technology_id = dic.ContainsKey(k) ? dic[k] : null;
                    var tm = tmdic.ContainsKey(k) ? tmdic[k] : TechnologyTileMesh.EMPTY;
                    Tiles[x].Add(y, new TechnologyGridTile(this, x, y, technology_id, tm));
                }
            }
        }

        public TechnologyTileMeshCategory Category {
            get;
            private set;
        }

        public int Width {
            get;
            private set;
        }

        public int Heigth {
            get;
            private set;
        }
        public IDictionary<int, IDictionary<int, ITechnologyGridTile>> Tiles {
            get;
            private set;
        }
    }

    public class TechnologyGridTile : ITechnologyGridTile
    {
        private TechnologyGrid grid;
        private int? technology_id;
        public TechnologyGridTile(TechnologyGrid grid, int x, int y, int? technologyId, TechnologyTileMesh mesh)
        {
            this.grid = grid;
            X = x;
            Y = y;
            technology_id = technologyId;
            Mesh = mesh;
        }
        public int X {
            get;
            private set;
        }
        public int Y {
            get;
            private set;
        }
        public TechnologyTileMesh Mesh {
            get;
            private set;
        }
        public ITechnologyGrid Grid {
            get { return grid; }
        }
        /// <summary>
        /// The technology is fetched from G.technologyTree on every read; tiles store only the id.
        /// </summary>
        public ITechnology Technology {
            get {
                if(technology_id == null) {
                    return null;
                } else {
                    return G.technologyTree.GetTechnology((int)technology_id);
                }
            }
        }
    }

    public class TechnologyGridGraphics : ITechnologyGridGraphics
    {
        public TechnologyGridGraphics(string bg, string cbg, string cl)
        {
            BackgroundGraphic = bg;
            ConfirmBackgroundGraphic = cbg;
            ClassIconGraphic = cl;
        }
        public string BackgroundGraphic {
            get;
            private set;
        }
        public string ConfirmBackgroundGraphic {
            get;
            private set;
        }
        public string ClassIconGraphic {
            get;
            private set;
        }
    }
}
