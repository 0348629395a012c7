using Sisters;
using System;

namespace DataModel
{
    //************************************************************************
    // 他プレイヤーの情報を取得するサービスのインターフェース
    //************************************************************************
    public interface IOtherPlayerService
    {
        // 他プレイヤーの領地情報を取得する
        void GetOtherCityData(int target_person_id, Action<IOtherCity> callback);
    }
}
