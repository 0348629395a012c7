/*
 * Sends queued interior commands to the server and fetches other players' city data and unread
 * counts. Save is the stateful part: it drains the whole command queue and merges objective
 * statistics into the request. While a save is in flight, further callbacks are parked in
 * SaveCallback, and all of them run together when the response arrives.
 */
using System;
using System.Collections.Generic;
using DataModelRemote;
using Sisters;
using DataModelImplements;

namespace DataModelRemoteImplements
{
	public class InteriorServiceRemote : IInteriorServiceRemote
	{
		/// <summary>
		/// Holds callbacks waiting for the next save response; the list is replaced with a new one
		/// after they all run.
		/// </summary>
		private List<Action> SaveCallback = new List<Action>();

		public InteriorServiceRemote ()
		{
			LastSaveTime = 0;
			IsSaving = false;
		}

		public Int64 LastSaveTime { get; private set; }

		public bool IsSaving { get; private set; }


		public void Save( Action callback, bool isForce = false ) 
		{
			// Before the tutorial is cleared, and with no tutorial update command pending, the
			// callback is only queued. It runs when a later save completes.
			if (!G.playerService.IsTutorialClear && !G.commandQueue.HaveUpdateTutorialCommand) {
				//チュートリアルのセーブは無視
				SaveCallback.Add (callback);
				return;
			}

			// A Save call made during a save does not pop the queue, so the commands it would have
			// sent wait for a later Save.
			if (IsSaving) {
				SaveCallback.Add (callback);
				return;
			}

			//貯まったコマンドキューを取得する
			var commands = G.commandQueue.PopAll ();
			int SynchronizeCount = commands.Count;

			//更新が行われていない場合はそのまま終る
			if (commands.Count <= 0 && !G.objectiveService.Updated) {
				callback ();
				return;
			}

			//更新フラグ戻す
			G.objectiveService.Updated = false;
			//ネットワークに送る際に同期用カウント番号を作る(複数の送受信を行った際にコマンド取得間隔を推測するのに役立てる)
			SynchronizeCount = G.commandQueue.SynchronizeCount++;

			SaveCallback.Add (callback);
			IsSaving = true;

			// synchronize_count holds the counter value from before the post-increment above. For
			// example, at 5 the request carries 5 and the queue is left at 6.
			var param = new Dictionary<string, string>
			{
				{"synchronize_count", MiniJSON.Json.Serialize( SynchronizeCount )},
				{"commands", MiniJSON.Json.Serialize( commands )},
			};

			var statisticParam = G.objectiveService.GetStatisticRequestParam ();
			foreach (var s in statisticParam) {
				// Indexer assignment means a statistic key named synchronize_count or commands
				// would replace that entry instead of throwing, as Add would.
				param [s.Key] = s.Value;
			}

			G.CallAPI(
				"/interior/save",
				param,
				(Dictionary<string, object> data) =>
				{
					LastSaveTime = G.Clock.Now;
					// IsSaving is cleared only in this success handler.
					IsSaving = false;
					foreach( var cb in SaveCallback  ){
						cb();
					}
					SaveCallback = new List<Action>();
				}
			);
		}

		public void GetOtherCityData (Int32 target_person_id, Action<GetOtherCityDataResponse> callback)
		{
			var param = new Dictionary<string, string> 
			{
				{"target_person_id", target_person_id.ToString()},
			};

			G.CallAPI(
				"/interior/get_other_city_data",
				param,
				(Dictionary<string, object> data) =>
				{
					callback( new GetOtherCityDataResponse(data) );
				}
			);
		}

		// 報酬、報酬と運営からのお知らせの数を取得する
		public void GetLatestRewardAndInformationCount( Action<GetLatestRewardAndInformationResponse> callback )
		{
			var param = new Dictionary<string, string> 
			{
				{ "alliance_bbs_id", G.personDataService.AllianceBbsReadId.ToString() },
				{ "alliance_activity_id", G.personDataService.AllianceActivityReadId.ToString() } 
			};

			G.CallAPI(
				"/interior/get_new_reward_and_info_count",
				param,
				( Dictionary<string, object> data ) =>{
					callback(new GetLatestRewardAndInformationResponse(data));
				}
			);
		}
	}
}
