/*
 * Shows the arena reward list screen. Show first runs PreloadCommand under the loading indicator
 * so the arena background texture is requested, then adds the screen and calls Setup from the
 * completion callback. Setup builds the displayed class list from the arena service, drops the
 * beginner class, and orders the rest by class type descending before handing a ListProtocol to
 * the JIT list. ListProtocol reads that list through its parent to count rows, spawns and sets up
 * an ArenaRewardCell for each requested index, and cleans each one up on Retire. isCloseStatus,
 * raised through the protocol's stored callback, makes the screen remove itself the next time it
 * becomes active.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using DataModel;
using UnityEngine;
using Daughters;
using Sisters;


/// <summary>
/// 対人対戦（同時バトル）の順位報酬一覧（タイトルのアイテム詳細からの遷移先）。
/// </summary>
public class ArenaRewardScreen : UISceneNode
{
    // 画像類
    [SerializeField]
    private UITextureBackground background;

    /// <summary>クラス別報酬のリスト。</summary>
    [SerializeField]
    private UIJITContent jitContent;

    /// <summary>画面を閉じる状態かどうか。</summary>
    bool isCloseStatus = false;

    /// <summary>表示用のクラス一覧。</summary>
    private IList<IArenaClass> arenaClassList;

    /// <summary>画面名。</summary>
    public override string Name
    {
        get { return DMUtility.GetDicMappedString("ARENA_REWARD_TITLE"); }
    }

    /// <summary>属性詳細。特に指定しない場合はデフォルトのアトリビュートが使用される。</summary>
    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.NonLocalizeHeader; }
    }


    /// <summary>クラス別報酬のリストを表示する。</summary>
    public static void Show()
    {
        // The screen is added only inside the completion callback, after the preload command
        // reports done, so the background requested there has been handled before Setup reads it.
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () =>
        {
            // 画面の追加
            UISceneManager.Instance.AddScreen("Prefabs/Reward/ArenaRewardScreen", new TransitionBottom(), CategoryEnum.PreBattle,
                                              go => go.GetComponent<ArenaRewardScreen>().Setup ());
        }, true);
    }


    /// <summary>画面に入ったとき。</summary>
    protected override void OnActive()
    {
        base.OnActive();

        // 閉じる状態であれば画面を削除する
        if (isCloseStatus)
        {
            // Once the close flag has been raised, becoming active removes this screen instead of
            // showing it again.
            UISceneManager.Instance.RemoveScreen();
        }
    }


    /// <summary>画面から出て行くとき。</summary>
    protected override void OnHiding()
    {
        base.OnHiding();

        // リストの中をカラにする
        jitContent.Empty();
    }


    /// <summary>セットアップ。</summary>
    private void Setup()
    {
        // サーバーから取得しているArenaClassの内容を表示用に整形する
        // 見習いは除外し、上位クラス順に並べる
        var arenaBattleService = Model.Instance.D.ArenaBattleService;
        var classList = arenaBattleService.GetArenaClass();

        // ClassType is compared by its enum value, so larger values come first, and beginner rows
        // are dropped entirely; ToList makes a separate list that the protocol reads by index.
        arenaClassList = classList.Where(a => a.ClassType != ArenaClassType.beginner).
                                        OrderByDescending(a => a.ClassType).ToList();

        // Reset here so that a flag left from an earlier use does not close the screen on the next
        // OnActive.
        isCloseStatus = false;

        // 画像をセットアップ
        background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d" + "|" + "bg-window-arena", CategoryEnum.PreBattle);

        SetupJitContent();
    }


    /// <summary>JITコンテントセットアップ。</summary>
    private void SetupJitContent()
    {
        // The protocol is assigned before Populate so the list is built from this screen's class
        // rows, and its callback raises the close flag.
        jitContent.proto = new ListProtocol(this, jitContent.transform, () =>
        {
            this.isCloseStatus = true;
        });
        jitContent.Populate();
    }


    /// <summary>
    /// 対人対戦（同時バトル）の事前ロード。
    /// </summary>
    private class PreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>ロードの必要なアセット数。</summary>
        int required = 0;

        /// <summary>ロードの済んだアセット数。</summary>
        int done = 0;

        public bool isDone
        {
            // Complete when every counted request has finished; if the texture is already
            // resident, nothing is counted and the command is done at once.
            get { return this.required == this.done; }
        }

        public void Process()
        {
            // 背景テクスチャ
            if (!ResourceManager.ReserveIfContains("ui-background.unity3d" + "|" + "bg-window-arena"))
            {
                // Counted only when a real load is issued; the load callback increments done to
                // match.
                this.required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d" + "|" + "bg-window-arena", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange,
                    (type, name) => ++done);
            }
        }
    }


    /// <summary>
    /// クラス別報酬のリスト用プロトコルクラス。
    /// </summary>
    private class ListProtocol : JITContentProtocol
    {
        /// <summary>コンテナのトランスフォーム。</summary>
        private Transform container;

        /// <summary>親となる対人対戦（同時期バトル）の順位報酬画面。</summary>
        private ArenaRewardScreen parent;

        /// <summary>終了時のコールバック。</summary>
        private Action onChronicleEnd;

        /// <summary>コンストラクタ。</summary>
        /// <param name="parent">親となる対人対戦（同時期バトル）の順位報酬画面。</param>
        /// <param name="container">コンテナとなるトランスフォーム。</param>
        /// <param name="onChronicleEnd">終了時のコールバックメソッド。</param>
        public ListProtocol(ArenaRewardScreen parent, Transform container, Action onChronicleEnd)
        {
            this.parent = parent;
            this.container = container;
            this.onChronicleEnd = onChronicleEnd;
        }

        /// <summary>リストの要素の数。</summary>
        public override int Len
        {
            // Returns zero until Setup has built the list, so an early query yields an empty list.
            get { return this.parent.arenaClassList != null ? this.parent.arenaClassList.Count : 0; }
        }

        /// <summary>指定のインデックスのセルを取得する。</summary>
        /// <param name="index">インデックス。</param>
        public override UIWidget CellAt(int index)
        {
            // Indices outside the list return null instead of spawning a cell.
            if (index < 0 || this.Len <= index)
            {
                return null;
            }

            GameObject cell = ResourceManager.Spawn("Prefabs/Reward/ArenaRewardCell", container, Daughters.CategoryEnum.PreBattle);
            // Only the last index gets the extra bottom space, e.g. with 5 classes that is index
            // 4.
            cell.GetComponent<ArenaRewardCell>().Setup(this.parent.arenaClassList[index], (index == this.Len - 1));
            return cell.GetComponent<UIWidget>();
        }

        /// <summary>指定のセルを消去する。</summary>
        /// <param name="cell">セル。</param>
        public override void Retire(UIWidget cell)
        {
            // Cleanup runs before Unspawn so the cell's thumbnails are returned first.
            cell.GetComponent<ArenaRewardCell>().Cleanup();
            ResourceManager.Unspawn(cell.gameObject);
        }
    }
}
