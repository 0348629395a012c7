/*
 * Plays the world map tutorial sequence. After loading finishes, it collects every rival from all
 * campaign categories and, for each one, pans the map to its pin and creates an animated opponent
 * pin in turn. After the last pin the map zooms out, the indicator stops and, once loading
 * finishes again, the async battle tutorial UI opens with the caller's callback. When there are no
 * rivals, the callback runs directly instead.
 */
using System.Collections.Generic;
using DataModel;

/// <summary>
/// 対人チュートリアル演出クラス
/// </summary>
public class WorldMapTutorialEffector
{
    /// <summary>ワールドマップコントローラー</summary>
    private WorldMapCtrl mapCtrl;

    /// <summary>ワールドマップリスト</summary>
    private WorldMapListCtrl listCtrl;

    /// <summary>ピンコントローラー</summary>
    private WorldMapPinCtrl pinCtrl;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="mapCtrl">ワールドマップコントローラー</param>
    /// <param name="listCtrl">ワールドマップリスト</param>
    /// <param name="pinCtrl">ピンコントローラー</param>
    public WorldMapTutorialEffector(WorldMapCtrl mapCtrl, WorldMapListCtrl listCtrl, WorldMapPinCtrl pinCtrl)
    {
        this.mapCtrl = mapCtrl;
        this.listCtrl = listCtrl;
        this.pinCtrl = pinCtrl;
    }

    /// <summary>
    /// チュートリアル演出を開始する
    /// </summary>
    public void Start(System.Action callback)
    {
        // ロードが終わるまで待つ
        Game.Instance.Launcher.Launch(UISceneManager.Instance.WaitForLoadingFinish(() =>
        {
            UISceneManager.StartIndicator(false);
            // The caller's callback is passed through unchanged and runs only at the end of the
            // sequence.
            PlayRivalPinAnim(callback);
        }));
    }

    /// <summary>
    /// ライバルのアニメーションを表示
    /// </summary>
    /// <param name="callback">演出終了時のコールバック</param>
    private void PlayRivalPinAnim(System.Action callback)
    {
        // 世界と日本の対人ピン情報すべて
        var rivals = new List<IWorldMapRival>();
        foreach (var category in Model.Instance.D.CampaignService.CampaignCategories)
        {
            foreach (var worldMapRival in category.RivalPersons)
            {
                rivals.Add(worldMapRival);
            }
        }

        // ライバルが存在しないケース
        if (rivals.Count == 0)
        {
            // The indicator started in Start is stopped on this early path as well as after the
            // final zoom-out.
            UISceneManager.StopIndicator();

            if (callback != null)
            {
                callback();
            }
            return;
        }

        // 表示
        var chain = new GoTweenChain();
        for (var i = 0; i < rivals.Count; i++)
        {
            var rival = rivals[i];
            // The index is copied into a local variable so that each closure keeps its own value
            // for the last-pin check.
            var count = i;
            // Each step is a 0.5 s pause and then a 0.6 s tween that moves the map on begin and
            // creates the pin on completion; three rivals take about 3.3 s of chained time.
            chain.appendDelay(0.5f);
            chain.append(new GoTween(this, 0.6f, new GoTweenConfig()
                .onBegin(tw =>
                {
                    // ピンの位置へ移動する
                    mapCtrl.Move(rival.PinX, rival.PinY, false, false, true);
                })
                .onComplete(tw =>
                {
                    // ピンをアニメーションさせながら生成
                    pinCtrl.CreateAndEffectOpponentPin(rival, () =>
                    {
                        // ここから次の処理へ行かないようにする
                        if (count + 1 != rivals.Count)
                        {
                            // With three rivals, only the callback for count 2 continues, so the
                            // zoom-out and tutorial UI run once.
                            return;
                        }

                        // 縮小を入れる
                        mapCtrl.ZoomOut(false, true, () =>
                        {
                            UISceneManager.StopIndicator();
                            Game.Instance.Launcher.Launch(UISceneManager.Instance.WaitForLoadingFinish(() =>
                            {
                                AsyncBattleTutorialUI.Show(callback);
                            }));
                        });
                    });
                })));
        }
        // The whole chain is built before it plays, and this method returns immediately.
        chain.play();
    }
}
