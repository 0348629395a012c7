using Sisters;
using System.Collections.Generic;
using System;

namespace DataModel
{

    //************************************************************************
    // 友人一覧情報を取得するサービスのインターフェース
    //************************************************************************
    public interface IFriendService
    {
        // 友人リストの情報を取得する
        void GetFriendList(Action<IList<FriendWithPersonInfo>> callback);

        // ソーシャル上の友人リストの情報を取得する
        void GetSnsFriendList(Action<IList<SnsFriend>> callback);

        // 自分に向けて送られてきている未処理の友人申請一覧を取得する
        void GetFriendRequestsToMe(Action<IList<FriendRequestWithPersonInfo>> callback);

        // 自分が送信している友人申請一覧情報を取得する
        void GetFriendRequestsFromMe(Action<IList<FriendRequestWithPersonInfo>> callback);

        // 足跡リストを取得する
        void GetFootprintList(Action<IList<VisitorFootprintWithPersonInfo>> callback);

        // 指定したプレイヤーに友人申請を送る
        void SendFriendRequest(int to_person_id, Action<FriendRequestWithPersonInfo> callback, Action onTargetFriendRequestListFull, Action onAlreadyFriends);

        // 友人申請を承認する（人物IDで指定）
        void AcceptFriendRequest(int friend_id, Action<FriendWithPersonInfo> callback);

        // 友人申請を承認する（申請IDで指定）
        void AcceptFriendRequest(long friend_request_id, Action<FriendWithPersonInfo> callback);

        // 友人申請を拒否する（人物IDで指定）
        void RejectFriendRequest(int friend_id, Action callback);

        // 友人申請を拒否する（申請IDで指定）
        void RejectFriendRequest(IList<long> friend_request_ids, Action callback);

        // 送信した友人申請を取り下げる（人物IDで指定）
        void WithdrawFriendRequest(int friend_id, Action callback);

        // 送信した友人申請を取り下げる（申請IDで指定）
        void WithdrawFriendRequest(IList<long> friend_request_ids, Action callback);

        // 友人状態を削除する（人物IDで指定）
        void RemoveFriend(int target_friend_id, Action callback);

        // 自分と指定の人物が友人状態確認
        void GetFriendType(int personId, Action<FriendType> callback);
    }
}
