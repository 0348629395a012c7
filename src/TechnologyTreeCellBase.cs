/*
 * Lays out the connector lines of one technology-tree cell in a UI built from UISprite widgets.
 * Setup takes a grid tile and a set of neighbour flags and picks a vertical centre for the cell
 * from its technology. It then hides every line sprite and turns back on only those the tile's
 * mesh shape needs. CreateLine draws the plain connectors from the mesh alone, while
 * CreateActiveLine draws a second set only toward the sides the relation marks. All lengths derive
 * from CellOffset (144 by 224 per cell, so 72 and 112 from centre to edge) plus the fixed offsets
 * below, and Dispose clears the tile and hands the object to ResourceManager.Unspawn.
 */
using UnityEngine;

/// <summary>
/// TechnologyTree cell base.
/// </summary>
public class TechnologyTreeCellBase : MonoBehaviour
{
	// line
	[SerializeField] protected UISprite vlineSprite;
	/// <summary>
	/// CreateLine only ever shows these two plain sprites; each is re-pivoted, moved and resized
	/// per mesh, so one sprite may stand for a full, half or corner segment.
	/// </summary>
	[SerializeField] protected UISprite hlineSprite;
	/// <summary>
	/// CreateActiveLine shows these four sprites, one per side; their pivots are never set in this
	/// class, so the direction each grows from the position given to it depends on how the sprites
	/// are configured.
	/// </summary>
	[SerializeField] protected UISprite activeTLine;
	[SerializeField] protected UISprite activeBLine;
	[SerializeField] protected UISprite activeLLine;
	[SerializeField] protected UISprite activeRLine;

	//--------------------------------------------------------------------------------
	#region const
	public static Vector2 CellOffset = new Vector2(144f,  224f);
	#endregion

	#region protected member
	/// <summary>
	/// Chosen in Setup before any line is drawn and read by both line builders; its y is 36 for
	/// normal and root cells and -36 for strengthen cells, and its x and z are always 0.
	/// </summary>
	protected Vector3 cellCenterPosition;
	/// <summary>
	/// Null until Setup and again after Dispose; isSetUp tests this field, so each builder throws
	/// while it is null.
	/// </summary>
	protected DataModel.ITechnologyGridTile info;

	// line margin
	protected readonly int LineMargine = 4;

	// offset
	protected readonly Vector2 NormalCellPosition = new Vector2(  0f, 36f);
	/// <summary>
	/// Strengthen cells sit 36 below the tile centre rather than 36 above, so every length built
	/// from cellCenterPosition.y shifts by 72 for them; a line from the centre to the top edge is
	/// 112 - (-36) = 148 instead of 76.
	/// </summary>
	protected readonly Vector2 StrenghenCellPosition = new Vector2(  0f,  -36f);
	/// <summary>
	/// Same value as NormalCellPosition; Setup gives it to tiles with no technology, and the root
	/// meshes read it directly.
	/// </summary>
	protected readonly Vector2 RootCellPosition   = new Vector2(  0f,   36f);
	/// <summary>
	/// Horizontal connectors of non-root meshes run this far above the cell centre, so they sit at
	/// y 52 for a normal cell and y -20 for a strengthen cell.
	/// </summary>
	protected readonly float   CellHorisontalLineOffset = 16f;
	/// <summary>
	/// Root meshes draw their horizontal connectors at this fixed y, independent of
	/// cellCenterPosition.
	/// </summary>
	protected readonly float   CellRootHorisontalLineOffset = -84f;
	#endregion

	#region property
	/// <summary>
	/// Gets the technology info.
	/// </summary>
	/// <value>The technology info.</value>
	public DataModel.ITechnologyGridTile TechInfo { get { return this.info; } }

	/// <summary>
	/// Gets a value indicating whether this instance is set up.
	/// </summary>
	/// <value><c>true</c> if this instance is set up; otherwise, <c>false</c>.</value>
	private bool isSetUp { get { return !(null == this.info); } }
	#endregion

	//--------------------------------------------------------------------------------


	#region public method

	/// <summary>
	/// Setup the specified technology tile info.
	/// </summary>
	/// <param name="info">Technology info.</param>
	/// <param name="relation">Relation to the neighbouring cells.</param>
	public void Setup( DataModel.ITechnologyGridTile info, TechnologyTreeTileCtrl.RelationalTreeCell relation )
	{
		// A null tile is refused before any state changes, so the cell keeps whatever it showed
		// before.
		if ( null == info )
		{
			throw new System.Exception("TechnologyTreeCell has not information..");
		}

		this.info = info;

		// set up tile info
		if ( null == this.info.Technology )
		{
			// A tile with no technology is laid out as a root cell.
			cellCenterPosition = RootCellPosition;
		}
		else
		{
			// Reached only when Technology is present, so Technology is never dereferenced while
			// null.
			if ( this.info.Technology.IsStrengthenTech )
			{
				cellCenterPosition = StrenghenCellPosition;
			}
			else
			{
				cellCenterPosition = NormalCellPosition;
			}
		}

		// Every sprite is hidden first because the builders below only switch sprites on; a cell
		// set up again with another mesh would otherwise keep lines from its earlier setup. info
		// must already be assigned, since each builder throws while it is null.
		HideObject();
		CreateCell();
		CreateLine();
		CreateActiveLine( relation );
	}

	/// <summary>
	/// Afterwards the cell has no tile, so any builder throws until Setup runs again, and TechInfo
	/// returns null in the meantime.
	/// </summary>
	public virtual void Dispose()
	{
		info = null;
		ResourceManager.Unspawn( gameObject );
	}
	#endregion



	#region protected method

	/// <summary>
	/// Hides the object.
	/// </summary>
	protected virtual void HideObject()
	{
		// line
		vlineSprite.gameObject.SetActive( false );
		// Hides all six sprites unconditionally; overrides must still reach these lines or lines
		// from an earlier setup stay visible.
		hlineSprite.gameObject.SetActive( false );

		// active line
		activeTLine.gameObject.SetActive( false );
		activeBLine.gameObject.SetActive( false );
		activeLLine.gameObject.SetActive( false );
		activeRLine.gameObject.SetActive( false );
	}

	/// <summary>
	/// Create cell.
	/// </summary>
	protected virtual void CreateCell()
	{
		// The base checks only that Setup stored a tile and draws nothing; Setup calls it between
		// hiding the sprites and drawing the lines.
		if ( false == isSetUp )
		{
			throw new System.Exception( string.Format("{0} not set up..", gameObject.name));
		}
	}

	/// <summary>
	/// cell <-> cell line.
	/// </summary>
	private void CreateLine()
	{
		// Setup always sets info before calling this, so the guard fires only when the method is
		// reached some other way.
		if ( false == isSetUp )
		{
			throw new System.Exception( string.Format("{0} not set up..", gameObject.name) );
		}

		// Positions are cell-local, with y 0 at the tile centre and the edges at ±72 horizontally
		// and ±112 vertically; the int casts truncate, but every value the current constants
		// produce is whole.
		switch( info.Mesh )
		{
			// Full-height line centred on the tile, spanning -112 to 112 whatever the cell type.
			case Sisters.TechnologyTileMesh.STRAIGHT_VERTICAL:
			case Sisters.TechnologyTileMesh.STRAIGHT_VERTICAL_DOT:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Center;
				vlineSprite.transform.localPosition = Vector3.zero;
				vlineSprite.height = (int)CellOffset.y;
				break;

			// Full-width line at the connector height; for a normal cell it spans x -72 to 72 at y
			// 52.
			case Sisters.TechnologyTileMesh.STRAIGHT_HORIZONTAL:
				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Center;
				hlineSprite.transform.localPosition = new Vector3( 0, cellCenterPosition.y + CellHorisontalLineOffset, 0 );
				hlineSprite.width = (int)CellOffset.x;
				break;

			// Bottom-pivoted at the centre and reaching the top edge: a normal cell gets height
			// 112 - 36 = 76, covering y 36 to 112, and a strengthen cell gets 148, covering -36 to
			// 112.
			case Sisters.TechnologyTileMesh.STRAIGHT_VERTICAL_DOT_DOWN:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Bottom;
				vlineSprite.transform.localPosition = new Vector3( 0, cellCenterPosition.y, 0 );
				vlineSprite.height = (int)(CellOffset.y / 2f - cellCenterPosition.y);
				break;
			// Top-pivoted at the centre and reaching the bottom edge: a normal cell gets 112 + 36
			// = 148, covering y 36 down to -112.
			case Sisters.TechnologyTileMesh.STRAIGHT_VERTICAL_DOT_UP:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Top;
				vlineSprite.transform.localPosition = new Vector3( 0, cellCenterPosition.y, 0 );
				vlineSprite.height = (int)(CellOffset.y / 2f + cellCenterPosition.y);
				break;

			// Both full lines at once, with the horizontal one at the connector height rather than
			// at the centre.
			case Sisters.TechnologyTileMesh.CROSS:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Center;
				vlineSprite.transform.localPosition = Vector3.zero;
				vlineSprite.height = (int)CellOffset.y;

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Center;
				hlineSprite.transform.localPosition = new Vector3( 0, cellCenterPosition.y + CellHorisontalLineOffset, 0 );
				hlineSprite.width = (int)CellOffset.x;
				break;

			// Corner joining the top and left edges. For a normal cell the vertical starts at 36 +
			// 16 - 4 = 48 with height (112 - 36 - 16) + 4 = 64, reaching 112. The horizontal,
			// right-pivoted at x 4, is 72 + 4 = 76 wide and spans -72 to 4 at y 52, so each
			// segment runs 4 units past the corner at (0, 52).
			case Sisters.TechnologyTileMesh.L_BOTTOM_LEFT:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Bottom;
				vlineSprite.transform.localPosition = new Vector3( 0, cellCenterPosition.y + CellHorisontalLineOffset - LineMargine, 0);
				vlineSprite.height = (int)(CellOffset.y / 2f - cellCenterPosition.y - CellHorisontalLineOffset) + LineMargine;

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Right;
				hlineSprite.transform.localPosition = new Vector3(LineMargine, cellCenterPosition.y + CellHorisontalLineOffset, 0);
				hlineSprite.width = (int)(CellOffset.x / 2) + LineMargine;
				break;
			// Same vertical as the bottom-left corner, with the horizontal left-pivoted at x -4 so
			// it spans -4 to 72.
			case Sisters.TechnologyTileMesh.L_BOTTOM_RIGHT:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Bottom;
				vlineSprite.transform.localPosition = new Vector3( 0, cellCenterPosition.y + CellHorisontalLineOffset - LineMargine, 0);
				vlineSprite.height = (int)(CellOffset.y / 2f - cellCenterPosition.y - CellHorisontalLineOffset) + LineMargine;

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Left;
				hlineSprite.transform.localPosition = new Vector3( -LineMargine, cellCenterPosition.y + CellHorisontalLineOffset, 0 );
				hlineSprite.width = (int)(CellOffset.x / 2) + LineMargine;
				break;
			// Corner joining the bottom and left edges, built from NormalCellPosition rather than
			// cellCenterPosition, so every cell type gets the same shape. The vertical is
			// top-pivoted at 36 + 16 + 4 = 56 with height (112 + 36 + 16) + 4 = 168, reaching
			// -112, and the horizontal spans -72 to 4 at y 52.
			case Sisters.TechnologyTileMesh.L_TOP_LEFT:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Top;
				vlineSprite.transform.localPosition = new Vector3( 0, NormalCellPosition.y + CellHorisontalLineOffset + LineMargine,0);
				vlineSprite.height = (int)(CellOffset.y / 2f + NormalCellPosition.y + CellHorisontalLineOffset) + LineMargine;

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Right;
				hlineSprite.transform.localPosition = new Vector3( LineMargine, NormalCellPosition.y + CellHorisontalLineOffset, 0 );
				hlineSprite.width = (int)(CellOffset.x / 2) + LineMargine;
				break;
			// Same vertical as L_TOP_LEFT, with the horizontal spanning -4 to 72.
			case Sisters.TechnologyTileMesh.L_TOP_RIGHT:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Top;
				vlineSprite.transform.localPosition = new Vector3( 0, NormalCellPosition.y + CellHorisontalLineOffset + LineMargine, 0 );
				vlineSprite.height = (int)( CellOffset.y / 2f + NormalCellPosition.y + CellHorisontalLineOffset) + LineMargine;

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Left;
				hlineSprite.transform.localPosition = new Vector3( -LineMargine, NormalCellPosition.y + CellHorisontalLineOffset, 0 );
				hlineSprite.width = (int)(CellOffset.x / 2) + LineMargine;
				break;

			// Full-width line at y 52 plus a vertical from there up to the top edge, whose height
			// 112 - 36 - 16 = 60 covers 52 to 112. Both use NormalCellPosition, so strengthen
			// cells get the same heights.
			case Sisters.TechnologyTileMesh.T_HORIZONTAL_DOWN:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Bottom;
				vlineSprite.transform.localPosition = new Vector3( 0, NormalCellPosition.y + CellHorisontalLineOffset, 0 );
				vlineSprite.height = (int)(CellOffset.y / 2f - NormalCellPosition.y - CellHorisontalLineOffset);

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Center;
				hlineSprite.transform.localPosition = new Vector3( 0, NormalCellPosition.y + CellHorisontalLineOffset, 0 );
				hlineSprite.width = (int)CellOffset.x;
				break;
			// Full-width line at y 52 plus a vertical down to the bottom edge, whose height 112 +
			// 36 + 16 = 164 covers 52 to -112.
			case Sisters.TechnologyTileMesh.T_HORIZONTAL_UP:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Top;
				vlineSprite.transform.localPosition = new Vector3( 0, NormalCellPosition.y + CellHorisontalLineOffset, 0 );
				vlineSprite.height = (int)(CellOffset.y / 2f + NormalCellPosition.y + CellHorisontalLineOffset);

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Center;
				hlineSprite.transform.localPosition = new Vector3( 0, NormalCellPosition.y + CellHorisontalLineOffset, 0 );
				hlineSprite.width = (int)CellOffset.x;
				break;

			// Full-height vertical plus a half-width horizontal right-pivoted at x 0, spanning -72
			// to 0 at the connector height.
			case Sisters.TechnologyTileMesh.T_VERTICAL_LEFT:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Center;
				vlineSprite.transform.localPosition = Vector3.zero;
				vlineSprite.height = (int)CellOffset.y;

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Right;
				hlineSprite.transform.localPosition = new Vector3( 0, cellCenterPosition.y + CellHorisontalLineOffset, 0);
				hlineSprite.width = (int)(CellOffset.x / 2);
				break;
			// Same vertical, with the half horizontal left-pivoted at x 0 so it spans 0 to 72.
			case Sisters.TechnologyTileMesh.T_VERTICAL_RIGHT:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Center;
				vlineSprite.transform.localPosition = Vector3.zero;
				vlineSprite.height = (int)CellOffset.y;

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Left;
				hlineSprite.transform.localPosition = new Vector3( 0, cellCenterPosition.y + CellHorisontalLineOffset, 0 );
				hlineSprite.width = (int)(CellOffset.x / 2);
				break;

			// Top-pivoted at y 36 with height 112 + 36 = 148, running from the root position down
			// to the bottom edge.
			case Sisters.TechnologyTileMesh.I_ROOT_VERTICAL:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Top;
				vlineSprite.transform.localPosition = new Vector3( 0, RootCellPosition.y, 0);
				vlineSprite.height = (int)(CellOffset.y / 2f + RootCellPosition.y);
				break;
			// Full-width line at the fixed root height y -84.
			case Sisters.TechnologyTileMesh.I_ROOT_HORIZONTAL:
				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Center;
				hlineSprite.transform.localPosition = new Vector3( 0, CellRootHorisontalLineOffset, 0 );
				hlineSprite.width = (int)CellOffset.x;
				break;
			// Corner at (0, -84). The vertical is top-pivoted at -84 + 4 = -80 with height (112 -
			// 84) + 4 = 32, reaching the bottom edge at -112, and the horizontal is right-pivoted
			// at x 4, 76 wide, spanning -72 to 4.
			case Sisters.TechnologyTileMesh.L_ROOT_BOTTOM_LEFT:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Top;
				vlineSprite.transform.localPosition = new Vector3( 0, CellRootHorisontalLineOffset + LineMargine, 0);
				vlineSprite.height = (int)(CellOffset.y / 2f + CellRootHorisontalLineOffset) + LineMargine;

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Right;
				hlineSprite.transform.localPosition = new Vector3( LineMargine, CellRootHorisontalLineOffset, 0);
				hlineSprite.width = (int)(CellOffset.x / 2) + LineMargine;
				break;
			// Vertical from y 36 down to the bottom edge (height 148), plus a half-width
			// horizontal left-pivoted at x 0 that spans 0 to 72 at y -84; neither segment adds the
			// margin here.
			case Sisters.TechnologyTileMesh.L_ROOT_BOTTOM_RIGHT:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Top;
				vlineSprite.transform.localPosition = new Vector3( 0, RootCellPosition.y, 0 );
				vlineSprite.height = (int)(CellOffset.y / 2f + RootCellPosition.y);

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Left;
				hlineSprite.transform.localPosition = new Vector3( 0, CellRootHorisontalLineOffset, 0 );
				hlineSprite.width = (int)(CellOffset.x / 2);
				break;
			// Full-width line at y -84 plus a vertical from it down to the bottom edge, whose
			// height 112 - 84 = 28 covers -84 to -112.
			case Sisters.TechnologyTileMesh.T_ROOT_HORIZONTAL_DOWN:
				vlineSprite.gameObject.SetActive( true );
				vlineSprite.pivot = UIWidget.Pivot.Top;
				vlineSprite.transform.localPosition = new Vector3( 0, CellRootHorisontalLineOffset, 0);
				vlineSprite.height = (int)(CellOffset.y / 2f + CellRootHorisontalLineOffset);

				hlineSprite.gameObject.SetActive( true );
				hlineSprite.pivot = UIWidget.Pivot.Center;
				hlineSprite.transform.localPosition = new Vector3( 0, CellRootHorisontalLineOffset, 0);
				hlineSprite.width = (int)CellOffset.x;
				break;
			// Any other mesh value only logs the object name and mesh, leaving all plain lines
			// hidden.
			default:
				Debug.LogWarning( string.Format("{0} -> {1}",
				                                gameObject.name,
				                                info.Mesh.ToString()) );
				break;
		}		
	}

	/// <summary>
	/// Creates the line of the active.
	/// </summary>
	/// <param name="relation">Relation to the neighbouring cells.</param>
	private void CreateActiveLine( TechnologyTreeTileCtrl.RelationalTreeCell relation )
	{
		// Same guard as in CreateLine; inside Setup, info is already set by this point.
		if ( false == isSetUp )
		{
			throw new System.Exception( string.Format("{0} not set up..", gameObject.name) );
		}

		// Each segment is shown only when the matching relation flag is true, except under
		// I_ROOT_VERTICAL. Lengths follow the same edge arithmetic as CreateLine, but only the
		// anchor is set here, since the active sprites' pivots come from their configuration.
		switch( info.Mesh )
		{
			// cell1<->cell1
			case Sisters.TechnologyTileMesh.STRAIGHT_VERTICAL:
			// The full height is split at the cell centre: a normal cell gets 112 - 36 = 76 above
			// and 112 + 36 = 148 below, summing to the 224 cell height, and a strengthen cell gets
			// 148 and 76.
			case Sisters.TechnologyTileMesh.STRAIGHT_VERTICAL_DOT:
				if ( relation.Top )
				{
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = cellCenterPosition;
					activeTLine.height = (int)(CellOffset.y / 2f - cellCenterPosition.y);
				}

				if ( relation.Bottom )
				{
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = cellCenterPosition;
					activeBLine.height = (int)(CellOffset.y / 2f + cellCenterPosition.y);
				}
				break;
			// Each side is 72 wide from x 0 at the connector height, so both together equal the
			// 144-wide plain line.
			case Sisters.TechnologyTileMesh.STRAIGHT_HORIZONTAL:
				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(0, cellCenterPosition.y + CellHorisontalLineOffset, 0);
					activeLLine.width = (int)(CellOffset.x / 2);
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(0, cellCenterPosition.y + CellHorisontalLineOffset, 0);
					activeRLine.width = (int)(CellOffset.x / 2);
				}
				break;
			// Only a top segment exists, with the same anchor and height as the plain line from
			// the centre to the top edge.
			case Sisters.TechnologyTileMesh.STRAIGHT_VERTICAL_DOT_DOWN:
				if ( relation.Top )
				{
					// bottom <-> top is translate code..
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = cellCenterPosition;
					activeTLine.height = (int)(CellOffset.y / 2f - cellCenterPosition.y);
				}
				break;
			// Only a bottom segment exists, with the same anchor and height as the plain line from
			// the centre to the bottom edge.
			case Sisters.TechnologyTileMesh.STRAIGHT_VERTICAL_DOT_UP:
				if ( relation.Bottom )
				{
					// bottom <-> top is translate code..
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = cellCenterPosition;
					activeBLine.height = (int)(CellOffset.y / 2f + cellCenterPosition.y);
				}
				break;

				// cell1 <-> cell3
			case Sisters.TechnologyTileMesh.CROSS:
				// Vertical halves are anchored 4 units off the centre and lengthened by 4; a
				// normal top half is (112 - 36) + 4 = 80 anchored at y 32, and the bottom half is
				// 152 anchored at 40.
				if ( relation.Top )
				{
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = new Vector3( 0, cellCenterPosition.y - LineMargine, 0);
					activeTLine.height = (int)(CellOffset.y / 2f - cellCenterPosition.y) + LineMargine;
				}

				if ( relation.Bottom )
				{
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3( 0, cellCenterPosition.y + LineMargine, 0);
					activeBLine.height = (int)(CellOffset.y / 2f + cellCenterPosition.y) + LineMargine;
				}

				// Horizontal halves are anchored 4 units past x 0 toward the opposite side and
				// widened by the margin to 76.
				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(LineMargine, cellCenterPosition.y + CellHorisontalLineOffset,0);
					activeLLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(-LineMargine, cellCenterPosition.y + CellHorisontalLineOffset,0);
					activeRLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// The top segment is anchored at the connector height plus the margin (56 for a normal
			// cell), with height 64.
			case Sisters.TechnologyTileMesh.L_BOTTOM_LEFT:
				if ( relation.Top )
				{
					// top <-> bottom is translate
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = new Vector3(0, cellCenterPosition.y + CellHorisontalLineOffset + LineMargine, 0);
					activeTLine.height = (int)(CellOffset.y / 2f - cellCenterPosition.y - CellHorisontalLineOffset) + LineMargine;
				}

				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(-LineMargine, cellCenterPosition.y + CellHorisontalLineOffset,0);
					activeLLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// Same top segment as L_BOTTOM_LEFT; the right arm is anchored at x 4 and is 76 wide.
			case Sisters.TechnologyTileMesh.L_BOTTOM_RIGHT:
				if ( relation.Top )
				{
					// top <-> bottom is translate
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = new Vector3(0, cellCenterPosition.y + CellHorisontalLineOffset + LineMargine, 0);
					activeTLine.height = (int)(CellOffset.y / 2f - cellCenterPosition.y - CellHorisontalLineOffset) + LineMargine;
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(LineMargine, cellCenterPosition.y + CellHorisontalLineOffset,0);
					activeRLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// The top segment runs from the cell centre to the corner plus margin: (52 - 36) + 4 =
			// 20 for a normal cell and (52 + 36) + 4 = 92 for a strengthen cell, because the
			// corner height comes from NormalCellPosition while the anchor follows
			// cellCenterPosition.
			case Sisters.TechnologyTileMesh.L_TOP_LEFT:
				if ( relation.Top )
				{
					// top <-> bottom is translate
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = new Vector3(0, cellCenterPosition.y, 0 );
					activeTLine.height = (int)((NormalCellPosition.y + CellHorisontalLineOffset) - cellCenterPosition.y) + LineMargine;
				}

				// The bottom segment runs from the centre to the bottom edge, 148 for a normal
				// cell.
				if ( relation.Bottom )
				{
					// top <-> bottom is translate
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3(0, cellCenterPosition.y ,0);
					activeBLine.height = (int)(CellOffset.y / 2f + cellCenterPosition.y );
				}

				// The left arm sits at the fixed corner height y 52 whatever the cell type.
				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(LineMargine, NormalCellPosition.y + CellHorisontalLineOffset,0);
					activeLLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// Same vertical segments as L_TOP_LEFT; the right arm at (-4, 52) is 76 wide.
			case Sisters.TechnologyTileMesh.L_TOP_RIGHT:
				if ( relation.Top )
				{
					// top <-> bottom is translate
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = new Vector3(0, cellCenterPosition.y, 0 );
					activeTLine.height = (int)((NormalCellPosition.y + CellHorisontalLineOffset) - cellCenterPosition.y) + LineMargine;
				}

				if ( relation.Bottom )
				{
					// top <-> bottom is translate
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3(0, cellCenterPosition.y ,0);
					activeBLine.height = (int)(CellOffset.y / 2f + cellCenterPosition.y );
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(-LineMargine, NormalCellPosition.y + CellHorisontalLineOffset,0);
					activeRLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// Only the stem above the bar and the two bar arms; the stem is anchored at 52 - 4 =
			// 48 with height 60 + 4 = 64, all taken from NormalCellPosition.
			case Sisters.TechnologyTileMesh.T_HORIZONTAL_DOWN:
				if ( relation.Top )
				{
					// top <-> bottom is translate
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = new Vector3(0, NormalCellPosition.y + CellHorisontalLineOffset - LineMargine,0);
					activeTLine.height = (int)(CellOffset.y / 2f - NormalCellPosition.y - CellHorisontalLineOffset) + LineMargine;
				}

				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(LineMargine, NormalCellPosition.y + CellHorisontalLineOffset, 0);
					activeLLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(-LineMargine, NormalCellPosition.y + CellHorisontalLineOffset, 0);
					activeRLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// The vertical is split at the cell centre into the short piece up to the bar plus
			// margin and the full run to the bottom edge, as for the L_TOP meshes.
			case Sisters.TechnologyTileMesh.T_HORIZONTAL_UP:
				if ( relation.Top )
				{
					// top <-> bottom is translate
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = new Vector3(0, cellCenterPosition.y,0);
					activeTLine.height = (int)((NormalCellPosition.y + CellHorisontalLineOffset) - cellCenterPosition.y) + LineMargine;
				}

				if ( relation.Bottom )
				{
					// top <-> bottom is translate
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3(0, cellCenterPosition.y, 0);
					activeBLine.height = (int)(CellOffset.y / 2f + cellCenterPosition.y);
				}

				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(LineMargine, NormalCellPosition.y + CellHorisontalLineOffset ,0);
					activeLLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(-LineMargine, NormalCellPosition.y + CellHorisontalLineOffset,0);
					activeRLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;

			// No right arm exists for this mesh, just as its plain half-width horizontal extends
			// only to the left.
			case Sisters.TechnologyTileMesh.T_VERTICAL_LEFT:
				if ( relation.Top )
				{
					// top <-> bottom is translate
					activeTLine.gameObject.SetActive( true );
					// For the vertical T shapes, the top line is shifted down by the margin and
					// the bottom line up by it, as in CROSS.
					activeTLine.transform.localPosition = new Vector3(0, cellCenterPosition.y - LineMargine,0);
					activeTLine.height = (int)(CellOffset.y / 2f - cellCenterPosition.y) + LineMargine;
				}

				if ( relation.Bottom )
				{
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3(0, cellCenterPosition.y + LineMargine, 0);
					activeBLine.height = (int)(CellOffset.y / 2f + cellCenterPosition.y) + LineMargine;
				}

				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(LineMargine, cellCenterPosition.y + CellHorisontalLineOffset, 0);
					activeLLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// Unlike T_VERTICAL_LEFT, the halves are split at the connector height, not the
			// centre: for a normal cell the top is (112 - 36 - 16) + 4 = 64 anchored at 48, and
			// the bottom is (112 + 36 + 16) + 4 = 168 anchored at 56.
			case Sisters.TechnologyTileMesh.T_VERTICAL_RIGHT:
				if ( relation.Top )
				{
					// top <-> bottom is translate
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = new Vector3(0, cellCenterPosition.y + CellHorisontalLineOffset - LineMargine,0);
					activeTLine.height = (int)(CellOffset.y / 2f - cellCenterPosition.y - CellHorisontalLineOffset) + LineMargine;
				}

				if ( relation.Bottom )
				{
					// top <-> bottom is translate
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3(0, cellCenterPosition.y + CellHorisontalLineOffset + LineMargine,0);
					activeBLine.height = (int)(CellOffset.y / 2f + cellCenterPosition.y + CellHorisontalLineOffset) + LineMargine;
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(-LineMargine, cellCenterPosition.y + CellHorisontalLineOffset,0);
					activeRLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// Shown without consulting relation, so a root vertical always lights its run to the
			// bottom edge: 112 + 36 = 148 from y 36 for a root cell.
			case Sisters.TechnologyTileMesh.I_ROOT_VERTICAL:
				{
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3(0, cellCenterPosition.y,0);
					activeBLine.height = (int)(CellOffset.y / 2f + cellCenterPosition.y);
				}
				break;

			// Both arms sit at the fixed root height, 72 wide each with no margin.
			case Sisters.TechnologyTileMesh.I_ROOT_HORIZONTAL:
				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(0, CellRootHorisontalLineOffset,0);
					activeLLine.width = (int)(CellOffset.x / 2f);
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(0, CellRootHorisontalLineOffset,0);
					activeRLine.width = (int)(CellOffset.x / 2f);
				}
				break;

			// Bottom segment anchored at y -80 with height 28 + 4 = 32 down to the bottom edge,
			// and a left arm at (4, -84) that is 76 wide.
			case Sisters.TechnologyTileMesh.L_ROOT_BOTTOM_LEFT:
				if ( relation.Bottom )
				{
					// top <-> bottom
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3(0, CellRootHorisontalLineOffset + LineMargine,0);
					activeBLine.height = (int)(CellOffset.y / 2f + CellRootHorisontalLineOffset) + LineMargine;
				}

				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(LineMargine ,CellRootHorisontalLineOffset ,0);
					activeLLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// The top segment is anchored at -84 - 4 = -88 with height 4 - (-84) = 88; the bottom
			// segment matches L_ROOT_BOTTOM_LEFT, and the right arm sits at (-4, -84), 76 wide.
			case Sisters.TechnologyTileMesh.L_ROOT_BOTTOM_RIGHT:
				if ( relation.Top )
				{
					// top<->bottom
					activeTLine.gameObject.SetActive( true );
					activeTLine.transform.localPosition = new Vector3(0, CellRootHorisontalLineOffset - LineMargine,0);
					activeTLine.height = LineMargine - (int)CellRootHorisontalLineOffset;
				}

				if ( relation.Bottom )
				{
					// top<->bottom
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3(0, CellRootHorisontalLineOffset + LineMargine,0);
					activeBLine.height = (int)(CellOffset.y / 2f + CellRootHorisontalLineOffset) + LineMargine;
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(-LineMargine ,CellRootHorisontalLineOffset ,0 );
					activeRLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// A bottom stem of 32 anchored at y -80, plus both arms at y -84, each 76 wide and
			// anchored 4 units past x 0 toward the other side.
			case Sisters.TechnologyTileMesh.T_ROOT_HORIZONTAL_DOWN:
				if ( relation.Bottom )
				{
					// top<->bottom
					activeBLine.gameObject.SetActive( true );
					activeBLine.transform.localPosition = new Vector3(0, CellRootHorisontalLineOffset + LineMargine,0);
					activeBLine.height = (int)(CellOffset.y / 2f + CellRootHorisontalLineOffset) + LineMargine;
				}

				if ( relation.Left )
				{
					activeLLine.gameObject.SetActive( true );
					activeLLine.transform.localPosition = new Vector3(LineMargine ,CellRootHorisontalLineOffset ,0 );
					activeLLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}

				if ( relation.Right )
				{
					activeRLine.gameObject.SetActive( true );
					activeRLine.transform.localPosition = new Vector3(-LineMargine ,CellRootHorisontalLineOffset ,0 );
					activeRLine.width = (int)(CellOffset.x / 2) + LineMargine;
				}
				break;
			// Any other mesh only logs a warning, leaving every active sprite hidden.
			default:
				Debug.LogWarning( string.Format("{0} -> {1}",
				                                gameObject.name,
				                                info.Mesh.ToString()) );
				break;
		}		
	}
	#endregion
}
