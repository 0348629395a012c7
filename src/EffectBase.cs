using System;
using UnityEngine;
using System.Collections.Generic;
using Daughters;


/// <summary>
/// エフェクトベースクラス.<br />
/// 独自エフェクトをシステムに組み込む場合継承したクラスを作成してください<br />
/// エフェクトの生成・破棄といったシステムを実装したくない場合は、EffectManagerを使用してください.
/// </summary>
public abstract class EffectBase : IDisposable
{
    /// <summary>オートDispose</summary>
    public bool IsAutoDispose;
    /// <summary>リソースパス</summary>
    protected string path;
    /// <summary>リソースカテゴリ</summary>
    protected CategoryEnum category;
    /// <summary>エフェクトターゲットオブジェクト</summary>
    protected GameObject go;
    /// <summary>WidgetのRender</summary>
    protected UIWidget widget;
    /// <summary>PanelのRender</summary>
    protected UIPanel panel;
    /// <summary>カウント値</summary>
    protected int loopCount = -1;
    /// <summary>現在のカウント値</summary>
    protected int currentCount;
    /// <summary>ポーズ状態</summary>
    protected bool isPause = true;
    /// <summary>経過時間</summary>
    protected float elapsedTime;
    /// <summary>SEイベント再生データ　開始</summary>
    protected string startSEEventName;
    /// <summary>SEイベント再生データ　終了</summary>
    protected string endSEEventName;
    /// <summary>オブジェクトのステートを外部から変更した場合 Update <br/>中に再度表示 / 非表示の切り替えを行わせるための変数</summary>
    protected bool stateUpdate;
    /// <summary>初期化状態</summary>
    protected bool isInit;
    /// <summary>既に破棄しているか</summary>
    private bool isAlreadyDispose;
    /// <summary>パラメータキャッシュ</summary>
    protected readonly Dictionary<string, string[]> formats = new Dictionary<string, string[]>();

    /// <summary>
    /// エフェクトターゲットオブジェクト
    /// </summary>
    public GameObject Target { get { return go; } }
    /// <summary>
    /// エフェクトターゲットオブジェクトのTransform
    /// </summary>
    public Transform CachedTransform { get; private set; }
    /// <summary>
    /// リソースパス
    /// </summary>
    public string Path { get { return path; } }
    /// <summary>
    /// ポーズ状態
    /// </summary>
    public bool IsPause { get { return isPause; } }
    /// <summary>
    /// 既に破棄しているか
    /// </summary>
    public bool IsAlreadyDispose { get { return isAlreadyDispose; } }
    /// <summary>
    /// UIのみ.<br />
    /// UIのDepth値.<br />
    /// WidgetとPanelが自動的に識別され、取得、設定が可能です.<br />
    /// widgetもpanelも保持していない場合は0を返します.<br />
    /// </summary>
    public int depth
    {
        // Returns the widget depth when the object has a widget, else the panel depth, else 0 when
        // it has neither.
        get
        {
            if (widget != null) { return widget.depth; }
            if (panel != null) { return panel.depth; }
            return 0;
        }
        set
        {
            // Sets every render component that is present; Initialize stores a panel only when
            // there is no widget, so only one of these normally applies.
            if (widget != null) { widget.depth = value; }
            if (panel != null) { panel.depth = value; }

        }
    }
    /// <summary>
    /// UIのみ<br />
    /// UIを持っているなら true
    /// </summary>
    public bool HasUIRect { get { return widget != null || panel != null; } }

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="path">resource of path</param>
    /// <param name="category">resource of category</param>
    public EffectBase(string path, CategoryEnum category)
    {
        this.path = path;
        this.category = category;
    }

    /// <summary>
    /// エフェクトのリソースがアタッチされたオブジェクトを表示
    /// </summary>
    /// <param name="parent">配置する親Transform</param>
    /// <param name="pos">親の中心点からのオフセット値</param>
    /// <param name="scale">拡大縮小(省略可能)</param>
    /// <param name="rotation">回転(省略可能)</param>
    public void Spawn(Transform parent, Vector3 pos, Vector3? scale = null, Quaternion? rotation = null)
    {
        // Spawning first creates the object under the parent; if that gave no object, nothing is
        // placed or shown.
        if (!isInit) { Initialize(parent); }
        if (go == null) { return; }

        CachedTransform.parent = parent;
        CachedTransform.localPosition = pos;
        // Omitted scale and rotation reset to identity, so a reused object does not keep its last
        // transform.
        CachedTransform.localScale = scale.HasValue ? scale.Value : Vector3.one;
        CachedTransform.localRotation = rotation.HasValue ? rotation.Value : Quaternion.Euler(Vector3.zero);
        SetActive(true);
    }

    /// <summary>
    /// UIのみ.<br />
    /// アタッチされたエフェクトのリソースがアタッチされたオブジェクトを表示
    /// </summary>
    /// <param name="parent">配置する親Transform</param>
    /// <param name="anchors">アンカー情報</param>
    public void Spawn(Transform parent, List<NGUIToolsAOE.AnchorSetting> anchors, Vector3? scale = null, Quaternion? rotation = null)
    {
        // Anchored variant: no position is set here, because the anchors decide where the widget
        // sits.
        if (!isInit) { Initialize(parent); }
        if (go == null) { return; }

        CachedTransform.parent = parent;
        CachedTransform.localScale = scale.HasValue ? scale.Value : Vector3.one;
        CachedTransform.localRotation = rotation.HasValue ? rotation.Value : Quaternion.Euler(Vector3.zero);
        // The anchors are applied to the widget only, so an effect whose root has just a panel
        // gets no anchoring.
        NGUIToolsAOE.SetAnchors(widget, anchors);
        SetActive(true);
    }

    /// <summary>
    /// エフェクトのカウント値を設定<br />
    /// 再生が完了した際IsEndでカウント値がチェックされます<br />
    /// 現在のカウント値がcountの値と一致すると再生終了となります.<br />
    /// カウント数の反映は、終了値のチェック部位でのみ行われます.
    /// 設定値をリセットする場合、-1を指定してください.
    /// </summary>
    /// <param name="count">カウント数</param>
    public void SetLoopCount(int count) { loopCount = count; }

    /// <summary>
    /// 基準となるDepth値からエフェクトのDepthを補正
    /// </summary>
    /// <param name="baseDepth">基準となるDepth値</param>
    public void SetDepth(int baseDepth)
    {
        // Has no effect before initialization, because the widget and object exist only after
        // Spawn or Play.
        if (!isInit) { return; }

        // Lifts the effect so that its widget or panel sits at least 4 above baseDepth. For
        // example, with baseDepth 10 and widget depth 12, diff is 2 and the tree moves up by 2;
        // with a widget depth of 14 or more it is left alone.
        int diff = (baseDepth + 4) - depth;
        if (diff > 0)
        {
            NGUIToolsAOE.AdjustDepth(go, diff);
        }
    }

    /// <summary>
    /// 表示/非表示の切り替え
    /// </summary>
    /// <param name="isActive">再生を開始</param>
    public void SetActive(bool isActive)
    {
        // Calls made before initialization or after the object is gone are ignored quietly.
        if (!isInit) { return; }
        if (go == null) { return; }
        go.SetActive(isActive);
    }

    /// <summary>
    /// 再生開始時に鳴らすSE名を設定
    /// </summary>
    /// <param name="startEventName">SE名</param>
    public void SetStartSE(string startEventName) { this.startSEEventName = startEventName; }

    /// <summary>
    /// 再生終了時に鳴らすSE名を設定
    /// </summary>
    /// <param name="endEventName">SE名</param>
    public void SetEndSE(string endEventName) { this.endSEEventName = endEventName; }

    /// <summary>
    /// 再生時に鳴らすSE名を設定
    /// </summary>
    /// <param name="startEventName">再生開始時SE名</param>
    /// <param name="endEventName">再生終了時SE名</param>
    public void SetSE(string startEventName, string endEventName)
    {
        this.startSEEventName = startEventName;
        this.endSEEventName = endEventName;
    }

    /// <summary>
    /// エフェクトリソースがアタッチしたオブジェクトのレイヤを設定
    /// </summary>
    /// <param name="layer">レイヤ値</param>
    public void SetLayer(int layer)
    {
        // Unlike SetActive, this throws when the effect is not initialized, because the object
        // must already exist to carry a layer.
        if (!isInit) { throw new UnityException("初期化されていません。親オブジェクトを指定してお試しください。"); }
        go.layer = layer;
        SetChildLayer(go.transform, layer);
    }

    /// <summary>
    /// エフェクトのアップデート<br />
    /// 親のUpdateで呼びだしてください。
    /// </summary>
    public virtual void Update()
    {
        // Effects that are paused, hidden or not initialized do not advance elapsedTime and are
        // not checked for their end.
        if (!isInit || null == go || !go.activeSelf || isPause) { return; }
        // The end check runs before the time is added, so IsEnd sees the time as of the previous
        // frame.
        if (IsEnd()) { Stop(); }  // 終了判定
        // Unscaled time keeps effects running when Time.timeScale is 0, for example on a paused
        // game screen.
        elapsedTime += Time.unscaledDeltaTime;
    }

    /// <summary>
    /// エフェクトのアップデート<br />
    /// 親のLateUpdateで呼びだしてください。<br />
    /// オブジェクトのステートを外部から変更した場合 Update 中に再度表示 / 非表示の switch ができないため、<br />
    /// そのための変数をセットしています。
    /// </summary>
    public virtual void LateUpdate()
    {
        if (!isInit || null == go || !go.activeSelf) { return; }
        // Set only after a frame in which the object stayed active, so a state change made from
        // outside during Update takes effect on the next pass.
        stateUpdate = true;
    }

    /// <summary>
    /// エフェクトを再生
    /// </summary>
    /// <param name="parent">配置する親Transform</param>
    /// <param name="pos">親の中心点からのオフセット値</param>
    /// <param name="scale">拡大縮小(省略可能)</param>
    /// <param name="rotation">回転(省略可能)</param>
    public void Play(Transform parent, Vector3 pos, Vector3? scale = null, Quaternion? rotation = null)
    {
        if (!isInit) { Initialize(parent); }
        // The start SE is played by Play() at its own start.
        Spawn(parent, pos, scale, rotation);
        Play();
    }

    /// <summary>
    /// UIのみ.<br />
    /// エフェクトを再生
    /// </summary>
    /// <param name="parent">配置する親Transform</param>
    /// <param name="anchors">UIアンカー設定情報</param>
    public void Play(Transform parent, List<NGUIToolsAOE.AnchorSetting> anchors)
    {
        if (!isInit) { Initialize(parent); }
        Spawn(parent, anchors);
        Play();
    }

    /// <summary>
    /// エフェクトを再生(シーケンス仕掛け)
    /// </summary>
    /// <param name="parent">配置する親Transform</param>
    /// <param name="pos">親の中心点からのオフセット値</param>
    /// <param name="eventName">シーケンスイベント名</param>
    /// <param name="scale">拡大縮小(省略可能)</param>
    /// <param name="rotation">回転(省略可能)</param>
    public void Play(Transform parent, Vector3 pos, string eventName, Vector3? scale = null, Quaternion? rotation = null)
    {
        if (!isInit) { Initialize(parent); }
        Spawn(parent, pos, scale, rotation);
        Play(eventName);
    }

    /// <summary>
    /// UIのみ.<br />
    /// エフェクトを再生(シーケンス仕掛け)
    /// </summary>
    /// <param name="parent">配置する親Transform</param>
    /// <param name="anchors">UIアンカー設定情報</param>
    /// <param name="eventName">シーケンスイベント名</param>
    public void Play(Transform parent, List<NGUIToolsAOE.AnchorSetting> anchors, string eventName)
    {
        // This anchored sequence overload plays no SE itself; the start SE comes only from
        // Play(eventName).
        if (!isInit) { Initialize(parent); }
        Spawn(parent, anchors);
        Play(eventName);
    }

    /// <summary>
    /// エフェクトを再生
    /// </summary>
    public virtual void Play()
    {
        if (!isInit) { throw new UnityException("初期化されていません。親オブジェクトを指定してお試しください。"); }
        isPause = false;
        // Each play restarts the loop count and the timer, which IsEnd uses to tell when the
        // effect is done.
        currentCount = 0;
        elapsedTime = 0;
        if (!string.IsNullOrEmpty(startSEEventName)) { SoundManager.Instance.PlaySE(startSEEventName); }
    }
    /// <summary>
    /// エフェクトを再生(シーケンス仕掛け)
    /// </summary>
    /// <param name="eventName">シーケンスイベント名</param>
    public virtual void Play(string eventName)
    {
        if (!isInit) { throw new UnityException("初期化されていません。親オブジェクトを指定してお試しください。"); }
        isPause = false;
        currentCount = 0;
        elapsedTime = 0;
        if (!string.IsNullOrEmpty(startSEEventName)) { SoundManager.Instance.PlaySE(startSEEventName); }
    }

    /// <summary>
    /// 再生をスキップ
    /// </summary>
    public virtual void Skip() { }

    /// <summary>
    /// エフェクトを停止
    /// </summary>
    public virtual void Stop()
    {
        if (!isInit) { throw new UnityException("初期化されていません。親オブジェクトを指定してお試しください。"); }
        // isPause is set first, so Update stops calling IsEnd on this effect.
        isPause = true;
        if (!string.IsNullOrEmpty(this.endSEEventName))
        {
            SoundManager.Instance.PlaySE(this.endSEEventName);
        }

        // Auto-dispose returns the object to the ResourceManager as soon as the effect ends, so it
        // must be fetched again before it can replay.
        if (this.IsAutoDispose)
        {
            this.Dispose();
        }
    }

    /// <summary>
    /// エフェクト破棄
    /// </summary>
    public virtual void Dispose()
    {
        // Dispose calls Stop, and Stop can call Dispose again when IsAutoDispose is set; this
        // flag, set before Stop, ends that loop.
        if (isAlreadyDispose) { return; }
        isAlreadyDispose = true;
        if (isInit) { Stop(); }
        // Returns the object only when the ResourceManager still lists it as in use, so a second
        // release is avoided.
        if (null != go && ResourceManager.IsContainsUsed(go))
        {
            ResourceManager.Unspawn(go);
        }
        // After this, isInit is false, so a later Spawn or Play initializes a fresh object from
        // the same path.
        isInit = false;
    }

    /// <summary>
    /// エフェクト再生終了判定処理<br />
    /// 派生クラスで実装してください。
    /// </summary>
    /// <returns>エフェクト再生終了</returns>
    public abstract bool IsEnd();

    /// <summary>
    /// エフェクトを一時停止
    /// </summary>
    public abstract void Pause();
    /// <summary>
    /// ポーズ解除
    /// </summary>
    public abstract void Resume();

    /// <summary>
    /// このクラスの複製オブジェクトを作成
    /// </summary>
    /// <returns>複製されたインスタンス</returns>
    public abstract EffectBase Clone();

    /// <summary>
    /// 初期化
    /// </summary>
    protected virtual void Initialize(Transform parent)
    {
        if (isInit) { return; }
        isInit = true;
        // Clears the dispose flag so that an effect disposed earlier can be used again once it is
        // re-initialized.
        isAlreadyDispose = false;
        go = ResourceManager.Spawn(path, parent, category, false);
        CachedTransform = go.transform;
        widget = go.GetComponent<UIWidget>();
        // A panel is looked for only when there is no widget, so depth and HasUIRect refer to one
        // component.
        if (widget == null) { panel = go.GetComponent<UIPanel>(); }
    }

    /// <summary>
    /// アニメーションイベントを取得
    /// </summary>
    /// <param name="s">イベント文字列</param>
    protected void OnStringEvent(string s) {
        // Keeps only letters, digits and '_' everywhere, plus '(' and ')', and keeps ',' and ':'
        // only inside brackets. For example "se( Hit_01 )" becomes "se(Hit_01)".
        string filtered = string.Empty;
        bool inArgs = false;
        foreach (char c in s) {
            if (char.IsLetterOrDigit(c) || c == '_')
                filtered += c.ToString();
            else if (c == '(') {
                filtered += c.ToString();
                inArgs = true;
            } else if (c == ')') {
                filtered += c.ToString();
                inArgs = false;
            } else if (c == ',' && inArgs)
                filtered += c.ToString();
            else if (c == ':' && inArgs)
                filtered += c.ToString();
        }
        s = filtered;
        // Commands are separated by ')'; the empty item after the last ')' is skipped below.
        string[] commands = s.Split(')');
        foreach (string command in commands) {
            if (command == string.Empty)
                continue;
            string type = string.Empty;
            string[] args = null;
            string[] parts = command.Split('(');
            // Command names are lower-cased, so they match the cases in OnEvent no matter how they
            // were written.
            type = parts[0].ToLower();
            if (parts.Length >= 2) {
                args = parts[1].Split(',');
                string[] format = null;
                // When a format is registered for the command, its arguments are rebuilt into that
                // format's order and defaults.
                if (this.formats.TryGetValue(type, out format)) {
                    string[] values = new string[format.Length];
                    int i = 0;
                    int formatCount = format.Length;
                    while (i < formatCount) {
                        string entry = format[i].Replace(" ", string.Empty);
                        string[] pair = entry.Split('=');
                        // A default value must parse as an int, or int.Parse throws; an entry
                        // without '=' defaults to "0".
                        values[i] = pair.Length < 2 ? "0" : int.Parse(pair[1]).ToString();
                        i++;
                    }
                    int j = 0;
                    int argCount = args.Length;
                    while (j < argCount) {
                        string[] argPair = args[j].Split(':');
                        // A "key:value" argument is matched against the whole format entry text. A
                        // bare value is placed by its position, and an index past the end of the
                        // format throws.
                        if (argPair.Length >= 2) {
                            int k = 0;
                            int keyCount = format.Length;
                            while (k < keyCount) {
                                if (format[k] == argPair[0]) {
                                    values[k] = argPair[1];
                                    break;
                                }
                                k++;
                            }
                        } else
                            values[j] = argPair[0];
                        j++;
                    }
                    args = values;
                }
            }
            this.OnEvent(new Effect.EventDataInfo(type, args));
        }
    }

    /// <summary>
    /// アニメーションイベントを取得
    /// </summary>
    /// <param name="info">アニメーションイベント情報</param>
    private void OnEvent(Effect.EventDataInfo info) {
        switch (info.Type) {
            case "se":
                // An SE command with no argument or an empty one is ignored.
                if (info.Args.Length > 0 && !string.IsNullOrEmpty(info.Args[0])) {
                    SoundManager.Instance.PlaySE(info.Args[0]);
                }
                break;
        }
    }

    /// <summary>
    /// 子のレイヤー設定
    /// </summary>
    /// <param name="child">子Transform</param>
    /// <param name="layer">レイヤー</param>
    private void SetChildLayer(Transform child, int layer)
    {
        // Recurses through the whole subtree; the root object's own layer is set by the caller.
        for (int i = 0, max = child.childCount; i < max; i++) {
            var next = child.GetChild(i);
            if (null != next)
                next.gameObject.layer = layer;
            SetChildLayer(next, layer);
        }
    }
}
