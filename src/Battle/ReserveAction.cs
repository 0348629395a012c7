/*
 * Keeps a static first-in-first-out queue of heroes waiting to sortie from a building. The
 * constructor appends entries, and nothing else removes them directly: Cancel, CancelAll and
 * Action only set Remove. Update, called repeatedly, drops flagged entries, renumbers the rest and
 * lets only the head sortie once CanAction allows it. ReserveIndex is each live entry's 1-based
 * position, which GetReserveIds reports for each building.
 */
using System.Collections.Generic;
using BattleModel;
using Battle.SyncBattle.Core.Command;

namespace Battle
{
	/// <summary>
	/// 待機列で待機中のブレイブのデータ
	/// </summary>
	public class ReserveAction
	{
		
		private BattleHeroModel spawnHero;
		private BattleBuildingModel spawnBuilding;
		private BattleBattalionModel battalionModel;

		/// <summary>
		/// 1-based: it is set to Count right after Add, so a third entry gets 3, and only Update
		/// renumbers after removals.
		/// </summary>
		public int ReserveIndex { get; private set; }

		public bool Remove { get; private set; }

		// 待機中のリスト
		private static List< ReserveAction > actionList = new List< ReserveAction >();

		public static void Initialize()
		{
			actionList.Clear();
		}

		public static ReserveAction CheckReserve( BattleHeroModel heroModel )
		{
			if( heroModel == null ){
				return null;
			}

			for ( int i = 0, max = actionList.Count; i < max; ++i ) {
				// Returns the first entry for the hero, whether or not that entry is already
				// flagged for removal.
				if ( actionList[ i ].spawnHero == heroModel ) {
					return actionList[ i ];
				}
			}

			return null;
		}

		public ReserveAction( BattleHeroModel spawnHero, BattleBuildingModel spawnBuilding )
		{
			if( spawnHero == null || spawnBuilding == null ) {
				// An object built with null arguments, or one whose battalion is missing, is never
				// queued and cannot be reached through the static methods.
				return;
			}

			this.spawnHero = spawnHero;
			this.spawnBuilding = spawnBuilding;

			// もし、用意（発進中）されてたら、それを中止させる。
			Cancel( spawnHero );

			battalionModel = BattleBattalionModel.Get( spawnHero.GroupId );
			if( battalionModel == null ) {
				return;
			}

			actionList.Add( this );
			ReserveIndex = actionList.Count;
		}

		public static void Cancel( BattleHeroModel removeModel )
		{
			ReserveAction action = CheckReserve( removeModel );
			if ( action != null ) {
				action.Remove = true;
			}
		}

		public static void CancelAll( BattleBuildingModel buildingModel )
		{
			for ( int i = 0, max = actionList.Count; i < max; ++i ) {
				ReserveAction action = actionList[ i ];
				if ( buildingModel == action.spawnBuilding ) {
					Cancel( action.spawnHero );
				}
			}
		}

		public static List< int > GetReserveIds( BattleBasicModel buildingModel )
		{
			bool isReserve =
				(  ( buildingModel is BattleGarrisonModel )
				|| ( buildingModel is BattleFrontlineBaseModel ) );
			if ( !isReserve ) {
				// Buildings other than garrisons and frontline bases get null, not an empty list.
				return null;
			}

			var reserveIds = new List< int >();

			for ( int i = 0, max = actionList.Count; i < max; ++i ) {
				ReserveAction action = actionList[ i ];
				if ( action.Remove
				||	action.spawnBuilding != buildingModel ) {
					continue;
				}

				reserveIds.Add( action.ReserveIndex );
			}

			return reserveIds;
		}

		public static void Update()
		{
			bool listRebuild  = false;

			// Iterating backwards keeps RemoveAt from shifting entries that have not been visited
			// yet.
			for ( int i = actionList.Count - 1; i >= 0; --i ) {
				if ( actionList[ i ].Remove ) {
					actionList.RemoveAt( i );
					listRebuild = true;
				}
			}

			if( listRebuild ) {
				for ( int i = 0, max = actionList.Count; i < max; ++i ) {
					actionList[ i ].ReserveIndex = i + 1;
				}
			}

			if( actionList.Count > 0 ) {
				// Only the head is tried, and the entries behind it wait even if they could sortie
				// now.
				if( actionList[ 0 ].CanAction() ) {
					actionList[ 0 ].Action();
				}
			}
		}

		private bool CanAction()
		{
			// Blocked while a sync sortie command for the same building is still queued, so a
			// building does not get a second pending sortie.
			return battalionModel.CanSortieHero( spawnHero.ModelKey, spawnBuilding.ModelKey )
				&& !SyncBaseCommand.ExistCommandInQueue<Battle.SyncBattle.Core.Command.SyncHeroSortieCommand>( c => c.BuildingModelKey == spawnBuilding.ModelKey );
		}
		
		private void Action()
		{
			if ( DataModel.BattleCondition.IsSync ) {
				BattleBaseCtrl.SyncInstance.PhotonCommand.SendSortieUnit( spawnBuilding.ModelKey, spawnHero.ModelKey );
				BattleBaseCtrl.SyncInstance.PhotonCommand.SendForceMove( spawnHero.ModelKey, spawnBuilding.SortiePosition );
			}
			else {
				new HeroSortieCommand( spawnHero, spawnBuilding, 0d );
				new ForceMoveCommand( spawnHero ).TargetPosition = spawnBuilding.SortiePosition;
			}
			// The entry is only marked here; the next Update drops it and renumbers the queue.
			Remove = true;
		}
	}
}
