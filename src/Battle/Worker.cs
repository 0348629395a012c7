/*
 * Display object for a worker unit. Create builds the GameObject and civilization model, links the
 * data model, subscribes to its status changes and starts it on the Invisible layer. Start sets up
 * pathfinding only where this client moves the worker, and snaps it to the nearest walkable node.
 * Each frame the worker follows its path while moving or returning, faces its target while
 * building, and becomes visible on the first update. Status changes drive the animations. End
 * fades the worker out, which unsubscribes from the model and destroys its components and object.
 */
using UnityEngine;
using DataModel;
using Sisters;
using Pathfinding;

namespace Battle
{
	public class Worker : MovableUnit
	{
		private BattleModel.BattleWorkerModel workerModel;
		private AOEPath path;
		private Seeker seeker;

		public Worker()
		{
		}

		public static Worker Create( BattleModel.BattleWorkerModel battleModel )
		{
			var battalion = BattleModel.BattleBattalionModel.Get( battleModel.GroupId );
			var bundleName = DMUtility.CivilizationToWorkerBundleName( battalion.activeArmy.Civ );
			var motionBundleName = DMUtility.CivilizationToWorkerBundleName( battalion.activeArmy.Civ, true, false, true );
			var unitObj = new GameObject( string.Format( "Worker({0}_{1})", battleModel.GroupId, battleModel.ModelKey ) );

			// The color is chosen by side, blue for the player group and red otherwise.
			var material_ret = UnitMaterialManager.Instance.CreateUnitModel(bundleName, motionBundleName, HorseModelType.none, HorseTextureType.none, unitObj, battleModel.IsPlayerGroup() ? UnitMaterialManager.ColorType.Blue : UnitMaterialManager.ColorType.Red);
			var ret = DisplayObject.GetSpecifiedComponent<Worker>( unitObj );

			ret.SetParent( unitObj, null );
			ret.LinkDataModel( battleModel );
			ret.InitGameObject();

			var motionEventData = Model.Instance.D.MotionEventService.GetWorkerMotionEventData( battalion.activeArmy.Civ, true, false );
			ret.InitAnimation( ret.CachedGameObject, motionEventData );

			// This handler is removed again in OnCompleteFadeOut.
			battleModel.OnWorkerStatusChanged += ret.OnWorkerModelStatusChanged;

			// The worker stays hidden until its first OnUpdate moves it to the Character layer.
			Utility.SetLayerRecursively( unitObj, LayerConst.Invisible );

			ret.InitSyncSetting();

			return ret;
		}

		protected override void Start()
		{
			// In sync battles, only the owning client plans the path of its own workers. Enemy
			// workers get no path or seeker, so path stays null for them.
			if ( !BattleCondition.IsSync || this.ModelAdaptor.IsPlayerGroup() )
			{
				this.path = CachedGameObject.AddComponent<AOEPath>();
				this.seeker = CachedGameObject.AddComponent<Seeker>();
				//Seeker が GetComponent<FunnelModifier>() で見つからないようにコードで追加しておく
				this.path.Seeker = seeker;
				CachedGameObject.AddComponent<FunnelModifier>();

				this.path.Seeker.startEndModifier.exactStartPoint = StartEndModifier.Exactness.SnapToNode;
				this.path.Seeker.startEndModifier.exactEndPoint = StartEndModifier.Exactness.SnapToNode;
				this.SetWorkerPathConstraint();

				// The model position is overwritten with the nearest allowed node so the model and
				// the view start from the same point.
				Vector3 neadestPosition = AOEPathFinder.Instance.GetNearestPosition( this.ModelAdaptor.Position, this.putableNnConstraint );
				this.ModelAdaptor.BattleDataModel.Position = neadestPosition;
				this.SetPosition( neadestPosition );
				this.SetMoveTargetPath();
			}

			this.workerModel = this.ModelAdaptor.BattleDataModel as BattleModel.BattleWorkerModel;
			// Calling the handler once plays the animation for the status the model already has.
			this.OnWorkerModelStatusChanged( this.workerModel );
		}

		protected override void OnUpdate()
		{
			bool doPath = true;
			var position = this.ModelAdaptor.Position;
			switch( this.workerModel.Status )
			{
			case BattleModel.BattleWorkerModel.WorkerStatus.Move :
			case BattleModel.BattleWorkerModel.WorkerStatus.Return :
				break;
			case BattleModel.BattleWorkerModel.WorkerStatus.Build :
				SetPosition( position );
				// The target is checked against the position first, because LookRotation with a
				// zero vector gives no usable rotation.
				if ( this.ModelAdaptor.TargetPosition != position )
				{
					SetRotation( Quaternion.LookRotation( this.ModelAdaptor.TargetPosition - position ) );
				}
				doPath = false;
				break;
			default :
				doPath = false;
				break;
			}

			if ( doPath )
			{
				// Pathを参照しに行っている時にTargetPositionを変更するとpathが別の場所参照しに行くの
				// Pathの処理が終わってない場合はスルー
				if ( this.path != null && !this.path.IsNowScanning )
				{
					// The target is not updated while a scan is running, since changing it
					// mid-scan would send the path lookup elsewhere.
					this.ModelAdaptor.TargetPosition = this.path.GetCurrentTargetPosition( position, 10f );
				}

				SetPosition( position );
				if ( this.ModelAdaptor.TargetPosition != position )
				{
					SetRotation( Quaternion.LookRotation( this.ModelAdaptor.TargetPosition - position ) );
				}
			}

			if ( CachedGameObject.layer == LayerConst.Invisible )
			{
				Utility.SetLayerRecursively( CachedGameObject, LayerConst.Character );
			}

			UpdateWithinEyesightDraw();

			// A view id of 0 means none is assigned yet, so the id is taken from the data model.
			if ( photonView != null && photonView.viewID == 0 )
			{
				photonView.viewID = ModelAdaptor.BattleDataModel.ViewID;
			}
		}

		protected override string GetMotionResourceName()
		{
			var battalion = BattleModel.BattleBattalionModel.Get( this.ModelAdaptor.BattleDataModel.GroupId );
			return DMUtility.GetWorkerAnimationControllerResourcePath( battalion.activeArmy.Civ );
		}

		protected override void OnDestroyFromMotionEvent()
		{
			OnCompleteFadeOut();
		}

		private void OnWorkerModelStatusChanged( BattleModel.BattleWorkerModel workerModel )
		{
			switch( workerModel.Status )
			{
			case BattleModel.BattleWorkerModel.WorkerStatus.Move :
				this.unitMotion.PlayWalk();
				break;
			case BattleModel.BattleWorkerModel.WorkerStatus.Return :
				// Returning starts a new path from the current position to the model's new target.
				SetMoveTargetPath();
				this.unitMotion.PlayWalk();
				break;
			case BattleModel.BattleWorkerModel.WorkerStatus.Build :
				this.unitMotion.PlayBuilding();
				break;
			case BattleModel.BattleWorkerModel.WorkerStatus.End :
				OnCompleteFadeOut();
				break;
			case BattleModel.BattleWorkerModel.WorkerStatus.Dead :
				this.unitMotion.PlayDamage();
				break;
			}
		}

		private void SetMoveTargetPath()
		{
			if ( this.path != null )
			{
				this.path.Clear();
				this.path.StartConstraintAreaPath( this.ModelAdaptor.Position, this.ModelAdaptor.TargetPosition, seeker );
			}
		}

		private void OnCompleteFadeOut()
		{
			// In a sync battle only the owner sends the delete command, so each worker is removed
			// on the peer once.
			if ( BattleCondition.IsSync && BattleBaseCtrl.Instance.IsBattle )
			{
				if ( this.ModelAdaptor.IsPlayerGroup() )
				{
					BattleBaseCtrl.SyncInstance.PhotonCommand.SendDeleteDisp( this.ModelAdaptor.BattleDataModel.ModelKey );
				}
			}
			// The pooled motion child is unspawned back to the pool rather than destroyed with the
			// object.
			var motion = CachedTransform.Find("unit(Clone)");
			if ( motion != null && motion.gameObject != null && ResourceManager.IsPoolManaged( motion.gameObject ) )
			{
				ResourceManager.Unspawn( motion.gameObject );
			}
			// The destroyed view stops listening, so a later status change of the model cannot reach it.
			( (BattleModel.BattleWorkerModel)this.ModelAdaptor.BattleDataModel ).OnWorkerStatusChanged -= this.OnWorkerModelStatusChanged;
			this.workerModel = null;
			if ( this.path != null ) Object.Destroy( this.path );
			if ( this.seeker != null ) Object.Destroy( this.seeker );
			Object.Destroy( this.gameObject );
		}

		/// <summary>
		/// Tears the view down through the same fade-out path as a motion event, so the model
		/// subscription is removed before a new view is created.
		/// </summary>
		public void DestroyViewForRecreate()
		{
			OnDestroyDisplayObject();
			OnDestroyFromMotionEvent();
		}
	}
}
