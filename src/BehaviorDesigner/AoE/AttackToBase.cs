/*
 * Behavior-tree attack action that narrows the executor's attack target list, moves military units
 * toward the first target, and sends an attack command once movement reports Complete. OnAwake
 * releases leftover targets, rolls any random order or priority, and caches whether the executor
 * is a building, a weapon or a hero. OnUpdate then runs SearchTargets, MoveToTarget and Attack in
 * that order on every tick. Movement shares one AOEPath with an asynchronous path search whose
 * callback sets isPathfindError. OnUpdate counts those errors and abandons the target after
 * repeated failures. Subclasses choose the model that distances are measured from, and some add a
 * stricter SearchTargets.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DataModel;
using Battle;
using BattleModel;

namespace BehaviorDesigner.AoE
{
///<summary>攻撃時に使用する基本クラス。TargetList内から攻撃ターゲットを選択して攻撃する</summary>
	public abstract class AttackToBase : AoEAction
	{
		//AttackTargetGroupTypeは共通処理なので基本クラスにもっていく
		[SerializeField] List<BattleAIDefine.AttackTargetFilter> targetFilters;
		[SerializeField] BattleAIDefine.Order order;
		[SerializeField] BattleAIDefine.AttackPriority attackPriority;

		//敵探索距離判定用の変数
		[SerializeField] float enemySearchDistance = -1;

		/// <summary>
		/// Path taken from the executor in OnAwake. It is cleared before every new search, when the
		/// unit is dead, when the target is directly in range, and when the target is abandoned.
		/// </summary>
		AOEPath path = null;
		BattleAIDefine.Order orderType;
		BattleAIDefine.AttackPriority attackPriorityType;
		BattleBuildingModel buildingModel;
		BattleMilitaryModel militaryModel;
		/// <summary>
		/// Set by OnPathSearchFinish and consumed in OnUpdate, which resets it to false and counts
		/// one failure for military units.
		/// </summary>
		bool isPathfindError = false;
		int moveFailedCount = 0;//経路探索が失敗した回数
		/// <summary>
		/// A target is dropped only when the count exceeds this value, which happens on the fourth
		/// error. Because MoveToTarget resets the count after each move command, only consecutive
		/// errors reach it.
		/// </summary>
		const int moveFailedLimit = 3;
		/// <summary>最終更新の時のウェイポイント</summary>
		int prevWayPoint = 0;
		/// <summary>
		/// Rebuild thresholds: a path with more than 5 points is rebuilt once the current waypoint
		/// has advanced more than 3 past prevWayPoint.
		/// </summary>
		readonly int pathUpdateMinCount = 5;
		readonly int pathUpdateSubCount = 3;
		MovableUnit			movableUnit		= null;
		bool				isWeaponUnit	= false;
		bool				isHeroUnit		= false;
		Battalion			battalion		= null;

		//継承先でギミック別の値をもたせる
		protected abstract BattleModel.BattleBasicModel DistanceBaseModel	{ get; }	// 射程計算に使用する基準モデル
		/// <summary>
		/// A negative inspector value stays negative, which the filters treat as unlimited range.
		/// Otherwise the attack range is added: 5 with an AttackRange of 3 gives 8.
		/// </summary>
		protected float EnemySearchDistance									// 敵探索距離( =Inspecterのdistance(射程ｽﾀｰﾄから対象までの長さ) + AttackRange)
		{
			get
			{
				return enemySearchDistance < 0 ? enemySearchDistance : enemySearchDistance + AttackRange;
			}
		}
		//これだけ継承先でわける
		protected virtual BattleAIDefine.AttackTargetGroupType AttackTargetGroupType { get { return BattleAIDefine.AttackTargetGroupType.enemy; } }
		/// <summary>
		/// Set only for military executors in OnAwake; building executors keep 0.
		/// </summary>
		protected float AttackRange { get; private set; }

		/// <summary>
		/// 移動状態を示す列挙型
		/// </summary>
		private enum MoveStatus
		{
			/// <summary>移動中</summary>
			Moving = 0,
			/// <summary>移動完了</summary>
			Complete,
			/// <summary>移動失敗</summary>
			Failure
		}

		public override void OnAwake()
		{
			base.OnAwake();

			path = Executor.Path;

			Init();
			//攻撃ターゲットリスト初期化
			var battleModel = Executor.ModelAdaptor.BattleDataModel;
			// Each previous target first has this model removed from its fire-enemy list, and then
			// the list is emptied, so the task starts with no targets.
			foreach( var target in battleModel.AttackTarget ) {
				var target_battleModel = target.ModelData;
				if( target_battleModel != null ) {
					target_battleModel.RemoveFromFireEnemies( battleModel );
				}
			}
			battleModel.AttackTarget.Clear();
			buildingModel = null;
			militaryModel = null;
			//建物部隊中
			buildingModel = battleModel as BattleBuildingModel;

			//建物でないか
			if( buildingModel == null ) {
				militaryModel = battleModel as BattleMilitaryModel;
				battalion = Battalion.Get( militaryModel.GroupId );
				AttackRange = militaryModel.ModelMaxAttackRange;
				// Weapon takes precedence: a weapon executor is never also flagged as a hero, so
				// SearchMovePath uses at most one of the two battalion helpers.
				isWeaponUnit = Executor is Weapon;
				if( !isWeaponUnit ) {
					isHeroUnit = Executor is Hero;
				}
			} else {
				isWeaponUnit = isHeroUnit = false;
			}
			prevWayPoint	= 0;
			movableUnit		= Executor as MovableUnit;
		}

		public override TaskStatus OnUpdate()
		{
			if( buildingModel != null && buildingModel.IsConstruction() ) {
				//自陣営の建物は工事中なら攻撃しない
				return TaskStatus.Failure;
			}

			//攻撃対象を取得し、取得できない場合は待機する
			if( !SearchTargets() ) {
				return CheckRunning( TaskStatus.Failure );
			}

			// 向かってくる対象に対して向きをかえたいので向き補正をきる
			if( movableUnit != null ) {
				if( movableUnit.OpenEyesightTarget.HasValue ) {
					movableUnit.RemoveOpenEyesightTarget();
				}
			}

			//攻撃対象に移動
			MoveStatus moveStatus = MoveToTarget();

			if( moveStatus == MoveStatus.Complete ) {
				//射程内なら攻撃実行
				Attack();
			} else if( moveStatus == MoveStatus.Failure ) {
				//移動が不可能なら失敗
				return CheckRunning( TaskStatus.Failure );
			}

			if( militaryModel != null && isPathfindError == true ) {
				isPathfindError = false;
				moveFailedCount++;
				if( moveFailedCount > moveFailedLimit ) {
					var attackTargets = militaryModel.AttackTarget;

					// Only the first target is released, which matches MoveToTarget always heading
					// for index 0. The whole list is then cleared and the path discarded.
					BattleBasicModel target = attackTargets.Count > 0 ? attackTargets[ 0 ].ModelData : null;

					if( target != null ) {
						// ターゲットを破棄
						target.RemoveFromFireEnemies( militaryModel );

						attackTargets.Clear();
					}

					//経路削除
					path.Clear();
					moveFailedCount = 0;

					return CheckRunning( TaskStatus.Failure );
				}
			}

			return CheckRunning( TaskStatus.Success );
		}

		/// <summary>攻撃対象の絞込</summary>
		/// <returns>絞り込み後の対象が存在しない場合 false</returns>
		protected virtual bool SearchTargets()
		{
			// PickupAttackTargets narrows the list in place by order, priority, filters and group
			// type, and it also receives the current path error flag.
			var battleModel = Executor.ModelAdaptor.BattleDataModel;

			//Order使って攻撃対象の絞込
			var isExistTarget = battleModel.AttackTarget.PickupAttackTargets(
				orderType, attackPriorityType, targetFilters , AttackTargetGroupType, isPathfindError);

			//EnemySearchDistanceで攻撃対象の絞込
			if( isExistTarget == true ) {
				isExistTarget = FilterAttackTargetByDistance( battleModel );
			}

			return isExistTarget;
		}

		/// <summary>初期化</summary>
		void Init()
		{
			if( order == BattleAIDefine.Order.random ) {
				//ランダムの場合は昇順か降順か抽選
				orderType = ( BattleAIDefine.Order ) UnityEngine.Random.Range( 0, 2 );
			} else {
				orderType = order;
			}

			if( attackPriority == BattleAIDefine.AttackPriority.random ) {
				//ランダムの場合は優先項目を抽選
				attackPriorityType = ( BattleAIDefine.AttackPriority ) UnityEngine.Random.Range( 0, 4 );
			} else {
				attackPriorityType = attackPriority;
			}
		}

		/// <summary>敵探索距離( = enemySearchDistance + attackRange)で絞り込む</summary>
		/// <param name="battleModel">準拠する位置にいるモデル:TurnEnd時はsleep部隊が置換されているので、sleep前のモデルの位置が必要</param>
		/// <returns>絞り込んだ後のターゲットが存在するならフラグをたてる</returns>
		bool FilterAttackTargetByDistance( BattleBasicModel battleModel )
		{
			// Without a base model no distance filter runs, and only whether the list is empty is
			// reported.
			if( DistanceBaseModel == null ) {
				return battleModel.AttackTarget.Count > 0;
			}

			float distance = EnemySearchDistance;
			// A negative search distance means unlimited range.
			if( distance < 0f ) {
				distance = float.MaxValue;
			}

			var findAll = battleModel.AttackTarget.FindAll( ( BattleAttackTargetModel.TargetInfo target ) => {
				return DistanceBaseModel.CheckDistance( target.ModelKey, distance );
			} );

			//検索条件を満たす物がなければ空リストをかえす。
			battleModel.AttackTarget.Clear();
			if( findAll != null ) {
				for( int i = 0, count = findAll.Count; i < count; ++i ) {
					battleModel.AddAttackTarget( findAll[ i ].ModelKey );
				}
			}

			return battleModel.AttackTarget.Count > 0;
		}

		/// <summary>建物部隊の場合と、ユニット部隊の場合で分ける</summary>
		MoveStatus MoveToTarget()
		{
			var battleModel = Executor.ModelAdaptor.BattleDataModel;
			if( buildingModel != null ) {
				//建物はその場から動けないので即射程判定にいく
				return MoveStatus.Complete;
			}

			if( militaryModel == null ) {
				return MoveStatus.Failure;
			}

			//移動失敗
			if( militaryModel.ParameterModel.IsDead ) {
				//手動でクリアしておかないと死亡中の部隊がpathを持っていると次に生成された部隊がクラッシュする
				//(部隊が重複する)
				path.Clear();
				return MoveStatus.Failure;
			}
			if( !militaryModel.IsSortying() ) {
				return MoveStatus.Failure;
			}

			//攻撃対象がいなくなったら失敗
			if( militaryModel.AttackTarget.Count == 0 ) {
				return MoveStatus.Failure;
			}

			//攻撃対象
			var targetInfo = militaryModel.AttackTarget[ 0 ];

			//攻撃対象が視界内であたたら直接攻撃をしに行く
			if( targetInfo.InEyesight && militaryModel.CheckDistance( targetInfo.ModelKey, AttackRange ) ) {
				// 移動先とぶつかってしまうオブジェクトも対象になっているので先にbreakする
				path.Clear();
				return MoveStatus.Complete;
			}

			// 移動できない状態なら失敗
			if( !militaryModel.CanMove() ) {
				return MoveStatus.Failure;
			}

			//経路探索中に指示が飛んでくると面倒なので処理をとめる
			if( path.IsNowScanning ) {
				return MoveStatus.Moving;
			}

			bool isNeedCreatedPath = !path.IsCreatedPath || path.IsDeadEnd( militaryModel.CenterPosition, 10 );
			// Despite the names, end is the start point for a new path search and allEnd is the
			// destination of the move command. UpdateStartEndPosition fills them through its start
			// and end parameters, and both default to the unit center.
			Vector3 end			= militaryModel.CenterPosition;
			Vector3 allEnd		= militaryModel.CenterPosition;
			bool movable		= true;

			if( !isNeedCreatedPath ) {
				UpdateStartEndPosition( targetInfo, ref end, ref allEnd, ref movable, ref isNeedCreatedPath, isWeaponUnit );	// isWeaponUnitはインスタンス化前に最適化している
			}

			// パスが存在するがターゲットへの更新が頻繁に起こる場合は作りなおす
			// パスが存在地点以上、終点が3つ以上
			if( !isNeedCreatedPath && path.PathCount > pathUpdateMinCount && path.CurrentWaypoint - prevWayPoint > pathUpdateSubCount && !path.IsNowScanning ) {
				isNeedCreatedPath = true;
			}

			if( isNeedCreatedPath ) {
				// The search is asynchronous, so the unit reports Moving until OnPathSearchFinish
				// runs and a later tick sends the move command.
				SearchMovePath( end, targetInfo );

				return MoveStatus.Moving;
			} else
			// 経路探索に失敗しているなら命令しない
			if( !isPathfindError ) {
				// A successful move command resets the failure counter, so only consecutive path
				// errors reach the limit.
				militaryModel.SendMoveToCommand( allEnd );
				moveFailedCount = 0;

				// ウェイポイントの更新を一定間隔で行う
				if( ( path.CurrentWaypoint - prevWayPoint ) > pathUpdateSubCount ) {
					prevWayPoint = path.CurrentWaypoint;
				}
			}

			return MoveStatus.Moving;
		}/// <summary>経路探索</summary>
		void SearchMovePath( Vector3 startPos, BattleAttackTargetModel.TargetInfo targetInfo )
		{
			//既存の経路消去
			path.Clear();

			// The default destination is the target's center. Weapons and heroes get a position
			// chosen by the battalion while the target model still exists.
			Vector3 endPos = targetInfo.CenterPosition;
			BattleBasicModel target_battleModel = targetInfo.ModelData;
			if( target_battleModel != null ) {
				if( isWeaponUnit ) {
					var weaponModel = militaryModel as BattleWeaponModel;
					endPos = battalion.PickupWeaponTargetPosition( target_battleModel, weaponModel );
				} else if( isHeroUnit ) {
					var heroModel = militaryModel as BattleHeroModel;
					endPos = battalion.PickupHeroTargetPosition( target_battleModel, heroModel );
				}
			}

			path.StartConstraintAreaPath( startPos, endPos, path.Seeker, OnPathSearchFinish );
		}

		/// <summary>経路探索終了時</summary>
		void OnPathSearchFinish( bool error, Vector3 pathEndPos )
		{
			// A finished search restarts waypoint counting from 0 for the new path.
			isPathfindError = error;
			prevWayPoint	= 0;
		}

		// 始点と終点を攻撃ターゲットで制御する
		void UpdateStartEndPosition( BattleAttackTargetModel.TargetInfo targetInfo, ref Vector3 start, ref Vector3 end, ref bool movable, ref bool isNeedCreatedPath, bool isWeapon )
		{
			Vector3 targetPos		= targetInfo.CenterPosition;
			float targetUnwalkableRadius = targetInfo.UnwalkableRadius;

			//経路情報まではまだだいぶあるが、視界範囲がその経路から外れた時に見直しを行内
			Vector3 movePoint		= path.GetCurrentTargetPosition( militaryModel.CenterPosition, 10f );

			// The next point along the current path, looked up from the unit center, becomes the
			// move destination for every unit type.
			end.x					= movePoint.x;
			end.y					= movePoint.y;
			end.z					= movePoint.z;

			// 武器のみの処理
			if( !isWeapon ) {
				return;
			}

			// 移動できない場所なら移動できる位置まで修正
			movable					= path.IsMovableOnPath( movePoint );
			if( !movable ) {
				// An unwalkable point inside the combined radius of target and unit is pushed out
				// onto that circle around the target. Example: target at the origin, radii 2 and
				// 1, point (1,0,0) becomes (3,0,0).
				float targetRadius = targetUnwalkableRadius + militaryModel.UnwalkableRadius;
				Vector3 dis = movePoint - targetPos;

				if( Vector3.SqrMagnitude( dis ) <= targetRadius * targetRadius ) {
					Vector3 normalize = Vector3.Normalize( dis ) * targetRadius + targetPos;
					movable				= true;
					end.x				= normalize.x;
					end.y				= normalize.y;
					end.z				= normalize.z;
				}
			}

			// 移動経路が見つからず、Pathの探索が終わり時のみ
			if( !movable &&
				path.Seeker.IsDone() &&
				!path.IsNowScanning ) {
				// 検索開始地点が見つかった場合、更新する
				isNeedCreatedPath = true;
				// A fresh search starts from the walkable point nearest the unit. If that point
				// equals the current path's start, no rebuild is requested.
				Vector3 startPoint	= AOEPathFinder.Instance.GetNearestPosition( militaryModel.Position, ( Executor as MovableUnit ).PutableNnConstraint, true );
				if( startPoint == path.StartPos ) {
					isNeedCreatedPath = false;
				}
				start.x				= startPoint.x;
				start.y				= startPoint.y;
				start.z				= startPoint.z;
			}
		}

		/// <summary>攻撃</summary>
		void Attack()
		{
			// Only sends the command; target and range were already settled by SearchTargets and
			// MoveToTarget.
			var battleModel = Executor.ModelAdaptor.BattleDataModel;
			battleModel.SendAttackCommand();
		}
	}
}
