/*
 * Keeps a hero's on-screen unit and its soldiers in step with a BattleHeroModel. Create queues a
 * creation coroutine in createReserves, and CreateUpdate advances it one step per call. When the
 * coroutine finishes, the hero is registered in heroMap and may sortie. After that, OnUpdate
 * moves, rotates, animates and shows or hides the hero each frame according to the model's status.
 * Model events (status changes, damage, heals, skill use, buffs and added skills) drive the
 * effects, the AI group switches and the teardown. The nested TargetManager turns an attack order
 * into per-soldier move offsets: melee soldiers fan out around a target, while long-range soldiers
 * use a rotated two-row formation. PickupTarget and the aiming state record which target the
 * player has picked and whether it is locked in.
 */
namespace Battle
{
	using BattleModel;
	using BehaviorDesigner.Runtime;
	using DataModel;
	using Daughters;
	using Pathfinding;
	using Sisters;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UI;
	using UnityEngine;

	/// <summary>
	/// 勇者クラス
	/// </summary>
	public class Hero : MilitaryUnit
	{
		#region 構造体

		/// <summary>
		/// 勇者の状態
		/// </summary>
		private enum AimingStatus : int
		{
			/// <summary>
			/// TargetOff sets this state. IsTargetReady also falls back to it when the picked
			/// target is gone or its model reports dead.
			/// </summary>
			None,	// 臨戦態勢解除
			/// <summary>
			/// ReadyTarget sets this state, and so does every PickupTarget assignment that leaves a
			/// non-null target.
			/// </summary>
			Ready,	// 臨戦態勢
			/// <summary>
			/// Only DecideTarget sets this state, and TargetOff cancels soldier attacks only when
			/// it leaves this state.
			/// </summary>
			Target,	// 目標決定
		}

		/// <summary>
		/// 勇者AIグループ
		/// </summary>
		public enum HeroAIGroupID : int
		{
			/// <summary>
			/// Numbering starts at 1 and the later members count up from it (DEFMode is 2 and
			/// ProvokeMode is 7), because ChangeHeroAI passes the cast int straight to SwitchAI.
			/// </summary>
			ATKMode = 1,
			DEFMode,
			FreeMode,
			SearchMode,
			/// <summary>
			/// ConfuseMode, EscapeMode and ProvokeMode are forced by ailment buffs in OnBuffAdd.
			/// ChangeHeroAI never stores them in temporaryHeroAI, so the mode held before the
			/// ailment can be restored later.
			/// </summary>
			ConfuseMode,
			EscapeMode,
			ProvokeMode,
		}

		/// <summary>
		/// 敵の対象化管理クラス
		/// </summary>
		private class TargetManager
		{
			#region 構造体
			/// <summary>
			/// 敵情報
			/// </summary>
			public struct TargetEnemyInfo
			{
				/// <summary>target object</summary>
				public DisplayObject Target;
				/// <summary>target position when was getted.</summary>
				public Vector3 MovePosition;

				/// <summary>
				/// The MovePosition stored here is always an offset vector, not a world position.
				/// It comes from GetMoveVector, GetFarUnitMoveVector or the building projection,
				/// and each of these returns a difference of points.
				/// </summary>
				public TargetEnemyInfo(DisplayObject target, Vector3 movePosition)
				{
					this.Target = target;
					this.MovePosition = movePosition;
				}
			}

			/// <summary>
			/// 敵のターゲット情報
			/// </summary>
			private class TargetInfo
			{
				#region 変数

				/// <summary>enemy index</summary>
				private int enemyIndex;
				/// <summary>target collector index</summary>
				private int targetCount;
				/// <summary>attack direction</summary>
				private Vector3 baseDir;
				/// <summary>Far base pos</summary>
				private Vector3 formationBasePos;
				/// <summary>目標の中心座標</summary>
				private Vector3 centerPos;
				/// <summary>左の接敵位置調整角</summary>
				private float leftAdjust;
				/// <summary>右の接敵位置調整角</summary>
				private float rightAdjust;
				/// <summary>基準の角度</summary>
				private float baseAngle;
				/// <summary>補正角度のスケール</summary>
				private float adjustAngleScale;
				/// <summary>当たり判定半径の基準</summary>
				private float attackRange;
				/// <summary>目標地点からの距離(二乗)</summary>
				private float currentDistanceSqr;
				/// <summary>遠距離前衛かどうか</summary>
				private readonly bool isLongRange;
				/// <summary>目標の侵入不可半径</summary>
				private readonly float unwalkableRange;
				/// <summary>建物用設定のキャッシュ用</summary>
				private readonly bool isBuilding;

				#endregion

				#region 定数

				/// <summary>建物用設定</summary>
				private static readonly float TARGET_BUILDING_ADJUST_ANGLE = 15.0f;
				/// <summary>対人用設定</summary>
				private static readonly float TARGET_UNIT_ADJUST_ANGLE = 30.0f;
				/// <summary>遠距離攻撃ユニットが前衛の時のみ攻撃を出来る距離</summary>
				private static readonly float LONGRANGE_UNIT_ATTACK_RANGE = 30.0f;
				/// <summary>遠距離スケールの基本距離</summary>
				private static readonly float LONGRANGE_UNIT_BASE_DISTANCE = 150.0f;
				/// <summary>遠距離用の立ち位置の距離</summary>
				private static readonly float LONGRANGE_UNIT_FORMATION_DISTANCE = 90.0f;
				/// <summary>リセットの最低距離(二乗)</summary>
				private static readonly float RESET_DISTANCE_SQR = 0.01f;
				/// <summary>遠距離リセット用最小値</summary>
				private static readonly float LONGRANGE_ADJUST_MIN_VALUE = 50.0f;
				/// <summary>遠距離2列進行分の調整値</summary>
				private static readonly int LONGRANGE_TOW_COLS_ADJUST_DISTANCE = 10;

				#endregion

				/// <summary>
				/// コンストラクタ
				/// </summary>
				/// <param name="isBuilding"></param>
				/// <param name="enemyIndex"></param>
				/// <param name="unwalkableRange"></param>
				/// <param name="centerPos"></param>
				/// <param name="isLongRange"></param>
				/// <param name="attackRange"></param>
				public TargetInfo(bool isBuilding, int enemyIndex, Vector3 centerPos, bool isLongRange, float attackRange, float unwalkableRange)
				{
					// baseDir, baseAngle, the fan offsets and adjustAngleScale keep their defaults
					// here. baseDir and baseAngle are filled by the first GetMoveVector or
					// GetFarUnitMoveVector call of a round, which is the call made while
					// targetCount is 0.
					this.isBuilding = isBuilding;
					this.enemyIndex = enemyIndex;
					this.targetCount = 0;
					this.centerPos = centerPos;
					this.isLongRange = isLongRange;
					this.attackRange = attackRange;
					this.unwalkableRange = unwalkableRange;
					// Because this starts at 0, the first ResetAdjustInfo recomputes
					// adjustAngleScale whenever the squared distance it measures is more than 0.01
					// away from zero.
					this.currentDistanceSqr = 0.0f;
				}

				/// <summary>
				/// リセットする
				/// </summary>
				/// <param name="centerPos"></param>
				public void ResetAdjustInfo(Vector3 centerPos, Vector3 heroPosition)
				{
					// Clearing the fan offsets and targetCount starts a new round. The next
					// move-vector call then recomputes the reference direction, and soldiers are
					// fanned out again starting from the centre line.
					this.leftAdjust = 0.0f;
					this.rightAdjust = 0.0f;
					this.targetCount = 0;
					this.centerPos = centerPos;

					// This local shadows the field of the same name; the field is written only
					// inside the branch below.
					var currentDistanceSqr = Vector3.SqrMagnitude(centerPos - heroPosition);
					// The scale is recomputed only when the squared distance changed by more than
					// 0.01, so repeated resets at a steady distance keep the cached value.
					if (Mathf.Abs(this.currentDistanceSqr - currentDistanceSqr) > RESET_DISTANCE_SQR)
					{
						this.currentDistanceSqr = currentDistanceSqr;
						// Worked example: a squared distance of 90000 gives 300. Subtracting an
						// unwalkable radius of 20 and the fixed 30 leaves 250, so a long-range
						// unit gets a scale of 150 / 250 = 0.6.
						var distance = Mathf.Sqrt(this.currentDistanceSqr);
						distance -= this.unwalkableRange;
						distance -= LONGRANGE_UNIT_ATTACK_RANGE;
						// The floor of 50 keeps the divisor positive and caps the scale at 150 /
						// 50 = 3 for close targets. For example, 80 - 20 - 30 = 30 is raised to
						// 50.
						if (distance < LONGRANGE_ADJUST_MIN_VALUE)
						{
							distance = LONGRANGE_ADJUST_MIN_VALUE;
						}

						// Units that are not long-range always get a scale of 1.
						this.adjustAngleScale = this.isLongRange ? LONGRANGE_UNIT_BASE_DISTANCE / distance : 1.0f;
					}
				}

				/// <summary>
				/// 兵と敵で成す角度からTargetPositionを取得する
				/// </summary>
				/// <param name="soldierPosition">兵の座標</param>
				/// <returns></returns>
				public Vector3 GetMoveVector(Vector3 soldierPosition)
				{
					// The first soldier of a round fixes the reference direction, which points
					// from the target centre toward that soldier. Every later soldier in the same
					// round reuses it.
					if (this.targetCount == 0)
					{
						// Vector3.Angle treats both positions as vectors from the world origin,
						// and the resulting degrees are added to every fanned offset below.
						this.baseAngle = Vector3.Angle(this.centerPos, soldierPosition);
						this.baseDir = Vector3.Normalize(soldierPosition - this.centerPos);
					}

					this.targetCount++;
					// The first soldier goes straight along baseDir. For example, with an
					// attackRange of 40 its offset is 40 units from the target centre toward that
					// soldier.
					if (this.targetCount == 1)
					{
						return this.baseDir * this.attackRange;
					}

					// Against a unit, soldiers alternate sides in 30-degree steps. Soldier 2 gets
					// -30, soldier 3 gets +30, soldier 4 gets -60 and soldier 5 gets +60.
					// Buildings use 15-degree steps.
					var adjustAngle = this.isBuilding ? TARGET_BUILDING_ADJUST_ANGLE : TARGET_UNIT_ADJUST_ANGLE;
					var isLeft = this.targetCount % 2 == 0;
					if (isLeft)
					{
						this.leftAdjust -= adjustAngle;
					}
					else
					{
						this.rightAdjust += adjustAngle;
					}

					var targetAngle = isLeft ? this.leftAdjust : this.rightAdjust;
					// The chosen fan angle plus baseAngle rotates baseDir about the Y axis, and
					// the result is scaled to attackRange. This makes an offset from the target
					// centre.
					return (Quaternion.AngleAxis(this.baseAngle + targetAngle, Vector3.up) * this.baseDir) * this.attackRange;
				}

				/// <summary>
				/// 遠距離ユニット用の計算式で兵から目的地ベクトルを取得する
				/// </summary>
				/// <param name="soldierPosition"></param>
				/// <returns></returns>
				public Vector3 GetFarUnitMoveVector(Vector3 soldierPosition)
				{
					// Unlike GetMoveVector, baseDir here points from the first soldier toward the
					// target. formationBasePos sits 90 units along that line from the first
					// soldier's position.
					if (this.targetCount == 0)
					{
						this.baseDir = Vector3.Normalize(this.centerPos - soldierPosition);
						this.formationBasePos = (this.baseDir * LONGRANGE_UNIT_FORMATION_DISTANCE) + soldierPosition;
						this.baseAngle = Vector3.Angle(this.centerPos, this.formationBasePos);
					}

					this.targetCount++;
					// The step length is the target's unwalkable radius, not the attackRange
					// field. From the ninth soldier of a round onward it is 10 shorter, which puts
					// those soldiers in a second, nearer row.
					var attackRange = this.unwalkableRange;
					if (this.targetCount >= TargetManager.longRangeTowColsSoldierCount)
					{
						attackRange -= LONGRANGE_TOW_COLS_ADJUST_DISTANCE;
					}

					// The soldier's stepped point is expressed relative to formationBasePos,
					// rotated by the precomputed quaternion for its slot, and then moved back into
					// world space.
					var targetPos = this.baseDir * attackRange + soldierPosition;
					var localTargetPos = targetPos - this.formationBasePos;
					// Soldiers beyond the array length reuse the last quaternion. For example,
					// with 12 entries the 15th soldier uses farUnitAngles[11].
					var useIndex = farUnitAngles.Length < this.targetCount ? farUnitAngles.Length : this.targetCount;
					var movePos = (farUnitAngles[useIndex - 1] * localTargetPos) + this.formationBasePos;
					var selfPos = soldierPosition;
					// The result is returned as an offset from the soldier's own position, which
					// matches what GetMoveVector returns.
					return movePos - selfPos;
				}
			}
			#endregion

			#region 変数
			/// <summary>相手オブジェクト</summary>
			private DisplayObject enemy;
			/// <summary>ターゲット情報リスト</summary>
			private readonly List<TargetInfo> infos;
			/// <summary>勇者以外の単体目標かどうか</summary>
			private bool isSingleTarget;
			/// <summary>遠距離ユニットかどうか</summary>
			private readonly bool isLongRange;
			/// <summary>建物レイヤー用のキャッシュ</summary>
			private bool isBuilding;
			/// <summary>距離補正用の攻撃ベクトル(全ユニット分用意)</summary>
			private static Quaternion[] farUnitAngles;
			/// <summary>攻撃範囲</summary>
			private readonly float attackRange;
			#endregion

			#region 静的メソッド
			/// <summary>
			/// 初期化
			/// </summary>
			public static void Initialize()
			{
				// Dropping the shared array makes the next circle-formation pickup rebuild it from
				// the largest MaxSoldierNum found in the current battalions.
				farUnitAngles = null;
			}
			#endregion

			#region 定数

			/// <summary>
			/// Both the second-row distance cut in GetFarUnitMoveVector and the second-row angle
			/// shift in InitFarUnitAngles use this threshold.
			/// </summary>
			private static readonly int longRangeTowColsSoldierCount = 9;
			private static readonly float longRangeUnitAdjustAngle = 10.0f;
			/// <summary>
			/// This is integer division: 9 / 2 is 4, so the second-row shift is 10 * 4 = 40
			/// degrees.
			/// </summary>
			private static readonly float longRangeUnitTowColsAdjustAngle = longRangeUnitAdjustAngle * (longRangeTowColsSoldierCount / 2);

			#endregion

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="attackRange"></param>
			/// <param name="isLongRange"></param>
			public TargetManager(float attackRange, bool isLongRange)
			{
				// attackRange and isLongRange are fixed for the life of the hero, because
				// LinkDataModel builds this object once. Init sets the enemy before each round of
				// PickupTargetPosition calls.
				this.infos = new List<TargetInfo>();
				this.attackRange = attackRange;
				this.isLongRange = isLongRange;
			}

			/// <summary>
			/// ターゲットを初期化する
			/// </summary>
			/// <param name="enemy">敵</param>
			public void Init(DisplayObject enemy)
			{
				// When the same enemy is targeted again (matched by ModelKey), the per-soldier
				// TargetInfo list is kept and only each entry's fan is restarted.
				if (this.enemy != null && enemy != null && this.enemy.ModelAdaptor.BattleDataModel.ModelKey == enemy.ModelAdaptor.BattleDataModel.ModelKey)
				{
					// 再ターゲッティングされた場合は、情報をリセットする
					var infoCount = this.infos.Count;
					for (int i = 0; i < infoCount; i++)
					{
						// Vector3.zero is passed as the hero position, so the distance check
						// inside compares the centre's distance from the world origin.
						this.infos[i].ResetAdjustInfo(enemy.ModelAdaptor.CenterPosition, Vector3.zero);
					}
					return;
				}

				// A different enemy, or a null one, discards all TargetInfo entries, so they are
				// rebuilt against the new target on the next pickup.
				this.enemy = enemy;
				// Any target that is not a Hero, including a MilitaryCenter building, uses the
				// single-target circle formation.
				this.isSingleTarget = !(enemy is Hero);
				this.isBuilding = enemy is MilitaryCenter;
				this.infos.Clear();
			}

			/// <summary>
			/// ターゲットの座標を取得する
			/// </summary>
			/// <param name="soldierIndex">兵の番号</param>
			/// <param name="soldierPosition">兵の座標</param>
			/// <returns></returns>
			public TargetEnemyInfo PickupTargetPosition(int soldierIndex, Vector3 soldierPosition)
			{
				// Long-range heroes always use the circle formation, even when the target is an
				// enemy hero with its own soldiers.
				if (isSingleTarget || this.isLongRange)
				{
					// 円陣形のフォーメーション
					return this.PickupCircleFormationTarget(soldierIndex, soldierPosition);
				}

				// Against a hero, each attacking soldier index is mapped to the enemy soldier with
				// the same index.
				var enemyHero = this.enemy as Hero;

				var enemyCount = enemyHero.soldierList.Count;
				var enemySoldierIndex = soldierIndex;
				if (enemyCount <= enemySoldierIndex)
				{
					// Wraps the index into range. For example, with 4 enemy soldiers, index 9
					// becomes 5 and then 1. DispatchAttack returns before calling here when the
					// enemy hero has no soldiers, which keeps this loop from running with a count
					// of 0.
					while (enemyCount <= enemySoldierIndex)
					{
						enemySoldierIndex -= enemyCount; // もし、武将の人数がいなければ、再度分散して目標地点を決める
					}

					if (enemySoldierIndex < 0)
					{
						enemySoldierIndex = 0;
					}
				}

				// 目標にしている歩兵がいない時は、上から順に攻める
				if (enemyHero.soldierList[enemySoldierIndex].IsDead)
				{
					// If the mapped enemy soldier is dead, the first living one in list order is
					// used instead. If all are dead, the dead soldier at the wrapped index is
					// kept.
					for (int i = 0; i < enemyCount; ++i)
					{
						if (!enemyHero.soldierList[i].IsDead)
						{
							enemySoldierIndex = i;
							break;
						}
					}
				}

				var infoCount = this.infos.Count;
				// TargetInfo entries are created on demand, one per enemy soldier index, until
				// there are as many as the enemy has soldiers. Each one captures that soldier's
				// position at creation as its centre.
				if (infoCount < enemyCount)
				{
					var add = enemyCount - infoCount;
					for (int i = infoCount, size = infoCount + add; i < size; ++i)
					{
						this.infos.Add(new TargetInfo(this.isBuilding, i, enemyHero.soldierList[i].ModelPosition, this.isLongRange, this.attackRange, this.enemy.ModelAdaptor.BattleDataModel.UnwalkableRadius));
					}
				}

				// The enemy soldier and its TargetInfo share one index. Several attackers mapped
				// to the same enemy soldier therefore fan out around it in turn.
				return new TargetEnemyInfo(enemyHero.soldierList[enemySoldierIndex], this.infos[enemySoldierIndex].GetMoveVector(soldierPosition));
			}

			/// <summary>
			/// 円陣形のフォーメーションのターゲット取得する
			/// </summary>
			/// <param name="soldierIndex"></param>
			/// <param name="soldierPosition"></param>
			/// <returns></returns>
			private TargetEnemyInfo PickupCircleFormationTarget(int soldierIndex, Vector3 soldierPosition)
			{
				// The angle table is static and shared by every hero, so it is built once per
				// battle, by the first circle-formation pickup after Initialize or Clear.
				if (farUnitAngles == null)
				{
					this.InitFarUnitAngles();
				}

				// Infoがなければ作る
				if (this.infos.Count == 0)
				{
					// A single TargetInfo at index 0 serves every soldier in the circle formation.
					// Long-range units use a fixed 30. Melee units attacking a building add its
					// unwalkable radius, so a range of 40 and a radius of 60 give 100 from the
					// centre.
					float attackRange;
					if (isLongRange)
					{
						attackRange = 30.0f;
					}
					else
					{
						attackRange = this.attackRange;
						if (this.isBuilding)
						{
							attackRange += this.enemy.ModelAdaptor.BattleDataModel.UnwalkableRadius;
						}
					}
					this.infos.Add(new TargetInfo(this.isBuilding, 0, enemy.ModelAdaptor.CenterPosition, isLongRange, attackRange, enemy.ModelAdaptor.BattleDataModel.UnwalkableRadius));
				}

				var targetInfo = this.infos[0];

				// For long-range units, only soldier index 0 restarts the round, so the formation
				// base and slot rotations are rebuilt when dispatch begins at the first soldier.
				if (isLongRange && soldierIndex == 0)
				{
					targetInfo.ResetAdjustInfo(enemy.ModelAdaptor.CenterPosition, soldierPosition);
				}

				var movePosition = isLongRange ? targetInfo.GetFarUnitMoveVector(soldierPosition) :
													targetInfo.GetMoveVector(soldierPosition);
				// For a melee attack on a building, the fanned point is projected through the
				// building's CrossPosition, and the offset is then taken from the building centre
				// again.
				if (isBuilding && !isLongRange)
				{
					var center = enemy.ModelAdaptor.CenterPosition;
					var pos = (enemy as MilitaryCenter).CrossPosition(movePosition + center);
					movePosition = pos - center;
					movePosition = Vector3.Normalize(movePosition) * Vector3.Magnitude(movePosition);
				}

				// In the circle formation the move target is always the enemy object itself, never
				// one of its soldiers.
				return new TargetEnemyInfo(this.enemy, movePosition);
			}

			/// <summary>
			/// 遠距離ユニット用の補正角度を兵数の最大値分用意する
			/// </summary>
			private void InitFarUnitAngles()
			{
				// The table is sized to the largest MaxSoldierNum among both armies' heroes, so
				// every hero's soldier index has an entry.
				var maxSoldierNum = 0;

				// 兵数の最大値を両軍の勇者から求める
				var myBattalion = BattleModel.BattleBattalionModel.Get(BattleCondition.MyArmy.GroupID);
				var heroes = myBattalion.GetHeroes(false);
				var heroCount = heroes.Count;
				for (int i = 0; i < heroCount; i++)
				{
					var hero = heroes[i];
					if (maxSoldierNum < hero.MaxSoldierNum)
					{
						maxSoldierNum = hero.MaxSoldierNum;
					}
				}

				var enemyBattalion = BattleModel.BattleBattalionModel.Get(BattleCondition.EnemyArmy.GroupID);
				heroes = enemyBattalion.GetHeroes(false);
				heroCount = heroes.Count;
				for (int i = 0; i < heroCount; i++)
				{
					var hero = heroes[i];
					if (maxSoldierNum < hero.MaxSoldierNum)
					{
						maxSoldierNum = hero.MaxSoldierNum;
					}
				}

				farUnitAngles = new Quaternion[maxSoldierNum];

				var adjustAngle = longRangeUnitAdjustAngle;
				var leftAngle = 0.0f;
				var rightAngle = 0.0f;
				for (var index = 0; index < maxSoldierNum; index++)
				{
					// Even indices go left and odd ones go right, so slots alternate sides outward
					// from the centre line.
					var isLeft = index % 2 == 0;
					if (isLeft)
					{
						// The first step on each side is half size, and after that steps are full
						// size. Left slots run -5, -15, -25, -35, -45, and right slots run 5, 15,
						// 25 and so on.
						leftAngle -= leftAngle > -1.0f ? adjustAngle * 0.5f : adjustAngle;
					}
					else
					{
						rightAngle += rightAngle < 1.0f ? adjustAngle * 0.5f : adjustAngle;
					}

					var angle = isLeft ? leftAngle : rightAngle;
					// From index 9 onward, each slot is pulled back toward the centre by 40
					// degrees. Index 9 (right, 45) becomes 5, and index 10 (left, -55) becomes
					// -15.
					if (index >= longRangeTowColsSoldierCount)
					{
						angle += isLeft ? longRangeUnitTowColsAdjustAngle : -longRangeUnitTowColsAdjustAngle;
					}

					farUnitAngles[index] = Quaternion.AngleAxis(angle, Vector3.up);
				}
			}

			#endregion
		}

		#region 定数
		/// <summary>
		/// When graphics quality is Simple, StartCreate caps the number of created soldiers at this
		/// value.
		/// </summary>
		private const int LowQualityMaxUnitCount = 5;
		#endregion

		#region 変数

		/// <summary>
		/// スキル用ビヘイビアツリー
		/// </summary>
		private BehaviorTree skillAI;
		/// <summary>
		/// 場所順、対象優先度
		/// </summary>
		private DisplayObject pickupTarget;
		/// <summary>
		/// 一時的なAI(エスケープ数や、混乱などのAIを取ったら、元のAIに戻す用)
		/// </summary>
		private HeroAIGroupID temporaryHeroAI;

		/// <summary>
		/// プレハブ親オブジェクト
		/// </summary>
		protected GameObject parent;

		/// <summary>フォーメーションコントローラー</summary>
		private FormationController formationController;

		/// <summary>スキル詠唱エフェクト</summary>
		private BattleEffect skillInvocationEffectObject;
		/// <summary>スキル発動エフェクト</summary>
		private BattleEffect skillEffectObject;
		/// <summary>スキル使用可能エフェクト</summary>
		private EffectBase skillAvailableEffect;
		/// <summary>パネルキャッシュ</summary>
		private BattleUIHeroWidgets uiHeroWidgets;
		/// <summary>ボードキャッシュ</summary>
		private BattleHeroThumb heroThumb;

		/// <summary>前回の位置</summary>
		private Vector3 prevPosition;
		/// <summary>前回実行したスキル</summary>
		private Skill executeSkillCutin;
		/// <summary>カットインスキップ時のカットイン継続時間</summary>
		private float noCutinDuration;
		/// <summary>状態</summary>
		private AimingStatus aiming;
		/// <summary>終了時のアクションコールバック</summary>
		private Action lastConditionMotionCallback;
		/// <summary>HERO転軍予定データ</summary>
		private BattleHeroParameterModel heroParam;
		/// <summary>スキルカットイン終了コールバック</summary>
		private Action cutinEndCallback;
		/// <summary>目標の敵の兵と定位置管理用</summary>
		private TargetManager targetManager;
		/// <summary>UIコライダー</summary>
		private SphereCollider sCollider;

		/// <summary>Buffによるエフェクト</summary>
		private Dictionary<SkillEffectType, BuffEffectBase> buffEffectObjects = new Dictionary<SkillEffectType, BuffEffectBase>();
		/// <summary>関連スキルによるエフェクト</summary>
		private Dictionary<SkillEffectType, SkillEffectBase> addSkillEffectObjects = new Dictionary<SkillEffectType, SkillEffectBase>();
		/// <summary>カットイン中かどうか</summary>
		private bool isShowSkillCutin;
		/// <summary>演出スキップフラグ</summary>
		private bool isInitSortie;

		/// <summary>AIが変更できるかどうか</summary>
		private bool canAIChange = true;
		/// <summary>モーションの状況</summary>
		private BattleMilitaryModel.MotionState currentMotionState = BattleMilitaryModel.MotionState.None;
		/// <summary>攻撃対象のGameObjectセット用</summary>
		private readonly List<DisplayObject> attackTargetObjects = new List<DisplayObject>();

		/// <summary>兵隊の最大数(キャッシュ用)</summary>
		private int soldierMaxCount;
		/// <summary>兵のパーセンテージ(1体の割合キャッシュ用)</summary>
		private float oneSoldierPercent;

		/// <summary>
		/// Stays false from InitComponents until StartCreate has created every soldier. OnSortying
		/// does nothing while it is false, and StartCreate calls OnSortying itself once it turns
		/// true.
		/// </summary>
		private bool isCompleteCreate;

		/// <summary>勇者管理</summary>
		private static Dictionary<BattleBasicModel, Hero> heroMap = new Dictionary<BattleBasicModel, Hero>();
		/// <summary>生成予約</summary>
		private static List<IEnumerator> createReserves = new List<IEnumerator>();
		#endregion

		#region プロパティ
		/// <summary>AI変更通知</summary>
		public event Action<HeroAIGroupID> OnHeroAIChanged;

		/// <summary>兵のリスト</summary>
		public List<Soldier> soldierList { get; private set; }

		/// <summary>データ</summary>
		public BattleHeroModel HeroModel { get; private set; }

		/// <summary>AI関連</summary>
		public HeroAIGroupID HeroAI { get; private set; }
		
		/// <summary>
		/// PickupTarget(プロパティ)
		/// nullを渡すとまたいで、ない時は分岐
		/// </summary>
		public DisplayObject PickupTarget
		{
			get
			{
				return this.pickupTarget;
			}
			set
			{
				// キャンセル(HasPickupTargetBlockが既にセット済みならセットさせない)
				if (this.HasPickupTarget && this.ManualTarget == this.pickupTarget && value == null)
				{
					// If the current target is also ManualTarget and null is assigned, the
					// reference is dropped without CancelPickupAttackTarget or TargetOff, so the
					// aiming state is left as it was.
					this.pickupTarget = value;
					return;
				}

				// 既に同じターゲットならNothing
				if (value == this.pickupTarget)
				{
					// Assigning the target already held does nothing, so the target is not
					// notified twice.
					return;
				}

				// 臨戦状態に
				if (!this.HasPickupTarget && value != null)
				{
					// Acquiring a target when there was none marks the hero Ready and tells the
					// target it has been picked.
					this.pickupTarget = value;
					this.ReadyTarget();

					// 狙われたことをHEROに教える
					value.PickupAttackTarget();
					return;
				}

				// 臨戦状態解除
				if (value == null && this.HasPickupTarget)
				{
					// Clearing the target tells the old target it is no longer picked.
					this.pickupTarget.CancelPickupAttackTarget();
				}

				// 違うターゲットなら変更
				else if (value != null && value != this.pickupTarget)
				{
					// When switching targets, the new target is notified before the old one is
					// cancelled.
					value.PickupAttackTarget();
					if (this.HasPickupTarget)
					{
						this.pickupTarget.CancelPickupAttackTarget();
					}
				}

				// After a switch the state goes back to Ready, even if it was Target. Clearing
				// goes through TargetOff, which cancels soldier attacks only when the state was
				// Target.
				this.pickupTarget = value;

				// 臨戦状態(true && false)
				if (this.HasPickupTarget)
				{
					this.ReadyTarget();
				}
				// 目標決定なし(false)
				else
				{
					this.TargetOff();
				}
			}
		}

		/// <summary>
		/// 攻撃対象確認
		/// </summary>
		public bool HasPickupTarget
		{
			get { return this.pickupTarget != null; }
		}

		/// <summary>
		/// ボード
		/// </summary>
		public override BattleUIThumbBase Thumb
		{
			get { return this.heroThumb; }
		}
		#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		public static void Initialize()
		{
			heroMap.Clear();
			createReserves.Clear();
			TargetManager.Initialize();
		}

		/// <summary>
		/// 全て削除
		/// </summary>
		public static void Clear()
		{
			// Clears the same shared state as Initialize and also calls HeroEnumExtension.Clear.
			// It only drops references; no Hero object is destroyed here.
			heroMap.Clear();
			createReserves.Clear();
			HeroEnumExtension.Clear();
			TargetManager.Initialize();
		}

		/// <summary>
		/// 兵士モデル情報取得用
		/// </summary>
		/// <param name="battleModel">勇者モデル情報</param>
		/// <param name="root">兵隊セット用オブジェクト</param>
		/// <returns></returns>
		public static UnitMaterialManager.CreateResult CreateHeroModel(BattleHeroModel battleModel, GameObject root)
		{
			var param = battleModel.HeroParam;
			// The unit model and its texture are loaded from the same asset bundle name.
			var unitName = DMUtility.GetHeroModelAssetBundleName(param.HeroGraphicName);
			var texName = DMUtility.GetHeroModelAssetBundleName(param.HeroGraphicName);

			return MilitaryUnit.CreateUnitModel(unitName, texName, param.HorseModelType, param.HorseTextureType,
												root, battleModel.GroupId);
		}

		/// <summary>
		/// モーションイベント追加
		/// </summary>
		/// <param name="animators">FBX内のAnimator配列</param>
		public static void AddMilitaryUnitMotionEvent(Animator[] animators)
		{
			MovableUnit.AddMilitaryUnitAnimation(animators);
		}

		/// <summary>
		/// バトル時の終了処理
		/// </summary>
		public static void PreEnd()
		{
			// For each hero model of the player's army that has a registered Hero, clears its
			// manual move target and hides its destination marker.
			var myBattalion = BattleBattalionModel.Get(BattleCondition.MyArmy.GroupID);
			var heroModels = myBattalion.GetHeroes(true);
			var heroCount = heroModels.Count;
			for (int i = 0; i < heroCount; i++)
			{
				var hero = Hero.GetHeroGameObject(heroModels[i]);
				if (hero == null)
				{
					continue;
				}

				hero.ManualMovePosition = null;
				hero.uiHeroWidgets.HideDestinationPoint();
			}
		}

		/// <summary>
		/// 兵隊削除
		/// </summary>
		/// <param name="soldier"></param>
		public void RemoveSoldier(Soldier soldier)
		{
			// Null is ignored, and so is a soldier that is not in the list, because List.Remove
			// simply returns false.
			if (soldier != null)
			{
				this.soldierList.Remove(soldier);
			}
		}
		#region 静的メソッド

		/// <summary>
		/// GameObject生成
		/// </summary>
		/// <param name="battleModel">バトルモデル情報</param>
		/// <param name="isForceSortie">強制的に転軍させるかどうか</param>
		public static void Create(BattleHeroModel battleModel, bool isForceSortie = false)
		{
			// If a Hero already exists for this model, its soldiers and then the hero itself are
			// torn down before a new one is queued.
			var display = DisplayObject.GetDisplayObject(battleModel);

			var hero = display as Hero;
			if (hero != null)
			{
				// Soldiers are iterated over a copy, so changes to soldierList during
				// OnDestroySoldier do not disturb the loop.
				var soldiers = new List<Soldier>(hero.soldierList);
				var soldierCount = soldiers.Count;
				for (int i = 0; i < soldierCount; ++i)
				{
					soldiers[i].OnDestroySoldier();
				}
				soldiers.Clear();

				hero.OnDestroyFromMotionEvent();
			}

			// The coroutine is only queued here, and CreateUpdate advances it. The same enumerator
			// is stored on the model so that SortieCancel can take it out of the queue.
			var order = StartCreate(battleModel, isForceSortie);
			battleModel.CreateHeroOrder = order;
			createReserves.Add(order);
		}

		/// <summary>
		/// 生成更新
		/// </summary>
		public static void CreateUpdate()
		{
			var createBuildingsCount = createReserves.Count;
			if (createBuildingsCount == 0)
			{
				return;
			}

			// 予約
			for (int index = createBuildingsCount - 1; index > -1; --index)
			{
				// Walking backwards lets RemoveAt drop a finished enumerator without skipping the
				// next one. Each queued creation advances one step per call.
				if (!createReserves[index].MoveNext())
				{
					createReserves.RemoveAt(index);
				}
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// Hero取得
		/// </summary>
		/// <param name="battleModel">バトルモデル</param>
		/// <returns>Hero</returns>
		public static Hero GetHeroGameObject(BattleBasicModel battleModel)
		{
			// Returns null for unregistered models. A hero is registered only at the end of
			// StartCreate, so a hero still being built is not found here.
			Hero temp;
			heroMap.TryGetValue(battleModel, out temp);
			return temp;
		}

		/// <summary>
		/// 削除
		/// </summary>
		public void Destroy()
		{
			// ボード削除
			this.CloseUnitThumb();
			// This path returns the pooled model and destroys the GameObject directly.
			// Unsubscribing the model handlers and removing the heroMap entry are done by
			// DestroyDisplayObject through OnDestroyDisplayObject.
			this.DestroyUnitMotion(true);
			UnitPoolManager.ReturnHero(this.HeroModel.PoolKey);

			if (null != this.skillAvailableEffect)
			{
				this.skillAvailableEffect.Dispose();
			}

			this.skillAvailableEffect = null;

			UnityEngine.Object.Destroy(this.gameObject);
		}

		public override void ThrowEffectEmit(int effectType, Vector3 offsetPos)
		{
			// Only the first recorded attack target is used, and the effect is skipped when
			// CheckDistance finds it beyond ModelMaxAttackRange.
			if (this.attackTargetObjects.Count == 0)
			{
				return;
			}

			var targetModel = this.attackTargetObjects[0].ModelAdaptor.BattleDataModel;
			if (targetModel == null || !this.HeroModel.CheckDistance(targetModel.ModelKey, this.HeroModel.ModelMaxAttackRange))
			{
				return;
			}

			var targetPosition = targetModel.CenterPosition;

			// 建物に対してのみ着弾位置をばらつかせる
			if (targetModel is BattleModel.BattleBuildingModel)
			{
				// Only building targets get a random offset on the XZ plane, scaled by 20, with
				// the impact height fixed at 20.
				var startLength = 20f;

				var adjustPos = RandomExtra.insideUnitCircleXZ * startLength;
				targetPosition += adjustPos;
				targetPosition.y = 20f;
			}

			DMUtility.AttackEffectEmit((Sisters.BattleEffectType)effectType, this.CachedTransform, targetPosition, offsetPos);
		}

		public void ShowSkillEffect(Action cutinEndCallback = null, bool showCutIn = false, bool showInvokeEffect = true, string customDescription = null)
		{
			// Any skill use removes the skill-ready indicator. cutinEndCallback is used only when
			// showCutIn is true.
			this.skillAvailableEffect?.Dispose();
			this.skillAvailableEffect = null;

			// カットイン
			if (showCutIn)
			{
				this.ShowSkillCutIn(cutinEndCallback, customDescription);
			}

			// スキル詠唱中エフェクト
			if (showInvokeEffect)
			{
				this.ShowSkill3DEffect(this.HeroModel);
			}
		}

		/// <summary>
		/// スキル詠唱エフェクト処理
		/// </summary>
		/// <param name="targetHeroModel">処理対象のスキルモデル</param>
		public void ShowSkillInvokeEffect(BattleHeroModel targetHeroModel)
		{
			// 以前のスキル発動が残っているならここで片付け
			this.UnspawnSkillInvocationEffect();

			// 全体対象スキルかどうか
			var isAllTarget = targetHeroModel.HeroParam.HasAllTargetSkill;
			// 見えてるところEnemyのスキルは映す
			var inEyesight = (targetHeroModel.IsPlayerGroup() || targetHeroModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID));
			// The player's own skills always show their effect. Enemy skills show it only when
			// that hero is within the player army's sight.
			this.skillInvocationEffectObject = BattleEffectManager.Instance.PopInvokeSkillEffect(isAllTarget, this.CachedTransform, this.CachedTransform.position, inEyesight);
			this.skillInvocationEffectObject.CachedTransform.localRotation = Quaternion.identity;

			// The effect's renderers are registered with the eyesight drawing, so they hide
			// together with the hero; UnspawnSkillInvocationEffect removes them again.
			this.SetupWithinEyesightDraw(this.skillInvocationEffectObject.Renderers);
		}

		/// <summary>
		/// スキル詠唱エフェクト処理
		/// </summary>
		/// <param name="targetHeroModel">処理対象のスキルモデル</param>
		private void ShowSkill3DEffect(BattleHeroModel targetHeroModel)
		{
			//使用前の残存エフェクトがあれば強制削除
			this.OnUseSkillEnd();

			//スキル詠唱エフェクトの再生
			this.ShowSkillInvokeEffect(targetHeroModel);
		}

		private void ShowSkillCutIn(Action callback, string description = null)
		{
			// isShowSkillCutin is set before spawning, and OnSkillCutInEnd is what clears it and
			// the stored cut-in.
			this.isShowSkillCutin = true;
			this.cutinEndCallback = callback;

			var panelObject = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/CutInEffect/battle_skill_cutin", BattleUIController.BattleUILayer.SubUI, true);
			if (panelObject)
			{
				panelObject.layer = LayerConst.GUI;
				var widget = panelObject.GetComponent<UIWidget>();

				// もしDepthが違うければ汎用depthに
				if (widget.depth != 60)
				{
					NGUIToolsAOE.SetWidgetDepthsTo(panelObject.transform, 60);
				}

				// アンカーを0に統一
				NGUIToolsAOE.SetUnifiedAnchorsToZero(widget, widget.cachedTransform.parent);

				// 実行するSkill
				this.executeSkillCutin = panelObject.GetComponent<Skill>();
				// An enemy cut-in outside the player's sight is not shown. Its duration is saved
				// in noCutinDuration, and OnUpdate counts it down and then calls OnSkillCutInEnd,
				// so the callback fires after the same delay as a visible cut-in.
				if (this.ModelAdaptor.IsEnemyGroup() && !this.ModelAdaptor.BattleDataModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID))
				{
					this.noCutinDuration = this.executeSkillCutin.Duration;
					ResourceManager.Unspawn(panelObject);
					this.executeSkillCutin = null;
					return;
				}

				// The image reference is the sprite's asset bundle name and the graphic name,
				// joined by a pipe.
				var imageSetName = $"{DMUtility.HeroSpriteToAssetBundle(this.HeroModel.HeroGraphicName)}|{this.HeroModel.HeroGraphicName}";
				this.executeSkillCutin.SetSkillInfo(imageSetName, 
													this.HeroModel.HeroGraphicName,
													this.HeroModel.SkillName,
													string.IsNullOrEmpty(description) ? this.HeroModel.SkillShortDescription : description,
													this.HeroModel.IsPlayerGroup(),
													this.OnSkillCutInEnd );
				// The cut-in calls OnSkillCutInEnd when it finishes, which was passed as the last
				// argument above.
				this.executeSkillCutin.Play();

				// スキル名の音声再生
				BattleSound.PlaySE(this.HeroModel.SkillVoice);
			}
		}

		public override void OnSimpleTap()
		{
			// 敵方で選択してはいけない
			if (this.HeroModel.IsEnemyGroup())
			{
				return;
			}

			if (this.HeroModel.IsPlayerGroup())
			{
				// 自分方なら音声再生
				BattleSound.PlaySE(this.HeroModel.TapVoice);
			}

			// 選択中は上へ
			base.OnSimpleTap();
			if (this.heroThumb != null)
			{
				// The thumb is expanded and moved to the selected-thumbnail layer so it draws
				// above the others. OnDeviateOutOfSelect puts it back.
				this.heroThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.Extended;
				BattleUIController.Instance.ChangeLayer(this.heroThumb.CachedTransform, BattleUIController.BattleUILayer.SelectedThumbnail);

				// PlayerなようするにEnemyはタップしても退却モード見れないようにする
				if (this.ModelAdaptor.IsPlayerGroup())
				{
					this.heroThumb.ShowAnti();
				}
			}

			// 勇者リングメニュー
			HeroRingMenu.Open(this.heroThumb, this.HeroModel);

			// 自動移動場所表示
			if (this.HeroAI == HeroAIGroupID.FreeMode)
			{
				// The auto-move destination marker is shown only while the hero is in FreeMode.
				this.uiHeroWidgets.ShowDestinationPoint(true);
			}

			// 自分方の範囲攻撃スキルを持ち実行可能の場合は範囲内のHEROにターゲットを表示する
			if (this.HeroModel.IsPlayerGroup() && this.HeroModel.HeroParam.IsRangeSkill)
			{
				// The BR cost is checked against the battalion of this hero's own GroupId. The
				// range circle appears only when every listed skill condition holds.
				var enemyBattalion = BattleBattalionModel.Get(this.ModelAdaptor.GroupId);
				if (this.heroParam.BuffStatuses.CanUseSkill() && // 状態異常でスキルが使えない
					 this.heroParam.SkillRemainCount > 0 &&       //	1騎あたりの発動可能回数
					 this.heroParam.SkillReloadTimeLimit <= 0f && //	リロードタイム
					 !this.heroParam.IsSkillTimeRemain() &&       // スキル効果時間中でない
					 enemyBattalion.BattleResources >= this.heroParam.CostBR)         // コスト
				{
					// 範囲外表示
					this.uiHeroWidgets.ShowSkillRangeCircle();
				}
			}

			// 自分方で人物を操作できるとき
			if (this.ModelAdaptor.IsPlayerGroup())
			{
				// Tapping a player hero enables unit control, and deselecting it turns control off
				// again.
				DisplayObject.IsUnitControl = true;
			}
		}

		public override void OnDeviateOutOfSelect()
		{
			base.OnDeviateOutOfSelect();

			// 自分操作を解除
			if (ModelAdaptor.IsPlayerGroup())
			{
				if (DisplayObject.IsUnitControl)
				{
					DisplayObject.IsUnitControl = false;
				}
			}

			if (this.heroThumb != null)
			{
				if (this.ModelAdaptor.IsPlayerGroup())
				{
					this.heroThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.Normal;
					this.heroThumb.HideAnti(this.ModelAdaptor.BattleDataModel);
				}
				else
				{
					this.heroThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.BarOnly;
				}

				// The thumb returns to its own panel layer, reversing the move made in
				// OnSimpleTap.
				var parent = this.heroThumb.PanelLayer;
				BattleUIController.Instance.ChangeLayer(this.heroThumb.CachedTransform, parent);
			}

			if (null != HeroRingMenu.Menu)
			{
				HeroRingMenu.Menu.Close();
			}

			// 自動移動場所非表示
			if (this.HeroAI == HeroAIGroupID.FreeMode)
			{
				this.uiHeroWidgets.ShowDestinationPoint(false);
			}

			// 自分方の範囲攻撃スキルの場合は常に範囲内のHEROへのターゲット表示を消す
			if (this.HeroModel.IsPlayerGroup() && this.HeroModel.HeroParam.IsRangeSkill)
			{
				// 範囲外表示
				if (this.uiHeroWidgets != null)
				{
					this.uiHeroWidgets.HideSkillRangeCircle();
				}

				// Skill target cursors are hidden on every enemy hero that has widgets, whether or
				// not UpdateRangeSkillTarget showed one.
				var enemyBattalion = BattleBattalionModel.GetOtherBattalion(this.HeroModel.GroupId);
				var enemyHeroModels = enemyBattalion.GetHeroes(true);
				foreach (var heroModel in enemyHeroModels)
				{
					var enemyHero = Hero.GetHeroGameObject(heroModel);
					if ((enemyHero != null) && (enemyHero.uiHeroWidgets != null))
					{
						enemyHero.uiHeroWidgets.HideSkillTargetCursor();
					}
				}
			}

			// Deselecting also empties attackTargetObjects, so UpdateMotionState stops treating
			// the hero as attacking until targets are recorded again.
			this.attackTargetObjects.Clear();
		}

		/// <summary>
		/// スワイプ開始
		/// </summary>
		public void StartSwipe()
		{
			// 敵方で選択してはいけない
			if (this.ModelAdaptor.IsEnemyGroup())
			{
				// Swiping is ignored for enemy heroes, in auto mode and while the hero has a
				// status ailment.
				return;
			}

			// 自動
			if (Battalion.IsAutoMode)
			{
				return;
			}

			// 状態異常確認
			if (this.HeroModel.IsStatusAilment)
			{
				return;
			}

			// Resets the flag that marks the manual path as complete before a new swipe path is
			// built.
			this.IsManualPathComplete = false;

			if (this.HeroAI != HeroAIGroupID.FreeMode)
			{
				// The voice played is the one for the mode being left, because HeroAI has not yet
				// switched to FreeMode at this point.
				this.PlayAISelectVoice();
			}

			this.ClearMoveAnchor();

			// フリーモード
			this.ChangeHeroAI(HeroAIGroupID.FreeMode);

			// 選択中は上へ
			if (this.heroThumb != null)
			{
				this.heroThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.Normal;
				this.heroThumb.ShowAnti();
			}

			// Menu消す
			if (HeroRingMenu.Menu != null)
			{
				HeroRingMenu.Menu.Close();
			}

			// 自動移動場所表示
			if (this.HeroAI == HeroAIGroupID.FreeMode)
			{
				// HeroAI is FreeMode here unless ChangeHeroAI refused the switch because
				// canAIChange was false.
				this.uiHeroWidgets.ShowDestinationPoint(true);
			}

			this.TargetOff();
			DisplayObject.IsUnitControl = true;

			// NGUI input is turned off for the length of the swipe.
			BattleCamera.EnableNgui(false);
		}

		/// <summary>
		/// キャンセル
		/// </summary>
		public void CancelSwipe()
		{
			// Cancelling clears the move anchor and the aiming state, but does not change the AI
			// mode set by StartSwipe.
			this.ClearMoveAnchor();
			this.TargetOff();
			DisplayObject.IsUnitControl = false;

			// 自動移動場所非表示
			this.uiHeroWidgets.HideDestinationPoint();
		}

		/// <summary>
		/// 解除
		/// </summary>
		public void TargetOff()
		{
			if (this.aiming == AimingStatus.Target)
			{
				// Soldiers are pulled off their targets only when a target had been locked in with
				// DecideTarget.
				this.AttackCancel();
			}

			this.aiming = AimingStatus.None;
		}

		/// <summary>
		/// 目標決定中
		/// </summary>
		public void ReadyTarget()
		{
			this.aiming = AimingStatus.Ready;
		}

		/// <summary>
		/// 目標決定
		/// </summary>
		public void DecideTarget()
		{
			this.aiming = AimingStatus.Target;
			// Locking in a target switches to the ATKMode segment length and drops the manual-move
			// state and the current path, so the hero stops following the swipe route.
			this.ChangeSegmentLength(HeroAIGroupID.ATKMode);
			this.ClearManualMoveParameter();
			this.Path.Clear();
		}

		/// <summary>
		/// 目標決定中か
		/// </summary>
		/// <returns>結果</returns>
		public bool IsTargetReady()
		{
			if (this.aiming == AimingStatus.Ready)
			{
				// pickupTargetが無い、死んでいたら中止する
				if (!HasPickupTarget || this.PickupTarget.ModelAdaptor.BattleDataModel.ParameterModel.IsDead)
				{
					// Checking has a side effect: a Ready state whose target is missing or dead
					// drops to None, so the result is false.
					this.aiming = AimingStatus.None;
				}
			}

			return this.aiming == AimingStatus.Ready;
		}

		/// <summary>
		/// 目標は決定しましたか？?
		/// </summary>
		/// <returns>結果</returns>
		public bool IsTargetDecide()
		{
			return this.aiming == AimingStatus.Target;
		}

		public void SetupLastCondition()
		{
			// Opens the hero's thumb in Normal display mode.
			this.heroThumb = BattleHeroThumb.Open(this.CachedGameObject, this.HeroModel);
			this.heroThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.Normal;
		}

		/// <summary>
		/// 終了時に死んでる時の対応(ボードの削除)
		/// </summary>
		public void PlayLastConditionDeadMotion(Action callback)
		{
			// The thumb is shown as dead and released. The callback is kept so
			// OnDestroyFromMotionEvent can run it before the display object is destroyed.
			this.heroThumb.Dead();
			this.heroThumb = null;
			this.lastConditionMotionCallback = callback;

			this.PlayLastConditionDeadMotion();

			if (this.soldierList != null &&
				this.soldierList.Count > 0)
			{
				var heroCount = this.soldierList.Count;
				for (int i = 0; i < heroCount; i++)
				{
					// Every soldier still in the list plays its own end-of-battle death motion.
					this.soldierList[i].PlayLastConditionDeadMotion();
				}
			}
		}

		/// <summary>
		/// AIを再生する
		/// </summary>
		public void PlayAISelectVoice()
		{
			// Modes without a case (Confuse, Escape, Provoke and DEF-free modes not listed) play
			// no voice.
			switch (this.HeroAI)
			{
			case HeroAIGroupID.ATKMode:
				BattleSound.PlaySE(this.HeroModel.AISelectAttackVoice);
				break;

			case HeroAIGroupID.DEFMode:
				BattleSound.PlaySE(this.HeroModel.AISelectDefenceVoice);
				break;

			case HeroAIGroupID.SearchMode:
				BattleSound.PlaySE(this.HeroModel.AISelectSearchVoice);
				break;

			case HeroAIGroupID.FreeMode:
				BattleSound.PlaySE(this.HeroModel.AISelectOffVoice);
				break;
			}
		}

		/// <summary>
		/// カメラのズーム変更通知
		/// </summary>
		public void OnZoomChange()
		{
			// Before InitComponents assigns the collider, zoom changes are ignored.
			if (this.sCollider == null)
			{
				return;
			}

			this.OnTargetCursorFocus(this.IsNearSwipePosition);
		}

		/// <summary>
		/// 宝箱回収エフェクト演出
		/// </summary>
		public void ShowCollectBootyEffect()
		{
			var effect = BattleEffectManager.Instance.PopBattleEffect("Effects.unity3d|Effects/Battle/ba073/ba073_prefab", null, this.CachedTransform.localPosition);
			// The effect is disposed by a timer after its own duration. The timer is scheduled
			// before Play starts it.
			BattleEffectManager.Instance.AddUnspawnTimerEvent(effect, effect.Duration, () =>
														{
															if (effect != null)
															{
																effect.Dispose();
																effect = null;
															}
														});
			effect.Play();

			BattleSound.PlaySE("Play_SE_BA073", this.CachedGameObject);
		}

		/// <summary>
		/// 削除前に攻撃対象が残っている動作の可視化を解除する
		/// </summary>
		public void ForceCancelPickup()
		{
			if (this.pickupTarget != null)
			{
				// Buildings get a normal pickup cancel before the forced one. Other targets get
				// only the forced cancel.
				if (this.pickupTarget is MilitaryCenter)
				{
					this.pickupTarget.CancelPickupAttackTarget();
				}
				this.pickupTarget.ForceCancelPickupAttackTarget();
			}

			// The field is cleared directly, bypassing the PickupTarget setter and its
			// notifications, and then the aiming state is reset.
			this.pickupTarget = null;
			this.TargetOff();
		}
		#endregion

		#region MonoBehavior

		/// <summary>更新</summary>
		protected override void OnUpdate()
		{
			// 出撃前と出撃後
			switch (this.HeroModel.Status)
			{
			// Only the Preparing and Sortying statuses update position. Any other status skips
			// movement, but the rest of OnUpdate still runs.
			case BattleHeroModel.HeroStatus.Preparing:
				this.PreparedUpdate();
				break;

			case BattleHeroModel.HeroStatus.Sortying:
				this.SortieUpdate();
				break;
			}

			// カットインスキップ処理
			if (this.noCutinDuration > 0f)
			{
				// The countdown uses Time.fixedDeltaTime for each OnUpdate call. Once it drops
				// below 0.001, the hidden cut-in counts as finished and the callback fires.
				this.noCutinDuration -= Time.fixedDeltaTime;
				if (this.noCutinDuration < 0.001f)
				{
					this.OnSkillCutInEnd();
					this.noCutinDuration = 0f;
				}
			}

			// 敵側はEnd前に画面外まで行かれたら吹き出し削除する
			if (this.ModelAdaptor.IsEnemyGroup() && this.HeroModel.IsSortying() && this.heroThumb != null)
			{
				// Enemy thumbs are hidden while the hero is out of the player army's sight, and
				// are shown again as a bar only when it returns.
				if (!this.HeroModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID))
				{
					this.heroThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.None;
				}
				else
				{
					// UI動いているとき用(味方が切り替わった時や敵が切り替わった時の勇者動作)
					this.heroThumb.AdjustPosition();

					// 再表示
					this.heroThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.BarOnly;
				}
			}

			// 見えていない時は勇者本体も非表示に
			this.UpdateWithinEyesightDraw();

			// モーションの状態判断
			this.UpdateMotionState();

			// 毎フレーム動いているエフェクトなどはこの位置で更新
			if (this.skillAvailableEffect != null && !this.skillAvailableEffect.IsEnd())
			{
				this.skillAvailableEffect.Update();
			}

			// バフエフェクトの更新
			foreach (var buff in this.buffEffectObjects)
			{
				if (buff.Value != null)
				{
					buff.Value.Update();
				}
			}

			// スキルエフェクトによるバフ付与エフェクト
			foreach (var addEffects in this.addSkillEffectObjects)
			{
				if (addEffects.Value != null)
				{
					addEffects.Value.Update();
				}
			}

			// Recorded after UpdateMotionState, so the next frame's Run or Idle check compares
			// against this frame's position.
			this.prevPosition = this.ModelPosition;

			// 同期用のViewIDが未設定ならモデルから設定する
			if (this.photonView != null && this.photonView.viewID == 0)
			{
				// The photon view ID is copied from the model only while it is still 0.
				this.photonView.viewID = this.ModelAdaptor.BattleDataModel.ViewID;
			}
		}

		/// <summary>
		/// チュートリアル用更新
		/// </summary>
		public void TutorialUpdate()
		{
			// Runs the same per-frame update for tutorial flows that drive the hero directly.
			this.OnUpdate();
		}

		/// <summary>
		/// ポーズ
		/// </summary>
		protected override void Pause()
		{
			base.Pause();

			// Pausing also holds the running cut-in and the skill-ready effect, and Resume
			// restarts both.
			if (this.executeSkillCutin != null)
			{
				this.executeSkillCutin.Pause();
			}

			if (this.skillAvailableEffect != null)
			{
				this.skillAvailableEffect.Pause();
			}
		}

		/// <summary>
		/// 再開
		/// </summary>
		protected override void Resume()
		{
			base.Resume();

			if (this.executeSkillCutin != null)
			{
				this.executeSkillCutin.Resume();
			}

			if (this.skillAvailableEffect != null)
			{
				this.skillAvailableEffect.Resume();
			}
		}

		/// <summary>
		/// 削除処理
		/// </summary>
		protected override void OnDestroyDisplayObject()
		{
			// ModelAdaptor内でのハンドラ削除
			this.HeroModel.OnHeroStatusChanged -= this.OnStatusShift;
			// Removes the same four model handlers that InitComponents subscribed, so a destroyed
			// hero no longer receives model events.
			this.HeroModel.ParameterModel.OnDamaged -= this.OnDamaged;
			this.HeroModel.HeroParam.OnHealed -= this.OnHealed;
			this.HeroModel.HeroParam.OnSkillUsed -= this.OnSkillUsed;

			if (this.uiHeroWidgets != null)
			{
				this.uiHeroWidgets.ManualFinalize();
			}

			BattleBaseCtrl.Instance.BattleCamera.StopSwipeCtrl(this);

			// 生成中ゲージ削除
			this.HideProductionGauge();

			if (this.heroThumb != null)
			{
				this.heroThumb.OnDestroy();
			}
			BattleHeroThumb.Close(this.HeroModel);

			base.OnDestroyDisplayObject();
			// The heroMap entry is removed after the base teardown, so GetHeroGameObject returns
			// null for this model from then on.
			heroMap.Remove(this.ModelAdaptor.BattleDataModel);
			this.heroThumb = null;
		}

		/// <summary>
		/// Onデストロイ
		/// </summary>
		protected override void OnDestroy()
		{
			// ここのDestroyのみHero/Soldier不定のタイミングで呼ばれてるので
			// OnDestroyDisplayObjectとしてGameScene終了時のDestroyでのみ呼び出す
		}

		/// <summary>
		/// モデル情報を設定する(相互)
		/// </summary>
		/// <param name="battleModel">モデル情報</param>
		protected override void LinkDataModel(BattleBasicModel battleModel)
		{
			base.LinkDataModel(battleModel);
			this.HeroModel = battleModel as BattleHeroModel;
			this.heroParam = this.HeroModel.ParameterModel as BattleHeroParameterModel;
			// TargetManager is built here from MaxAttackRange and the long-range flag, so both
			// stay fixed for the life of this Hero.
			this.targetManager = new TargetManager((float)battleModel.MaxAttackRange, this.heroParam.IsLongRangeUnit);
			this.HeroModel.SetOneChangeMotionStateHandler(this.OnChangeMotionState);
		}

		/// <summary>
		/// モーションイベントからの削除
		/// </summary>
		protected override void OnDestroyFromMotionEvent()
		{
			if (this.lastConditionMotionCallback != null)
			{
				// The callback saved by PlayLastConditionDeadMotion runs before the display object
				// is destroyed, and is cleared so it cannot run twice.
				this.lastConditionMotionCallback();
				this.lastConditionMotionCallback = null;
			}

			this.DestroyDisplayObject();
		}

		/// <summary>
		/// ボードを開く
		/// </summary>
		protected override void OpenUnitThumb()
		{
			// A coroutine is used because BattleHeroThumb.Open can return null. StartOpenUnitThumb
			// retries it every frame.
			this.StartCoroutine(this.StartOpenUnitThumb());
		}

		/// <summary>
		/// ボードを閉じる
		/// </summary>
		protected override void CloseUnitThumb()
		{
			if (this.heroThumb == null)
			{
				return;
			}

			// Both Close and the null field let a later OpenUnitThumb start over.
			BattleHeroThumb.Close(this.HeroModel);
			this.heroThumb = null;
		}

		/// <summary>
		/// ボードを撃破状態にする
		/// </summary>
		protected override void BrokenUnitThumb()
		{
			if (this.heroThumb == null)
			{
				return;
			}

			// The thumb is released after being marked dead, so later thumb calls on this hero
			// return early.
			this.heroThumb.Dead();
			this.heroThumb = null;
		}

		/// <summary>
		/// AI削除
		/// </summary>
		protected override void DestroyAiTree()
		{
			base.DestroyAiTree();

			if (this.skillAI != null)
			{
				var skillAIObject = this.skillAI.gameObject;
				// Only pool-managed skill AI objects are unspawned, but the reference is dropped
				// in either case.
				if (ResourceManager.IsPoolManaged(skillAIObject))
				{
					ResourceManager.Unspawn(skillAIObject);
				}
				this.skillAI = null;
			}
		}

		/// <summary>
		/// 視界内表示の更新
		/// </summary>
		/// <returns>更新されたかどうか</returns>
		protected override bool UpdateWithinEyesightDraw()
		{
			// Buff and skill effects are updated only when the base reports that visibility
			// changed.
			var isUpdated = base.UpdateWithinEyesightDraw();
			if (!isUpdated)
			{
				return isUpdated;
			}

			foreach (var buffEffect in this.buffEffectObjects.Values)
			{
				if (buffEffect != null)
				{
					buffEffect.UpdateWithinEyesightDraw(this.inEyesight);
				}
			}

			foreach (var skillEffect in this.addSkillEffectObjects.Values)
			{
				if (skillEffect != null)
				{
					skillEffect.UpdateWithinEyesightDraw(this.inEyesight);
				}
			}

			return isUpdated;
		}

		/// <summary>
		/// ターゲットカーソルのフォーカス時にコライダーの大きさを変える
		/// </summary>
		/// <param name="isFocus">フォーカス中かどうか</param>
		protected override void OnTargetCursorFocus(bool isFocus)
		{
			if (this.sCollider == null)
			{
				return;
			}

			// For example, a zoom rate of 1 gives a radius of 20 + 30 = 50, and focus multiplies
			// that by UnitColliderCustomFocusRate.
			var zoomRadius = 20f * BattleUIController.Instance.ZoomRate;
			this.sCollider.radius = zoomRadius + 30f;
			if (isFocus)
			{
				this.sCollider.radius = (float)(this.sCollider.radius * DisplayObject.UnitColliderCustomFocusRate);
			}
		}
		#endregion

		/// <summary>
		/// 人物のインスタンス生成
		/// </summary>
		/// <param name="battleModel">バトルモデル</param>
		/// <param name="unitModel">兵隊モデル</param>
		/// <returns>インスタンス</returns>
		private static Hero InitComponents(BattleHeroModel battleModel, UnitMaterialManager.CreateResult unitModel)
		{
			var heroParam = battleModel.HeroParam;

			// The parent object's name includes the group ID and model key.
			var parent = new GameObject(string.Format("Hero({0}_{1})", battleModel.GroupId, battleModel.ModelKey));
			var transform = unitModel.Unit.transform;
			transform.parent = parent.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;

			if (unitModel.Horse != null)
			{
				var horseTransform = unitModel.Horse.transform;
				horseTransform.parent = parent.transform;
				horseTransform.localPosition = Vector3.zero;
				horseTransform.localRotation = Quaternion.identity;
			}

			var selfSCollider = DisplayObject.GetSpecifiedComponent<SphereCollider>(parent);
			selfSCollider.center = new Vector3(0f, 0f, 0f);
			// The starting radius of 30 is replaced by OnTargetCursorFocus when OnSortying calls
			// OnZoomChange.
			selfSCollider.radius = 30f;


			var selfComponent = DisplayObject.GetSpecifiedComponent<Hero>(parent);
			selfComponent.parent = parent;
			selfComponent.SetParent(parent, null);
			// LinkDataModel must run before InitAiTree, because InitAiTree reads HeroModel for the
			// group, skill type and unwalkable radius.
			selfComponent.LinkDataModel(battleModel);
			selfComponent.InitTargetCursor(battleModel, BattleUITargetCursor.CursorType.Hero);
			selfComponent.InitManualMoveParameter();
			selfComponent.InitAiTree("ai-hero.unity3d|ai-hero");
			selfComponent.InitGameObject();

			// ui
			selfComponent.sCollider = selfSCollider;
			selfComponent.uiHeroWidgets = DisplayObject.GetSpecifiedComponent<BattleUIHeroWidgets>(selfComponent.gameObject);
			// uiHeroWidgets is assigned only after InitAiTree, so the ChangeHeroAI call inside
			// InitAiTree finds it null.
			selfComponent.uiHeroWidgets.Initialize(selfComponent);

			// スキルボタン情報
			if (battleModel.IsPlayerGroup() && heroParam.SkillType == HeroSkillType.active)
			{
				// Only player heroes with an active skill get the skill-available handler, so only
				// they show the skill-ready effect.
				battleModel.SetSkillHandler(selfComponent.OnUseSkillEnd, selfComponent.OnSkillAvailable);
			}
			else
			{
				battleModel.SetSkillHandler(selfComponent.OnUseSkillEnd, null);
			}

			// バフ処理用ハンドラー
			battleModel.SetBuffHandler(selfComponent.OnBuffAdd, selfComponent.OnBuffRemove);
			// Buff and added-skill handlers are removed again in DestroyDisplayObject.
			battleModel.SetAddSkillHandler(selfComponent.OnSkillAdd, selfComponent.OnSkillRemove);

			// ModelAdaptor内でのハンドラ追加
			selfComponent.HeroModel.OnHeroStatusChanged += selfComponent.OnStatusShift;
			// These event subscriptions are reversed in OnDestroyDisplayObject.
			selfComponent.HeroModel.ParameterModel.OnDamaged += selfComponent.OnDamaged;
			selfComponent.HeroModel.HeroParam.OnHealed += selfComponent.OnHealed;
			selfComponent.HeroModel.HeroParam.OnSkillUsed += selfComponent.OnSkillUsed;
			selfComponent.aiming = AimingStatus.None;

			// The hero starts on the Invisible layer, and OnSortying moves it to a character
			// layer.
			Utility.SetLayerRecursively(parent, LayerConst.Invisible);

			selfComponent.attackTargetObjects.Clear();

			selfComponent.InitSyncSetting();

			return selfComponent;
		}

		/// <summary>コルーチン処理部分</summary>
		private static IEnumerator StartCreate(BattleHeroModel battleModel, bool isForceSortie)
		{
			// ユニットプール情報
			var unitPool = UnitPoolManager.GetUnitPool(battleModel.PoolKey);
			// A single WaitForEndOfFrame instance is reused for every yield below.
			var weof = new WaitForEndOfFrame();


			var selfComponent = InitComponents(battleModel, unitPool.Unit);
			selfComponent.isCompleteCreate = false;

			int soldierCount = selfComponent.heroParam.SoldierNum;
			// For example, a SoldierNum of 8 on Simple quality creates only 5 soldiers.
			if (DeviceInfo.Instance.GraphicsQualityMode == GraphicsQualityController.GraphicsQuality.Simple)
			{
				if (LowQualityMaxUnitCount < soldierCount)
				{
					soldierCount = LowQualityMaxUnitCount;
				}
			}

			selfComponent.soldierMaxCount = soldierCount;
			// With 5 soldiers this is 0.2. A count of 0 gives float Infinity rather than an
			// exception.
			selfComponent.oneSoldierPercent = 1.0f / soldierCount;
			selfComponent.soldierList = new List<Soldier>(soldierCount);

			// Each yield ends one CreateUpdate step, which spreads the hero's creation over
			// several calls.
			yield return weof;

			// スキル用AIの有効化
			if (selfComponent.skillAI != null)
			{
				// AIは同期のときはオフにする
				if (BattleCondition.IsSync)
				{
					// The skill AI runs only when the battle is not synced and the hero is either
					// an enemy or in auto mode.
					BehaviorManager.instance.DisableBehavior(selfComponent.skillAI);
				}
				else if (!Battalion.IsAutoMode && selfComponent.ModelAdaptor.IsPlayerGroup())
				{
					BehaviorManager.instance.DisableBehavior(selfComponent.skillAI);
				}
				else
				{
					BehaviorManager.instance.EnableBehavior(selfComponent.skillAI);
				}
			}

			// 人物のアニメーション追加
			selfComponent.InitAnimation(unitPool.HeroMotion);

			// 待機状態に
			selfComponent.ChangeMotionState(BattleModel.BattleMilitaryModel.MotionState.Idle);

			// 出撃中ならボード表示
			if (battleModel.IsSortying())
			{
				selfComponent.OpenUnitThumb();
			}

			yield return weof;

			// 兵隊インスタンス化
			// ユニットの個数
			int i = 0;
			// One soldier is created per step, using the pooled model and motion at the same
			// index.
			while (i < soldierCount)
			{
				yield return weof;
				var soldier = Soldier.Create(selfComponent, i, unitPool.Soldiers[i], unitPool.SoldierMotions[i]);
				selfComponent.soldierList.Add(soldier);

				// 加算
				++i;
			}

			// 勇者管理に登録する
			if (!heroMap.ContainsKey(battleModel))
			{
				// Registration happens only after every soldier exists, so lookups never return a
				// hero that is partly built.
				heroMap.Add(battleModel, selfComponent);
			}

			DisplayObject.RegisterTargetableObject(selfComponent);

			selfComponent.isCompleteCreate = true;

			// 生成中に出撃した、または強制出撃の場合はここで出撃処理
			if (isForceSortie || battleModel.IsSortying())
			{
				// OnSortying skips heroes that are still being built. If the model sortied during
				// creation, or a forced sortie was asked for, the sortie runs here instead.
				selfComponent.OnSortying(battleModel);
			}
		}

		/// <summary>
		/// ボードを開けるまで試みる
		/// </summary>
		private IEnumerator StartOpenUnitThumb()
		{
			// Open is retried once per frame until it returns a thumb.
			while (this.heroThumb == null)
			{
				this.heroThumb = BattleHeroThumb.Open(this.CachedGameObject, this.HeroModel);
				if (this.heroThumb != null)
				{
					break;
				}

				yield return null;
			}

			if (this.ModelAdaptor.IsPlayerGroup())
			{
				this.heroThumb.CurrentDisplayMode = BattleUIThumbBase.DisplayMode.Normal;
			}
			else
			{
				// Player thumbs start in Normal mode, while enemy thumbs get AddShowAnti instead.
				this.heroThumb.AddShowAnti();
			}
		}

		/// <summary>
		/// 表示オブジェクトの削除
		/// </summary>
		private void DestroyDisplayObject()
		{
			this.DestroyUnitMotion(true);
			UnitPoolManager.ReturnHero(this.HeroModel.PoolKey);

			// カットイン中なら片付ける
			if (this.executeSkillCutin != null)
			{
				// A running cut-in is unspawned only if the resource manager still lists it as in
				// use, and its end callback is fired either way.
				if (ResourceManager.IsContainsUsed(this.executeSkillCutin.CachedGameObject))
				{
					ResourceManager.Unspawn(this.executeSkillCutin.CachedGameObject);
				}
				this.OnSkillCutInEnd();
			}

			this.OnUseSkillEnd();
			this.BuffEffectAllRemove();

			if (this.HeroModel.IsPlayerGroup())
			{
				this.DisposeManualMoveParameter();
			}

			// The handlers registered in InitComponents are removed here, before the AI tree and
			// the GameObject are destroyed.
			this.HeroModel.RemoveBuffHandler(this.OnBuffAdd, this.OnBuffRemove);
			this.HeroModel.RemoveAddSkillHandler(this.OnSkillAdd, this.OnSkillRemove);

			if (this.skillAvailableEffect != null)
			{
				this.skillAvailableEffect.Dispose();
			}
			this.skillAvailableEffect = null;

			this.DestroyAiTree();
			// OnDestroyDisplayObject runs before the GameObject is destroyed, so the model events
			// and the heroMap entry are cleaned up first.
			this.OnDestroyDisplayObject();
			UnityEngine.Object.Destroy(this.CachedGameObject);
		}

		/// <summary>
		/// 勇者の状態変化
		/// </summary>
		/// <param name="heroModel">勇者モデル</param>
		private void OnStatusShift(BattleHeroModel heroModel)
		{
			switch (heroModel.Status)
			{
			case BattleHeroModel.HeroStatus.Sortying:
				this.OnSortying(heroModel);
				break;

			case BattleHeroModel.HeroStatus.SortieCancel:
				this.SortieCancel(true);
				break;

			case BattleHeroModel.HeroStatus.Dead:
				// The thumb is shown as broken only while the battle is not finished.
				if (!BattleWinLoseConditionModel.IsFinish)
				{
					this.BrokenUnitThumb();
				}

				// 自分のメニューが開いていれば閉じる
				if (HeroRingMenu.Menu != null && HeroRingMenu.Menu.HeroModel == this.HeroModel)
				{
					HeroRingMenu.Menu.Close();
				}

				this.DestroyAiTree();
				BattleSound.PlaySE("Play_SE_HERO_DEATH");
				BattleSound.PlaySE(this.HeroModel.DeadVoice);

				if (this.CampaignTargetEffect != null)
				{
					this.CampaignTargetEffect.Delete();
					this.CampaignTargetEffect = null;
				}

				// 操作中なら解除
				if (this.ModelAdaptor.IsPlayerGroup() && this.HeroAI == HeroAIGroupID.FreeMode)
				{
					// A player hero dying under manual control stops the camera swipe, releases
					// the manual target and hides its destination marker.
					BattleBaseCtrl.Instance.BattleCamera.StopSwipeCtrl(this);
					if (this.ManualTarget != null)
					{
						var manualTarget = this.ManualTarget;
						this.ManualMovePosition = null;
						manualTarget.CloseImmdiateTargetCursor();
					}

					if (this.uiHeroWidgets != null)
					{
						this.uiHeroWidgets.HideDestinationPoint();
					}
				}

				if (this.ModelAdaptor.IsEnemyGroup())
				{
					this.CloseImmdiateTargetCursor();
				}

				BattleUIFooter.Instance.HideFooterWindow(heroModel.ModelKey);

				// 兵の死亡演出
				var soldiers = new List<Soldier>(this.soldierList);
				var soldierCount = soldiers.Count;
				for (int i = 0; i < soldierCount; ++i)
				{
					soldiers[i].StartDeadProduction();
				}
				soldiers.Clear();
				break;
			}
		}

		/// <summary>
		/// ダメージを受けた
		/// </summary>
		/// <param name="damage">ダメージ</param>
		/// <param name="isCritical">クリティカルかどうか</param>
		private void OnDamaged(int damage, bool isCritical)
		{
			if (damage > 0 && isCritical)
			{
				// The critical effect needs positive damage. The damage sound plays on every call.
				BattleEffectManager.Instance.PopCriticalEffect(this.CachedTransform, Vector3.zero, 1f);
			}

			BattleSound.PlaySE("Play_SE_BATTLE_ICON_DMG");
		}

		/// <summary>
		/// 回復した
		/// </summary>
		/// <param name="healValue">回復量</param>
		/// <param name="effectType">エフェクト種類</param>
		private void OnHealed(int healValue, SkillEffectType effectType)
		{
			// The default effect type means the heal has no visual.
			if (effectType == default(SkillEffectType))
			{
				return;
			}

			BuffEffectBase buffEffect = null;
			// If a buff effect of this type exists, it shows the heal amount when it is a heal
			// effect. Otherwise the effect is played once through OnSkillUsed.
			if (this.buffEffectObjects.TryGetValue(effectType, out buffEffect))
			{
				var healEffect = buffEffect as HealBuffEffect;
				if (healEffect != null)
				{
					healEffect.OnHealed(healValue);
				}
			}
			else
			{
				this.OnSkillUsed(effectType);
			}
		}

		/// <summary>
		/// 兵数の割合に合わせて表示する兵を増減する
		/// </summary>
		private void AdjustDisplaySoldier()
		{
			if (this.formationController == null)
			{
				return;
			}

			var diff = 0;
			// Worked example: a max of 5 and a SoldierNumPercent of 0.5 give (int)2.5 = 2, so with
			// 5 soldiers listed the difference is -3. When SoldierNum is 0 or less, the difference
			// stays 0 and nothing changes.
			if (this.heroParam.SoldierNum > 0)
			{
				diff = (int)(this.soldierMaxCount * this.heroParam.SoldierNumPercent) - this.soldierList.Count;
			}

			if (diff == 0)
			{
				return;
			}

			var soldierCount = this.soldierList.Count;

			// 減らす
			if (diff < 0)
			{
				diff = Mathf.Abs(diff);
				// The last diff entries start dying. Entries already dead or reserved to die are
				// skipped, but they still count within that range.
				for (int i = soldierCount - 1, end = soldierCount - diff; i >= end; --i)
				{
					if (this.soldierList[i].IsDead || this.soldierList[i].IsReserveDead)
					{
						continue;
					}

					this.soldierList[i].StartDeadProduction();
				}
				return;
			}

			// 増やす
			var unitPool = UnitPoolManager.GetUnitPool(this.HeroModel.PoolKey);
			// New soldiers take the next indices up to soldierMaxCount. Each starts at the hero's
			// position and is sent to its formation slot.
			for (int add = 0; add < diff && soldierCount + add < this.soldierMaxCount; ++add)
			{
				var index = soldierCount + add;
				var soldier = Soldier.Create(this, index, unitPool.Soldiers[index], unitPool.SoldierMotions[index]);
				soldier.CachedTransform.position = this.CachedTransform.position;
				this.soldierList.Add(soldier);
				Utility.SetLayerRecursively(soldier.CachedGameObject, LayerConst.Soldier);

				var position = this.formationController.GetSoldierPosition(soldier.Index);
				soldier.SetMoveTarget(position, true);
			}
		}

		/// <summary>
		/// スキルが使われた
		/// </summary>
		/// <param name="effectType">エフェクト種類</param>
		private void OnSkillUsed(SkillEffectType effectType)
		{
			if (effectType == default(SkillEffectType))
			{
				return;
			}

			// RemoveSkillEffect runs for this type before the new effect is registered under it.
			this.RemoveSkillEffect(effectType);

			var withinEyesight = this.HeroModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID);
			var effect = BattleEffectManager.Instance.PopHeroSkillEffect(effectType,
															this.CachedTransform, this.CachedTransform.position, withinEyesight, true, EffectLoader.SkillEffectNameType.Skill, EffectLoader.SkillEffectNameSuffix.none, EffectLoader.SkillEffectNameSuffix.none,
															null);
			effect.CachedTransform.localRotation = Quaternion.identity;
			effect.CachedTransform.localPosition = Vector3.zero;

			this.SetupWithinEyesightDraw(effect.Renderers);

			//	スキルModel内に残しておく
			this.AddSkillEffect(effectType, effect);

			// 再生はポーズ
			effect.Pause();

			//0.5秒後にエフェクト再生処理開始
			var callback = DisplayObject.GetSpecifiedComponent<SecondsLaterCallback>(effect.Target);
			callback.time = 0.5f;
			callback.OnComplete = () =>
				{
					callback.OnComplete = null;
					effect.Play();
				};
			callback.CountStart();
		}

		/// <summary>
		/// 出撃処理
		/// </summary>
		/// <param name="heroModel">勇者モデル</param>
		private void OnSortying(BattleHeroModel heroModel)
		{
			if (!this.isCompleteCreate)
			{
				// A hero still being built returns here. StartCreate calls this again once every
				// soldier exists.
				return;
			}

			// 見えていれば出撃の煙を出す
			var showSmoke = this.HeroModel.IsPlayerGroup();
			if (!showSmoke)
			{
				showSmoke = this.HeroModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID);
			}

			if (showSmoke)
			{
				BattleEffectManager.Instance.PopSortieSmoke(this.CachedTransform.position);
			}

			this.formationController = DisplayObject.GetSpecifiedComponent<FormationController>(this.CachedGameObject);
			// The formation is sized to the created soldier count, not to the model's SoldierNum,
			// so Simple quality formations have at most 5 slots.
			this.formationController.Setup(this.soldierMaxCount, (float)this.heroParam.MoveSpeed);

			// This moves the hero from the Invisible layer set in InitComponents to a character
			// layer, and the soldiers to the soldier layer.
			Utility.SetLayerRecursively(this.CachedGameObject, this.HeroModel.IsPlayerGroup() ? LayerConst.Character : LayerConst.EnemyCharacter);
			var soldierCount = this.soldierList.Count;
			for (int i = 0; i < soldierCount; ++i)
			{
				var soldier = this.soldierList[i];
				Utility.SetLayerRecursively(soldier.CachedGameObject, LayerConst.Soldier);
			}

			// 常時発動スキル
			if (heroModel.SkillType == HeroSkillType.passive && !heroModel.IsSkillOnlyEffectedSortieBR && heroModel.HeroParam.CanUseSkill)
			{
				this.ShowSkillEffect();
			}

			this.OpenUnitThumb();

			if (heroModel.IsPlayerGroup())
			{
				BattleSound.PlaySE("Play_SE_HERO_COMES");
			}

			// キャンペーンの目標勇者
			if (TargetEffectCtrl.Instance.IsTargetHero(this.ModelAdaptor.BattleDataModel.ModelKey) && this.ModelAdaptor.IsEnemyGroup())
			{
				var targetEffect = BattleEffectManager.Instance.PopTargetEffect("Effects.unity3d|Effects/Battle/ba053-56/ba056_pre", this.CachedTransform, Vector3.zero, Vector3.one * 2f);
				this.CampaignTargetEffect = TargetEffect.Setup(targetEffect, false);
				if (this.inEyesight)
				{
					this.CampaignTargetEffect.PlayOnce();
				}
			}

			// 歩ける位置に補正する
			if (AOEPathFinder.Instance != null)
			{
				// The hero is snapped to the nearest walkable point, and both Position and
				// TargetPosition are set so it does not walk back. Its soldiers are placed on the
				// same point.
				var position = AOEPathFinder.Instance.GetNearestPosition(this.ModelAdaptor.Position, this.putableNnConstraint, true);
				this.ModelAdaptor.BattleDataModel.Position = position;
				this.ModelAdaptor.BattleDataModel.TargetPosition = position;
				this.SetPosition(position);

				for (int i = 0; i < soldierCount; ++i)
				{
					this.soldierList[i].CachedTransform.localPosition = position;
				}

				// The snapped node becomes the start node of the placement constraint built in
				// InitAiTree.
				var node = AOEPathFinder.Instance.GetNode(position, this.putableNnConstraint, false).node;
				(this.putableNnConstraint as Pathfinding.AreaNNConstraint).SetStart(node);
			}

			// The AI prefab stays inactive only for enemy heroes in a synced battle.
			this.aiPrefab.SetActive(!BattleCondition.IsSync || this.ModelAdaptor.IsPlayerGroup());

			if (this.ModelAdaptor.IsPlayerGroup())
			{
				// The stored first AI is applied and then reset to ATKMode. isInitSortie is set
				// after the switch, so this call does not touch the destination marker.
				this.ChangeHeroAI(heroModel.FirstHeroAIGroupID);
				heroModel.FirstHeroAIGroupID = HeroAIGroupID.ATKMode;
				this.isInitSortie = true;
			}

			this.OnZoomChange();
			this.prevPosition = this.ModelPosition;
			// Clearing the order means a later SortieCancel finds none queued.
			// DestroyViewForRecreate passes false to skip the error log in that case.
			heroModel.CreateHeroOrder = null;

			// 勇者をスワイプ中なら敵のターゲットカーソルを出す
			if (this.ModelAdaptor.IsEnemyGroup() && !Battalion.IsAutoMode && BattleBaseCtrl.Instance.BattleCamera.IsSwipingHero)
			{
				// An enemy sortying while a player hero is being swiped gets its target cursor
				// right away.
				this.OpenImmdiateTargetCursor();
			}
		}

		/// <summary>
		/// 出撃取り消し
		/// </summary>
		/// <param name="isCheckError">生成予約が無い時にエラーを出すかどうか</param>
		private void SortieCancel(bool isCheckError = true)
		{
			// Soldiers are cancelled in reverse order and then the list is emptied, before the
			// hero's own display object is destroyed.
			for (int i = this.soldierList.Count - 1; i > -1; --i)
			{
				this.soldierList[i].SortieCancel();
			}
			this.soldierList.Clear();

			this.DestroyAiTree();
			this.DestroyDisplayObject();

			if (this.HeroModel.CreateHeroOrder != null)
			{
				// If creation is still queued, it is removed so CreateUpdate does not resume
				// building a cancelled hero.
				createReserves.Remove(this.HeroModel.CreateHeroOrder);
			}
			else if (isCheckError)
			{
				Debug.LogError("CreateHeroOrder is null!");
			}

			this.HeroModel.CreateHeroOrder = null;
		}

		/// <summary>
		/// 出撃前の更新
		/// </summary>
		private void PreparedUpdate()
		{
			// Before sortie the hero only mirrors the model position.
			this.SetPosition(this.ModelAdaptor.Position);
		}

		/// <summary>
		/// 出撃中の更新
		/// </summary>
		private void SortieUpdate()
		{
			this.SetPosition(this.ModelAdaptor.Position);
			// Rotation is updated only when there is a direction to face, so LookRotation never
			// gets a zero vector.
			if (this.ModelAdaptor.TargetPosition != this.ModelAdaptor.Position)
			{
				var direction = this.ModelAdaptor.TargetPosition - this.ModelAdaptor.Position;
				this.SetRotation(Quaternion.LookRotation(direction));
			}

			this.HideProductionGauge();
			this.ReflectFormation();

			// The path display and destination marker are updated only in FreeMode, which is the
			// mode used for manual moves.
			if (this.HeroAI == HeroAIGroupID.FreeMode)
			{
				this.UpdateDisplayPath();
				if (this.uiHeroWidgets != null)
				{
					this.uiHeroWidgets.UpdateDestinationPoint();
				}
			}

			this.UpdateRangeSkillTarget();
			this.AdjustDisplaySoldier();
		}

		/// <summary>
		/// 範囲スキルの対象表示を更新する
		/// </summary>
		private void UpdateRangeSkillTarget()
		{
			if (this.isTapped && this.uiHeroWidgets.IsShowSkillRangeEffect)
			{
				// Debuff range skills mark heroes of the other battalion, and other range skills
				// mark this hero's own side.
				var battalion = this.heroParam.IsSkillDeBuff ? BattleBattalionModel.GetOtherBattalion(this.ModelAdaptor.GroupId) : BattleBattalionModel.Get(this.ModelAdaptor.GroupId);
				var heroModels = battalion.GetHeroes(true);
				foreach (var heroModel in heroModels)
				{
					var hero = Hero.GetHeroGameObject(heroModel);
					if (hero == null || hero.uiHeroWidgets == null)
					{
						continue;
					}

					// A hero gets a cursor only when it is listed in RangeSkillTargetHeroes. All
					// other heroes on that side have theirs hidden.
					if (this.heroParam.RangeSkillTargetHeroes != null && this.heroParam.RangeSkillTargetHeroes.Contains(heroModel))
					{
						hero.uiHeroWidgets.ShowSkillTargetCursor();
					}
					else
					{
						hero.uiHeroWidgets.HideSkillTargetCursor();
					}
				}
			}
		}

		/// <summary>
		/// 攻撃中かどうかをフォーメーションに伝える
		/// </summary>
		private void SendSoldierAttackTargetData()
		{
			this.formationController.IsAttacking = this.HeroModel.IsAttacking;
		}

		/// <summary>
		/// フォーメーションへ反映する
		/// </summary>
		private void ReflectFormation()
		{
			if (this.formationController == null)
			{
				return;
			}

			// The speed and slot count are pushed to the formation every frame, and both attacking
			// flags are reset to false.
			this.formationController.SetSpeed((float)this.heroParam.MoveSpeed);
			this.formationController.soldiersNum = this.soldierMaxCount;
			this.formationController.IsGroupAttacking = false;
			this.formationController.IsSingleAttacking = false;
		}

		/// <summary>
		/// スキルカットイン終了
		/// </summary>
		private void OnSkillCutInEnd()
		{
			// With the cut-in cleared, Pause and Resume stop forwarding to it.
			this.executeSkillCutin = null;
			this.isShowSkillCutin = false;

			if (this.cutinEndCallback != null)
			{
				this.cutinEndCallback();
			}
		}

		/// <summary>
		/// スキル使用終了
		/// </summary>
		private void OnUseSkillEnd()
		{
			// The cast effect is disposed only while its target object still exists, and its
			// renderers are first removed from eyesight drawing.
			if (this.skillEffectObject != null && this.skillEffectObject.Target != null)
			{
				this.RemoveAddedRenderer(this.skillEffectObject.Renderers);
				this.skillEffectObject.Dispose();
				this.skillEffectObject = null;
			}

			this.UnspawnSkillInvocationEffect();
			this.skillEffectObject = null;
		}

		/// <summary>
		/// スキル使用可能になった
		/// </summary>
		private void OnSkillAvailable()
		{
			// An existing skill-ready effect is disposed before a new one is created, so at most
			// one is held. It is rotated by -90 degrees about Y.
			if (this.skillAvailableEffect != null)
			{
				this.skillAvailableEffect.Dispose();
			}

			this.skillAvailableEffect = BattleEffectManager.Instance.PopHeroSkillAvailableEffect(this.CachedTransform, Vector3.zero, null, Quaternion.Euler(0f, -90f, 0f));
		}

		/// <summary>
		/// スキル詠唱エフェクトを片付ける
		/// </summary>
		private void UnspawnSkillInvocationEffect()
		{
			if (this.skillInvocationEffectObject != null)
			{
				if (this.skillInvocationEffectObject.Renderers != null)
				{
					// The renderers are removed from eyesight drawing before disposal, reversing
					// SetupWithinEyesightDraw in ShowSkillInvokeEffect.
					this.RemoveAddedRenderer(this.skillInvocationEffectObject.Renderers);
				}

				this.skillInvocationEffectObject.Dispose();
				this.skillInvocationEffectObject = null;
			}
		}

		/// <summary>
		/// バフ追加
		/// </summary>
		/// <param name="buff">バフ</param>
		private void OnBuffAdd(Buff buff)
		{
			if (buff == null)
			{
				return;
			}

			// 状態異常ならAIを固定する
			if (buff.BuffTarget == SkillStateChangeTarget.confuse)
			{
				// ChangeHeroAI runs before the lock, because it refuses changes while canAIChange
				// is false. While one ailment holds the lock, a second ailment's switch is refused
				// and the first mode stays.
				this.ChangeHeroAI(HeroAIGroupID.ConfuseMode);
				this.canAIChange = false;
			}
			else if (buff.BuffTarget == SkillStateChangeTarget.escape)
			{
				this.ChangeHeroAI(HeroAIGroupID.EscapeMode);
				this.canAIChange = false;
			}
			else if (buff.BuffTarget == SkillStateChangeTarget.range_provoke)
			{
				this.ChangeHeroAI(HeroAIGroupID.ProvokeMode);
				this.canAIChange = false;
			}

			this.AddBuffEffect(buff);
		}

		/// <summary>
		/// バフ削除
		/// </summary>
		/// <param name="buff">バフ</param>
		private void OnBuffRemove(Buff buff)
		{
			if (buff == null)
			{
				return;
			}

			// If another buff of the same kind is still active, removal stops here, so the AI lock
			// and the effect stay.
			if (this.heroParam.ExistBuff(buff.BuffTarget))
			{
				return;
			}

			// 状態異常が解けたら元のAIに戻す
			if (buff.BuffTarget == SkillStateChangeTarget.escape ||
				buff.BuffTarget == SkillStateChangeTarget.confuse ||
				buff.BuffTarget == SkillStateChangeTarget.range_provoke)
			{
				// The lock is released before ChangeHeroAI so that the restore is accepted.
				this.canAIChange = true;
				if (this.ModelAdaptor.IsEnemyGroup() && !BattleCondition.IsSync)
				{
					// Enemy heroes in battles that are not synced return straight to the mode
					// saved before the ailment.
					this.ChangeHeroAI(this.temporaryHeroAI);
				}
				else
				{
					var ai = this.temporaryHeroAI;
					// In auto mode a saved FreeMode is replaced by ATKMode, so the hero does not
					// come back waiting for manual input.
					if (Battalion.IsAutoMode && ai == HeroAIGroupID.FreeMode)
					{
						ai = HeroAIGroupID.ATKMode;
					}
					this.ChangeHeroAI(ai);
				}
			}

			// RemoveBuffEffect disposes the effect but leaves it in the dictionary. A later
			// AddBuffEffect of the same type therefore reuses that object and calls Play on it
			// again.
			this.RemoveBuffEffect(buff.BuffEffectType);
		}

		/// <summary>
		/// バフエフェクト削除
		/// </summary>
		/// <param name="type">エフェクト種類</param>
		private void RemoveBuffEffect(SkillEffectType type)
		{
			BuffEffectBase buffEffect = null;
			if (!this.buffEffectObjects.TryGetValue(type, out buffEffect))
			{
				return;
			}

			buffEffect.Dispose();
		}

		/// <summary>
		/// バフエフェクト追加
		/// </summary>
		/// <param name="buff">バフ</param>
		private void AddBuffEffect(Buff buff)
		{
			BuffEffectBase buffEffect = null;
			// Effects are keyed by BuffEffectType but their class is chosen by BuffTarget. A
			// second buff with the same effect type reuses the first object whatever its target.
			if (!this.buffEffectObjects.TryGetValue(buff.BuffEffectType, out buffEffect))
			{
				switch (buff.BuffTarget)
				{
				case SkillStateChangeTarget.regenerating:
					buffEffect = new RegeneratingBuffEffect(buff, this);
					break;

				case SkillStateChangeTarget.surrender_soldier:
					buffEffect = new SurrenderSoldierBuffEffect(buff, this);
					break;

				case SkillStateChangeTarget.scout_battalion:
				case SkillStateChangeTarget.scout_resource_land:
					buffEffect = new ScoutBuffEffect(buff, this);
					break;

				case SkillStateChangeTarget.br_status_up:
					buffEffect = new BRStatusUpBuffEffect(buff, this);
					break;

				case SkillStateChangeTarget.down_monitoring:
					buffEffect = new DownMonitoringBuffEffect(buff, this);
					break;

				case SkillStateChangeTarget.advantage_offensive:
					buffEffect = new AdvantageOffensiveBuffEffect(buff, this);
					break;

				case SkillStateChangeTarget.escape:
				case SkillStateChangeTarget.stun:
				case SkillStateChangeTarget.stop_moving:
				case SkillStateChangeTarget.slow:
				case SkillStateChangeTarget.poison:
				case SkillStateChangeTarget.confuse:
				case SkillStateChangeTarget.range_provoke:
					buffEffect = new AilmentBuffEffect(buff, this);
					break;

				default:
					buffEffect = new BuffEffectBase(buff.BuffEffectType, buff.BuffTarget, this);
					break;
				}

				this.buffEffectObjects.Add(buff.BuffEffectType, buffEffect);
			}

			// Play runs for both new and reused effects.
			buffEffect.Play();
		}

		/// <summary>
		/// 関連スキル追加
		/// </summary>
		/// <param name="skill">スキル</param>
		private void OnSkillAdd(AddEffectSkill skill)
		{
			SkillEffectBase skillEffect = null;
			// Added-skill effects follow the same pattern: created once per BuffEffectType and
			// replayed on later adds.
			if (!this.addSkillEffectObjects.TryGetValue(skill.BuffEffectType, out skillEffect))
			{
				skillEffect = new SkillEffectBase(skill.BuffEffectType, skill.AddEffectTarget, this);
				this.addSkillEffectObjects.Add(skill.BuffEffectType, skillEffect);
			}

			skillEffect.Play();
		}

		/// <summary>
		/// 関連スキル削除
		/// </summary>
		/// <param name="skill">スキル</param>
		private void OnSkillRemove(AddEffectSkill skill)
		{
			SkillEffectBase skillEffect = null;
			if (!this.addSkillEffectObjects.TryGetValue(skill.BuffEffectType, out skillEffect))
			{
				return;
			}

			// The effect is disposed but stays in the dictionary, to be replayed by the next
			// OnSkillAdd of this type.
			skillEffect.Dispose();
		}

		/// <summary>
		/// モーションの状態更新
		/// </summary>
		private void UpdateMotionState()
		{
			// Death is terminal: once it is reached, no other motion is chosen.
			if (this.currentMotionState == BattleMilitaryModel.MotionState.Death)
			{
				return;
			}

			if (this.HeroModel.ParameterModel.IsDead)
			{
				this.ChangeMotionState(BattleMilitaryModel.MotionState.Death);
				return;
			}

			if (this.HeroModel.Status != BattleHeroModel.HeroStatus.Sortying)
			{
				return;
			}

			// 攻撃中
			if (this.attackTargetObjects.Count > 0)
			{
				// The attack pose holds while any recorded target is alive and the hero has not
				// moved. Any movement, since float.Epsilon is the threshold, switches to Run and
				// drops the targets.
				var isAllDead = true;
				foreach (var target in this.attackTargetObjects)
				{
					if (target.IsAlive)
					{
						isAllDead = false;
						break;
					}
				}

				if (isAllDead)
				{
					this.attackTargetObjects.Clear();
					// When every target is dead, the list is cleared and the hero goes idle.
					this.ChangeMotionState(BattleMilitaryModel.MotionState.Idle);
				}
				else
				{
					if ((this.ModelPosition - this.prevPosition).sqrMagnitude > float.Epsilon)
					{
						this.ChangeMotionState(BattleMilitaryModel.MotionState.Run);
						this.attackTargetObjects.Clear();
					}
					this.prevPosition = this.ModelPosition;
				}
				return;
			}

			if ((this.ModelPosition - this.prevPosition).sqrMagnitude > float.Epsilon)
			{
				// Without attack targets, any change in position since the last frame means Run,
				// and otherwise Idle.
				this.ChangeMotionState(BattleMilitaryModel.MotionState.Run);
			}
			else
			{
				this.ChangeMotionState(BattleMilitaryModel.MotionState.Idle);
			}
			this.prevPosition = this.ModelPosition;
		}

		/// <summary>
		/// モーションの状態変更
		/// </summary>
		/// <param name="changeState">変更後の状態</param>
		private void ChangeMotionState(BattleMilitaryModel.MotionState changeState)
		{
			if (this.unitMotion == null)
			{
				return;
			}

			// Repeating the current state, or any change after Death, is ignored. It is also
			// ignored before a unit motion exists.
			if (this.currentMotionState == changeState || this.currentMotionState == BattleMilitaryModel.MotionState.Death)
			{
				return;
			}

			// 攻撃から別の状態になったらエフェクトを消す
			if (this.currentMotionState == BattleMilitaryModel.MotionState.Attack && changeState != BattleMilitaryModel.MotionState.Attack)
			{
				// Attack effects are disposed as soon as the motion leaves Attack.
				this.unitMotion.EffectDispose();
			}

			this.OnChangeMotionState(changeState);
			this.currentMotionState = changeState;
		}

		/// <summary>
		/// 全てのバフエフェクトを削除する
		/// </summary>
		private void BuffEffectAllRemove()
		{
			// Unlike RemoveBuffEffect, this empties both dictionaries after disposing, so later
			// adds create fresh effects.
			foreach (var buffEffect in this.buffEffectObjects.Values)
			{
				if (buffEffect != null)
				{
					buffEffect.Dispose();
				}
			}
			this.buffEffectObjects.Clear();

			foreach (var skillEffect in this.addSkillEffectObjects.Values)
			{
				if (skillEffect != null)
				{
					skillEffect.Dispose();
				}
			}
			this.addSkillEffectObjects.Clear();
		}

		/// <summary>
		/// 兵の移動演出開始
		/// </summary>
		public void StartMoveProduction()
		{
			if (this.formationController == null)
			{
				return;
			}

			var soldierCount = this.soldierList.Count;
			for (int i = 0; i < soldierCount; ++i)
			{
				var soldier = this.soldierList[i];
				// Soldiers playing the death motion are skipped. The others move to the formation
				// slot for their own Index.
				if (soldier.MotionState == BattleMilitaryModel.MotionState.Death)
				{
					continue;
				}

				var position = this.formationController.GetSoldierPosition(soldier.Index);
				soldier.SetMoveTarget(position, false);
			}
		}

		/// <summary>
		/// 攻撃演出開始
		/// </summary>
		/// <param name="targets">攻撃対象</param>
		public override void StartAttackProduction(List<BattleBasicModel> targets)
		{
			if (targets == null || targets.Count == 0)
			{
				return;
			}

			// Old targets are replaced, so only this attack's targets drive UpdateMotionState.
			this.attackTargetObjects.Clear();

			var targetCount = targets.Count;
			var commandedCount = 0;
			// Soldiers are split evenly across targets by integer division. Example: 10 soldiers
			// and 3 targets gives 3 each. DispatchAttack caps its count at this value, so each
			// target receives at most that many soldiers.
			var dispatchCount = this.soldierMaxCount / targetCount;
			for (int i = 0; i < targetCount; ++i)
			{
				var display = DisplayObject.GetDisplayObject(targets[i]);
				if (display != null)
				{
					// commandedCount moves the starting soldier index forward, so each target
					// draws from the soldiers after those already sent.
					commandedCount += this.DispatchAttack(display, commandedCount, dispatchCount);
					this.attackTargetObjects.Add(display);
				}
			}

			// 最初の目標を向く
			var direction = targets[0].CenterPosition - this.HeroModel.CenterPosition;
			// The hero turns only when the first target is not at its own centre, which keeps
			// LookRotation from getting a zero vector.
			if (Vector3.SqrMagnitude(direction) > 0.0001f)
			{
				this.SetRotation(Quaternion.LookRotation(direction));
			}

			// The attack motion starts even when no target resolved to a display object.
			this.ChangeMotionState(BattleMilitaryModel.MotionState.Attack);
		}

		/// <summary>
		/// 攻撃対象を設定する
		/// </summary>
		/// <param name="targets">攻撃対象</param>
		public void SetAttackTargets(BattleAttackTargetModel targets)
		{
			if (targets == null || targets.Count == 0)
			{
				return;
			}

			// This only records the targets. No soldier is dispatched and the motion state is not
			// changed.
			this.attackTargetObjects.Clear();
			foreach (BattleAttackTargetModel.TargetInfo targetInfo in targets)
			{
				var display = DisplayObject.GetDisplayObject(targetInfo.ModelData);
				if (display != null)
				{
					this.attackTargetObjects.Add(display);
				}
			}
		}

		/// <summary>
		/// 兵の攻撃を解除する
		/// </summary>
		public void AttackCancel()
		{
			var movePosition = Vector3.zero;
			var soldierCount = this.soldierList.Count;
			for (int i = 0; i < soldierCount; ++i)
			{
				// Every soldier's attack target is cleared with a zero offset.
				this.soldierList[i].SetAttackTarget(null, movePosition, false);
			}
		}

		/// <summary>
		/// 兵に攻撃目標を割り当てる
		/// </summary>
		/// <param name="target">目標</param>
		/// <param name="commandedCount">割り当て済みの兵数</param>
		/// <param name="dispatchCount">割り当てる兵数</param>
		/// <returns>割り当てた兵数</returns>
		private int DispatchAttack(DisplayObject target, int commandedCount, int dispatchCount)
		{
			var dispatched = 0;
			if (target == null)
			{
				return dispatched;
			}

			// Init runs once per target before its soldiers are picked, so the fan for that target
			// starts fresh.
			this.targetManager.Init(target);

			var enemyHero = target as Hero;
			// An enemy hero with no soldiers gets no attackers. This also keeps
			// PickupTargetPosition from wrapping indices against a count of 0.
			if (enemyHero != null && enemyHero.soldierList.Count == 0)
			{
				return dispatched;
			}

			// The scan starts at commandedCount and stops after dispatchCount living soldiers or
			// at the end of the list. Dead soldiers do not use up the quota.
			for (int i = commandedCount; i < this.soldierList.Count && dispatched < dispatchCount; ++i)
			{
				var soldier = this.soldierList[i];
				if (soldier.MotionState == BattleMilitaryModel.MotionState.Death)
				{
					continue;
				}

				Vector3 basePosition;
				// Long-range offsets are measured from the hero's centre. Melee offsets use the
				// soldier's own position against a hero, and the hero's centre against anything
				// else.
				if (this.heroParam.IsLongRangeUnit)
				{
					basePosition = this.HeroModel.CenterPosition;
				}
				else
				{
					basePosition = enemyHero != null ? soldier.ModelPosition : this.HeroModel.CenterPosition;
				}

				var targetInfo = this.targetManager.PickupTargetPosition(i, basePosition);
				// The last argument is true only for targets that are not heroes, such as
				// buildings.
				soldier.SetAttackTarget(targetInfo.Target, targetInfo.MovePosition, enemyHero == null);
				++dispatched;
			}

			return dispatched;
		}

		/// <summary>
		/// AIの開始
		/// </summary>
		/// <param name="prefabName">プレハブ名</param>
		protected override void InitAiTree(string prefabName)
		{
			// キャンペーンの敵はキャンペーン用AIを使う
			if (!BattleMainModel.Instance.IsPlayerGroup(this.HeroModel.GroupId) && BattleCondition.IsCampaignBattleType)
			{
				// Campaign enemies load their AI by index, and every other hero loads the prefab
				// that was passed in.
				this.InitCampaignBattleAI();
			}
			else
			{
				this.InitAsyncBattleAI(prefabName);
			}

			// The constraint is stored as putableNnConstraint, which OnSortying later uses to snap
			// the hero to a walkable spot.
			var constraint = new Pathfinding.AreaNNConstraint(this.HeroModel.UnwalkableRadius, true);
			constraint.constrainWalkability = true;
			constraint.constrainTags = true;
			constraint.constrainAroundArea = false;
			constraint.constrainAroundWalkability = false;
			constraint.constrainAroundTags = true;
			constraint.walkable = true;
			constraint.constrainArea = true;
			constraint.area = (int)AOEPath.EnableArea;
			constraint.constrainNodeDistance = true;
			this.putableNnConstraint = constraint;

			// スキル用AIの初期化
			if (this.HeroModel.SkillType != HeroSkillType.passive)
			{
				// 予約されていたらプールに入る前にロードを開始
				if (!ResourceManager.ReserveIfContains("ai-skill.unity3d|ai-skill"))
				{
					// The skill AI asset is requested synchronously if it is not already reserved,
					// and is then spawned under this hero's transform.
					ResourceManager.AddLoadRequest("ai-skill.unity3d|ai-skill", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
				}
				this.skillAI = ResourceManager.Spawn("ai-skill.unity3d|ai-skill", this.CachedTransform, CategoryEnum.Battle, true).GetComponent<BehaviorTree>();
			}

			//ビヘイビアツリーを待機状態から始める
			this.isInitSortie = false;
			// isInitSortie is false here, so this first switch to ATKMode does not touch the
			// destination marker. uiHeroWidgets is not assigned yet at this point anyway.
			this.ChangeHeroAI(HeroAIGroupID.ATKMode);
		}

		/// <summary>
		/// 同期戦闘時以外のデータを読み込む
		/// AI初期化
		/// </summary>
		private void InitAsyncBattleAI(string prefabName)
		{
			// 勇者のAI
			base.InitAiTree(prefabName);
		}

		/// <summary>
		/// キャンペーンバトル時のみ使われるAIを読む
		/// </summary>
		private void InitCampaignBattleAI()
		{
			// The AI index stays 0 when the table has no entry, and it is formatted to four
			// digits, so 7 becomes 0007.
			int aiIndex = 0;

			if (this.HeroModel.IsReinforcement)
			{
				BattleCondition.ReinforcementAI.TryGetValue(this.HeroModel.Index, out aiIndex);
			}
			else
			{
				BattleCondition.EnemyAI.TryGetValue(this.HeroModel.Index, out aiIndex);
			}

			// AIを読む
			base.InitAiTree($"ai-hero-campaign-{aiIndex:D4}.unity3d|ai-hero-campaign-{aiIndex:D4}");
		}

		/// <summary>
		/// AIを変更する
		/// </summary>
		/// <param name="ai">AI</param>
		public void ChangeHeroAI(HeroAIGroupID ai)
		{
			// 諸事情でAIの変更不可
			if (BattleCondition.IsSync && ModelAdaptor.IsEnemyGroup())
			{
				// In a synced battle an enemy hero's AI is never changed here.
				return;
			}

			if (this.uiHeroWidgets != null && this.ModelAdaptor.IsPlayerGroup() && this.isInitSortie)
			{
				if (ai == HeroAIGroupID.FreeMode)
				{
					this.uiHeroWidgets.ShowDestinationPoint(true);
				}
				else
				{
					this.uiHeroWidgets.HideDestinationPoint();
				}
			}

			// 分割数の判別
			if (this.HeroModel.IsPlayerGroup())
			{
				// Player heroes update the segment length even when the mode is unchanged or
				// locked.
				this.ChangeSegmentLength(ai);
			}

			// 変わらないなら何もしない
			if (this.HeroAI == ai || this.canAIChange == false)
			{
				// Locked ailment modes and repeats of the current mode stop here, so no events
				// fire and the path is not cleared.
				return;
			}

			// Leaving FreeMode drops the manual move target, closes the cursor of any held target
			// and clears the picked target.
			if (this.HeroAI == HeroAIGroupID.FreeMode)
			{
				// フリーモードの手動操作を解除
				var drugObject = this.ManualTarget;
				this.ManualMovePosition = null;
				// 勇者が長押ししていれば長押しを破壊する
				if (drugObject != null)
				{
					drugObject.CloseImmdiateTargetCursor();
				}

				this.PickupTarget = null;
			}

			if (ai == HeroAIGroupID.FreeMode)
			{
				// 兵士の攻撃動作が綺麗に解除される用
				this.AttackCancel();
			}

			if (this.HeroAI != HeroAIGroupID.EscapeMode &&
				this.HeroAI != HeroAIGroupID.ConfuseMode &&
				this.HeroAI != HeroAIGroupID.ProvokeMode)
			{
				// The last mode that was not an ailment is kept, so that OnBuffRemove can restore
				// it.
				this.temporaryHeroAI = this.HeroAI;
			}

			// AIを更新
			this.HeroAI = ai;

			if (this.OnHeroAIChanged != null)
			{
				OnHeroAIChanged.Invoke(ai);
			}
			this.HeroModel.OnAIChanged();

			// The path is cleared before the AI tree switches, so the new mode starts without an
			// old route.
			this.Path.Clear();
			this.SwitchAI((int)ai);
		}

		/// <summary>
		/// 自動移動切り替え
		/// </summary>
		/// <param name="isOn"></param>
		public void ChangeAutoMode(bool isOn)
		{
			if (this.ModelAdaptor.IsEnemyGroup())
			{
				// Enemy heroes ignore auto-mode toggles.
				return;
			}

			if (isOn)
			{
				// 切り替え先が自動
				if (this.skillAI != null)
				{
					BehaviorManager.instance.EnableBehavior(this.skillAI);
				}

				// Turning auto on enables the skill AI. Only a hero in FreeMode is moved to
				// ATKMode.
				if (this.HeroAI != HeroAIGroupID.FreeMode)
				{
					return;
				}

				this.ChangeHeroAI(HeroAIGroupID.ATKMode);
			}
			else
			{
				// 手動操作直後にAIの挙動を機能しないように
				this.HeroModel.SetOnSignal(BattleAIDefine.AISignal.none);

				// 切り替え前が自動
				if (this.skillAI != null)
				{
					// Turning auto off clears the pending AI signal and stops the skill AI, but
					// leaves the current mode in place.
					BehaviorManager.instance.DisableBehavior(this.skillAI);
				}
			}
		}

		/// <summary>
		/// チュートリアル用AI切り替え
		/// </summary>
		public void ChangeTutorialFreeMode()
		{
			this.ChangeSegmentLength(HeroAIGroupID.ATKMode);
			// SwitchAI is called directly, so HeroAI, the change event and temporaryHeroAI stay as
			// they were.
			this.SwitchAI((int)HeroAIGroupID.FreeMode);
		}

		/// <summary>
		/// チュートリアル用AI切り替え
		/// </summary>
		public void ChangeTutorialAtkMode()
		{
			this.ChangeSegmentLength(HeroAIGroupID.ATKMode);
			// ATKMode is switched in the same direct way, skipping ChangeHeroAI.
			this.SwitchAI((int)HeroAIGroupID.ATKMode);
		}

		/// <summary>
		/// チュートリアルで使われる強制的な移動
		/// </summary>
		/// <param name="targetPos"></param>
		public void CreateTutorialMovePath(Vector3 targetPos)
		{
			// チュートリアルで使われる経路作成
			this.Path.StartPath(this.HeroModel.CenterPosition, targetPos, (Seeker)null);
		}

		/// <summary>
		/// チュートリアルの移動が終わったか確認
		/// </summary>
		/// <returns></returns>
		public bool IsTutorialMoveEnd()
		{
			// The result is false until a path exists. Each false call also sends the next
			// waypoint, so callers poll this every frame.
			if (!this.Path.IsCreatedPath)
			{
				return false;
			}

			// ゴールまで.
			if (this.Path.IsDeadEndSqrDistance(this.HeroModel.CenterPosition, 100f))
			{
				return true;
			}

			// 順次移動させる
			this.HeroModel.SendMoveToCommand(this.Path.GetCurrentTargetPosition(this.HeroModel.CenterPosition, 10f));
			return false;
		}

		/// <summary>
		/// ネットワークから情報がきたとき
		/// </summary>
		/// <param name="stream"></param>
		/// <param name="info"></param>
		public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			// ポーズ中は同期しない
			if (BattleBaseCtrl.Instance.CurrentStatus == BattleBaseCtrl.Status.Pause)
			{
				// While paused, neither reading nor writing happens.
				return;
			}

			base.OnPhotonSerializeView(stream, info);

			// Hero部分の歩行ルートを同期
			if (!stream.isWriting)
			{
				// On receiving data, enemy heroes send their soldiers to the updated formation
				// slots.
				if (this.ModelAdaptor.IsEnemyGroup())
				{
					this.StartMoveProduction();
				}
			}
		}

		/// <summary>
		/// 再生成時に削除する
		/// </summary>
		public void DestroyViewForRecreate()
		{
			// The current mode is saved as the first AI, so the recreated hero's OnSortying
			// restores it. false skips the error log when no creation is queued.
			this.HeroModel.FirstHeroAIGroupID = this.HeroAI;
			this.SortieCancel(false);

			// ボードを閉じる
			this.CloseUnitThumb();
		}
	}
}
