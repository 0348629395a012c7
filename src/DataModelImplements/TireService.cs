/*
 * Wraps the remote ranking calls in G.tireServiceRemote. Each remote honor_ranks record becomes a
 * DataModel.HonorRank in the same order, and the list is passed to the caller's callback inside a
 * response object. The callback runs only from inside the remote callback, never directly. A
 * constant lookup gives the consecutive gold-win amount.
 */
using System;
using System.Collections.Generic;
using DataModel;
using DataModelRemote;
using Sisters;

namespace DataModelImplements
{
    public class TireService : ITireService
    {
        public TireService()
        {
        }

        public void GetHonorRanks(int offset, int limit, Action<DataModel.HonorRanksResponse> callback){
            // Offset and limit are passed through unchanged with an empty request object.
            G.tireServiceRemote.GetHonorRanks(offset, limit, new DataModelRemote.HonorRanksRequest(), (Sisters.HonorRanksResponse r) => {
                List<DataModel.HonorRank> list = new List<DataModel.HonorRank>();
                foreach (var datas in r.honor_ranks) {
                    DataModel.HonorRank honor_rank = new DataModel.HonorRank(datas.person, datas.rank,datas.points, datas.data_position);
                    list.Add(honor_rank);
                }
                // The caller's callback receives the converted list, empty when the remote
                // returned no entries.
                callback(new DataModel.HonorRanksResponse(list));
            });
        }

        public void GetHonorMyRanks(Action<DataModel.HonorMyRanksResponse> callback){
            // Same conversion as GetHonorRanks, but no paging arguments are sent.
            G.tireServiceRemote.GetHonorMyRanks(new DataModelRemote.HonorMyRanksRequest(), (Sisters.HonorMyRanksResponse r) => {
                List<DataModel.HonorRank> list = new List<DataModel.HonorRank>();
                foreach (var datas in r.honor_ranks) {
                    DataModel.HonorRank honor_rank = new DataModel.HonorRank(datas.person, datas.rank,datas.points, datas.data_position);
                    list.Add(honor_rank);
                }
                callback(new DataModel.HonorMyRanksResponse(list));
            });
        }

        public int GetTireGoldWinConsecutiveAmount() {
            // Returns the value of G.constant.TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT.
            return G.constant.TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT;
        }


    }
}
