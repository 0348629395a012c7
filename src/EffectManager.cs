/*
 * Keeps one UIEffectLoader per list of resource paths. The first Load for a list creates the
 * loader; later callers get that same loader, either at once or when its loading ends. The owner
 * calls Update and LateUpdate each frame. They forward the call to loaded loaders and drop any
 * loader that has been disposed. Keys are the list objects themselves and are compared by
 * reference, so Load and Get find an entry only when given the same List instance.
 */
using Daughters;
using System;
using System.Collections.Generic;

/// <summary>
/// エフェクトマネージャ
/// </summary>
public class EffectManager
{
    /// <summary>
    /// Maps each requested path list to its loader. A loader stays here until an Update or
    /// LateUpdate pass sees that it reports IsAlreadyDispose.
    /// </summary>
    private IDictionary<IList<string>, UIEffectLoader> loaders;

    private static EffectManager instance;
    /// <summary>
    /// エフェクトマネージャインスタンス
    /// </summary>
    public static EffectManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Created lazily on first access. Update and LateUpdate do nothing until this has
                // happened.
                instance = new EffectManager();
            }
            return instance;
        }
    }

    /// <summary>ctor</summary>
    public EffectManager() {
        this.loaders = new Dictionary<IList<string>, UIEffectLoader>();
    }

    /// <summary>
    /// エフェクトファイルを読み込みます<br />
    /// </summary>
    /// <param name="paths">リソースパスのリスト</param>
    /// <param name="category">リソースのカテゴリ</param>
    /// <param name="endLoaded">読み込み終了時に実行される処理</param>
    public void Load(List<string> paths, CategoryEnum category, Action<UIEffectLoader> endLoaded)
    {
        if (this.loaders.ContainsKey(paths))
        {
            // Calls back at once if the existing loader has loaded; otherwise the callback joins
            // the loader's own endLoaded and runs when loading ends.
            UIEffectLoader existing = this.loaders[paths];
            if (existing.IsLoaded)
                endLoaded.Invoke(existing);
            else
                existing.AddEndLoaded(endLoaded);
            return;
        }

        // The new loader starts its asynchronous request in its constructor and invokes endLoaded
        // itself once every path has been created.
        this.loaders.Add(paths, new UIEffectLoader(paths, category, endLoaded));
    }

    /// <summary>
    /// Loadメソッドにわたした pathsをkeyに格納された UIEffectLoaderクラスを取得する
    /// </summary>
    /// <param name="paths">リソースパスのリスト</param>
    /// <returns>UIEffectLoader</returns>
        public UIEffectLoader Get(List<string> paths){
            if( this.loaders.ContainsKey(paths) ){
                return this.loaders[paths];
            }
            // Also null when the list has the same contents but is a different object.
            return null;
        }

    /// <summary>
    /// エフェクトの破棄処理が実行されていないUIEffectLoaderのインスタンスを保持しているにEffectBaseのUpdateメソッドを実行する
    /// </summary>
    public void Update() {

        // もしもインスタンスが無ければ処理を実行しない.
        if (instance == null) return;

        // Iterates over a copy so that removing disposed loaders below does not invalidate the
        // enumerator.
        IDictionary<IList<string>, UIEffectLoader> tmpDict = new Dictionary<IList<string>, UIEffectLoader>(this.loaders);
        foreach (var loader in tmpDict) {
            // まだ、ロード中ならスキップ
            if (!loader.Value.IsLoaded) continue;

            // EffectLoaderが破棄要件を満たしていたらインスタンスリストから除く
            if (loader.Value.IsAlreadyDispose) {
                // Removes the key/value pair, which matches only while the stored loader is this
                // same instance.
                this.loaders.Remove(loader);
                continue;
            }
            // ロードされているEffectLoaderのUpdateを実行
            loader.Value.Update();
        }
    }

    /// <summary>
    /// エフェクトの破棄処理が実行されていないUIEffectLoaderのインスタンスを保持しているにEffectBaseのLateUpdateメソッドを実行する
    /// </summary>
    public void LateUpdate() {

        // もしもインスタンスが無ければ処理を実行しない.
        if (instance == null) return;

        IDictionary<IList<string>, UIEffectLoader> tmpDict = new Dictionary<IList<string>, UIEffectLoader>(this.loaders);
        foreach (var loader in tmpDict) {
            // まだ、ロード中ならスキップ
            if (!loader.Value.IsLoaded) continue;

            // EffectLoaderが破棄要件を満たしていたらインスタンスリストから除く
            if (loader.Value.IsAlreadyDispose) {
                this.loaders.Remove(loader);
                continue;
            }
            // ロードされているEffectLoaderのLateUpdateを実行
            loader.Value.LateUpdate();
        }
    }
}
