/*
 * Manages instant messages during online battles as a singleton that Initialize creates and
 * Dispose clears, keeping one bubble for the player and one for the opponent. Send chooses the
 * network route by situation, creates the player's bubble if needed, and shows the message with
 * its sound. OnInstantMessage does the same for an ID received from the opponent under enemyRoot,
 * then calls the receive handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Battle.SyncBattle.Lobby;

using DataModel;

namespace Battle.SyncBattle.Message
{
  /// <summary>通信対戦中の即時メッセージを管理する</summary>
  public class InstantMessageManager
  {
    /// <summary>対戦相手側の吹き出しの親</summary>
    private Transform enemyRoot;
    /// <summary>プレイヤー側の吹き出し</summary>
    private InstantMessageBalloon playerBalloon;
    /// <summary>対戦相手側の吹き出し</summary>
    private InstantMessageBalloon enemyBalloon;

    /// <summary>相手からメッセージを受け取ったときのハンドラ</summary>
    private Action onReceiveMessage;

    /// <summary>唯一のインスタンス</summary>
    public static InstantMessageManager Instance { get; private set; }
    /// <summary>初期化状態</summary>
    public static bool IsInitialize { get { return Instance != null; } }

    private InstantMessageManager()
    {
    }

    /// <summary>初期化する</summary>
    public static void Initialize(Transform enemyRoot, Action onReceiveMessage = null)
    {
      // Each call creates a fresh instance, and IsInitialize then reports true.
      Instance = new InstantMessageManager();
      Instance.enemyRoot = enemyRoot;
      Instance.onReceiveMessage = onReceiveMessage;
    }

    /// <summary>
    /// 現在送れるメッセージ一覧を取得します。
    /// </summary>
    public IList<DataModel.ISyncCommentInfo> GetEnableMessages(Sisters.SyncBattleCommentSituation situation)
    {
      return Model.Instance.D.SyncBattleService.GetEnableCommentList(situation);
    }

    /// <summary>メッセージを送る処理</summary>
    public void Send(Sisters.SyncBattleCommentSituation situation, int messageId, Transform playerBalloonRoot)
    {
      // 現在の文脈に応じて、表示する吹き出しの位置を変える。
      var pivot = InstantMessageBalloon.Pivot.BottomLeft;
      var category = Daughters.CategoryEnum.PreBattle;
      // Other situations send nothing over the network but still show the player's bubble, using
      // BottomLeft and PreBattle.
      switch(situation)
      {
        case Sisters.SyncBattleCommentSituation.battle_preparation:
          BaseLobbyManager.SendInstantMessage(messageId);
          break;
        case Sisters.SyncBattleCommentSituation.battle_win:
        case Sisters.SyncBattleCommentSituation.battle_lose:
          pivot = InstantMessageBalloon.Pivot.Left;
          category = Daughters.CategoryEnum.Battle;
          BattleBaseCtrl.SyncInstance.PhotonCommand.SendInstantMessage(messageId);
          break;
      }

      // Pivot and category apply only when the bubble is first created; later sends reuse it as it
      // is.
      if(playerBalloon == null)
      {
        // 吹き出しを作る
        playerBalloon = InstantMessageBalloon.Initialize(pivot, playerBalloonRoot, category);
      }

      // メッセージを表示する
      var info = Model.Instance.D.SyncBattleService.GetEnableComment(messageId);
      playerBalloon.Show(info.Message, info.SeEventKey);
    }

    /// <summary>対戦相手がメッセージを送ったとき</summary>
    public void OnInstantMessage(int messageId)
    {
      // Messages are dropped when no opponent root is set, such as after Dispose.
      if(enemyRoot == null) return;
      var info = Model.Instance.D.SyncBattleService.GetEnableComment(messageId);
      // Battle-finish messages use the Right pivot, and all others use BottomRight; the category
      // is Battle either way.
      var pivot = info.IsBattleFinish ? InstantMessageBalloon.Pivot.Right : InstantMessageBalloon.Pivot.BottomRight;
      var category = info.IsBattleFinish ? Daughters.CategoryEnum.Battle : Daughters.CategoryEnum.Battle;

      if(enemyBalloon == null)
      {
        // 吹き出しを作る
        enemyBalloon = InstantMessageBalloon.Initialize(pivot, enemyRoot, category);
      }

      // メッセージを表示する
      enemyBalloon.Show(info.Message, info.SeEventKey);

      if(onReceiveMessage != null) onReceiveMessage();
    }

    /// <summary>後片付け</summary>
    public void Dispose()
    {
      if(playerBalloon != null)
      {
        playerBalloon.Dispose();
        playerBalloon = null;
      }

      if(enemyBalloon != null)
      {
        enemyBalloon.Dispose();
        enemyBalloon = null;
      }

      this.enemyRoot = null;
      this.onReceiveMessage = null;

      // After this, IsInitialize reports false until Initialize runs again.
      Instance = null;
    }
  }
}
