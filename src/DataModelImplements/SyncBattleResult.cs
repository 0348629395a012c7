/*
 * Turns a synchronous battle result into per-player outcomes, with each side's win, lose or draw
 * decided from both did_win flags and the local player always placed first; it also wraps one
 * comment master row for display.
 */
using System;
using Sisters;
using DataModel;
using BattleFinishType = BattleModel.BattleFinishType;

namespace DataModelImplements
{
	// コメント情報
	public class SyncCommentInfo : ISyncCommentInfo
	{
		public SyncCommentInfo(SyncBattleCommentMaster commentMaster)
		{
			this.ID = commentMaster.id;
			this.Message = commentMaster.CommentKey;
			this.SeEventKey = commentMaster.select_se;
			// Only the battle_win and battle_lose situations mark a comment as finishing the
			// battle.
			this.IsBattleFinish = commentMaster.situation == SyncBattleCommentSituation.battle_win || commentMaster.situation == SyncBattleCommentSituation.battle_lose;
		}

		public int ID { get; private set; }
		public string Message { get; private set; }
		public string SeEventKey { get; private set; }
		public bool IsBattleFinish { get; private set; }
	}

	// シンキングバトルの成績情報
	public class SyncBattleResult : ISyncBattleResult
	{
		// バトルが終了してからの経過時間
		private long finishedAt;
		/// <summary>
		/// Clamped at zero, so a clock reading before finished_at gives 0 rather than a negative
		/// age.
		/// </summary>
		public long FinishedBeforeTime { get { return System.Math.Max(G.Clock.Now - this.finishedAt, 0); } }

		/// プレイヤー自身
		public ISyncBattleResultPerson HostPlayer { get; private set; }

		/// 1P/2P
		public ISyncBattleResultPerson FirstPlayer { get; private set; }

		/// 1P/2P
		public ISyncBattleResultPerson SecondPlayer { get; private set; }

		/// Guest相手
		private ISyncBattleResultPerson GuestPlayer { get; set; }

		public SyncBattleResult(SyncBattleResultInfo info)
		{
			this.finishedAt = info.finished_at;
			
			HostPlayer = new SyncBattleResultPerson(info.host, GetBattleFinishType(info.host.did_win, info.guest.did_win));
			// The flags are passed in swapped order, so each side is judged against the other.
			GuestPlayer = new SyncBattleResultPerson(info.guest, GetBattleFinishType(info.guest.did_win, info.host.did_win));

			// 自分を1Pにする
			if(GuestPlayer.IsMe)
			{
				FirstPlayer = GuestPlayer;
				SecondPlayer = HostPlayer;
			}
			else
			{
				FirstPlayer = HostPlayer;
				SecondPlayer = GuestPlayer;
			}
		}

		// 試合終了種別を取得する
		private BattleFinishType GetBattleFinishType(bool winsTarget, bool winsRival)
		{
			// 対象者引き分け
			if(winsTarget == winsRival)
			{
				return BattleFinishType.Draw; // 引き分け
			}
			// 対象者勝利
			else if(winsTarget)
			{
				return BattleFinishType.Win; // 勝ち
			}
			// 対象者敗北
			else
			{
				return BattleFinishType.Lose; // 負け
			}
		}
	}
}
