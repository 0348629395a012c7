/*
 * Loads a set of effect resources asynchronously, builds one template EffectBase per path and
 * hands out clones of those templates. Load registers Create as the callback for each loaded
 * resource. Once every requested path has produced a template, isLoaded becomes true and the
 * end-of-load callbacks run with this loader. GetResource then clones a template and keeps the
 * clone, so that Update and LateUpdate can drive it each frame and Dispose can release it.
 */
using Daughters;
using System;
using System.Collections.Generic;

/// <summary>
/// エフェクト読み込みクラス
/// </summary>
public class UIEffectLoader : IDisposable
{
    /// <summary>読み込みパスリスト</summary>
    private IList<string> requestPaths;
    /// <summary>カテゴリ</summary>
    private CategoryEnum category;
    /// <summary>ロード終了時の処理</summary>
    private Action<UIEffectLoader> endLoaded;
    /// <summary>オブジェクト一覧</summary>
    private IDictionary<string, EffectBase> objects;
    /// <summary>クローンオブジェクト一覧</summary>
    private IList<EffectBase> cloneObject;
    /// <summary>既に破棄しているか</summary>
    private bool isAlreadyDispose;
    /// <summary>読み込み終了</summary>
    private bool isLoaded;

    /// <summary>
    /// 既に破棄しているか
    /// </summary>
    public bool IsAlreadyDispose
    {
        get { return isAlreadyDispose; }
    }

    /// <summary>
    /// 読み込み終了状態
    /// </summary>
    public bool IsLoaded
    {
        get { return this.isLoaded; }
    }

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="paths">resource path list</param>
    /// <param name="category">resource of category</param>
    /// <param name="endLoaded">callback on load completion</param>
    public UIEffectLoader(List<string> paths, CategoryEnum category, Action<UIEffectLoader> endLoaded)
    {
        if (paths.Count <= 0)
        {
            // With an empty list nothing is requested, the collections stay null and IsLoaded
            // stays false.
            return;
        }
        this.category = category;
        this.endLoaded = endLoaded;
        Load(paths);
    }

    /// <summary>
    /// Adds a callback that runs with endLoaded when loading ends.
    /// </summary>
    public void AddEndLoaded(Action<UIEffectLoader> callback)
    {
        // Joins the multicast delegate, so every added callback runs in the single invoke at the
        // end of Create.
        this.endLoaded += callback;
    }

    /// <summary>
    /// EffectBaseの継承クラスのすべてのUpdateメソッドを呼びだす.
    /// </summary>
    public void Update()
    {
        if (this.cloneObject.Count > 0)
        {
            foreach (EffectBase ef in this.cloneObject)
            {
                // Disposed clones stay in the list, and their own Update returns early once isInit
                // is false.
                ef.Update();
            }
        }
    }

    /// <summary>
    /// EffectBaseの継承クラスのすべてのLateUpdateメソッドを呼びだす
    /// </summary>
    public void LateUpdate()
    {
        if (this.cloneObject.Count > 0)
        {
            foreach (EffectBase ef in this.cloneObject)
            {
                ef.LateUpdate();
            }
        }
    }

    /// <summary>
    /// 初期化されたクローンのインスタンスを取得.
    /// </summary>
    /// <param name="path">resource path</param>
    /// <returns>EffectBase</returns>
    public EffectBase GetResource(string path)
    {
        if (!isLoaded) { throw new Exception("loaded is uncomplete... load resource first."); }
        if (objects.ContainsKey(path))
        {
            // Templates are never spawned. Each clone creates its own object the first time it is
            // played or spawned.
            EffectBase tmp = objects[path].Clone();
            cloneObject.Add(tmp);
            return tmp;
        }
        else
        {
            Debug.LogWarning(String.Format("GetResource is not found {0}", path));
        }
        return null;
    }

    /// <summary>
    /// 解放処理を行います.
    /// </summary>
    public void Dispose()
    {
        if (isAlreadyDispose)
        {
            return;
        }
        isAlreadyDispose = true;
        foreach (var ob in objects)
        {
            ob.Value.Dispose();
        }
        objects.Clear();

        foreach (var co in this.cloneObject)
        {
            co.Dispose();
        }
        this.cloneObject.Clear();
    }

    /// <summary>
    /// リソースを読み込む
    /// </summary>
    /// <param name="paths">resource path list</param>
    void Load(List<string> paths)
    {
        objects = new Dictionary<string, EffectBase>();
        this.cloneObject = new List<EffectBase>();
        this.requestPaths = paths;
        // Create receives the path of each loaded resource, and counting those calls is how the
        // loader knows when loading has finished.
        ResourceManager.AddLoadRequest(paths, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, Create);
    }

    /// <summary>
    /// ロード終了時実行処理
    /// </summary>
    void Create(Type type, string path)
    {
        // A path containing "effect" becomes an Effect, and this check comes first. A path with
        // neither word adds nothing, so the count below cannot reach the request count.
        if (path.IndexOf("effect") > -1)
        {
            objects.Add(path, new Effect(path, category));
        }
        else if (path.IndexOf("particle") > -1)
        {
            objects.Add(path, new Particle(path, category));

        }
        // Loading ends when the number of templates matches the number of requests. For example,
        // with three paths, the third Create sets this and invokes the callbacks.
        isLoaded = objects.Count == requestPaths.Count;
        if (isLoaded && endLoaded != null)
        {
            endLoaded.Invoke(this);
        }
    }
}
