/*
 * Base for units that move along a lane the player draws. AddMoveAnchor takes gesture points,
 * clamps them into the map, appends them to a smoothed display line and asks the pathfinder for a
 * path from the last lane point to the new one. OnPathCreate appends the result to movePathBase,
 * which moveAnchor then shares, and UpdateDisplayPath later redraws the line from the computed
 * path. pathStatus lets only one path request run at a time. The four lane lists exist only for
 * non-enemy units, after InitManualMoveParameter. The class also holds the manual target and
 * position, motion setup and pausing, and reactions to the target cursor.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;
using DataModel;

namespace Battle
{	
	/// <summary>
	/// 自動移動するユニットのスクリプト
	/// </summary>
	public class MovableUnit : DisplayObject
	{	
		/// <summary> 広域化済みのレーン </summary>
		private List<Vector3> moveAnchor;

		/// <summary> 描画用広域化済のレーン </summary>
		private List<Vector3> displayMoveAnchor;

		/// <summary> レーン </summary>
		private List<Vector3> movePathBase;

		/// <summary> 描画用のレーン </summary>
		private List<Vector3> displayMoveAnchorBase;

		/// <summary> モーション </summary>
		protected UnitMotion unitMotion;

		/// <summary> 広域化済みのレーン </summary>
		public List<Vector3> MoveAnchor { get { return moveAnchor; } }

		/// <summary> 描画用広域化済のレーン </summary>
		public List<Vector3> DisplayMoveAnchor { get { return displayMoveAnchor; } }

		/// <summary> 移動にたいしての AStarNearestNode の Constraint </summary>
		protected NNConstraint putableNnConstraint =
			NNConstraint.Default;

		/// <summary> 移動にたいしての AStarNearestNode の Constraint </summary>
		public NNConstraint PutableNnConstraint { get { return putableNnConstraint; } }

		/// <summary> 経路作成ステータス </summary>
		private enum PathCreateStatus
		{
			/// <summary>
			/// The cycle is None, then Create when a request starts, then Success or Error from the
			/// callback, then back to None in UpdateDisplayPath. A new request can only start from
			/// None.
			/// </summary>
			None,
			Create,
			Success,
			Error,
		}

		/// <summary> 経路ステータス </summary>
		private PathCreateStatus pathStatus;

		#region 手動移動

		/// <summary> レーン作成完了</summary>
		public bool IsManualPathComplete { get; protected set; }
		
		/// <summary>
		/// マニュアル移動用対象ゲームオブジェクト
		/// </summary>
		DisplayObject manualTarget;
		
		/// <summary> 手動レーン作成タップターゲット</summary>
		public DisplayObject ManualTarget
		{
			/// <summary> 手動レーン作成タップターゲット</summary>
			get { return manualTarget; }

			/// <summary> 手動レーン作成タップターゲット </summary>
			set
			{
				// 森と回復ノードには移動できない
				if (value is ResourceLand) { return; }

				// Choosing a target drops any manual position, and the ManualMovePosition setter
				// does the reverse, so at most one of the two is set.
				manualMovePosition = null;
				manualTarget = value;

				// Tells the chosen object it has been decided as the attack target.
				value.DecideAttackedTarget();
			}
		}

		/// <summary> 移動目標ポジション </summary>
		Vector3? manualMovePosition;

		/// <summary> マニュアル移動用 移動ポジション </summary>
		public Vector3? ManualMovePosition
		{
			/// <summary> マニュアル移動用 移動ポジション </summary>
			get { return manualMovePosition; }

			/// <summary> マニュアル移動用 移動ポジション </summary>
			set
			{
				manualTarget = null;
				// Positions are clamped into the map, and null passes through, so assigning null
				// clears both the position and the target.
				manualMovePosition = value.HasValue ? ClampEnablePosition(value.Value) : value;
			}
		}

		/// <summary> 索敵用のマニュアルタゲット情報 </summary>
		public OpenEyesightTargetInfo? OpenEyesightTarget { get; private set; }

		/// <summary> 索敵用のマニュアルタゲット情報 </summary>
		public struct OpenEyesightTargetInfo
		{
			/// <summary> ターゲットポジション </summary>
			public Vector3 TargetPosition;
			/// <summary> 到達ポジションからの距離 </summary>
			public float EndDistance;
			
			/// <summary> コンストラクタ </summary>
			public OpenEyesightTargetInfo(Vector3 targetPosition, float endDistance)
			{
				TargetPosition = targetPosition;
				EndDistance = endDistance;
			}
		}
		
		#endregion
		#region 共通メソッド

		/// <summary> 移動ポイント（直線）追加 </summary>	
		public void AddMoveAnchor(Vector3 anchorPos, bool isHit)
		{	
			// Clamps to at least 3 units inside the map edges and flattens y to 0.
			anchorPos = ClampEnablePosition(anchorPos);

			// ジェスチャーの更新
			IsManualPathComplete = false;

			// 移動可能かどうか調べる
			if (!isHit && !AOEPathFinder.Instance.IsPutable(anchorPos, putableNnConstraint))
			{
				// An unplaceable point is still drawn, but no path is requested for it.
				isHit = true;
			}

			// 最後のアンカーまたは自分を取得する
			Vector3 start = ModelAdaptor.CenterPosition;
			int count = movePathBase.Count;
			// The distance check uses movePathBase, which only grows when a path finishes. Points
			// within 20 units (squared 400) of its last point are dropped entirely. For example,
			// last point (100,0,100) and new point (110,0,110) give a squared distance of 200, so
			// the new point is ignored. With an empty lane the start is the unit's centre and
			// there is no check.
			if (count > 0)
			{
				Vector3 r = movePathBase[count - 1];
				float sqL = Vector3.SqrMagnitude(anchorPos - r);
				if (sqL > 20 * 20)
				{
					start = r;
				}
				else
				{
					return ;
				}
			}

			// 手動移動処理
			displayMoveAnchorBase.Add(anchorPos);
			// The smoothed display line is rebuilt from all raw points on every call.
			displayMoveAnchor = AOEPathFinder.SmoothSimple(displayMoveAnchorBase);

			if (isHit) { return ; }

			// もし作成フラグがたっていないのならば作成開始
			if (pathStatus != PathCreateStatus.None) { return; }
			// While a request is running, or before UpdateDisplayPath has reset a finished status,
			// new points are only drawn and no path is requested for them.
			pathStatus = PathCreateStatus.Create;

			// 経路を作成
			Path.StartPath(start, anchorPos, OnPathCreate);
		}

		/// <summary> レーンアンカー決定 </summary>
		public void DecideMoveAnchor()
		{
			// Marks the lane as finished, which RecreatePathList requires before it rewrites the
			// lane.
			IsManualPathComplete = true;
			BattleCamera.EnableNgui(true);
		}

		/// <summary> レーンの再作成 </summary>
		/// <param name="index"> 再作成する開始点 </param>
		public void RecreatePathList(int index, Action<bool> callback = null)
		{
			// No recompute happens for a missing lane, index 0, an index past the end, a busy
			// seeker or a pending lane request; the callback then receives true, the same as an
			// error.
			if (moveAnchor == null || index == 0 || moveAnchor.Count <= index
				|| !Path.Seeker.IsDone() || pathStatus == PathCreateStatus.Create)
			{
				if (callback != null) { callback(true); }
				return;
			}

			// Finds a path from the unit's current centre to the anchor at index, so anchors
			// before index are dropped from the lane.
			Path.StartPath(ModelAdaptor.CenterPosition, moveAnchor[index],
			(error, pathList) =>
			{
				// 書き換え　
				if (!error && IsManualPathComplete
					&& moveAnchor.Count != 0 && moveAnchor.Count > index)
				{
					// The remaining anchors from index onward are appended after the new path. For
					// example, with 5 anchors and index 2, the result is the new path followed by
					// anchors 2, 3 and 4.
					pathList.AddRange(moveAnchor.GetRange(index, moveAnchor.Count - index));
					moveAnchor = pathList;
					// movePathBase shares the same list again, so later OnPathCreate calls extend
					// the rewritten lane.
					movePathBase = moveAnchor;
					pathStatus = PathCreateStatus.Success;
				}

				// The pathfinder's error flag is reported even when the rewrite was skipped
				// because the lane changed meanwhile.
				if (callback != null) { callback(error); }
			});
		}

		/// <summary> レーンの削除 </summary>
		public void ClearMoveAnchor()
		{
			// 作成中の経路を中断する
			Pathfinding.Path p = Path.Seeker.GetCurrentPath();
			if (p != null)
			{
				// Marks a request that is still running as failed before the lists are cleared.
				p.Error();
			}

			// A cleared lane counts as complete.
			IsManualPathComplete = true;
			movePathBase.Clear();
			moveAnchor.Clear();
			displayMoveAnchor.Clear();
			displayMoveAnchorBase.Clear();
			// Goes through the setter, so the manual target is cleared too.
			ManualMovePosition = null;
			Path.Clear();
		}
		
		/// <summary> 現在距離にいる経路アンカーを削除する </summary>
		public void RemoveCurrentMoveAnchor()
		{
			// 強調予定表示ラインのアンカーを削除
			if (moveAnchor.Count > 0)
			{
				// ステージレーンのアンカー位置までの距離を求める
				float ir = Vector3.SqrMagnitude(ModelAdaptor.BattleDataModel.CenterPosition - moveAnchor[0]);
				// 同一ならばレーンを削除して次へ進む
				if (ir < 3f * 3f)
				{
					// A lane point within 3 units (squared 9) counts as reached. At most one point
					// is removed from each list per call.
					moveAnchor.RemoveAt(0);
				}
			}

			if (displayMoveAnchor.Count > 0)
			{
				// 表示用レーンのアンカー位置までの距離を求める
				float r = Vector3.SqrMagnitude(ModelAdaptor.BattleDataModel.CenterPosition - displayMoveAnchor[0]);

				// 同一ならば表示ラインを削除して次へ進む
				if (r < 20 * 20)
				{
					// The drawn line uses a looser 20 unit radius, matching the minimum spacing of
					// gesture points.
					displayMoveAnchor.RemoveAt(0);
				}
			}
		}

		/// <summary> 索敵用にマニュアルタゲット情報を追加する </summary>
		public void AddOpenEyesightTarget(Vector3 targetPosition, float endDistance)
		{
			OpenEyesightTarget = new OpenEyesightTargetInfo(targetPosition, endDistance);
		}
		
		/// <summary> 索敵用にマニュアルタゲット情報</summary>
		public void RemoveOpenEyesightTarget()
		{
			OpenEyesightTarget = null;
			// Clearing the eyesight target also clears the manual position and, through the
			// setter, the manual target.
			ManualMovePosition = null;
		}
		
		#endregion
		
		/// <summary> ターゲットをピックアップする（床判定とかヒーローの当たり判定がある） </summary>
		public override void PickupAttackTarget()
		{	
			// Repeated calls do nothing until the pickup is cancelled or decided.
			if (IsPickupAttackTarget) { return; }

			IsPickupAttackTarget = true;
			PickupTargetCursor(false);
		}

		/// <summary> ターゲットのピックアップを解除する（床判定とかヒーローの当たり判定がある）　</summary>
		public override void CancelPickupAttackTarget()
		{	
			if (!IsPickupAttackTarget) { return; }

			IsPickupAttackTarget = false;
			OutOfFocusTarget();
		}

		/// <summary> 攻撃対象を決定する </summary>
		public override void DecideAttackedTarget()
		{
			IsPickupAttackTarget = false;
			DecidedTarget();
		}
		
		/// <summary> 発射演出を出す </summary>
		public virtual void ThrowEffectEmit(int effectType, Vector3 offsetPos)
		{
			// The base version only logs a warning; units that emit effects override it.
			Debug.LogWarning("not implements....");
		}

		/// <summary> ユニットのルートオブジェクトに設定する関数 </summary>
		protected override void SetParent(GameObject child, GameObject parent = null)
		{	
			// Without a parent, the child goes under the shared unit root.
			if (parent == null) { parent = DisplayObject.UnitsRoot; }
			child.transform.parent = (parent).transform;
		}

		/// <summary> モーションのリソースファイル名を取得する </summary>
		protected virtual string GetMotionResourceName() { return string.Empty; }

		/// <summary> アニメーションを初期化する </summary>
		protected void InitAnimation(GameObject motionEventTarget, DataModel.IMotionData motionEventData)
		{	
			// Any earlier motion is destroyed before the new one is built from every child
			// Animator and the resource name the subclass supplies.
			DestroyUnitMotion();
			unitMotion = new UnitMotion(GetComponentsInChildren<Animator>(),
				GetMotionResourceName(), motionEventTarget, motionEventData);
			SetOnDestroyFromMotionEvent();
		}

		/// <summary> アニメーションを初期化する </summary>
		protected void InitAnimation(UnitMotion motion)
		{
			// Takes over an existing motion without destroying the current one, then resumes it.
			unitMotion = motion;
			SetOnDestroyFromMotionEvent();
			unitMotion.Resume(-1f);
		}

		/// <summary> アニメーターすべてに軍モーション用のスクリプトを追加する。 </summary>
		protected static void AddMilitaryUnitAnimation(Animator[] animators)
		{
			for (int i = 0, n = animators.Length; i < n; i++)
			{
				Animator animator = animators[i];
				// Called on each animator's object only for its component lookup; the returned
				// component is not used here.
				DisplayObject.GetSpecifiedComponent<MilitaryUnitAnimation>(animator.gameObject);
			}
		}

		/// <summary> モーションコンポーネント破棄する </summary>
		protected void DestroyUnitMotion(bool isDeleteRef = false)
		{
			// With isDeleteRef set, only the reference is dropped and Destroy is not called.
			if (!isDeleteRef && unitMotion != null)
			{
				unitMotion.Destroy();
			}

			unitMotion = null;
		}
		
		/// <summary> ポーズする </summary>
		protected override void Pause()
		{
			base.Pause();
			if (unitMotion != null) { unitMotion.Pause(); }
		}

		/// <summary> 再開する </summary>
		protected override void Resume()
		{
			base.Resume();
			if (unitMotion != null) { unitMotion.Resume(-1f); }
		}

		/// <summary> 経路更新を反映する </summary>
		protected void UpdateDisplayPath()
		{
			// フラグが作成完了ならば
			switch (pathStatus)
			{
				// Replaces the raw gesture line with the computed path, then returns to None so
				// AddMoveAnchor can request again.
				case PathCreateStatus.Success:
				{
					// 表示の描画ラインを経路ラインで上書きする
					displayMoveAnchorBase.Clear();
					displayMoveAnchorBase.AddRange(movePathBase);
					displayMoveAnchor = AOEPathFinder.SmoothSimple(displayMoveAnchorBase);
					pathStatus = PathCreateStatus.None;
					break;
				}
				// On error the raw gesture line stays as drawn and only the status is reset.
				case PathCreateStatus.Error:
					pathStatus = PathCreateStatus.None;
					break;
			}
		}
		
		/// <summary> 移動パラメータを初期化する。 </summary>
		protected void InitManualMoveParameter()
		{
			// Enemy units get no lane lists.
			if (ModelAdaptor.IsEnemyGroup()) { return; }

			movePathBase = new List<Vector3>();
			displayMoveAnchorBase = new List<Vector3>();
			moveAnchor = new List<Vector3>();
			displayMoveAnchor = new List<Vector3>();
		}

		/// <summary> 手動移動パラメータをクリアする。 </summary>
		protected void ClearManualMoveParameter()
		{
			movePathBase.Clear();
			displayMoveAnchorBase.Clear();
			moveAnchor.Clear();
			displayMoveAnchor.Clear();
		}

		/// <summary> 手動移動のパラメータを削除する。 </summary>
		protected void DisposeManualMoveParameter()
		{	
			if (ModelAdaptor.IsEnemyGroup()) { return; }

			if (movePathBase != null) { movePathBase.Clear(); }
			if (displayMoveAnchorBase != null) { displayMoveAnchorBase.Clear(); }
			if (moveAnchor != null) { moveAnchor.Clear(); }
			if (displayMoveAnchor != null) { displayMoveAnchor.Clear(); }

			movePathBase = null;
			displayMoveAnchorBase = null;
			moveAnchor = null;
			displayMoveAnchor = null;
		}

		/// <summary> フリーモードかで距離分割数を変更する </summary>
		protected void ChangeSegmentLength(Hero.HeroAIGroupID aiGroup)
		{
			// Sets a static value, so the segment length (20 in free mode, otherwise 30) applies
			// to every user of PathModifier.
			PathModifier.maxSegmentLength = aiGroup == Hero.HeroAIGroupID.FreeMode ? 20 : 30;
		}
		
		/// <summary> 労働者用制約条件を設定する </summary>
		protected void SetWorkerPathConstraint()
		{
			
			// This constraint only accepts walkable nodes in the enable area.
			AreaNNConstraint nn = new AreaNNConstraint(0f, true);
			nn.constrainWalkability = true;
			nn.constrainAroundArea = false;
			nn.constrainAroundWalkability = false;
			nn.constrainAroundTags = true;
			nn.walkable = true;
			nn.constrainArea = true;
			nn.area = (int)AOEPath.EnableArea;

			// Replaces the default constraint used by AddMoveAnchor's placeability test.
			putableNnConstraint = nn;
		}

		/// <summary> 同様の対象に攻撃を加えているユニットがいるか </summary>
		protected bool ExistSameTargetUnit(DisplayObject target)
		{	
			bool ok = false;
			string targetKey = target.ModelAdaptor.BattleDataModel.ModelKey;

			// Checks the other heroes of this unit's battalion.
			List<BattleModel.BattleHeroModel> heroModels = BattleModel.BattleBattalionModel.Get(ModelAdaptor.GroupId).GetHeroes(true);
			for (int i = 0, n = heroModels.Count; i < n; i++)
			{
				Hero hero = Hero.GetHeroGameObject(heroModels[i]);
				// Skips this unit itself, compared by ModelKey.
				if (hero.ModelAdaptor.BattleDataModel.ModelKey == this.ModelAdaptor.BattleDataModel.ModelKey) { continue; }
				// A match on either the pickup target or the manual target, compared by ModelKey,
				// counts.
				if (hero.HasPickupTarget &&
					hero.PickupTarget.ModelAdaptor.BattleDataModel.ModelKey == targetKey)
				{
					ok = true;
					break;
				}

				if (hero.ManualTarget != null &&
					hero.ManualTarget.ModelAdaptor.BattleDataModel.ModelKey == targetKey)
				{
					ok = true;
					break;
				}
			}

			return ok;
		}

		/// <summary> ターゲットカーソルの状態がかわったときのコールバック </summary>
		protected override void OnTargetCursorStateChange(BattleUITargetCursor.State state)
		{
			// Units without a thumbnail ignore cursor changes.
			if (this.Thumb == null) { return; }

			switch (state)
			{
				case BattleUITargetCursor.State.Close:
				case BattleUITargetCursor.State.Decide:
					this.Thumb.HideTargetEffect();
					break;
				case BattleUITargetCursor.State.Open:
				case BattleUITargetCursor.State.Near:
					// Open and Near reset the pickup flag directly, without calling
					// OutOfFocusTarget.
					IsPickupAttackTarget = false;
					this.Thumb.ShowTargetEffect();
					break;
				case BattleUITargetCursor.State.Pickup:
					this.Thumb.StopTargetEffect();
					break;
			}
		}

		/// <summary> ジェスチャーをクランプする </summary>
		private Vector3 ClampEnablePosition(Vector3 gesturePos)
		{
			// The map's z axis is clamped against MapHeight and returned as z.
			var cx = Mathf.Clamp(gesturePos.x, 3f, (BattleCondition.MapWidth - 3f));
			var cy = Mathf.Clamp(gesturePos.z, 3f, (BattleCondition.MapHeight - 3f));

			return new Vector3(cx, 0, cy);
		}

		/// <summary> コールバック </summary>	
		private void OnPathCreate(bool isError, List<Vector3> pathList)
		{
			if (isError)
			{
				pathStatus = PathCreateStatus.Error;	
				return ;
			}

			// When the previous path's last point equals the new path's first point, one copy is
			// dropped so the junction is not repeated.
			if (movePathBase.Count > 0 && movePathBase[movePathBase.Count - 1] == pathList[0])
			{
				movePathBase.RemoveAt(movePathBase.Count - 1);
			}
			
			movePathBase.AddRange(pathList);
			// moveAnchor and movePathBase become the same list, so removing reached anchors also
			// shortens movePathBase.
			moveAnchor = movePathBase;
			pathStatus = PathCreateStatus.Success;
		}

		/// <summary> モーションのイベントからの破棄用デリゲートを設定する </summary>
		private void SetOnDestroyFromMotionEvent()
		{
			for (int i = 0, n = unitMotion.Animators.Length; i < n; i++)
			{
				Animator animator = unitMotion.Animators[i];
				MilitaryUnitAnimation ani = DisplayObject.GetSpecifiedComponent<MilitaryUnitAnimation>(animator.gameObject);

				// Only the first animator gets the destroy callback, and the others are cleared so
				// the callback is registered once.
				if (i == 0)
				{
					ani.SetOnDestroyFromMotionEvent(OnDestroyFromMotionEvent);
				}
				else
				{
					ani.SetOnDestroyFromMotionEvent(null);
				}
			}
		}
	}	
}
