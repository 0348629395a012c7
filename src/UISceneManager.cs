/*
 * Keeps a stack of UI screens, each a UISceneNode, linked by Prev/Next from a fixed root up to the
 * current screen. Add pushes a node with a Transition. The transition's status events
 * (TransitionStatusChanged) and the nodes' status events (OnNodeStatusChanged) then move current,
 * put covered screens to sleep and show or hide the shared header. State is a flag set: Node,
 * Transition and KuruKuru bits are added beside Idle while work is pending. Each time it returns
 * to exactly Idle, OnStateChanged replays one request that was queued while busy. A loading
 * indicator gathers ILoadingIndicatorCommand objects and waits in a coroutine until all are done,
 * then runs their callbacks. Root must be set before any Add, because Add reads current.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using AtlasManager;
using Daughters;
using Home;
using UnityEngine;

// This manager manages multiple UIScenes.
public class UISceneManager
{
    /// <summary>
    /// Idle keeps its bit while others are ORed in, so "State == StateEnum.Idle" means nothing else
    /// is pending. For example, Idle|Transition is 0x5 and fails that test; a value of 0 (no bits)
    /// makes the getters throw.
    /// </summary>
    [Flags]
    public enum StateEnum
    {
        Idle = 0x1,
        Node = 0x2,
        Transition = 0x4,
        KuruKuru = 0x8,
    }

    /// <summary>
    /// Fired by the State setter on every assignment, including each |= and &amp;=, even when the
    /// value is unchanged; the constructor hooks OnStateChanged here, and a scene-change dispose
    /// sets it to null, dropping that hook too.
    /// </summary>
    public Action<StateEnum> onStateChanged;

    /// <summary>
    /// A deferred Add request; only the busy path at the end of Add fills setupCallback, so items
    /// queued behind a dialog replay with no setup.
    /// </summary>
    private class SceneQueueItem
    {
        public GameObject scene;
        public Action<GameObject> setupCallback;
        public Transition transition;
        public CategoryEnum category;
    }

    /// <summary>
    /// Counter used by StartIndicator/StopIndicator; Process does nothing, so it counts as done
    /// only once StopIndicator calls (or a forced close) bring LoadingCount to 0.
    /// </summary>
    private class ApiIndicatorCommand : ILoadingIndicatorCommand {
        public int LoadingCount;

        public bool isDone {
            get { return LoadingCount == 0;}
        }

        public void Process() {
        }
    }

    /// <summary>
    /// Created lazily by Instance; the static indicator methods read it directly, so StartIndicator
    /// needs Instance to have been touched first.
    /// </summary>
    private static UISceneManager instance  = null;

    /// <summary>
    /// Set by Add when the current screen must finish hiding before the new one slides in;
    /// OnNodeStatusChanged consumes it on Hidden and plays the stored transition.
    /// </summary>
    private bool addRequest = false;
    /// <summary>
    /// Add only ever raises this from false to true; SkipUIStateDialogDispose is what clears it.
    /// </summary>
    private bool isSkipUIState = false;

    private StateEnum state = StateEnum.Idle;
    private StateEnum dialogState = StateEnum.Idle;

    /// <summary>
    /// Top of the Prev/Next chain; equals root when nothing is stacked.
    /// </summary>
    private UISceneNode current;
    /// <summary>
    /// A dialog shown outside the chain: it never becomes current and is tracked through
    /// dialogState instead of State.
    /// </summary>
    private UISceneNode skipUIStateDialog;
    private HeaderUI resourcesUI;
    private UISceneNode root;
    /// <summary>
    /// Transition that OnNodeStatusChanged plays forward when addRequest is set; Add stores it
    /// whenever current is not root.
    /// </summary>
    private Transition transition;
    /// <summary>
    /// Add requests that arrived while the manager was busy, replayed one per return to Idle.
    /// </summary>
    private Queue<SceneQueueItem> sceneQueue = new Queue<SceneQueueItem>();
    // kurukuru manager
    private IDictionary<ILoadingIndicatorCommand, Action> loadingIndicatorCmd = new Dictionary<ILoadingIndicatorCommand, Action>();
    /// <summary>
    /// Parent for spawned screens and the anchor target; found when Root is set.
    /// </summary>
    private Transform uiRoot;
    private ApiIndicatorCommand apiCmd = null;
    /// <summary>
    /// The polling coroutine for the indicator; non-null only while it is waiting.
    /// </summary>
    private Coroutine indicatorCoroutine = null;
    /// <summary>
    /// The indicator on screen; while non-null, new commands join it instead of opening another.
    /// </summary>
    private LoadingIndicator kurukuru = null;

    // singleton
    UISceneManager()
    {
        {
            // Loaded synchronously so the header and window pieces exist before Root is set; the
            // rest load in the background. Both lists live until the level changes.
            string[] loadAtStart = new string[] {"Prefabs/SceneHome/UI/HeaderUI",
                                                    "Prefabs/Common/UI/windowBack",
                                                   "Prefabs/Common/UI/HeaderUITitle"};
            string[] loadAsync = new string[] {"Prefabs/Common/UI/frame",
                                                    "Prefabs/Common/UI/NotificationBanner",
                                                    "Prefabs/Common/UI/TransitionFade",
                                                    "Prefabs/Common/UI/LoadingIndicator"};

            // The resource manager must exist before load requests are queued on it.
            ResourceManager.EnsureCreation();
            ResourceManager.AddLoadRequest(loadAtStart, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
            ResourceManager.AddLoadRequest(loadAsync , PriorityEnum.Asynchronous , LifeTimeEnum.OnLevelChange);

            // hooks
            onStateChanged += OnStateChanged;
        }
    }

    #region Public Methods

    /// <summary>
    /// Destroy only drops the reference, so the next access builds a new manager and queues the
    /// preloads again.
    /// </summary>
    public static UISceneManager Instance {
        get {
            if (instance == null) {
                instance = new UISceneManager();
            }
            return instance;
        }
    }

    public UISceneNode Current
    {
        get { return current;}
        private set { current = value;}
    }

    public HeaderUI ResourcesUI
    {
        get { return resourcesUI; }
    }

    /// <summary>
    /// One-shot setup: each step needs the one before it, since uiRoot is the spawn parent for the
    /// header in PrepareComponents and ApplyRootAttributes reads the header. Assigning State = Idle
    /// fires onStateChanged, which can replay a queued request at once. A second set throws until
    /// ResetRoot clears root.
    /// </summary>
    public UISceneNode Root {
        get { return root; }
        set {
            if (root == null) {
                // dereferenced by OnSceneChange event.
                root = value;
                current = root;
                root.PreloadChildren();
                uiRoot = NGUIToolsAOE.GetUIRoot().transform;
                PrepareComponents();
                ApplyRootAttributes();
                root.Status= BasicUIState.Active;
                State = StateEnum.Idle;
            } else {
                throw new UnityException("Root was already set");
            }
        }
    }

    /// <summary>
    /// The setter is private so every change goes through the onStateChanged notification.
    /// </summary>
    public StateEnum State {
        get {
            if (state < StateEnum.Idle) {
                throw new UnityException(string.Format("trying to get an invalid StateEnum: {0}", (int)state));
            }
            return state;
        }
        private set {
            state = value;
            if (onStateChanged != null) {
                onStateChanged(state);
            }
        }
    }

    /// <summary>
    /// Only the Transition bit of the skip-state dialog is kept here; changes are not announced.
    /// </summary>
    public StateEnum DialogState {
        get {
            if (dialogState < StateEnum.Idle) {
                throw new UnityException(string.Format("trying to get an invalid StateEnum: {0}", (int)state));
            }
            return dialogState;
        }
        private set {
            dialogState = value;
        }
    }

    public bool IsSkipUIState {
        get { return isSkipUIState; }
    }


    /// <summary>
    /// Returns a new instance each call: a bottom slide from the home scene or build menu,
    /// otherwise a fade.
    /// </summary>
    private Transition DefaultNextTransition {
        get {
            if (Current is UIHomeScene || Current is HomeBuildMenuUI)
                return new TransitionBottom ();
            if (Current is HomeMenuDialog)
                return new TransitionFade ();
            return new TransitionFade ();
        }
    }

    public static void Destroy() {
        instance = null;
    }

    /// <summary>
    /// Tears down in order: header first, then any screens above root (intermediate ones, then
    /// current with its in-transition), then root itself. Queued requests are drained last; their
    /// transitions are cleaned and their nodes released, since those objects were already spawned.
    /// </summary>
    public void ResetRoot() {
        if (resourcesUI != null) {
            resourcesUI.Status = BasicUIState.Undefined;
            ResourceManager.Unspawn(resourcesUI.gameObject);
            resourcesUI = null;
        }

        if (root != null) {
            if (current != root) {
                RemoveScreenBetweenRoot(true);
                if (current.InTransition != null) {
                    current.InTransition.Cleanup();
                    current.InTransition = null;
                }
                ReleaseTarget(current);
            }
            ReleaseTarget(root);
        }

        root = null;
        current = null;

        while (sceneQueue.Count > 0) {
            SceneQueueItem cx = sceneQueue.Dequeue();
            cx.transition.Cleanup();
            UISceneNode node = cx.scene.GetComponent<UISceneNode>();
            node.InTransition = null;
            ReleaseTarget(node);
        }

    }

    //１つのUIを開くためにNode、Transition、が必要なので一つのUIを追加する際一つのAddを呼び出す。
    public bool Add(GameObject obj, Transition transition, Action<GameObject> setup=null, CategoryEnum category = CategoryEnum.Default, bool isSkipUIState = false) {

        // Returns true once the node is being shown (or is replacing a dialog), false when it was
        // refused or queued. Everything below assumes current is set.
        UISceneNode node = obj.GetComponent<UISceneNode>();

        // dialog 表示中はダイアログのみ表示を許可
        if (current.isErrorDialog) return false;

        // Throws before any state is touched when the node/transition pairing is invalid.
        Validate(node, transition);

        // if destination scene is small menu, current doesn't need to have status as Active, because it still shows, just at separate position.
        bool valif = (State == StateEnum.Idle) ||
            ((State & StateEnum.KuruKuru)== StateEnum.KuruKuru && node.isStrongDialog);
        // isSkipUIState is sticky: one skip-state add keeps the manager in that mode until
        // SkipUIStateDialogDispose.
        if (!this.isSkipUIState){
            this.isSkipUIState = isSkipUIState;
        }
        // Proceeds when the manager is exactly Idle and current is Active, or when the indicator
        // is up and the node is a strong dialog (e.g. Idle|KuruKuru = 0x9 lets a strong dialog
        // through). A skip-state add always proceeds; anything else falls to the queue at the end.
        if((valif && current.Status == BasicUIState.Active)||isSkipUIState){
            if (!isSkipUIState) {
                // Node marks a pending node status change; OnNodeStatusChanged clears it when a
                // node reports Active or Hidden. Skip-state adds leave State alone.
                State |= StateEnum.Node;
            }
            node.Category = category;

            // bottom menuの時は、あらかじめinitialPositionの下に置いておく
            if (transition is TransitionBottom) {
                // Parks the bottom menu far below the screen so it slides in from outside.
                obj.transform.localPosition = new Vector3(0, -10000, 0);
            }

            // これがないとUnityエラーが大量発生する
            if (transition.ActiveTiming == TransitionActiveTiming.A && !obj.activeSelf) {
                obj.SetActive(true);
            }

            // Setup runs before Initialize, and after activation for A-timing, so both see the
            // caller's configuration.
            if (setup != null) setup(obj);
            node.Initialize();

            // ANIMATIONの場合には位置調整はなし
            if (!node.isAnimation && !node.isDialog) {
                // Animation and dialog nodes keep their prefab anchoring.
                SetWindowAnchors (node);
            }

            // SmallMenuの場合は置き換えが必要
            if (current.isSmallMenu && node.isSmallMenu) {
                // At most one small menu sits on the chain: the old one is released and the new
                // one is pushed onto the screen beneath it.
                UISceneNode prev = current.Prev;
                ReleaseTarget(current);
                current = prev;
            }

            else if (isSkipUIState){
                // The skip-state dialog is remembered here and later given its out-transition
                // instead of joining the Prev/Next chain.
                skipUIStateDialog = node;
            }

            // ダイアログ表示中にダイアログを開こうとすればダイアログ置き換えへ
            else if (current.isDialog && node.isDialog) {
                // Dialog replacement: the new dialog reuses the old dialog's in-transition, which
                // leads from the screen below. The old handler is unhooked and is added back
                // further down. The new transition object only serves to clean up and close the
                // old dialog before it is released. The cast relies on Validate having required a
                // TransitionDialog for dialogs.
                UISceneNode prev = current.Prev;
                Transition newTranstion = transition;
                transition =  current.InTransition;
                var td = transition as TransitionDialog;
                td.PreviousWasDialog = true;
                transition.onStatusChanged -= this.TransitionStatusChanged;

                current.InTransition = newTranstion;
                current.InTransition.Cleanup(); // ここでSetActive(false)が呼ばれ、ダイアログが閉じられる
                ReleaseTarget (current);

                current = prev;
            }

            // ダイアログ表示中にダイアログ以外を開こうとすれば追加ではなく予約扱い
            else if (current.isDialog && !node.isDialog) {
                // A full screen cannot open over a dialog; it is queued and the dialog starts
                // hiding. When State gets back to Idle, OnStateChanged replays the request.
                transition.B = node;

                sceneQueue.Enqueue(new SceneQueueItem {
                    scene = obj,
                    transition = transition,
                    category = category
                });
                //現在開いているシーンが自分自身の場合はあまり意味がない。
                RemoveScreen(false);
                return false;
            }
       
            // The node starts Hidden and remembers the transition that brought it in, for the
            // later reverse on close.
            node.InTransition = transition;
            node.Status = BasicUIState.Hidden;

            // Any node that is not a sub-menu, overlay, weak overlay or small menu, and whose
            // transition is neither Forward-timed nor bottom, is placed above the current screen's
            // deepest element. Only nodes failing that test reach the fixed depth bands below; a
            // node matching none keeps its prefab depth.
            if (!node.isSubMenu && !node.isOverlay && !node.isWeakOverlay && !node.isSmallMenu && transition.ActiveTiming != TransitionActiveTiming.Forward && !(transition is TransitionBottom)) {
                AdjustDepthBasedOnCurrent(node);
            }
            else if (node.isDialog && transition is TransitionDialog) {
                if (isSkipUIState) {
                    // Skip-state dialogs take priority over the weak/strong/error bands.
                    AdjustDepthBasedOnValue(node, UIScenePanelDepth.ApiResendDialog);
                } else if (node.isWeakDialog) {
                    AdjustDepthBasedOnValue (node, UIScenePanelDepth.WeakTransitionDialog);
                } else if (node.isStrongDialog)	{
                    AdjustDepthBasedOnValue (node, UIScenePanelDepth.StrongTransitionDialog);
                } else if (node.isErrorDialog) {
                    AdjustDepthBasedOnValue (node, UIScenePanelDepth.ErrorTransitionDialog);
                }
            }
            else if (node.isOverlay) {
                AdjustDepthBasedOnValue(node, UIScenePanelDepth.LoadingScreen);
            }
            else if (node.isWeakOverlay) {
                AdjustDepthBasedOnValue(node, UIScenePanelDepth.SmallMenu);
            }
            else if (node.isSmallMenu) {
                AdjustDepthBasedOnValue(node, UIScenePanelDepth.SmallMenu);
            }

            // A is where the transition starts and B where it ends; the status handlers read both.
            transition.A = current;
            transition.B = node;
            // Skip-state path: current and the chain stay untouched, and its own handler only
            // flips active flags and dialog status. It plays at once.
            if(isSkipUIState){
                dialogState |= StateEnum.Transition;
                transition.onStatusChanged+=this.TransitionStatusChangedWithoutModUIState;
                skipUIStateDialog.OutTransition = transition;
                transition.PlayForward();
                return true;
            }


            // From here on, TransitionStatusChanged moves current when the transition reaches B,
            // or back when it returns to A.
            transition.onStatusChanged += this.TransitionStatusChanged;

            current.OutTransition = transition;
            current.Next = node;

            node.Prev = current;

            // Cleared by TransitionStatusChanged when the transition ends at A or B.
            State |= StateEnum.Transition;

            // A-timing transitions need the object active from the start; other timings turn
            // it on later in the Forward handler.
            if (transition.ActiveTiming != TransitionActiveTiming.A) {
                obj.SetActive(false);
            }

            // Keeps the transition where OnNodeStatusChanged can start it after current has
            // finished hiding.
            if (current.isSmallMenu || current != root) {
                this.transition = transition;
            }
        
            // ルートのままでシーンを追加する場合は、もうシーンの変更なので
            // addRequestはおかしくなる。PreloadChildrenで再帰的にプレロード
            // をしているのであまり無問題。むしろ処理の無駄。（そのままの実装でもPlayForwardが実行されたりされなかったりして
            // 状態がよくわからないことになってしまう
            if (node.Prev != root && !node.isDialog && !node.isSmallMenu && !node.isOverlay && !node.isWeakOverlay) {
                // node.Prev is current, so this branch only runs when current is not root, which
                // means the transition was just stored above. current hides first, and its Hidden
                // status makes OnNodeStatusChanged play it forward.
                addRequest = true;
                current.Status = BasicUIState.Hiding;
            } else {
                transition.PlayForward();
            }

            return true;
        }

        // Busy or current not Active: keep the full request, including setup, for replay when
        // State returns to Idle.
        sceneQueue.Enqueue(new SceneQueueItem {
            scene = obj,
            transition = transition,
            setupCallback = setup,
            category = category
        });
        return false;
    }

    // アトラスの解放にはMaterial Categoryが必要である。
    // そのためにはScene Categoryが必要であるが、
    // Progress Screen（LoadingIndicater）はまだAtlasを呼び出すことがないプレファブだから、
    // 例として使用しているAddAnimaionでのDefaultを入れている（使用しないと思われる）。
    // ProgressScreenはシーンとのセパレート性を保つため、
    // DaughtersManager.SpawnメソッドのCategoryのデフォルトはスコープ外にしている。
    public bool AddAnimation(String prefabPath, Transition transition, Action<GameObject> setup=null) {

        // The object comes from Utility.Instantiate rather than the resource pool, which fits
        // ReleaseTarget destroying animation nodes outright.
        GameObject obj = Utility.Instantiate (prefabPath, null);
        obj.SetActive (true);
        return Add (obj, transition, setup, CategoryEnum.Default);
    }

    // アトラスの解放にはMaterial Categoryが必要である。
    // そのためにはScene Categoryが必要であるが、
    // Progress Screen（LoadingIndicater）はまだAtlasを呼び出すことがないプレファブだから、
    // 例として使用しているAddAnimaionでのDefaultを入れている（使用しないと思われる）。
    // ProgressScreenはシーンとのセパレート性を保つため、
    // DaughtersManager.SpawnメソッドのCategoryのデフォルトはスコープ外にしている。
    public bool AddAnimation(GameObject obj, Transition transition, Action<GameObject> setup=null) {

        obj.SetActive (true);
        return Add (obj, transition, setup, CategoryEnum.Default);
    }


    /// <summary>
    /// These overloads all reach the full AddScreen; a null transition is replaced later by
    /// DefaultNextTransition.
    /// </summary>
    public bool AddScreen(String prefabPath, CategoryEnum category) {
        return AddScreen(prefabPath, null, category);
    }

    public bool AddScreen(String prefabPath, Transition transition, CategoryEnum category) {
        return AddScreen(prefabPath, transition, category, null);
    }

    public bool AddScreen(String prefabPath, Action<GameObject> setup) {
        return AddScreen (prefabPath, null, setup);
    }

    public bool AddScreen(String prefabPath, Transition transition, Action<GameObject> setup) {
        return AddScreen(prefabPath, transition, CategoryEnum.Default, setup);
    }

    public bool AddScreen(String prefabPath, CategoryEnum category, Action<GameObject> setup) {
        return AddScreen(prefabPath, null, category, setup);
    }

    /// <summary>
    /// Returns true when the screen waits on atlas loading, even though Add has not run yet; the
    /// later Add result is dropped.
    /// </summary>
    public bool AddScreen(String prefabPath, Transition transition, CategoryEnum category, Action<GameObject> setup, bool isNoLoadAtlas = false, bool isSkipUIState = false) {
        //シーンに保持しているアトラスが必要かどうかをチェックする。必要でない場合は直接アトラスのロード処理をしない。
        if (isNoLoadAtlas) {
            return OnAtlasTextureLoad(prefabPath, transition, category, setup, isSkipUIState);
        }

        //シーンに必要なアトラスをロードする。
        ILoadingIndicatorCommand currSceneLoadAtlasCommad = AtlasManager.ReplaceAtlasTextureService.Instance.CreatePreloadCommand(category);
        // Atlases already present: add now without showing the indicator.
        if (currSceneLoadAtlasCommad.isDone) {
            return OnAtlasTextureLoad(prefabPath, transition, category, setup, isSkipUIState);
        } else {
            // The add runs as the indicator callback, after every pending command is done and the
            // indicator is hidden.
            ProcessLoadingIndicatorCommand(currSceneLoadAtlasCommad, () => {
                OnAtlasTextureLoad(prefabPath, transition, category, setup, isSkipUIState);
                return;
            });
            return true;
        }

    }

    /// <summary>
    /// Gives up with false if current has been cleared. Otherwise it reuses a loaded prefab or
    /// loads it synchronously, spawns it under uiRoot with its category, and passes it to Add.
    /// </summary>
    private bool OnAtlasTextureLoad(String prefabPath, Transition transition, CategoryEnum category, Action<GameObject> setup, bool isSkipUIState = false) {
        //currentが何らかの理由でnullになった時に処理を終わらす(Ex.AIUserResponseHandler, SceneHome.cs, UserIdeaReportReceiptDialog)
        if (current == null) {
            return false;
        }
        if (transition == null) {
            transition = DefaultNextTransition;
        }

        // ResourceManagerからインスタンスの作成を依頼
        // Attempt to reserve if already exists.
        if (!ResourceManager.ReserveIfContains(prefabPath, null)) {
            ResourceManager.AddLoadRequest(prefabPath, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
        }
        GameObject obj = ResourceManager.Spawn(prefabPath, uiRoot, category, false);
        return Add(obj, transition, setup, category, isSkipUIState);
    }

    //シーンが切り替わるタイミングで呼び出される。遷移元のシーンのRootを除くスタック中のスクリーンに対して呼び出す。
    public void PrepareForLevelChange() {
        // Walks down from current via Prev, calling OnLevelChange on every node except root; Prev
        // is read first because the call may change the node.
        UISceneNode it = Current;
        UISceneNode prev;

        while (it != Root && it != null) {
            prev = it.Prev;
            it.OnLevelChange();
            it = prev;
        }
    }

    /// <summary>
    /// Checks once per frame; the callback runs after the KuruKuru bit clears.
    /// </summary>
    public IEnumerator WaitForLoadingFinish(Action callback) {
        while ((State & StateEnum.KuruKuru) == StateEnum.KuruKuru) {
            yield return null;
        }

        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Being an iterator, this body only runs as the enumerator is advanced (e.g. as a coroutine).
    /// The queue is emptied first, so clearing KuruKuru cannot replay a request. Pending command
    /// callbacks are dropped without running. The API counter is zeroed so the next StartIndicator
    /// registers afresh.
    /// </summary>
    public IEnumerator ForceCloseLoadingIndicatorScreen(Action AfterClosed) {
        sceneQueue.Clear();

        if (kurukuru != null) {
            kurukuru.GetComponent<LoadingIndicator>().Hide();
            kurukuru = null;
        }

        loadingIndicatorCmd.Clear();
        State &= ~StateEnum.KuruKuru;

        if (indicatorCoroutine != null) {
            Game.Instance.Launcher.Stop(indicatorCoroutine);
            indicatorCoroutine = null;
        }
		
        if (apiCmd != null) {
            apiCmd.LoadingCount = 0;
        }

        yield return null;

        if (AfterClosed != null) {
            AfterClosed();
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a command that is already registered, which is why StartIndicator
    /// checks ContainsKey. With an indicator already up, the command is only processed, and the
    /// running coroutine picks it up on its next check.
    /// </summary>
    public LoadingIndicator ProcessLoadingIndicatorCommand(ILoadingIndicatorCommand command, Action onProcessSuccess
            , bool isShowSheep = true) {
        if (command == null) {
            throw new Exception ("LoadingIndicatorCommand shouldn't be null");
        }

        loadingIndicatorCmd.Add (command, onProcessSuccess);

        if (kurukuru != null) {
            command.Process();
            return kurukuru;
        }

        // Set before showing so WaitForLoadingFinish and Add see the indicator as busy.
        State |= StateEnum.KuruKuru;

        // Attempt to reserve if already exists.
        if (!ResourceManager.ReserveIfContains ("Prefabs/Common/UI/LoadingIndicator", null)) {
            ResourceManager.AddLoadRequest ("Prefabs/Common/UI/LoadingIndicator", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
        }
        
        // Shown before Process so the indicator is visible while the command works.
        kurukuru = LoadingIndicator.Show(isShowSheep);
        command.Process ();

        indicatorCoroutine = Game.Instance.Launcher.Launch (WaitForLoadingIndicatorCommand ());

        return kurukuru;
    }

    /// <summary>
    /// Removes the skip-state dialog and returns current to Active with its handler detached, so
    /// this change does not clear the Node bit. On a scene change, all onStateChanged listeners
    /// (the replay hook too) are removed and State is reset. Otherwise one queued request is
    /// replayed if the manager is exactly Idle.
    /// </summary>
    public void SkipUIStateDialogDispose(bool isSceneChange) {
        isSkipUIState = false;
        if(isSceneChange){
            ForceCloseLoadingIndicatorScreen(null);
            onStateChanged = null;
            State = StateEnum.Idle;
        }

        if (skipUIStateDialog != null) {
            if(skipUIStateDialog.OutTransition!=null){
                skipUIStateDialog.OutTransition.Cleanup ();
            }

            ReleaseTarget(skipUIStateDialog);
            skipUIStateDialog = null;
        }
        if(current.Status != BasicUIState.Active){
            current.onStatusChanged -= this.OnNodeStatusChanged;
            current.Status = BasicUIState.Active;
            current.onStatusChanged += this.OnNodeStatusChanged;
        }
        if(!isSceneChange && state == StateEnum.Idle && sceneQueue.Count > 0){
            SceneQueueItem item = sceneQueue.Dequeue ();
            Add (item.scene, item.transition, item.setupCallback, item.category);
        }
    }

    // Llistener of the network request of network(and the thread is different from main thread by Unity).
    // Pre: If it is already showing, adding cmd into waiting queue will be doing when using the LoadingIndicator again. 
    // Post: The processing is added to waiting queue and LoadingIndicator screen is displayed immdiately.
    //       It will be calling the processing callback when it is showing as the processing finished. 
    // Invariant: Whether to start network request does NOT depend on the value of "isShowSheep".
    public static LoadingIndicator StartIndicator(bool isShowSheep = true) {
        // Nested calls only raise the count: two StartIndicator calls give LoadingCount 2 and one
        // registration. Two StopIndicator calls bring it to 0, and the waiting coroutine then
        // finishes.
        if (instance.apiCmd == null) {
            instance.apiCmd = new ApiIndicatorCommand ();
        }

        instance.apiCmd.LoadingCount++;

        if (instance.apiCmd.LoadingCount > 1 || instance.loadingIndicatorCmd.ContainsKey(instance.apiCmd)) {
            return instance.kurukuru;
        }

        return instance.ProcessLoadingIndicatorCommand(instance.apiCmd, null, isShowSheep);
    }

    /// <summary>
    /// Ignored when nothing is counted, so the count never goes below zero.
    /// </summary>
    public static void StopIndicator() {
        if (instance == null || instance.apiCmd == null || instance.apiCmd.LoadingCount <= 0) {
            return;
        }
        instance.apiCmd.LoadingCount--;
    }


    /// <summary>
    /// Throws when only root remains. On a scene change the node goes straight to Hidden and its
    /// in-transition is cleaned. Otherwise it is set to Hiding; when it reports Hidden,
    /// OnNodeStatusChanged plays its in-transition in reverse.
    /// </summary>
    public void RemoveScreen(bool sceneChange = false) {
        if (current == root) {
            throw new UnityException("there is nothing to remove :)");
        }

        State |= StateEnum.Node;

        if (sceneChange) {
            current.Status = BasicUIState.Hidden;
            current.InTransition.Cleanup();
            current.InTransition = null;
        } else {
            current.Status = BasicUIState.Hiding;
        }
    }

    /// <summary>
    /// Collapses the chain so current sits directly on root (or a sub-root unless ignoreSubRoot),
    /// then closes current.
    /// </summary>
    public void RemoveUntilRoot(bool ignoreSubRoot = false, bool sceneChange = false) {
        if (current == root) {
            throw new UnityException("there is nothing to remove :)");
        }

        RemoveScreenBetweenRoot(ignoreSubRoot);
        RemoveScreen(sceneChange);
    }

    /// <summary>
    /// The banner is a dialog on a fully transparent TransitionDialog; the text reaches it through
    /// the setup callback, which runs whenever the add actually happens.
    /// </summary>
    public void ShowNotificationText(string text, Action callback = null, bool showIcon = true) {
        AddScreen("Prefabs/Common/UI/NotificationBanner",
                  new TransitionDialog(new Color(0,0,0,0)), CategoryEnum.Common,
                  (go) => {
                      go.GetComponent<NotificationBanner>().Setup(text, callback, showIcon, true);
                  });
    }

    /// <summary>
    /// Needs the header, so Root must have been set.
    /// </summary>
    public void SetEnableMenuButton(bool isEnabled) {
        ResourcesUI.MenuButton.isEnabled = isEnabled;
        ResourcesUI.MenuButton.SetBrightnessImmediate(isEnabled);
    }


    public void SetEnableCiviButton(bool isEnabled) {
        ResourcesUI.CivButton.isEnabled = isEnabled;
        ResourcesUI.CivButton.SetBrightnessImmediate(isEnabled);
    }

    /// <summary>
    /// Ignored unless State is exactly Idle, no skip-state dialog is up and current is Active; a
    /// visible tutorial takes the key first.
    /// </summary>
    public void OnBackKey() {
        if (state != StateEnum.Idle || IsSkipUIState) return;
		
        if (Current == null || Current.Status != BasicUIState.Active) {
            return;	
        }
		
        if (TutorialUI.IsShow	&&
            TutorialUI.Instance != null &&
            TutorialUI.Instance.gameObject.activeSelf) {
            TutorialUI.Instance.OnBackKey();
            return;
        }

        Current.OnBackKey();
    }

    #endregion

    #region Private/Protected Methods

    /// <summary>
    /// Finds the deepest depth among current's root, child widgets and panels. It is floored at 69
    /// when current has the header and the target does not. The delta lands the target one above:
    /// deepest 120 with target depth 10 gives delta 1 + 120 − 10 = 111.
    /// </summary>
    private void AdjustDepthBasedOnCurrent(UISceneNode target) {
        // もとになる原本となるシーンの depth. resourceUIへの参照はworkaround
        int curDepth		= current.gameObject.GetDepth ();
        if (!target.isSubMenu && !target.isSmallMenu && current.hasResourceUI && !target.hasResourceUI) {
            curDepth		= Mathf.Max (curDepth, 69);		// resourceは特別扱い
        }

        // childrenの深さを考慮して、最も深い depth を探す
        var widgets 		= current.gameObject.GetComponentsInChildren<UIWidget> ();
        var panels			= current.gameObject.GetComponentsInChildren<UIPanel> ();
        foreach (UIWidget w in widgets) {
            curDepth			= Mathf.Max (curDepth, w.depth);
        }
        foreach (UIPanel p in panels) {
            curDepth			= Mathf.Max (curDepth, p.depth);
        }
        int targetDepth		= target.gameObject.GetDepth ();
        int delta			= 1 + curDepth - targetDepth;
        target.gameObject.AdjustDepth (delta);
    }

    /// <summary>
    /// Same delta rule with a fixed band: the target is shifted to one above the numeric value of
    /// the given UIScenePanelDepth.
    /// </summary>
    private void AdjustDepthBasedOnValue(UISceneNode target, UIScenePanelDepth value) {
        int targetDepth		= target.gameObject.GetDepth ();
        int delta			= 1 + (int)value - targetDepth;
        target.gameObject.AdjustDepth (delta);
    }

    /// <summary>
    /// Needs resourcesUI; it only starts showing the header when the current screen wants it and it
    /// is not already Active.
    /// </summary>
    private void ApplyRootAttributes() {
        if (current.hasResourceUI && resourcesUI.Status != BasicUIState.Active) {
            resourcesUI.Status = BasicUIState.Showing;
        }
    }

    /// <summary>
    /// On the home root, the menu button does nothing until HomeCtrl exists and has left None,
    /// PreStart and StartHomeEvent. Otherwise it toggles the menu dialog: it closes the build menu
    /// if that is showing and opens the dialog, or closes the dialog when it is current and the
    /// manager is Idle.
    /// </summary>
    private void OnMenuClicked() {
        // prepare for tutorial table.
        if (root.GetType() == typeof(UIHomeScene)) {      
            if (HomeCtrl.Instance == null || HomeCtrl.Instance.CurrentStatus == HomeCtrl.Status.None ||
                HomeCtrl.Instance.CurrentStatus == HomeCtrl.Status.PreStart ||
                HomeCtrl.Instance.CurrentStatus == HomeCtrl.Status.StartHomeEvent) {
            return;
            }
        }

        if (current is HomeMenuDialog == false) {

            if (Utility.IsCurrentScreen<HomeBuildMenuUI>()) {
                RemoveScreen(false);
            }
            HomeMenuDialog.Show();
        } else if (State == StateEnum.Idle) {
            RemoveScreen(false);
        }
    }

    /// <summary>
    /// Active ends a pending node change. Hidden either starts the forward transition Add stored
    /// (addRequest), or closes a non-root node by reversing its in-transition and unlinking it from
    /// Prev. Other statuses are ignored.
    /// </summary>
    private void OnNodeStatusChanged(UISceneNode obj) {
        switch (obj.Status) {
        case BasicUIState.Active:
            State &= ~StateEnum.Node;
            break;

        case BasicUIState.Hidden:
            if (addRequest) {
                State |= StateEnum.Transition;
                transition.PlayForward();
                addRequest = false;
            } else if (obj != root) {
                State |= StateEnum.Transition;
                obj.InTransition.PlayReverse();
                obj.Prev.Next = null;
            }
            State &= ~StateEnum.Node;
            break;
        }
    }

    /// <summary>
    /// Replays only one request per return to exact Idle; that Add usually sets bits again, and the
    /// next Idle replays the next item.
    /// </summary>
    private void OnStateChanged(StateEnum state) {
        if (state == StateEnum.Idle && sceneQueue.Count > 0) {
            SceneQueueItem item = sceneQueue.Dequeue ();
            Add (item.scene, item.transition, item.setupCallback, item.category);
        }
    }

    /// <summary>
    /// The header uses lifetime Never so it outlives level changes; it starts Hidden and
    /// ApplyRootAttributes shows it.
    /// </summary>
    private void PrepareComponents() {
        // Attempt to reserve if already exists.
        if (!ResourceManager.ReserveIfContains("Prefabs/SceneHome/UI/HeaderUI", null)) {
            ResourceManager.AddLoadRequest("Prefabs/SceneHome/UI/HeaderUI", PriorityEnum.Synchronous, LifeTimeEnum.Never);
        }
        GameObject resources = ResourceManager.Spawn ("Prefabs/SceneHome/UI/HeaderUI", uiRoot, CategoryEnum.Common, true);
        resourcesUI = resources.GetComponent<HeaderUI>();

            EventDelegate.Add(ResourcesUI.MenuButton.buttonEvent.onClick, new EventDelegate.Callback(OnMenuClicked));

        resourcesUI.Status = BasicUIState.Hidden;        
    }

    /// <summary>
    /// The status handler is always detached. Animation nodes are destroyed; other nodes unload
    /// their category's materials and go back to the pool only when the pool manages them.
    /// </summary>
    private void ReleaseTarget(UISceneNode target) {
        if (target.isAnimation) {
            target.onStatusChanged -= OnNodeStatusChanged;
            GameObject.Destroy (target.gameObject);
        } else {
            target.onStatusChanged -= OnNodeStatusChanged;
            ReplaceAtlasTextureService.Instance.UnloadMaterials(target.Category);
            if (ResourceManager.IsPoolManaged(target.gameObject)) {
                // 消すと同時に、category を pool から除く。
                // この後 target に何も参照がなくなるなら、消滅する
                ResourceManager.Unspawn (target.gameObject);
            }
        }
    }

    // Remove all previous nodes except root,
    // or except root and scenes which has isSubRoot=true. 
    public void RemoveScreenBetweenRoot(bool ignoreSub) {
        // Releases every node from current.Prev downward until the next node is root (or a
        // sub-root when ignoreSub is false), then links current straight to it. Example
        // root←A←B←C: B and A are released and C.Prev becomes root. The local current shadows the
        // field.
        UISceneNode prev = current.Prev;
        if (prev == root || (!ignoreSub && prev.isSubRoot)) {
            return;
        }
		
        while (prev != null) {
            UISceneNode current = prev;
            // With ignoreSub true, sub-roots are released like any other node.
            if (prev.Prev == root || (!ignoreSub && prev.Prev.isSubRoot)) {
                this.current.Prev = prev.Prev;
                prev = null;
            }
            else {
                prev = prev.Prev;
            }
			
            current.Next = null;
            current.Prev = null;
            current.InTransition.Cleanup();
            current.InTransition = null;
            current.OutTransition = null;
            // Sleeping nodes were deactivated, so they are reactivated before release.
            if (!current.gameObject.activeSelf) {
                current.gameObject.SetActive(true);
            }
            ReleaseTarget(current);
        }

        if (this.current.InTransition != null) {
            this.current.InTransition.Cleanup();
            this.current.InTransition = null;
        }

        // The surviving node's out-transition now ends at current, so a later reverse from current
        // returns to it.
        this.current.Prev.OutTransition.B = this.current;
    }

    /// <summary>
    /// Root is never deactivated. A small menu covers only part of the screen, so sleep spreads
    /// down through Prev until a node that is not a small menu.
    /// </summary>
    private void SetSleep(UISceneNode target) {
        if (target is ISleeper) {
            var sleeper = target as ISleeper;
            sleeper.Sleep();
        } else if (target != root) {
            target.gameObject.SetActive(false);
        }

        if (target.isSmallMenu) {
            SetSleep(target.Prev);
        }
    }

    /// <summary>
    /// Does not recurse; callers wake Prev themselves when needed.
    /// </summary>
    private void SetWakeUp(UISceneNode target) {
        if (target is ISleeper) {
            var sleeper = target as ISleeper;
            sleeper.WakeUp();
        } else if (target != root) {
            target.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A small menu spans the full width along the bottom, its top fixed its own height above the
    /// bottom edge. Header screens fill the root with the top pulled in by 40. Everything else gets
    /// zero-offset anchors to the root.
    /// </summary>
    private void SetWindowAnchors(UISceneNode target) {
        UIRect uiRect = target.gameObject.GetComponent<UIRect>();
        if (target.isSmallMenu){
            List<NGUIToolsAOE.AnchorSetting> anchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting(uiRoot, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
                new NGUIToolsAOE.AnchorSetting(uiRoot, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
                new NGUIToolsAOE.AnchorSetting(uiRoot, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
                new NGUIToolsAOE.AnchorSetting(uiRoot, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Bottom, NGUIToolsAOE.GetHeight(uiRect)),
            };
            NGUIToolsAOE.SetAnchors(uiRect, anchors);
        } else if (target.hasResourceUI) {
            List<NGUIToolsAOE.AnchorSetting> anchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting(uiRoot, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
                new NGUIToolsAOE.AnchorSetting(uiRoot, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
                new NGUIToolsAOE.AnchorSetting(uiRoot, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
                new NGUIToolsAOE.AnchorSetting(uiRoot, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, -40)
            };
            NGUIToolsAOE.SetAnchors(uiRect, anchors);
        } else {
            NGUIToolsAOE.SetUnifiedAnchorsToZero (uiRect, uiRoot);
        }
    }

    /// <summary>
    /// Drives the stack from transition events. B makes obj.B current; A returns to obj.A and
    /// releases the closing node. Forward and Reverse fire at the start of playback and handle
    /// activation, sleep and the header.
    /// </summary>
    private void TransitionStatusChanged(Transition obj) {
        switch (obj.Status) {
        case TransitionState.B:
            current.onStatusChanged -= OnNodeStatusChanged;

            current = obj.B;
            current.onStatusChanged += OnNodeStatusChanged;
            current.Status = BasicUIState.Showing;
            current.PreloadChildren();

            // Read before RemoveScreenBetweenRoot, which can clear obj.A's links.
            UISceneNode prev = obj.A.Prev;

            if (current.isSubRoot) {
                RemoveScreenBetweenRoot(true);
            }

            // 上記処理では新規画面掲載時の参照や動作が気を付けて行われていないため、
            // 当作業ソースにおいてこの処理を加えた。

            // シーンダイアログでなく、ボトムメニュー・オーバーレイでもスモールメニュー・ウィークオーバーレイでもない場合。
            if (!obj.B.isDialog && !obj.B.isSmallMenu && !obj.B.isOverlay && !obj.B.isWeakOverlay) {
                // Kurukuruが開く時には手前の画面は画面の外にアニメーションしworldMapの画像が見えている。
                // そこでworldMapのボタンをクリックしたい時には手前の画面が画面からなくなってしまって "null.transform"　になるので
                // forgesragstoneshopShopListでエラーが発生。
                if (!obj.B.isSkipSleep) {
                    SetSleep(obj.A);
                }

                // 前のシーンがWeakOverlayかisSkipSleepの場合、前の前のシーンもSleepする
                if (obj.A.isSkipSleep || obj.A.isWeakOverlay) {
                    SetSleep(prev);
                }
                // ルートシーンの場合、RemoveScreenBetweenRootの処理が実行されない
                // ルートシーンの上にダイアログか小さなメニュー、オーバーレイ画面を乗っけることができなくなる
                // しかしシーンがRemoveUntilRoot属性を持つ場合
                //（クエスト報酬画面など）、常にRemoveScreenBetweenRootを実行する
                if (current.isRemoveUntilRoot && obj.A != root || !current.hasButton) {
                    RemoveScreenBetweenRoot(false);
                }
            }
            
            
            // Only the Transition bit clears; the Node bit belongs to the node status path.
            State &= ~StateEnum.Transition;
            break;
        // The reverse has returned to A: the closed node is released and A becomes current.
        // Dialogs and overlays never hid A, so it goes straight to Active; full screens make it
        // show again.
        case TransitionState.A:
            // Directly above root, the closing node's in-transition is cleaned here.
            if (current.Prev == root) {
                current.InTransition.Cleanup();
                current.InTransition = null;
            }

            // current の参照は全部切る
            current.onStatusChanged -= this.OnNodeStatusChanged;
            ReleaseTarget(current);

            // Drops the stored forward transition so addRequest cannot replay it.
            transition = null;

            current = obj.A;
            current.onStatusChanged += OnNodeStatusChanged;
            current.PreloadChildren();

            // シーンダイアログやスモールメニュー、オーバーレイ画面以外ならば
            if (!obj.B.isDialog && !obj.B.isSmallMenu && !obj.B.isOverlay && !obj.B.isWeakOverlay) {

                current.Status = BasicUIState.Showing;
            } else {
                current.Status = BasicUIState.Active;
            }
            
            current.OutTransition.Cleanup();
            current.OutTransition = null;

            // Back at root or a sub-root, the header is shown if the screen wants it.
            if (current == root || current.isSubRoot) {
                ApplyRootAttributes();
            }

            State &= ~StateEnum.Transition;
            break;
        // Forward-timed targets become active only now; covered screens sleep when the incoming
        // one is a full screen. The header update below runs for every timing.
        case TransitionState.Forward:
            if (obj.ActiveTiming == TransitionActiveTiming.Forward) {
                obj.B.gameObject.SetActive(true);

                // シーン化して２つ前にだぶって処理しないで良い workaround
                if (!obj.B.isDialog && !obj.B.isSmallMenu) {
                    // こちらのSetSleepよりもAボタンプレスで問題発生。
                    if (!obj.B.isSkipSleep) {
                        SetSleep(obj.A);
                    }

                    if (obj.A.isSkipSleep || obj.A.isWeakOverlay) {
                        SetSleep(obj.A.Prev);
                    }
                }
            }

            // シーンダイアログ、スモールメニュー、オーバーレイ、ウィークオーバーレイ画面、アニメーションシーン以外ならば
            if (!obj.B.hasResourceUI && !obj.B.isDialog && !obj.B.isSmallMenu && !obj.B.isOverlay && !obj.B.isWeakOverlay) {
                if (resourcesUI.Status == BasicUIState.Active ||
                    resourcesUI.Status == BasicUIState.Showing) {
                    resourcesUI.Status = BasicUIState.Hiding;
                }
            }
            else if (obj.B.hasResourceUI && resourcesUI.Status == BasicUIState.Hidden) {
                resourcesUI.Status = BasicUIState.Showing;
            }

            break;
        // Mirrors the forward step: the leaving node is deactivated, A wakes, and so does A's Prev
        // where SetSleep had spread to it. The header follows what A needs.
        case TransitionState.Reverse:                  
            if (obj.ActiveTiming == TransitionActiveTiming.Forward) {
                obj.B.gameObject.SetActive(false);
            }

            SetWakeUp(obj.A);

            if (obj.A.isSmallMenu || obj.A.isSkipSleep || obj.A.isWeakOverlay) {
                SetWakeUp(obj.A.Prev);
            }

            if (obj.A.isSmallMenu) {
                if (resourcesUI.Status == BasicUIState.Hidden) {
                    resourcesUI.Status = BasicUIState.Showing;
                }
            } else if (obj.A.hasResourceUI) {
                if (resourcesUI.Status == BasicUIState.Hidden) {    
                    resourcesUI.Status = BasicUIState.Showing;
                }
            } else if (!obj.A.hasResourceUI) {
                if (resourcesUI.Status == BasicUIState.Active) {
                    resourcesUI.Status = BasicUIState.Hiding;
                }
            }
            break;
        }
    }

    /// <summary>
    /// Skip-state dialog events: only dialog status and active flags change; current and the chain
    /// stay as they are.
    /// </summary>
    private void TransitionStatusChangedWithoutModUIState(Transition obj) {
        switch (obj.Status) {
        case TransitionState.B:
            dialogState &= ~StateEnum.Transition;
            skipUIStateDialog.Status = BasicUIState.Active;
            break;
        case TransitionState.A:
            State &= ~StateEnum.Transition;
            skipUIStateDialog.Status = BasicUIState.Hidden;
            break;
        case TransitionState.Forward:
            if (obj.ActiveTiming == TransitionActiveTiming.Forward) {
                obj.B.gameObject.SetActive(true);
            }
            break;
        case TransitionState.Reverse:
            if (obj.ActiveTiming == TransitionActiveTiming.Forward) {
                obj.B.gameObject.SetActive(false);
            }
            break;
        }
    }

    /// <summary>
    /// Each node kind requires its own transition family; a missing UISceneNode (null from
    /// GetComponent) also throws.
    /// </summary>
    private void Validate(UISceneNode target, Transition transition) {
        if (target == null) {
            throw new UnityException("Cannot add object, it is not an UISceneNode");
        }

        if (target.isDialog && !(transition is TransitionDialog)) {
            throw new UnityException("Dialog used without Transition Dialog");
        }

        if (target.isSmallMenu && !(transition is TransitionBottom )){
            throw new UnityException("Small menu used without Transition Bottom");
        }

        if (target.isOverlay && !(transition is TransitionOverlay) && !(transition is TransitionOverlayFade)) {
            throw new UnityException("Overlay used without Transition Overlay");
        }

        if (target.isWeakOverlay && !(transition is TransitionOverlay) && !(transition is TransitionOverlayFade)) {
            throw new UnityException("Overlay used without Transition Overlay");
        }
    }

    /// <summary>
    /// Checks at each end of frame; an empty dictionary counts as done. Callbacks are copied before
    /// clearing, so any that register new commands open a fresh indicator. Clearing KuruKuru can
    /// replay a queued Add before the callbacks run, and null callbacks (the API counter's) are
    /// skipped.
    /// </summary>
    private IEnumerator WaitForLoadingIndicatorCommand() {
        var weof = new WaitForEndOfFrame();

        while (true) {
            bool isDone = true;
            foreach (var cmd in loadingIndicatorCmd) {
                if (!cmd.Key.isDone) {
                    isDone = false;
                    break;
                }
            }

            if (isDone) {
                break;
            } else {
                yield return weof;
            }
        }
	
        kurukuru.GetComponent<LoadingIndicator>().Hide ();
        kurukuru = null;

        List<Action> actions = new List<Action> (loadingIndicatorCmd.Values);
        loadingIndicatorCmd.Clear ();

        State &= ~StateEnum.KuruKuru;
        indicatorCoroutine = null;

        foreach (Action action in actions) {
            if(action == null){
                continue;
            }
            action ();
        }
    }

    /// <summary>
    /// Waits until current has no UIPanel, then enables its UIWidget.
    /// </summary>
    private IEnumerator WaitDestoryPanel() {
        while (current.GetComponent<UIPanel>() != null) {
            yield return new WaitForEndOfFrame ();
        }

        var widget = current.GetComponent<UIWidget> ();
        widget.enabled = true;
    }
    #endregion
}
