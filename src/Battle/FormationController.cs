/*
 * Keeps a loose formation of soldiers around a moving object, giving each soldier a target offset
 * and a smoothed world position. Start scatters the offsets inside a circle of radius repulsion on
 * the ground plane and schedules TargetUpdateInterval every updateInterval seconds. That method
 * relaxes the offsets with a pull toward the origin and push-apart forces. Each frame, Update adds
 * every offset to an anchor (the trailing rear line, the object itself, a point toward the enemy
 * hero, or a single target) and walks the soldier's position toward it at walkSpeed. Setup assigns
 * mTrans, which Update reads, so Setup must run before the first Update.
 */
using UnityEngine;
using System;

namespace Battle
{
	public class FormationController : MonoBehaviour
	{
		/// <summary>
		/// Every speed given to Setup or SetSpeed is scaled by this factor, so 10 becomes 10.5.
		/// </summary>
		private static float WALK_SPEED_FACTOR = 1.05f;
		
		public bool isLGuideGizmos = true;
		public bool isTargetGizmos = true;
		public bool isPositionGizmos = true;
		public Color gizmoColor = Color.cyan;
		public int soldiersNum = 10;
		//! 反発領域
		private float repulsion = 60;
		//! 走る速度
		public float walkSpeed = 10;
		//! 引力アップデート速度
		private float updateInterval = 0.1f;
		//! 引力を操作する限り
		private float limitInfluence = 50;
		public bool IsAttacking{ get; set; }
		
		//! 目標に行くために必要な力
		private Vector3[] targets;
		
		//各兵士の座標
		private Vector3[] positions;
		
		/// <summary>
		/// Per-soldier facing, eased toward the movement direction in Update and read through
		/// GetSoldierDirection.
		/// </summary>
		private Vector3[] posDirection;		
		/// <summary>
		/// Scratch buffer that each TargetUpdateInterval tick rebuilds from zero before adding it
		/// into targets.
		/// </summary>
		private Vector3[] influence;

		//! 位置座標アップデートの前の場所位置
		private Vector3 beforePositionInterval;
		//! 位置座標アップデートの前の場所位置を変えたタイミング
		private float   beforePosUpdateTime;
		
		//開いた後ろ行の場所
		private Vector3 rearLinePosition;
		//! 後ろ行のLengthの幅
		private float   rearLineDistance = 15.0f;

		//! 攻撃時のプレイヤー側兵数
		private int playerSoldierNum;
		//! 攻撃時の敵側兵数
		private int enemySoldierNum;
		//! 敵兵士の位置座標
		private Vector3[] enemyTargets;
		//! 敵英雄の位置座標
		private Vector3 enemyHeroPos;
		//! 単体攻撃の目標位置座標
		private Vector3 singleTargetPos;
		
		/// <summary>
		/// Modelsの兵隊位置を返します。
		/// </summary>
		/// <returns>The soldier position.</returns>
		/// <param name="aPos">A position.</param>
		public Vector3 GetSoldierPosition(int aPos){
			// Before Start allocates the arrays there is no data, so the origin is returned.
			if ( positions == null ){
				return Vector3.zero;
			}
			// An index past the end is clamped to the last soldier, e.g. 12 with 10 soldiers reads
			// index 9.
			if(aPos >= positions.Length){
				aPos = positions.Length - 1;
			}
			return positions[aPos];
		}

		/// <summary>
		/// Soldiers the direction x.
		/// </summary>
		/// <returns>The direction x.</returns>
		/// <param name="aPos">A position.</param>
		public Vector3 GetSoldierDirection(int aPos){
			return posDirection[aPos];
		}

		/// <summary>
		/// Gets the soldier targets.
		/// </summary>
		/// <returns>The soldier targets.</returns>
		public Vector3[] GetSoldierTargets(){
			// Returns the live array rather than a copy, so callers see the offsets change on each
			// relaxation tick; the values are offsets from the anchor, not world positions.
			return targets;
		}
		
		/// <summary>
		/// 兵数と歩きの早さを設定する
		/// </summary>
		/// <param name="aSoldiersNum">A soldiers number.</param>
		/// <param name="aWalkSpeed">A walk speed.</param>
		public void Setup(int aSoldiersNum, float aWalkSpeed){
			soldiersNum = aSoldiersNum;
			walkSpeed = aWalkSpeed * WALK_SPEED_FACTOR;
			// mTrans is assigned only here, and both Update and OnDrawGizmos dereference it.
			mTrans = transform;
		}
		
		private Transform mTrans ;
		
		/// <summary>
		/// 歩きの早さを設定する
		/// </summary>
		/// <param name="aWalkSpeed">A walk speed.</param>
		public void SetSpeed(float aWalkSpeed){
			walkSpeed = aWalkSpeed * WALK_SPEED_FACTOR;
		}

		public void Refresh(){
			for(int i = 0;i < soldiersNum; ++i){
				positions[i] = targets[i];
			}
		}
		
		///<summary>
		///攻撃の始まるときにAIから
		///ターゲットデータをFormationController付けを頼む
		///</summary>
		public void SendAttackingTargetData( int aEnemyNum, Vector3[] aEnemyTargets, Vector3 aEnemyCenter ){
			// Captures the soldier count when the attack starts; Update uses the group anchor only
			// while both this count and the enemy count are above zero.
			playerSoldierNum = soldiersNum;
			enemySoldierNum = aEnemyNum;
			enemyTargets = aEnemyTargets;
			enemyHeroPos = aEnemyCenter;
			IsGroupAttacking = true;
		}
		
		public bool IsGroupAttacking{ get; set; }
		public bool IsSingleAttacking{ get; set; }
		
		///<summary>
		///単体攻撃の始まるときにAIから
		///ターゲットデータをFormationController付けを頼む
		///</summary>
		public void SendSingleAttackTargetData( Vector3 aEnemyCenter){
			singleTargetPos = aEnemyCenter;
			IsSingleAttacking = true;
		}

		void Start () {
			IsAttacking = false;
			IsGroupAttacking = false;
			// The arrays are sized from soldiersNum as it stands when Start runs, so Setup changes
			// the count only if it is called before Start; OnDrawGizmos skips drawing whenever the
			// arrays are shorter than soldiersNum.
			targets = new Vector3[soldiersNum];
			positions = new Vector3[soldiersNum];
			posDirection = new Vector3[soldiersNum];
			influence = new Vector3[soldiersNum];

			//!兵の数よ分だけループ
			for(int i = 0; i < soldiersNum; ++i){
				//!数のlimit distance分だけにターゲットを起き始め
				Vector3 unitVec = (Vector3)UnityEngine.Random.insideUnitCircle * repulsion;
				// insideUnitCircle is 2D, so its y is moved to z to lay the offset flat on the
				// ground plane.
				unitVec.z = unitVec.y;
				unitVec.y = 0;
				targets[i] = unitVec;

				//!まだ計算済んでない-null-だから初期化する。
				positions[i] = targets[i];

				//!まだ計算済んでない-null-だから初期化する。
				posDirection[i] = unitVec.normalized;
			}


			//0.1秒ごとに引力計算
			InvokeRepeating("TargetUpdateInterval",updateInterval,updateInterval);

			// Seeds the movement check in TargetUpdateInterval, so the first ticks compare against
			// the starting position.
			beforePositionInterval = transform.position;
			//!最初レイヤー位置座標はオブジェクトの位置座標
			rearLinePosition = transform.position;

		}
		
		/// <summary>
		/// Eases the rear line toward a point rearLineDistance behind the object at a rate of
		/// deltaTime*10, picks each soldier's anchor, then steps the soldier toward anchor plus
		/// offset.
		/// </summary>
		void Update () {
			//後ろ行までの距離
			var unitLength = rearLineDistance;
			
			//! 行位置座標をオブジェクトの位置座標から後ろ"unitLength"分の位置へ補間する
			rearLinePosition = Vector3.Lerp(rearLinePosition, mTrans.position - mTrans.forward * unitLength, Time.deltaTime * 10.0f);
			
			for(int i = 0; i < soldiersNum; ++i){
				//通常の場所
				Vector3 targetPos = targets[i] + rearLinePosition;
				
				// Anchor overrides are applied in order and a later true flag wins: single attack
				// beats group attack, which beats IsAttacking, which beats the rear line.
				if ( IsAttacking ){
					//攻撃中は英雄の位置を基準にする
					targetPos = targets[i] + mTrans.position;
				}
				
				//戦闘中にのみ場所計算のため
				if ( IsGroupAttacking && playerSoldierNum > 0 && enemySoldierNum > 0){
					// The group anchor sits 40% of the way from this object to the enemy hero;
					// with the object at 0 and the enemy hero at 50 along x, it lands at 20.
					var taiheiPos = Vector3.Lerp(mTrans.position, enemyHeroPos,0.4f);
					targetPos = targets[i] + taiheiPos;
				}		
				
				//! 単体攻撃の場合は強制的に単体攻撃の位置に向かわせる
				if( IsSingleAttacking ){
					targetPos = targets[i] + singleTargetPos;
				}
				
				// A sqrMagnitude above 10000 means the soldier is over 100 units away, and it then
				// jumps straight to the target instead of walking.
				Vector3 dir = targetPos - positions[i];

				//nan防止(距離が100を超えるなら強制ポップさせる)
				if(dir.sqrMagnitude > 10000){
					positions[i] = targetPos;
				}else{
					// Despite the name, this is the per-frame step length, which is squared in the
					// next comparison. At speed 10.5 and 0.02 s it is 0.21, so a soldier within
					// 0.21 units snaps onto the target instead of overshooting.
					var distanceSqr = walkSpeed * Time.deltaTime;
					//!ターゲットまでの距離が1フレームの移動量より大きい場合は移動量だけ進ませる
					if(dir.sqrMagnitude > distanceSqr * distanceSqr){
						positions[i] += dir.normalized * walkSpeed * Time.deltaTime;
					}else{
						//! それ以外は位置座標をターゲットに強制ポップさせる
						positions[i] = targetPos;
					}
				}

				// Facing changes only when the soldier was more than 0.1 units from its target, so
				// a settled soldier keeps its last heading instead of normalizing a near-zero
				// vector.
				if(dir.sqrMagnitude > 0.01f){
					posDirection[i] = Vector3.Lerp(posDirection[i] ,dir.normalized, Time.deltaTime * 5.0f);
				}

			}
		}
		
		///<summary>
		///一番重要な目標値座標を比較エフェクターで見つめる
		///</summary>
		void TargetUpdateInterval(){
			
			// Movement of more than about 0.32 units (sqrMagnitude 0.1) since the previous tick
			// restarts the two-second window.
			if ((beforePositionInterval - mTrans.position).sqrMagnitude > 0.1f){
				beforePosUpdateTime = Time.time;
			}
			
			// Once the object has stood still for over 2 seconds, the relaxation stops and the
			// offsets freeze until it moves again.
			if ( (Time.time - beforePosUpdateTime) > 2){
				return;
			}
			
			//! 場所力のための予め値
			float effectVal = updateInterval;
			
			
			//! 兵分だけ
			for(int i = 0; i < soldiersNum; ++i){
				
				//もといインフルエンスの初期化
				influence[i] = Vector3.zero;
				
				//位置座標 - 現在の場所情報
				//影響力マックス分だけにターゲット
				var diff = Vector3.zero - targets[i];
				//方向を決める　移動方向、移動量を表すベクトルが存在
				influence[i] += diff.normalized * diff.sqrMagnitude / repulsion; 
				
				//兵分だけ進む。
				for(int j = 0; j < soldiersNum; ++j){
					
					// The pull toward the origin above grows with squared distance divided by
					// repulsion, so an offset 30 units out gets 900/60 = 15. The push computed
					// here falls off as repulsion²/distance², so two soldiers 30 apart push each
					// other with 3600/900 = 4.
					Vector3 pushDiff = Vector3.zero;
					
					//!j番目の兵とi番目の兵の位置する方向が同じじゃない場合重ならないため
					if(i != j){
						pushDiff = targets[j] - targets[i];
					}else{
						// For the soldier itself, the push comes from the point rearLineDistance
						// ahead of the origin, which is the object's own spot relative to the rear
						// line; this keeps soldiers off the object.
						pushDiff =  Vector3.zero + mTrans.forward * rearLineDistance - targets[i];
					}
					
					//!j番目とi番目の兵の距離情報
					float pushS = pushDiff.sqrMagnitude;

					//nan防止
					if(pushS > 0.1f){
						//!反発力 重なり防止
						influence[i] -= repulsion * repulsion/pushS * pushDiff.normalized;
					}
				}
			}
			
			//引力を上限で抑える
			for(int i = 0; i < soldiersNum; ++i){
				//nan防止
				if(influence[i].sqrMagnitude > limitInfluence * limitInfluence){
					// Each tick's force is capped at limitInfluence, and after scaling by
					// effectVal an offset moves at most 50 * 0.1 = 5 units per tick.
					influence[i] = influence[i].normalized * limitInfluence;
				}
				//だから力にともなって　位置座標を変動させる
				targets[i] += influence[i] * effectVal;
			}
			
			//! 移動判定のため現在の位置座標を保持する
			beforePositionInterval = mTrans.position;
		}
		
		///<summary>
		///[エディタ専用]テスト用デバッグ表示
		///</summary>
		void OnDrawGizmos () {
			// Before Start, or once soldiersNum has grown past the arrays, there is nothing to
			// draw.
			if(targets == null){return;}
			if(targets.Length < soldiersNum){return;}
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(mTrans.position, 1);
			Gizmos.DrawLine(mTrans.position, mTrans.position + Vector3.up * 1.5f);

			if(isLGuideGizmos){
				Gizmos.color = Color.red * 0.8f;
				Gizmos.DrawWireSphere(mTrans.position - mTrans.forward * rearLineDistance, repulsion);
			}
			
			if(isTargetGizmos){
				Gizmos.color = gizmoColor * 0.5f;
				for(int i = 0;i < soldiersNum; ++i){
					// Targets are drawn against the unsmoothed rear point, so they can differ from
					// where Update steers the soldiers while the rear line is still easing.
					Vector3 pos = targets[i] + (mTrans.position - mTrans.forward * rearLineDistance);
					Gizmos.DrawWireSphere(pos, 1);
					Gizmos.DrawLine(pos, pos + Vector3.up * 4);
				}
			}
			
			if(isPositionGizmos){
				Gizmos.color = gizmoColor;
				for(int i = 0;i < soldiersNum; ++i){
					Gizmos.DrawWireSphere(positions[i], 1);
					Gizmos.DrawWireSphere(positions[i] + posDirection[i], 0.5f);
					Gizmos.DrawLine(positions[i], positions[i] + Vector3.up * 4);
				}
			}
		}
	} // public class FormationController : MonoBehaviour.
} // namespace Battle.
