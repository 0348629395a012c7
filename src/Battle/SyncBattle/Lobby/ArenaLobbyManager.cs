/*
 * Runs arena matchmaking over Photon as a component added to a screen object. After connecting, it
 * checks that the ping is below config.required_rtt, then searches the SQL lobby for a room whose
 * class type, arena point range, ping range and, optionally, platform match. Each failed search
 * doubles the point range up to 10000, after which it creates its own room for others to find.
 * Leaving or a disconnect after matching leads to a win or loss report. Every error goes through
 * ErrorDialogCallback, which disconnects and removes the component.
 */
using DataModel;
using System;
using UnityEngine;

namespace Battle.SyncBattle.Lobby
{
  /// <summary>アリーナ対戦のマネージャークラス</summary>
  public sealed class ArenaLobbyManager : BaseLobbyManager
  {
    /// <summary>部屋情報に反映するパラメータのキー</summary>
    static readonly string[] roomPropertiesForLobby =
    {
    "C0",
    "C1",
    "C2",
    "C3",
  };

    /// <summary>対戦タイプ　アリーナ固定</summary>
    protected override Sisters.BattleType battleType { get { return Sisters.BattleType.sync_arena; } }
    /// <summary>ロビータイプ</summary>
    protected override LobbyType lobbyType { get { return LobbyType.SqlLobby; } }
    /// <summary>ルーム名プレフィックス</summary>
    protected override string lobbyTypePrefix { get { return "A"; } }

    /// <summary>アリーナ用のロビーを開始する</summary>
    public static void Start(GameObject screen, System.Action<bool> onErrorCallback)
    {
      var instance = screen.AddComponent<ArenaLobbyManager>();
      instance.onErrorCallback = onErrorCallback;
    }

    /// <summary>アリーナ対戦中の通信処理をキャンセルする</summary>
    public static bool Cancel(GameObject screen)
    {
      var instance = screen.GetComponent<ArenaLobbyManager>();
      // Returns false when the screen has no ArenaLobbyManager or it reports the matching as not
      // cancelable.
      if(instance != null && instance.IsMatchingCancelable)
      {
        instance.MatchingCancel();
        return true;
      }
      return false;
    }

    /// <summary>マッチング対象とするアリーナポイントの幅</summary>
    private int filterCurrentScoreRange;

    /// <summary>ロビー画面を作った後に毎回読み込まれる処理</summary>
    protected override void OnAwakeHandler()
    {
      if(this.isAlreadyError) return;
      base.OnAwakeHandler();

      // Every awake resets the search width to 100 points on either side of the player's own arena
      // point.
      this.filterCurrentScoreRange = 100;

      Connect(() =>
      {
        // 応答速度が一定値未満の時は、部屋に参加してマッチング
        if(PhotonNetwork.GetPing() < config.required_rtt)
        {
          this.PhotonRandomJoin();
          this.matchingRemainingSeconds = config.matching_timeout;
        }
        else
        {
          // 遅いので、マッチングできない旨を表示
          OnError(DialogType.Deprecation);
        }
      }
      );
    }

    protected override void OnShowBattlePrepare()
    {
      BattlePreparationScreen.ShowArena(OnStartBattle);
    }

    /// <summary>対戦相手の接続が切れたときの処理</summary>
    protected override void PhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
      // マッチング終了以降に切断された場合
      if(!this.isAlreadyError && this.isEndMatching && !this.isSystemError)
      {
        // 勝利報告
        Model.Instance.D.ArenaBattleService.ReportArenaBattleFinishByDisconnect();
      }

      base.PhotonPlayerDisconnected(otherPlayer);
    }

    /// <summary>部屋を抜けた時の処理</summary>
    protected override void LeftRoom()
    {
      if(this.isAlreadyError) return;

      // Before matching has ended, leaving is treated as an ordinary disconnect, so no loss is
      // reported later.
      DialogType errorDialogType = DialogType.PlayerDisconnect;

      // マッチング終了以降に抜けた場合
      if(this.isEndMatching && !this.isSystemError)
      {
        errorDialogType = DialogType.PlayerDisconnectAfterMatching;
      }

      OnError(errorDialogType);
    }

    /// <summary>部屋を作成した直後</summary>
    protected override void CreatedRoom()
    {
      base.CreatedRoom();

      // マッチング用データ設定
      DataModel.IArenaPersonInfo info = Model.Instance.D.ArenaBattleService.ArenaInfo;
      Sisters.ArenaClassType classType = info.ArenaClassType;
      int arenaPoint = info.ArenaPoint;

      // ゲーム情報
      Room room = PhotonNetwork.room;
      // These values let other players' random-join filters find this room.
      PhotonRoomExt.SetArenaClassType(room, classType);
      PhotonRoomExt.SetArenaPoint(room, arenaPoint);
    }

    /// <summary>参加募集の結果が失敗した時</summary>
    protected override void PhotonRandomJoinFailed(object[] codeAndMsg)
    {
      base.PhotonRandomJoinFailed(codeAndMsg);

      // Starting at 100, failures widen the range to 200, 400, 800, 1600, 3200, 6400, then
      // min(12800, 10000) = 10000. That makes eight join attempts before the next failure creates
      // a room.
      if(this.filterCurrentScoreRange < 10000)
      {
        this.filterCurrentScoreRange = Mathf.Min(this.filterCurrentScoreRange * 2, 10000);
        // 相手が見つからない時は、範囲を広げて再度探す。
        PhotonRandomJoin();
      }
      else
      {
        // いなければ部屋を作る
        PhotonCreateRoom();
      }
    }

    /// <summary>エラーダイアログの処理</summary>
    protected override void ErrorDialogCallback(int index, DialogType dialogType, params string[] dialogParams)
    {
      // Disconnect runs first in both branches, before any report or callback.
      Disconnect();

      // マッチング後に回線切れなどを起こした場合
      if(dialogType == DialogType.PlayerDisconnectAfterMatching)
      {
        // The indicator stays up until the loss report completes. Only then does the app reboot
        // and the component destroy itself; onErrorCallback is not called in this branch.
        UISceneManager.StartIndicator(true);
        // 負け報告して、勝敗を決めておかないと、あとあとまでバトル中モードになる
        Model.Instance.D.ArenaBattleService.ReportArenaBattleFinishByMyDisconnect(() =>
        {
          UISceneManager.StopIndicator();
          RebootController.Execute(true);
          Destroy(this);
        });
      }
      else
      {
        if(onErrorCallback != null)
        {
          onErrorCallback(IsSystemErrorType(dialogType, dialogParams));
        }
        Destroy(this);
      }
    }

    /// <summary>部屋を作る</summary>
    private void PhotonCreateRoom()
    {
      // Two players at most: the creator and one opponent.
      RoomOptions roomOptions = new RoomOptions() { isOpen = true, isVisible = true, maxPlayers = 2 };

      // 部屋の参照内容
      roomOptions.customRoomPropertiesForLobby = roomPropertiesForLobby;

      // 部屋の名前
      string roomName = Model.Instance.D.PlayerService.ID.ToString();
      // The room name starts with the player's ID, followed by the base class's suffix.
      roomName += GetRoomNameSuffix();
      this.CreateRoom(roomName, roomOptions);
    }

    /// <summary>ランダムに部屋に参加する</summary>
    private void PhotonRandomJoin()
    {
      // マッチング用データ設定
      IArenaPersonInfo info = Model.Instance.D.ArenaBattleService.ArenaInfo;
      Sisters.ArenaClassType classType = info.ArenaClassType;
      int arenaPoint = info.ArenaPoint;

      // アリーナポイントの範囲
      int minArenaPoint = Mathf.Max(0, arenaPoint - this.filterCurrentScoreRange);
      int maxArenaPoint = arenaPoint + this.filterCurrentScoreRange;

      // ping条件設定
      int ping = PhotonNetwork.GetPing();
      int minPing = ping - config.matching_range_rtt;
      int maxPing = ping + config.matching_range_rtt;

      // Example: class 2, point 50, range 100, ping 80 and matching_range_rtt 30 give "C0 == 2 AND
      // 0 <= C1 AND C1 <= 150 AND 50 <= C2 AND C2 <= 110".
      string matchingProperty = string.Format("{0} == {1} AND {3} <= {2} AND {2} <= {4} AND {6} <= {5} AND {5} <= {7}",
        "C0", (int)classType, "C1", minArenaPoint, maxArenaPoint, "C2", minPing, maxPing);
      // プラットフォームで絞り込む
      if(config.is_enable_os_matching)
      {
        // The platform test is prepended, producing "C3 == code AND " followed by the earlier
        // filter.
        matchingProperty = string.Format("{0} == {1} AND {2}", "C3", APIServerConnection.PlatformCode, matchingProperty);
      }
      // 対戦相手を見つける
      this.JoinRandomRoom(matchingProperty);
    }
  }
}
