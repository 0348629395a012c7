/*
 * Keeps, for a technology grid of Width by Height tiles, a row-major list of cell controllers and
 * a parallel list of link flags saying which sides of each cell show a connector. The constructor
 * and UpdateGridInfo build the flags tile by tile, rows from top down and left to right, and
 * CreateRelationCell reads the already-built flags of the upper and left neighbours through
 * GetCellRelate, so that order matters. SearchDirectionCell walks the grid recursively from a tile
 * toward one side, passing through tiles without a technology, and reports whether it reaches a
 * root cell or an unlocked or available technology. Controllers are registered with SetCellCtrl,
 * set up again by UpdateGridInfo and disposed by Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sisters;
using UnityEngine;
using DataModel;

// 技術ツリー画面のセル管理コントローラ
public class TechnologyTreeTileCtrl : IDisposable {

	/// <summary>
	/// X and Y are null only for a position outside the grid, as returned by GetCellRelate; the
	/// four flags mark sides that show a link.
	/// </summary>
	public struct RelationalTreeCell
	{
		/// <summary>
		/// null設定が可能なint型
		/// </summary>
		public int? X;
		/// <summary>
		/// null設定が可能なint型
		/// </summary>
		public int? Y;
		public bool Top;
		public bool Right;
		public bool Bottom;
		public bool Left;

		/// <summary>
		/// Parameter order is top, right, left, bottom, which differs from the field order.
		/// </summary>
		public RelationalTreeCell(int? x, int? y, bool top, bool right, bool left, bool bottom) {
			X = x;
			Y = y;
			Top = top;
			Right = right;
			Left = left;
			Bottom = bottom;
		}
	}

	IList<TechnologyTreeCellBase> cells = null;
	IList<RelationalTreeCell> relates = null;
	ITechnologyGrid currentGrid = null;
	ITechnologyGridTile info = null;
	readonly int width = 0;
	readonly int height = 0;
	/// <summary>
	/// Count of slots in both lists, width times height.
	/// </summary>
	readonly int length = 0;


	public TechnologyTreeTileCtrl(ITechnologyGrid grid) {
		currentGrid = grid;
		width = grid.Width;
		height = grid.Heigth;
		length = width * height;

		int size = width * height;
		cells = new List<TechnologyTreeCellBase>(size);
		relates = new List<RelationalTreeCell>(size);
		for (int y = 0; y < height; ++y) {
			for (int x = 0; x < width; ++x) {
				cells.Add(null);
				// Tiles is indexed [x][y], but the lists are row-major: with width 4, tile (1,2)
				// lands at 1 + 2*4 = 9.
				relates.Add(CreateRelationCell(currentGrid.Tiles[x][y]));
			}
		}
	}

	public int Width {
		get { return width;  }
	}
	public int Height {
		get { return height; }
	}

	/// <summary>
	/// Returns false and changes nothing when the size differs; otherwise rebuilds every link flag
	/// and re-runs Setup on each registered controller with the new tile and flags.
	/// </summary>
	public bool UpdateGridInfo(ITechnologyGrid grid) {
		if (grid.Width != width || grid.Heigth != height)
			return false;

		currentGrid = grid;
		int size = width * height;
		// Cleared and refilled in the same order, so each cell's upper and left neighbours are
		// already rebuilt when CreateRelationCell looks them up.
		relates.Clear();
		for (int y = 0; y < height; ++y) {
			for (int x = 0; x < width; ++x) {
				ITechnologyGridTile info = currentGrid.Tiles[x][y];
				RelationalTreeCell relation = CreateRelationCell(info);
				TechnologyTreeCellBase ctrl = GetCellCtrl(x, y);
				if ((null != ctrl)) {
					ctrl.Setup(info, relation);
				} 
				relates.Add(relation);
			}
		}

		return true;
	}

	public ITechnologyGridTile GetTile(int x, int y) {
		if (x > width || y > height) {
			throw new Exception(string.Format("GetTile input ({0}, {1}) is out of index..", x, y));
		}
		return currentGrid.Tiles[x][y];
	}

	public TechnologyTreeCellBase GetCellCtrl(int x, int y) {

		// Positions outside the grid give null instead of throwing, so callers can probe past an
		// edge.
		if (x < 0 || width <= x || y < 0 || height <= y) {
			return null;
		}

		int i = x + (y * width);

		if (i >= cells.Count) {
			throw new Exception(string.Format("GetCellCtrl input ({0}, {1}) is out of index..", x, y));
		}

		return cells[i];
	}

	public TechnologyTreeCellBase GetCellCtrl(ITechnology techInfo) {
		if (techInfo == null)
			return null;

		// Linear scan comparing technologies by reference; the first match wins.
		foreach (var cell in cells) {
			if (null == cell)
				continue;

			if (cell.TechInfo == null)
				continue;

			if (cell.TechInfo.Technology == null)	//技術の無いセルの場合nullが入ってる
				continue;

			if (cell.TechInfo.Technology == techInfo)
				return cell;
		}
		return null;
	}

	public RelationalTreeCell GetCellRelate(int x, int y) {
		if (x < 0 || width <= x || y < 0 || height <= y) {
			// An outside position yields null coordinates and no links, which CreateRelationCell
			// treats as no known neighbour.
			return new RelationalTreeCell(null, null, false, false, false, false);
		}

		int i = x + (y * width);

		if (i >= relates.Count) {
			throw new Exception(string.Format("GetCellCtrl input ({0}, {1}) is out of index..", x, y));
		}

		return relates[i] ;
	}

	public void SetCellCtrl(int x, int y, TechnologyTreeCellBase ctrl) {
		if (x < 0 || width <= x || y < 0 || height <= y) {
			throw new Exception(string.Format("GetCellCtrl input ({0}, {1}) is out of index..", x, y));
		}

		int i = x + (y * width);

		if (i >= length) {
			throw new Exception(string.Format("GetCellCtrl input ({0}, {1}) is out of index..", x, y));
		}

		// Replaces any controller already in the slot without disposing it.
		cells[i] = ctrl;
	}

	public void Dispose() {
		foreach (var cell in cells) {
			if (null == cell)
				continue;

			cell.Dispose();
		}
		cells.Clear();
		currentGrid = null;
		relates = null;
	}

	RelationalTreeCell CreateRelationCell(ITechnologyGridTile currentTileInfo) {
		// セル自身が装飾用の場合は矢印の表示無し
		bool isDummyTile = (currentTileInfo.Mesh == TechnologyTileMesh.EMPTY) || (currentTileInfo.Mesh == TechnologyTileMesh.DOT);
		if (isDummyTile) {
			return new RelationalTreeCell(currentTileInfo.X, currentTileInfo.Y, false, false, false, false);
		}

		bool isStrengthenTech = currentTileInfo.Technology != null && currentTileInfo.Technology.IsStrengthenTech;
		bool isUnlockedTech = currentTileInfo.Technology != null &&
			(currentTileInfo.Technology.UnlockStatus == TechnologyUnlockStatus.ALREADY_UNLOCKED ||
			 currentTileInfo.Technology.UnlockStatus == TechnologyUnlockStatus.AVAILABLE);

		// 未解禁の技術セル(強化技術を除く)は矢印の表示無し
		if (currentTileInfo.Technology != null && isUnlockedTech == false && isStrengthenTech == false) {
			return new RelationalTreeCell(currentTileInfo.X, currentTileInfo.Y, false, false, false, false);
		}

		bool top   = false;
		bool right = false;
		bool left  = false;
		bool bottom= false;

		if (currentTileInfo.Mesh.ExistTopCell() == true) {
			// The upper neighbour was built earlier in this pass; if it lies inside the grid and
			// shows no bottom link, top stays off so the pair matches, otherwise the grid is
			// searched upward.
			RelationalTreeCell topRelation = GetCellRelate(currentTileInfo.X, currentTileInfo.Y - 1);
			if (topRelation.X != null && topRelation.Y != null && topRelation.Bottom == false) {
				top = false;
			}
			else {
				top = SearchDirectionCell(currentTileInfo, 0);
			}
		}
		if (currentTileInfo.Mesh.ExistBottomCell() == true) {
			// Lower and right neighbours aren't built yet in this pass, so those sides are always
			// searched directly.
			bottom = SearchDirectionCell(currentTileInfo, 2);
		}
		if (currentTileInfo.Mesh.ExistLeftCell() == true) {
			RelationalTreeCell topRelation = GetCellRelate(currentTileInfo.X - 1, currentTileInfo.Y);
			if (topRelation.X != null && topRelation.Y != null && topRelation.Right == false) {
				left = false;
			}
			else {
				left = SearchDirectionCell(currentTileInfo, 3);
			}
		}
		if (currentTileInfo.Mesh.ExistRightCell() == true) {
			right = SearchDirectionCell(currentTileInfo, 1);
		}

		// A root cell shows its top link when it links down or right; e.g. bottom false, right
		// true gives top true.
		if (currentTileInfo.Mesh.IsRootCell()) {
			//topにセルを表示する条件は中のRoot直下にセルが存在するかdown and right
			top = bottom || right;
		}

		// 技術の無いセル、または強化技術のセルで上方向の矢印が無い場合は左右の矢印から判定する
		if (currentTileInfo.Technology == null || isStrengthenTech) {
			// For a tile with no technology, or one with an unlocked strengthen technology, top
			// falls back to left or right; for a locked strengthen technology, left and right
			// survive only if both are set, e.g. left true and right false turns both off.
			if (top == false && currentTileInfo.Mesh.IsRootCell() == false && currentTileInfo.Mesh.ExistTopCell() == false) {
				if (currentTileInfo.Technology == null || isUnlockedTech) {
					top = left || right;
				}
				else {
					left = left && right;
					right = left;
				}
			}
		}
		
		return new RelationalTreeCell(currentTileInfo.X, currentTileInfo.Y, top, right, left, bottom);
	}

	/// <summary>
	/// Directions are 0 up, 1 right, 2 down, 3 left; the result is false when the tile's mesh has
	/// no neighbour on that side.
	/// </summary>
	bool SearchDirectionCell(ITechnologyGridTile currentTileInfo, int direction) {
		int dirctionLoc = 0;
		bool isFoundUnlock = false;
		ITechnologyGridTile result;
		switch (direction) {
			case 0:
			if (currentTileInfo.Mesh.ExistTopCell()) {
				dirctionLoc = currentTileInfo.Y - 1;
				result = currentGrid.Tiles[currentTileInfo.X][dirctionLoc];
				// Going up, a root cell counts as reached, and a technology tile ends the walk,
				// counting only if it is unlocked or available; an empty tile keeps searching up
				// or left.
				if (result.Mesh.IsRootCell()) {
					isFoundUnlock = true;
				}
				else if (result.Technology != null) {
					if (result.Technology.IsUnlocked || result.Technology.UnlockStatus == TechnologyUnlockStatus.AVAILABLE) {
						isFoundUnlock = true;
					}
				}
				else {
					isFoundUnlock = SearchDirectionCell(result, 0) || SearchDirectionCell(result, 3);
				}
			}
			break;

			case 1:
			if (currentTileInfo.Mesh.ExistRightCell()) {
				dirctionLoc = currentTileInfo.X + 1;
				result = currentGrid.Tiles[dirctionLoc][currentTileInfo.Y];
				if (result.Mesh.IsRootCell()) {
					isFoundUnlock = true;
				}
				else if (result.Technology != null) {
					if (result.Technology.IsUnlocked || result.Technology.UnlockStatus == TechnologyUnlockStatus.AVAILABLE) {
						isFoundUnlock = true;
					}
					// A locked strengthen technology doesn't end the walk to the right; the search
					// continues up, right or down from it.
					if (isFoundUnlock == false && result.Technology != null && result.Technology.IsStrengthenTech) {
						isFoundUnlock = SearchDirectionCell(result, 0) || SearchDirectionCell(result, 1) || SearchDirectionCell(result, 2);
					}
				}
				else {
					isFoundUnlock = SearchDirectionCell(result, 1) || SearchDirectionCell(result, 2);
				}
			}
			break;

			case 2:
			// 下のセルは、上のセルと同じアルゴリズムを通さないよう個別に探索する
			if (currentTileInfo.Mesh.ExistBottomCell()) {
				dirctionLoc = currentTileInfo.Y + 1;
				result = currentGrid.Tiles[currentTileInfo.X][dirctionLoc];
				// Going down, a technology tile counts only if it is unlocked or available, and an
				// empty tile keeps searching down or right.
				if (result.Technology != null) {
					if (result.Technology.IsUnlocked || result.Technology.UnlockStatus == TechnologyUnlockStatus.AVAILABLE) {
						isFoundUnlock = true;
					}
				}
				else {
					isFoundUnlock = SearchDirectionCell(result, 2) || SearchDirectionCell(result, 1);
				}
			}
			break;

			case 3:
			if (currentTileInfo.Mesh.ExistLeftCell()) {
				dirctionLoc = currentTileInfo.X - 1;
				result = currentGrid.Tiles[dirctionLoc][currentTileInfo.Y];
				// Going left, reaching any tile in row 0 counts as found, whatever it holds.
				if (result.Y == 0) {
					isFoundUnlock = true;
				}
				else if (result.Technology != null) {
					if (result.Technology.IsUnlocked || result.Technology.UnlockStatus == TechnologyUnlockStatus.AVAILABLE) {
						isFoundUnlock = true;
					}
					if (isFoundUnlock == false && result.Technology != null && result.Technology.IsStrengthenTech) {
						// A locked strengthen technology on the left continues the search down,
						// left or up from it.
						isFoundUnlock = SearchDirectionCell(result, 2) || SearchDirectionCell(result, 3) || SearchDirectionCell(result, 0);
					}
				}
				else {
					isFoundUnlock = SearchDirectionCell(result, 3) || SearchDirectionCell(result, 0);
				}
			}
			break;
		}

		return isFoundUnlock;
	}
}
