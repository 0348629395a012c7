/*
 * Plays a full-screen cut-in that names the enemy player and shows their hero image. Show first
 * runs a PreloadCommand behind the loading indicator to obtain the prefab and a texture keyed as
 * bundle + "|" + sprite. It then adds this prefab as an overlay screen whose setup callback calls
 * Setup. Setup sizes the parts to the panel, places every widget at its start state and builds one
 * GoTweenFlow timeline, which OnActive later plays. When the timeline finishes, OnComplete
 * destroys it, fires the caller's callback and then clears it, and removes the screen.
 */
using UnityEngine;
using System;

/// <summary>
/// 侵略切り替わり時のカットイン.
/// </summary>
public class BattleRobCutin : UISceneNode
{
  [SerializeField] UISprite background;
  [SerializeField] UISprite belt;
  [SerializeField] UITextureAdvance heroImage;
  [SerializeField] UITextureAdvance heroImageShadow;
  /// <summary>先制された旨を伝えるラべル.</summary>
  [SerializeField] UILabel text;
  /// <summary>カットインを表示する時間.</summary>
  [SerializeField] float displayTime;

  /// <summary>呼び出し毎に不可視に戻す為セットアップタイミングで持つ.</summary>
  GoTweenFlow timeline;
  /// <summary>
  /// Set by Setup from the caller's onComplete; OnComplete invokes it and then clears it.
  /// </summary>
  Action onCompleteCallback;

  /// <summary>シーンで使用可能な名前を指定.</summary>
  public override string Name { get { return "ROB_CUTIN"; } }

  /// <summary>フェード値を持つ為オーバーレイ属性を適用.</summary>
  public override UISceneAttributes Attributes { get { return UISceneAttributes.Overlay; } }

  /// <summary>
  /// カットイン表示.
  /// </summary>
  /// <param name="playerName">敵プレイヤー名.</param>
  /// <param name="spriteName">敵アバター名.</param>
  public static void Show(string playerName, string spriteName, Action onComplete = null)
  {
    // PreloadCommand builds the same bundle|sprite key that Setup later passes to
    // ResourceManager.Get, so the texture Setup reads is the one requested here.
    var command = new PreloadCommand(spriteName);

    UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
    {
      UISceneManager.Instance.AddScreen(
        "Prefabs/SceneHome/UI/BattleRobCutin",
        new TransitionOverlay(),
        category: Daughters.CategoryEnum.Home,
        setup: (go) =>
        {
          // 先制カットインのアニメーション用に持っている画像は戦闘エフェクト側で持っている識別子だと重複してしまう為重複を避ける加工を実施
          var assetSpriteHashKey = DMUtility.HeroSpriteToAssetBundle(spriteName) + "|" + spriteName;
          var popup = go.GetComponent<BattleRobCutin>();
          popup.Setup(playerName, assetSpriteHashKey, spriteName, onComplete);
        }
      );
    });
  }

  protected override void OnActive()
  {
    base.OnActive();
    // Play reads timeline, so Setup must have run on this instance before it becomes active;
    // otherwise timeline is still null.
    Play();
  }

  void Setup(string playerName, string bundleName, string spriteName, Action onComplete = null)
  {
    var panel = GetComponent<UIPanel>();
    // パーツのパネルサイズ
    var size = panel.GetWindowSize();
    // The width is rounded to whole pixels; the belt spans it, and it fixes the hero's slide-in
    // and exit positions below.
    var width = Mathf.RoundToInt(size.x);

    // The collider takes the panel's window size; the `as` cast yields null if the collider is not
    // a BoxCollider, and the next line would then throw.
    var box = collider as BoxCollider;
    box.size = size;

    // 完了時のコールバック登録
    onCompleteCallback = onComplete;

    // 中央の帯を横幅の長さまで広げる
    belt.width = width;
    // 初期位置を帯のすぐ右に移動
    var beltPosition = belt.cachedTransform.localPosition;
    // Placing the belt at x equal to its own width puts it one belt-length right of centre, where
    // its slide to 0 begins.
    beltPosition.x = belt.width;
    belt.cachedTransform.localPosition = beltPosition;

    // 侵略対象のテクスチャを設定
    heroImage.mainTexture = ResourceManager.Get<Texture2D>(bundleName);
    heroImage.Key = spriteName;
    // Both hero images start invisible, and their fade tweens raise alpha from 0.
    heroImage.alpha = 0;
    heroImageShadow.mainTexture = heroImage.mainTexture;
    heroImageShadow.Key = spriteName;
    heroImageShadow.alpha = 0;
    // 初期位置を中心に
    var heroImagePosition = heroImage.cachedTransform.localPosition;
    heroImagePosition.x = 0;
    heroImage.cachedTransform.localPosition = heroImagePosition;
    // heroImageShadowは右側に若干横にずらす
    heroImagePosition.x += 30;
    heroImageShadow.cachedTransform.localPosition = heroImagePosition;

    // 画像のアンカーは中心の為、ずらす数値は画像の中心に前面が表示される位置に景
    var heroImageStartMovePos = -(width >> 1) + 20;
    heroImagePosition.x = heroImageStartMovePos;

    // heroImage退場位置
    var heroImageEndPos = heroImagePosition;
    // The exit target keeps the hero's y and z and takes x = -width, which is -1136 in the
    // example.
    heroImageEndPos.x = -width;

    // ラベルの文章生成
    text.text = string.Format(DMUtility.GetDicMappedString("ROB_ATTACKED_BY_ENEMY_SPLASH"), playerName);

    // アニメーション作成
    timeline = new GoTweenFlow(new GoTweenCollectionConfig().
                               onComplete(OnComplete).
                               setId(UIAnimationUtil.AnimationId));

    // 背景フェードイン
    timeline.insert(0, CreateFadeTween(background, 0.1f, true, 0.7f));

    // 中央の帯を横から登場
    timeline.insert(0, CreateMoveTween(belt.cachedTransform, 0, 0.15f));

    // 敵の画像を登場
    timeline.insert( 0.15f, CreateFadeTween(heroImage, 0.2f, true));
    // カラー画像も登場、タイミング少しずらす
    timeline.insert( 0.15f, CreateFadeTween(heroImageShadow, 0.2f, true, 0.3f));

    // 敵の画像をスライドイン
    timeline.insert( 0.15f, CreateMoveTween(heroImage.cachedTransform, heroImageStartMovePos, 0.5f ));
    timeline.insert( 0.15f, CreateMoveTween(heroImageShadow.cachedTransform, heroImageStartMovePos, 0.7f ));

    // バトル開始ラベル表示
    timeline.insert(0.4f, CreateFadeTween(text, 0.15f, true));

    // 退場アニメ開始タイミングをカットイン表示時間から算出
    var moveOutStartTiming = 1.3f + displayTime;
    timeline.insert(moveOutStartTiming, CreateFadeTween(text, 0.3f, false));
    timeline.insert(moveOutStartTiming + 0.1f, heroImage.cachedTransform.localPositionTo(0.1f, heroImageEndPos));
    // ヒットストップを発生させ、effについて少し残してから消す
    timeline.insert(moveOutStartTiming + 0.1f, CreateFadeTween(heroImageShadow, 0.2f, false));

    // 帯を左に退場アニメ
    timeline.insert(moveOutStartTiming + 0.4f, CreateMoveTween(belt.cachedTransform, -belt.width, 0.15f));

    // 背景フェードアウト
    timeline.insert(moveOutStartTiming + 0.5f, CreateFadeTween(background, 0.1f, false));
  }

  void Play()
  {
    timeline.play();
    SoundManager.Instance.PlaySE("Play_SE_RETENTION_CUTIN");
  }

  void OnComplete(AbstractGoTween tween)
  {
    // The flow is destroyed before the callback runs and before the screen is removed.
    timeline.destroy();

    // 終了コールバック発火
    if (onCompleteCallback != null)
    {
      onCompleteCallback();
      // Clearing the field means a repeated OnComplete cannot run the caller's callback a second
      // time.
      onCompleteCallback = null;
    }

    UISceneManager.Instance.RemoveScreen();
  }

  /// <summary>フェードアニメ生成.</summary>
  GoTween CreateFadeTween(UIWidget target, float duration, bool isFadeIn, float endAlpha = 1)
  {
    // Fade-outs always run from 1 to 0 whatever endAlpha was passed; fade-ins run from 0 to
    // endAlpha.
    var startAlpha = isFadeIn ? 0 : 1;
    if (!isFadeIn)
    {
      endAlpha = 0;
    }

    return Go.to(target, duration, new GoTweenConfig().
                 onUpdate((tween) =>
    {
      // Alpha is written by hand on each update from elapsed over total time, which gives a linear
      // fade; Mathf.Lerp clamps t to 0–1. Example: 0.1s into a 0.2s fade-in to 0.3 gives alpha
      // 0.15.
      var t = tween.totalElapsedTime / tween.totalDuration;
      target.alpha = Mathf.Lerp(startAlpha, endAlpha, t);
    }));
  }

  /// <summary>移動アニメ生成.</summary>
  GoTween CreateMoveTween(Transform target, float moveToX, float duration)
  {
    // The end position is captured when the tween is created. Its y and z are therefore those of
    // the target at that moment, after Setup has already placed it.
    var endPosition = target.localPosition;
    endPosition.x = moveToX;

    return Go.to(target, duration, new GoTweenConfig().
                 localPosition(endPosition, false).
                 setEaseType(GoEaseType.ExpoOut));
  }

  class PreloadCommand : ILoadingIndicatorCommand
  {
    /// <summary>
    /// required counts loads started and done counts loads finished, and isDone holds when they
    /// match. If the texture is already resident, nothing is counted and isDone is true at once.
    /// </summary>
    int required = 0;
    int done = 0;
    string bandleName;

    // 戦闘エフェクト側で持つillustアニメーション用テクスチャのアセットバンドル名と被らないように '|' 区切りで付与
    public PreloadCommand(string spriteName)
    {
      bandleName = DMUtility.HeroSpriteToAssetBundle(spriteName) + "|" + spriteName;
    }

    public bool isDone
    {
      get { return required == done; }
    }

    public void Process()
    {
      // The prefab is requested synchronously when it is not already held, so it is never counted
      // in required.
      if (!ResourceManager.ReserveIfContains("Prefabs/SceneHome/UI/BattleRobCutin"))
      {
        ResourceManager.AddLoadRequest(
          "Prefabs/SceneHome/UI/BattleRobCutin",
          Daughters.PriorityEnum.Synchronous,
          Daughters.LifeTimeEnum.OnLevelChange
        );
      }

      if (!ResourceManager.ReserveIfContains(bandleName))
      {
        // Only the asynchronous texture load is counted, and its completion callback advances
        // done.
        ++required;
        ResourceManager.AddLoadRequest<Texture2D>(bandleName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange,
                                                  (t, n) => { ++done; });
      }
    }
  }
}
