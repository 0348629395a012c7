/*
 * A speech-bubble prefab for instant messages. Initialize spawns it, loading the prefab
 * synchronously if it is not already reserved, then sets the frame pivot and shows only the arrow
 * for that pivot. Show resets scales, sets the text, fires one of two animation triggers in
 * alternation and plays a sound effect. Dispose hides every arrow and unspawns the bubble.
 */
using UnityEngine;

namespace Battle.SyncBattle.Message
{
  /// <summary>吹き出し</summary>
  public class InstantMessageBalloon : MonoBehaviour
  {
    /// <summary>枠描画の親ウィジェット</summary>
    [SerializeField] private UIWidget rootWidget;
    /// <summary>アニメーションコントローラー</summary>
    [SerializeField] private Animator animator;
    /// <summary>立ち絵込みの明細エリア</summary>
    [SerializeField] private Transform detailRoot;
    /// <summary>メッセージ表示ラベル</summary>
    [SerializeField] private UILabel messageLabel;
    /// <summary>矢印オブジェクト一覧</summary>
    [SerializeField] private GameObject[] arrows;

    /// <summary>コメント表示アニメーショントリガー名</summary>
    private static readonly string[] CommentTriggers = new string[] { "Comment1", "Comment2" };

    /// <summary>使用するアニメーショントリガーのインデックス</summary>
    private int triggerIdx;

    /// <summary>吹き出しの表示位置</summary>
    public enum Pivot
    {
      /// <summary>下の左向き</summary>
      BottomLeft,
      /// <summary>下の右向き</summary>
      BottomRight,
      /// <summary>左</summary>
      Left,
      /// <summary>右</summary>
      Right,
    }

    /// <summary>吹き出しを初期化する</summary>
    public static InstantMessageBalloon Initialize(Pivot pivot, Transform parent, Daughters.CategoryEnum category)
    {
      const string path = "Prefabs/InstantMessage/InstantMessageBalloon";
      // If the path is already reserved, the existing reservation is used and no load request is
      // queued.
      if(!ResourceManager.ReserveIfContains(path))
      {
        ResourceManager.AddLoadRequest(path, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
      }

      GameObject obj = ResourceManager.Spawn(path, parent, category, true);
      InstantMessageBalloon self = obj.GetComponent<InstantMessageBalloon>();

      switch(pivot)
      {
        case Pivot.BottomLeft: self.rootWidget.pivot = UIWidget.Pivot.BottomLeft; break;
        case Pivot.BottomRight: self.rootWidget.pivot = UIWidget.Pivot.BottomRight; break;
        case Pivot.Left: self.rootWidget.pivot = UIWidget.Pivot.Left; break;
        case Pivot.Right: self.rootWidget.pivot = UIWidget.Pivot.Right; break;
      }

      // The arrow index is the Pivot value, so the arrows array must follow the enum's order:
      // BottomLeft, BottomRight, Left, Right.
      var arrowIndex = (int)pivot;
      for(int i = 0, length = self.arrows.Length; i < length; i++)
      {
        self.arrows[i].SetActive(i == arrowIndex);
      }

      self.rootWidget.cachedTransform.localPosition = Vector3.zero;

      // Each Initialize starts again from the Comment1 trigger.
      self.triggerIdx = 0;
      return self;
    }

    /// <summary>メッセージを表示する</summary>
    public void Show(string message, string se)
    {
      // 拡縮を戻す
      rootWidget.cachedTransform.localScale = Vector3.zero;
      detailRoot.localScale = Vector3.one;

      // テキストを変える
      messageLabel.text = message;

      // アニメを再生
      animator.SetTrigger(CommentTriggers[triggerIdx]);

      // 使うアニメーションを切り替える
      triggerIdx = (triggerIdx == 0 ? 1 : 0);

      // SE再生
      SoundManager.Instance.PlaySE(se, null);
    }
    /// <summary>破棄する</summary>
    public void Dispose()
    {
      for(int i = 0, length = arrows.Length; i < length; i++)
      {
        arrows[i].SetActive(false);
      }

      // The object unspawned is the root widget's GameObject.
      ResourceManager.Unspawn(rootWidget.cachedGameObject);
    }
  }
}
