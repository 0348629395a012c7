/*
 * One button in the message list: Setup stores a message ID, its label text and a handler, and
 * OnCellClick passes that ID to the handler.
 */
using System;
using UnityEngine;

namespace Battle.SyncBattle.Message
{
  /// <summary>チャットメッセージのセル</summary>
  public class InstantMessageCell : MonoBehaviour
  {
    /// <summary>メッセージラベル</summary>
    [SerializeField]
    private UILabel buttonLabel;

    /// <summary>このセルが示すメッセージのID</summary>
    private int messageId;
    /// <summary>クリック時のハンドラ</summary>
    private Action<int> onClick;

    /// <summary>セルをセットアップする</summary>
    public void Setup(int messageId, string dispMessage, Action<int> onClick)
    {
      this.messageId = messageId;
      this.buttonLabel.text = dispMessage;
      this.onClick = onClick;
    }

    /// <summary>クリック時の処理</summary>
    public void OnCellClick()
    {
      // Clicking a cell that was never set up does nothing.
      if(onClick == null) return;
      onClick(messageId);
    }
  }
}
