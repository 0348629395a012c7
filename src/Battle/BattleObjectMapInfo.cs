/*
 * Keeps, for each army group, a grid of bit flags that marks which map cells hold inviolable
 * objects or buildings, and answers placement queries against it. Each instance adds itself to a
 * shared static dictionary in its constructor. Initialize must therefore run before a battle's
 * maps are built, and a map must exist before the static group-keyed and AllMap helpers can find
 * it. World positions become cell indices by dividing x and z by 10. All writes go through
 * SetPropertyMap, which raises OnChangeObjectMap, and all grid reads go through CheckFlag.
 * CheckGraphNode and CheckHero answer placement questions from the pathfinding graph and hero
 * positions instead of the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using BattleModel;

namespace Battle
{
	public class BattleObjectMapInfo
	{
		private int groupId;
		/// <summary>
		/// Indexed [x, y], with x below MapMassWidth and y below MapMassHeight; each byte holds
		/// PropertyMapFlag bits that are set and cleared independently.
		/// </summary>
		private byte[,] propertyMap;
		
		// 配置物マップの変更を通知
		public event Action<int /*x*/, int /*y*/, int /*size*/> OnChangeObjectMap;
		
		// プロパティマップへのアクセス
		public byte[,] PropertyMap
		{
			// Returns the array itself, so writes through it skip SetPropertyMap and raise no
			// OnChangeObjectMap.
			get { return propertyMap; }
		}

		// 軍団ID毎のマップ情報
		private static Dictionary<int, BattleObjectMapInfo> mapInfoDictionary =
			new Dictionary<int, BattleObjectMapInfo>();

		// プロパティマップのフラグ
		// 依存がないので bit で設定
		// 同時展開数 ( 1 << ( sizeof(byte) * 8 ) = 256 ) を超える場合は int に変更する
		private enum PropertyMapFlag : byte
		{
			None			= 0,		// 空
			Inviolability	= 1 << 0,	// 不可侵オブジェクトのマップ
			Building		= 1 << 1,	// 建物があるマップ
		}

		// マップ情報初期化
		public static void Initialize()
		{
			mapInfoDictionary.Clear();
		}

		// 指定軍団のマップ取得
		public static BattleObjectMapInfo Get( int groupId )
		{
			BattleObjectMapInfo ret = null;
			// ret stays null for a group with no registered map, and every caller here tests for
			// that.
			mapInfoDictionary.TryGetValue( groupId, out ret );
			return ret;
		}

		public static bool CheckBuilding( int groupId, Vector3 pos )
		{
			BattleObjectMapInfo map = Get( groupId );
			if( map != null ) {
				int x = ConvertMapIndexX( pos );
				int y = ConvertMapIndexY( pos );
				// Only the single cell under pos is tested.
				return map.CheckFlag( x, y, PropertyMapFlag.Building );
			}

			// A group without a map reports no building here, the opposite of the default in
			// CheckInviolability.
			return false;
		}

		public static bool CheckInviolability( int groupId, Vector3 pos )
		{
			BattleObjectMapInfo map = Get( groupId );
			if( map != null ) {
				int x = ConvertMapIndexX( pos );
				int y = ConvertMapIndexY( pos );
				return map.CheckFlag( x, y, PropertyMapFlag.Inviolability );
			}

			// 意図的にtrue
			return true;
		}

		// 全てのマップに不可侵のマップを追加
		public static void AllMapAddInviolability( Vector3 pos, int size )
		{
			foreach( BattleObjectMapInfo map in mapInfoDictionary.Values ) {
				if( map == null ) {
					continue;
				}

				// The cell is recomputed for each map from the same pos, so every map gets the
				// same area.
				int x = ConvertMapIndexX( pos );
				int y = ConvertMapIndexY( pos );

				map.AddInviolability( x, y, size );
			}
		}

		// 全てのマップから不可侵のマップを削除
		public static void AllMapRemoveInviolability( Vector3 pos, int size )
		{
			foreach( BattleObjectMapInfo map in mapInfoDictionary.Values ) {
				if( map == null ) {
					continue;
				}

				int x = ConvertMapIndexX( pos );
				int y = ConvertMapIndexY( pos );
				
				map.RemoveInviolability( x, y, size );
			}
		}

		// 全てのマップに建物のマップを追加
		public static void AllMapAddBuilding( Vector3 pos, int size )
		{
			// pos が中央にくるように補正
			Vector3 centerPos = new Vector3( Mathf.Round( pos.x ), 0, Mathf.Round( pos.z ) );
			// Rounding first moves edge positions into the nearer cell: pos.x 29.6 becomes 30 and
			// gives cell 3, where the raw value would give cell 2.
			foreach( BattleObjectMapInfo map in mapInfoDictionary.Values ) {
				if( map == null ) {
					continue;
				}

				int x = ConvertMapIndexX( centerPos );
				int y = ConvertMapIndexY( centerPos );

				map.AddBuilding( x, y, size );
			}
		}

		// 全てのマップから建物のマップを削除
		public static void AllMapRemoveBuilding( Vector3 pos, int size )
		{
			// pos が中央にくるように補正
			Vector3 centerPos = new Vector3( Mathf.Round( pos.x ), 0, Mathf.Round( pos.z ) );
			foreach( BattleObjectMapInfo map in mapInfoDictionary.Values ) {
				if( map == null ) {
					continue;
				}

				int x = ConvertMapIndexX( centerPos );
				int y = ConvertMapIndexY( centerPos );
				
				map.RemoveBuilding( x, y, size );
			}
		}

		// 指定軍団のマップに不可侵のマップを追加 ( 既に不可侵なら何もしない )
		public static void AddInviolability( int groupId, Vector3 pos, int size )
		{
			BattleObjectMapInfo map = Get( groupId );
			if( map != null ) {
				int x = ConvertMapIndexX( pos );
				int y = ConvertMapIndexY( pos );
				// Only the corner cell (x, y) is tested, so an area whose corner is free is
				// flagged in full even if other cells in it are already inviolable.
				if( !map.CheckFlag( x, y, PropertyMapFlag.Inviolability ) ) {
					map.AddInviolability( x, y, size );
				}
			}
		}

		// 指定の座標をマップの添字に変換
		private static int ConvertMapIndexX( Vector3 pos )
		{
			// Divides by 10 world units per cell and clamps only the upper end, and the int cast
			// truncates toward zero: x 37 gives 3, x -5 gives 0, x -15 gives -1, and anything past
			// the far edge gives MapMassWidth - 1.
			return ( int )Math.Min( pos.x / 10f, BattleMapModel.MapMassWidth - 1 );
		}

		private static int ConvertMapIndexY( Vector3 pos )
		{
			return ( int )Math.Min( pos.z / 10f, BattleMapModel.MapMassHeight - 1 );
		}
		

		public BattleObjectMapInfo( int groupId )
		{
			this.groupId = groupId;
			propertyMap = new byte [ BattleMapModel.MapMassWidth, BattleMapModel.MapMassHeight ];
			// Dictionary.Add throws on a groupId that is already registered, so Initialize has to
			// clear the registry before groups are rebuilt.
			mapInfoDictionary.Add( groupId, this );
		}

		// 不可侵オブジェクトのマップ参照
		public bool CheckInviolability( int x, int y, int size = 1 )
		{
			return CheckFlag( x, y, PropertyMapFlag.Inviolability, size );
		}

		// 不可侵オブジェクトのマップ参照
		public bool CheckInviolability( Vector3 pos, int size = 1 )
		{
			int x = ConvertMapIndexX( pos );
			int y = ConvertMapIndexY( pos );
			return CheckInviolability( x, y, size );
		}

		// 建物があるかのマップ参照
		public bool CheckBuilding( int x, int y, int size = 1 )
		{
			return CheckFlag( x, y, PropertyMapFlag.Building, size );
		}

		// 建物があるかのマップ参照
		public bool CheckBuilding( Vector3 pos, int size = 1 )
		{
			int x = ConvertMapIndexX( pos );
			int y = ConvertMapIndexY( pos );
			return CheckBuilding( x, y, size );

		}

		// 範囲内に通行不可なノードが無いか
		public bool CheckGraphNode( Vector3 pos, int size = 1 )
		{
			if( AOEPathFinder.Instance == null
			||	AstarPath.active == null
			||	AstarPath.active.astarData == null
			||	AstarPath.active.astarData.gridGraph == null ) {
				// With no pathfinder or grid graph, the area is reported as free of blocked nodes.
				return false;
			}

			// Converts a cell count into world size: size 2 with nodeSize 1.5 gives floor(3.0) =
			// 3.
			size = Mathf.FloorToInt( size * AstarPath.active.astarData.gridGraph.nodeSize );
			Vector3 nodeSize = new Vector3( size, size, size );

			// 本拠地のマップを 4 マス表現するために中央に調整する
			pos += nodeSize * 0.5f;

			// Bounds takes a center, so after the half-size shift the box spans pos to pos + size
			// on each axis.
			List<GraphNode> nodeList = AOEPathFinder.Instance.GetAreaNodes(
				new Bounds( pos, nodeSize ) );

			for ( int i = 0, max = nodeList.Count; i < max; ++i ) {
				// A node outside the walkable area id, or one with any nonzero tag, counts as
				// blocked.
				if ( nodeList[ i ].Area != AOEPath.EnableArea ) {
					// 範囲内に通行不可なグリッド座標がある
					return true;
				}

				if ( nodeList[ i ].Tag != 0u ) {
					// 範囲内に通行不可なポリゴン座標がある
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Does not use this map's grid; it returns true for the first hero of either army whose
		/// CenterPosition lies inside the box.
		/// </summary>
		public bool CheckHero( Bounds buildingArea )
		{
			BattleBattalionModel myArmy = BattleBattalionModel.Get( DataModel.BattleCondition.MyArmy.GroupID );
			List< BattleHeroModel > myHeroList = myArmy.GetHeroes( true );
			for ( int i = 0, max = myHeroList.Count; i < max; ++i ) {
				if ( buildingArea.Contains( myHeroList[ i ].CenterPosition ) ) {
					return true;
				}
			}

			BattleBattalionModel enemyArmy = BattleBattalionModel.Get( DataModel.BattleCondition.EnemyArmy.GroupID );
			List< BattleHeroModel > enemyHeroList = enemyArmy.GetHeroes( true );
			for ( int i = 0, max = enemyHeroList.Count; i < max; ++i ) {
				if ( buildingArea.Contains( enemyHeroList[ i ].CenterPosition ) ) {
					return true;
				}
			}

			return false;
		}

		// 不可侵オブジェクトのマップ追加
		public void AddInviolability( int x, int y, int size )
		{
			SetPropertyMap( x, y, size, PropertyMapFlag.Inviolability, false );
		}

		// 不可侵オブジェクトのマップ削除
		public void RemoveInviolability( int x, int y , int size )
		{
			SetPropertyMap( x, y, size, PropertyMapFlag.Inviolability, true );
		}

		// 建物があるかのマップ追加
		public void AddBuilding( int x, int y, int size )
		{
			SetPropertyMap( x, y, size, PropertyMapFlag.Building, false );
		}

		// 建物があるかのマップ削除
		public void RemoveBuilding( int x, int y , int size )
		{
			SetPropertyMap( x, y, size, PropertyMapFlag.Building, true );
		}

		// 指定のプロパティマップフラグ確認用
		private bool CheckFlag( int x, int y, PropertyMapFlag flag, int size = 1 )
		{
			// A negative size returns false here, and a size of 0 skips both loops and also
			// returns false.
			if ( size < 0 ) {
				return false;
			}

			int xMax = x + size;
			int yMax = y + size;
			int width = BattleMapModel.MapMassWidth;
			int height = BattleMapModel.MapMassHeight;

			for ( int i = x; i < xMax; ++i ) {
				for ( int j = y; j < yMax; ++j ) {
					// Off-grid cells are skipped rather than rejected, so an area that lies partly
					// outside is judged only by its on-grid cells.
					if ( i < 0 || i >= width || j < 0 || j >= height ) {
						continue;
					}
					
					// フラグを持っていたらtrue
					if( ( propertyMap[i, j] & ( byte )flag ) != 0 ) {
						return true;
					}
				}
			}
			
			return false;
		}

		// プロパティマップ数値操作中枢
		private void SetPropertyMap( int x, int y, int size, PropertyMapFlag flag, bool remove )
		{
			if( size <= 0 ) {
				return;
			}

			int xMax = x + size - 1;
			int yMax = y + size - 1;

			// Unlike CheckFlag, any part of the area off the grid rejects the whole write and
			// sends no event; for example, x 18 with size 3 on a grid 20 wide gives xMax 20, and
			// nothing changes.
			if( x < 0 ) {
				return;
			}
			
			if( xMax >= BattleMapModel.MapMassWidth ) {
				return;
			}
			
			if( y < 0 ) {
				return;
			}
			
			if( yMax >= BattleMapModel.MapMassHeight ) {
				return;
			}

			if( remove ) {
				// 指定フラグを削除
				for( int i = x; i <= xMax; ++i ) {
					for( int j = y; j <= yMax; ++j ) {
						// (byte)flag is widened to int before ~, so the result is cast back:
						// Building 2 gives mask 0xFD and clears only bit 1. Flags are single bits,
						// not counts, so removal clears the bit across the whole area whatever
						// else set it.
						propertyMap [ i, j ] &= ( byte )( ~( byte )flag );
					}
				}
			}
			else {
				// 指定フラグを追加
				for( int i = x; i <= xMax; ++i ) {
					for( int j = y; j <= yMax; ++j ) {
						propertyMap [ i, j ] |= ( byte )flag;
					}
				}
			}

			// 変更を通知
			if( OnChangeObjectMap != null ) {
				// Fires after every accepted write, even one that changed no bit, and passes the
				// original corner and size.
				OnChangeObjectMap( x, y, size );
			}
		}
	}
}
