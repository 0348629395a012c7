/*
 * A message-selection window, with at most one on screen at a time through the static instance.
 * Show spawns the prefab, and Setup stretches it to screen width and places it above the screen.
 * Setup also fills the cells with the messages enabled for the situation before the open animation
 * starts. A click on a cell sends that message through InstantMessageManager and then calls the
 * optional callback. A press on the window or any touch ending closes it with an animation, and
 * OnCloseCallback then clears the fields, unspawns the window and resets the instance. Hide closes
 * it either animated or at once.
 */
using System;
using UnityEngine;

namespace Battle.SyncBattle.Message
{
  /// <summary>メッセージ一覧ダイアログ</summary>
  public class InstantMessageList : MonoBehaviour
  {
    /// <summary>開閉時の移動ターゲットとなる親ウィジェット</summary>
    [SerializeField]
    private UIWidget windowRoot;
    /// <summary>ウィンドウの高さ</summary>
    [SerializeField]
    private int windowHeight;
    /// <summary>画面全体にかかった時の上に来るためのオフセット</summary>
    [SerializeField]
    private int yOffset;
    /// <summary>メッセージ表示セル一覧</summary>
    [SerializeField]
    private InstantMessageCell[] messageCells;

    /// <summary>唯一のインスタンス（表示中の時だけ存在）</summary>
    private static InstantMessageList instance;

    /// <summary>キャッシュしたTransform</summary>
    private Transform cachedTransform;
    /// <summary>メッセージを送る状況</summary>
    private Sisters.SyncBattleCommentSituation targetSituation;
    /// <summary>プレイヤー側の吹き出しの親</summary>
    private Transform playerMessageRoot;
    /// <summary>開いているかどうか</summary>
    private bool isOpen;
    /// <summary>閉じ始めたかどうか</summary>
    private bool isCloseStart;
    /// <summary>メッセージ送信時のハンドラ</summary>
    private Action onSendMessage;
    /// <summary>閉じるアニメーション</summary>
    private GoTweenFlow closeTween;

    /// <summary>表示中かどうか</summary>
    public static bool IsOpen
    {
      get
      {
        // 閉じている時
        if(instance == null) return false;

        // isOpen turns true only when the open animation finishes, so this stays false while the
        // window is opening.
        return instance.isOpen;
      }
    }

    /// <summary>画面上のメッセージを表示する</summary>
    public static void Show(Sisters.SyncBattleCommentSituation situation, Transform parent, Daughters.CategoryEnum category, Transform playerMessageRoot, Action onSendMessage = null)
    {
      // 表示中の場合
      if(instance != null) return;

      const string path = "Prefabs/InstantMessage/InstantMessageList";
      if(!ResourceManager.ReserveIfContains(path))
      {
        ResourceManager.AddLoadRequest(path, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
      }

      GameObject obj = ResourceManager.Spawn(path, parent, category, true);
      InstantMessageList self = obj.GetComponent<InstantMessageList>();

      self.playerMessageRoot = playerMessageRoot;
      self.onSendMessage = onSendMessage;

      // Setup registers the static instance before Open runs, so IsOpen and Hide work during the
      // open animation.
      self.Setup(situation);
      self.Open();
    }

    /// <summary>ダイアログを消す</summary>
    public static void Hide(bool isForce = false)
    {
      // すでに閉じている場合
      if(instance == null) return;

      if(!isForce)
      {
        instance.Close();
        return;
      }

      // Forced hiding stops any running close animation and tears the window down straight away.
      if(instance.closeTween != null)
      {
        instance.closeTween.destroy();
      }

      instance.OnCloseCallback();
    }

    /// <summary>初期化する</summary>
    private void Setup(Sisters.SyncBattleCommentSituation situation)
    {
      instance = this;
      this.cachedTransform = transform;

      var uiRoot = NGUIToolsAOE.GetUIRoot();
      var windowSize = uiRoot.GetComponent<UIPanel>().GetWindowSize();

      // 画面幅分ウィンドウ幅にしておいて、ウィンドウポジションから開閉アニメを行う
      this.windowRoot.width = ((int)windowSize.x) + 4; // OPEN時にはみ出ないように、足らないピクセル分を補正しておく
      this.windowRoot.height = this.windowHeight;

      Vector3 pos = this.cachedTransform.localPosition;
      pos.x = 0;
      // This places the window half its height plus yOffset above centre; for example, a height of
      // 300 and an offset of 20 give y = 170.
      pos.y = (windowHeight >> 1) + yOffset;   // 上の画面外へ出す
      this.cachedTransform.localPosition = pos;

      this.targetSituation = situation;
      this.isOpen = false;

      var enabledMessages = InstantMessageManager.Instance.GetEnableMessages(situation);
      int count = enabledMessages.Count;
      // Cells beyond the number of enabled messages are hidden. Messages beyond the number of
      // cells are not shown.
      for(int i = 0, iMax = messageCells.Length; i < iMax; i++)
      {
        if(i < count)
        {
          var message = enabledMessages[i];
          messageCells[i].gameObject.SetActive(true);
          messageCells[i].Setup(message.ID, message.Message, OnClickMessage);
        }
        else
        {
          messageCells[i].gameObject.SetActive(false);
        }
      }
    }

    /// <summary>開く</summary>
    private void Open()
    {
      UIAnimationUtil.OpenWindow(this.cachedTransform, OnOpenCallback);
    }
    /// <summary>開いた後</summary>
    private void OnOpenCallback()
    {
      this.isOpen = true;
    }
    /// <summary>閉じる</summary>
    private void Close()
    {
      // A non-null closeTween means a close is already under way, so repeated calls are ignored.
      if(closeTween != null) return;
      isCloseStart = true;

      closeTween = UIAnimationUtil.CloseWindow(this.cachedTransform, OnCloseCallback);
    }
    /// <summary>閉じた後</summary>
    private void OnCloseCallback()
    {
      closeTween = null;

      this.isOpen = false;
      this.isCloseStart = false;
      this.playerMessageRoot = null;
      this.onSendMessage = null;
      this.cachedTransform = null;

      // The window is unspawned only if ResourceManager still reports it as in use.
      if(ResourceManager.IsContainsUsed(this.gameObject))
      {
        ResourceManager.Unspawn(this.gameObject);
      }

      instance = null;
    }

    /// <summary>補足メッセージを選択したときの処理</summary>
    private void OnClickMessage(int messageId)
    {
      // Clicks are ignored until the open animation has finished and once closing has begun.
      if(!this.isOpen || this.isCloseStart) return;

      InstantMessageManager.Instance.Send(targetSituation, messageId, playerMessageRoot);

      if(onSendMessage == null) return;
      onSendMessage();
    }

    /// <summary>
    /// NGUI sends OnPress to this object; pressing down on the window closes it.
    /// </summary>
    private void OnPress(bool isPress)
    {
      if(isPress) Close();
    }

    private void Update()
    {
      // Once the window is open, the first touch that ends anywhere on screen starts the close.
      if(!IsOpen || isCloseStart) return;
      for(int i = 0, iMax = Input.touchCount; i < iMax; i++)
      {
        if(Input.GetTouch(i).phase == TouchPhase.Ended)
        {
          Close();
          break;
        }
      }
    }
  }
}
