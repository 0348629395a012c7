/*
 * Base for battle units that sortie and play motions, holding sortie flags, one motion-change
 * callback and the current motion state. The virtual sortie queries return false or zero at this
 * level. ChangeMotionState filters repeated states before notifying the handler.
 * SendSyncSortieCompleteCommand reports completion over the network only in sync battles for the
 * player's group, and it clears the flag that CancelCompleteCommand sets.
 */
using System;
using Battle;
using DataModel;
using UnityEngine;

namespace BattleModel
{
	public class BattleMilitaryModel : BattleBasicModel
	{
		protected bool IsCancelSortieCompleteSyncCommand { get; private set; }
		public virtual float SortieRemainingTime { get { return 0f; } }
		public virtual float SortieProgress { get { return 0f; } }
	
		protected Action<MotionState> onChangeMotionState;
		protected bool      isSortieCancel;
		protected bool      isSortie;

		protected MotionState motionState = MotionState.None;

		public BattleMilitaryModel(int aGroupId, string modelKey) : base(aGroupId, modelKey)
		{
			isSortieCancel = false;
		}

		/// <summary>
		/// Assignment replaces any earlier handler, so only one listener receives motion changes.
		/// </summary>
		public void SetOneChangeMotionStateHandler(Action<MotionState> action)
		{
			onChangeMotionState = action;
		}

		public virtual void SortieComplete()
		{
			isSortie = true;
		}

		public void CancelCompleteCommand()
		{
			IsCancelSortieCompleteSyncCommand = true;
		}

		public virtual bool CanSortie()
		{
			return false;
		}

		public virtual bool IsSortying()
		{
			return false;
		}

		public virtual void SortieCancel()
		{
			isSortieCancel = true;
		}

		protected override void ResetModel()
		{
			base.ResetModel();
			// Clearing isSortie means the model must complete a sortie again after a reset.
			isSortie = false;
		}

		/// <summary>
		/// A repeat of the current state is ignored, except Attack, which replays. Because
		/// &amp;&amp; binds tighter than ||, once Death is set every later state is rejected.
		/// </summary>
		protected void ChangeMotionState(MotionState newState)
		{
			// 攻撃は同じものでも再生し直したい特殊モーション
			if (motionState == newState && newState != MotionState.Attack || motionState == MotionState.Death) { return; }

			motionState = newState;

			if (onChangeMotionState != null)
			{
				onChangeMotionState(motionState);
			}
		}

		protected void ResetMotionState()
		{
			// This sets Idle without calling the handler and also clears Death, so
			// ChangeMotionState accepts states again afterwards.
			motionState = MotionState.Idle;
		}

		protected void SendSyncSortieCompleteCommand()
		{
			if (BattleCondition.IsSync == false || IsPlayerGroup() == false) { return; }

			IsCancelSortieCompleteSyncCommand = false;
			BattleBaseCtrl.SyncInstance.PhotonCommand.SendModelComplete(ModelKey);
		}

		/// <summary>モーション状態</summary>
		public enum MotionState : int
		{
			None = -1, Idle, Walk, Run, Attack, Pain, Death,
		}
	}
}
