/*
 * Shows placement tiles on the city grid while a building is placed or moved. Create computes
 * which cells are occupied, ignoring the building with the given id so that it does not block its
 * own cells. It then instantiates one tile prefab under World/Grid for each free cell. Destory
 * destroys every tile created so far. Tiles accumulate if Create runs again without Destory in
 * between.
 */
using System.Collections.Generic;
using UnityEngine;
using Home;

namespace Home {
    public class BuildGridCtrl : MonoBehaviour {
        private GameObject gridViewRoot;
        private GameObject gridTile;
        private List<GameObject> gridTileList = new List<GameObject>();

        private void Awake() {
            gridViewRoot = GameObject.Find("World/Grid");
            // Both lookups happen in Awake, so Create can only work after this component has
            // woken.
            gridTile = Resources.Load("Prefabs/Models/BuildGuide/GridTile 10") as GameObject;
        }

        public void Create(int buildId) {
            bool[,] buildingInfo = CreateBuildingInfo(buildId);

            // Walks every cell and places tiles only on cells not marked occupied.
            for (int sizeX = 0; sizeX < DataModel.Constants.CITY_SIZE_X; sizeX++) {
                for (int sizeY = 0; sizeY < DataModel.Constants.CITY_SIZE_Y; sizeY++) {
                    // 配置できないタイルがあれば設置しない
                    if (buildingInfo[sizeX, sizeY]) {
                        continue;
                    }

                    // Cell (x, y) maps to world position (x*10, 0.5, y*10); cell (2, 3) lands at
                    // (20, 0.5, 30).
                    GameObject build = Instantiate(gridTile,
                                                new Vector3(sizeX, 0.05f, sizeY) * 10, // 10はタイル1マスの幅
                                                Quaternion.identity);

                    build.transform.parent = gridViewRoot.transform;

                    // Kept so Destory can remove exactly the tiles this component created.
                    gridTileList.Add(build);
                }
            }
        }

        public void Destory() {
            foreach (GameObject tile in gridTileList) {
                GameObject.Destroy(tile);
            }

            gridTileList.Clear();
        }

        /// <summary>
        /// Sets true on each cell covered by a building; with the default of -1, a building is
        /// skipped only if its id equals -1.
        /// </summary>
        private bool[,] CreateBuildingInfo(int leaveId = -1) {
            bool[,] result = new bool[DataModel.Constants.CITY_SIZE_X, DataModel.Constants.CITY_SIZE_Y];

            // 全タイルを配置可能で初期化
            for (int x = 0; x < DataModel.Constants.CITY_SIZE_X; x++) {
                for (int y = 0; y < DataModel.Constants.CITY_SIZE_Y; y++) {
                    result[x, y] = false;
                }
            }

            List<int> buildIds = Model.Instance.D.City.GetBuildingIds();
            foreach (int buildId in buildIds) {
                // 指定したbuildIdの建物は建物情報に含めない
                if (buildId == leaveId) {
                    continue;
                }

                DataModel.IBuilding building = Model.Instance.D.City.GetBuilding(buildId);
                // The footprint size comes from the building's class, and X, Y is the footprint
                // cell with the smallest coordinates.
                int size = Model.Instance.D.City.GetBuildingSize(building.BuildingClassId);

                // 置いた場所に建物を配置できないようにする
                switch (size) {
                    case DataModel.Constants.BUILDING_TILE_SIZE1:
                        // Each covered cell is written only if it lies below the grid's upper
                        // edges, so footprints hanging off the far side are cut off.
                        if (building.X < DataModel.Constants.CITY_SIZE_X && building.Y < DataModel.Constants.CITY_SIZE_Y) {
                            result[building.X, building.Y] = true;
                        }
                        break;

                    case DataModel.Constants.BUILDING_TILE_SIZE2:
                        // Marks a 2 by 2 block growing toward +X and +Y from X, Y.
                        if (building.X < DataModel.Constants.CITY_SIZE_X && building.Y < DataModel.Constants.CITY_SIZE_Y) {
                            result[building.X, building.Y] = true;
                        }

                        if (building.X + 1 < DataModel.Constants.CITY_SIZE_X && building.Y < DataModel.Constants.CITY_SIZE_Y) {
                            result[building.X + 1, building.Y] = true;
                        }

                        if (building.X < DataModel.Constants.CITY_SIZE_X && building.Y + 1 < DataModel.Constants.CITY_SIZE_Y) {
                            result[building.X, building.Y + 1] = true;
                        }

                        if (building.X + 1 < DataModel.Constants.CITY_SIZE_X && building.Y + 1 < DataModel.Constants.CITY_SIZE_Y) {
                            result[building.X + 1, building.Y + 1] = true;
                        }
                        break;

                    case DataModel.Constants.BUILDIGN_TILE_SIZE4:
                        // Uses the constant itself as the side length of the square; a size
                        // matching none of the cases marks nothing.
                        for (int i = 0; i < DataModel.Constants.BUILDIGN_TILE_SIZE4; i++) {
                            for (int j = 0; j < DataModel.Constants.BUILDIGN_TILE_SIZE4; j++) {
                                if (building.X + i < DataModel.Constants.CITY_SIZE_X && building.Y + j < DataModel.Constants.CITY_SIZE_Y) {
                                    result[building.X + i, building.Y + j] = true;
                                }
                            }
                        }
                        break;
                }
            }

            return result;
        }
    }
}
