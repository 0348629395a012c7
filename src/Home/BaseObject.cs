/*
 * Base component for home-scene objects that holds model, body and effect objects and a cached
 * list of renderers. Setting BodyObject collects the body's renderers, merges them with any extra
 * renderer arrays into CachedModelRenderers and records the body's original shaders, so later
 * shader swaps can be undone with ChangeDefaultShader. Most rendering helpers walk
 * CachedModelRenderers and skip renderers that carry a ParticleSystem. Awake must run before
 * BodyObject is set, because it creates the extra-renderer list that the merge iterates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Daughters;

namespace Home {
    public class BaseObject : MonoBehaviour {
        protected LODGroup lodGroup;

        protected GameObject modelObject;
        private List<Shader> defaultShaders;

        public virtual GameObject ModelObject {
            get { return modelObject; }
            // Only the first non-null assignment sticks; later sets are ignored while a model is
            // held.
            set {
                if (modelObject == null) {
                    modelObject = value;
                }
            }
        }

        protected GameObject bodyObject;

        /// <summary>
        /// ボディモデル
        /// </summary>
        public GameObject BodyObject {
            get { return bodyObject; }
            // Each assignment re-reads the new body's renderers and replaces both the combined
            // list and the saved default shaders.
            set {
                bodyObject = value;

                // Body renderers must be cached first, because UpdateModelRenderers and GetShader
                // read them.
                cachedBodyRenderers = bodyObject.GetComponentsInChildren<Renderer>();
                UpdateModelRenderers();
                defaultShaders = GetShader(cachedBodyRenderers);
            }
        }

        protected GameObject effectObject;

        /// <summary>
        /// エフェクトモデル
        /// </summary>
        public GameObject EffectObject {
            get { return effectObject; }
            // Like ModelObject, keeps the first effect object assigned.
            set {
                if (effectObject == null) {
                    effectObject = value;
                }
            }
        }

        protected string effectHeader = "EffectTown";

        private int tileX;

        /// <summary>
        /// タイルX座標
        /// </summary>
        public int TileX {
            get { return tileX; }
            set { tileX = value; }
        }

        private int tileY;

        /// <summary>
        /// タイルY座標
        /// </summary>
        public int TileY {
            get { return tileY; }
            set { tileY = value; }
        }

        private static GameObject worldRoot = null;

        /// <summary>
        /// Looked up by name once and shared by all instances; a destroyed World compares equal to
        /// null in Unity, so it is searched for again.
        /// </summary>
        public static GameObject WorldRoot {
            get {
                if (worldRoot == null) {
                    worldRoot = GameObject.Find("World");
                }

                return worldRoot;
            }
        }

        private Transform cachedTransform;
        public Transform CachedTransform {
            get {
                // Fetched from the component on first use and reused afterwards.
                return this.cachedTransform ?? (this.cachedTransform = transform);
            }
        }
        private Renderer[] cachedModelRenderers;
        private Renderer[] cachedBodyRenderers;
        public Renderer[] CachedModelRenderers { get { return cachedModelRenderers; } }
        public Renderer[] CachedBodyRenderers { get { return cachedBodyRenderers; } }
        private List<Renderer[]> otherRenderers;
        /// <summary>
        /// Duplicates are detected by array reference. Neither this nor RemoveRenderer rebuilds
        /// CachedModelRenderers, so UpdateModelRenderers must be called afterwards for the change
        /// to appear there.
        /// </summary>
        protected void AddRenderer(Renderer[] renderers) {
            if (!this.otherRenderers.Contains(renderers)) {
                this.otherRenderers.Add(renderers);
            }
        }
        protected void RemoveRenderer(Renderer[] renderers) {
            if (this.otherRenderers.Contains(renderers)) {
                this.otherRenderers.Remove(renderers);
            }
        }
        /// <summary>
        /// Builds a fresh array with body renderers first, then each extra array in insertion
        /// order; 3 body renderers plus extras of 2 and 1 give 6 entries.
        /// </summary>
        protected void UpdateModelRenderers() {
            int i = 0;
            // サイズを取得
            int otherRenderersCount = 0;
            foreach(Renderer[] renderers in this.otherRenderers) {
                otherRenderersCount += renderers.Length;
            }
            Renderer[] list = new Renderer[this.cachedBodyRenderers.Length + otherRenderersCount];
            // コピー
            foreach(Renderer renderer in this.cachedBodyRenderers) {
                list[i++] = renderer;
            }
            foreach(Renderer[] renderers in this.otherRenderers) {
                for(int j = 0; j < renderers.Length; ++j) {
                    list[i++] = renderers[j];
                }
            }
            this.cachedModelRenderers = list;
        }

        /// <summary>
        /// Without an explicit parent, the child is attached under WorldRoot.
        /// </summary>
        protected virtual void SetParent(GameObject child, GameObject parent = null) {
            if (parent == null) {
                parent = WorldRoot;
            }
            child.transform.parent = parent.transform;
        }
        #region 準備
        /// <summary>
        /// Awake
        /// </summary>
        public virtual void Awake() {
            // Overrides must call base.Awake, because otherRenderers is created only here and
            // UpdateModelRenderers and SetVisible iterate it.
            lodGroup = GetComponentInChildren<LODGroup>();
            otherRenderers = new List<Renderer[]>();
        }

        /// <summary>
        /// Start
        /// </summary>
        public virtual void Start() {

        }
        #endregion 準備

        #region 更新
        /// <summary>
        /// Update
        /// </summary>
        public virtual void Update() {

        }
        #endregion 更新

        #region 破棄
        /// <summary>
        /// 自身の終了
        /// </summary>
        public virtual void OnDestroy() {
            // The bool cast uses Unity's existence check, so an already destroyed body is skipped;
            // only pool-managed bodies go back to ResourceManager.
            if ((bool)bodyObject && ResourceManager.IsPoolManaged(bodyObject)) {
                ResourceManager.Unspawn(bodyObject);
            }

            // Cached references are dropped so the destroyed object keeps no renderers alive.
            this.cachedTransform = null;
            this.cachedModelRenderers = null;
            this.cachedBodyRenderers = null;
        }
        #endregion 破棄
        #region コールバック
        public virtual void Sleep() {
        }

        public virtual void WakeUp() {
        }

        /// <summary>
        /// タッチされたとき
        /// </summary>
        public virtual void OnSimpleTap() {

        }

        /// <summary>
        /// LongTap開始したとき
        /// </summary>
        public virtual void OnLongTapStart() {

        }

        /// <summary>
        /// LongTap中の時
        /// </summary>
        public virtual void OnLongTap() {

        }

        /// <summary>
        /// ドラッグ開始したとき
        /// </summary>
        public virtual void OnSwipeStart() {

        }

        /// <summary>
        /// ドラッグ中の時
        /// </summary>
        public virtual void OnSwipe() {

        }

        /// <summary>
        /// モーションアニメーションが終了時にDestroyするイベント
        /// </summary>
        protected virtual void OnDestroyFromMotionEvent() {

        }

        /// <summary>
        /// 描画負荷を下げる
        /// </summary>
        public void ChangeLOD(int index) {
            // Without an LOD group, or with one that has no levels, nothing is forced.
            if (lodGroup == null || lodGroup.lodCount <= 0) {
                return;
            }

            // Clamps into range: with 3 levels, -1 becomes 0 and 5 becomes 2.
            index = index < 0 ? 0 : index >= lodGroup.lodCount ? lodGroup.lodCount - 1 : index;
            lodGroup.ForceLOD(index);
        }
        #endregion コールバック

        #region ChangeDefaultShader用

        /// <summary>
        /// Returns shaders in renderer order, then material order, skipping particle renderers;
        /// ChangeDefaultShader depends on walking the same order.
        /// </summary>
        protected List<Shader> GetShader(Renderer[] renderers) {
            List<Shader> alphaList = new List<Shader>();
            for (int i = 0; i < renderers.Length; ++i) {
                Renderer render = renderers[i];
                if (render.GetComponent<ParticleSystem>() != null) {
                    continue;
                }
                // Reading materials gives this renderer its own material instances in Unity.
                Material[] materials = render.materials;
                foreach (Material mat in materials) {
                    alphaList.Add(mat.shader);
                }
            }
            return alphaList;
        }

        /// <summary>
        /// Restores the shaders recorded when BodyObject was last set, on the body renderers only.
        /// </summary>
        public void ChangeDefaultShader() {
            ChangeDefaultShader(CachedBodyRenderers, this.defaultShaders);
        }

        /// <summary>
        /// Assigns shaders back one per material in GetShader's walk order, so the list must come
        /// from the same renderers.
        /// </summary>
        protected virtual void ChangeDefaultShader(Renderer[] renderers, List<Shader> shaders) {
            int count = 0;
            for (int i = 0; i < renderers.Length; ++i) {
                Renderer render = renderers[i];
                if (render.GetComponent<ParticleSystem>() != null) {
                    continue;
                }

                Material[] materials = render.materials;
                foreach (Material mat in materials) {
                    //List数が持っているシェーダー数を上回ったら
                    if (shaders.Count <= count) {
                        // Once the recorded list is used up, every remaining material gets its
                        // last entry: with 3 saved shaders and 4 materials, the fourth material
                        // receives shaders[2].
                        mat.shader = shaders[count - 1];
                    } else {
                        mat.shader = shaders[count];
                        count++;
                    }
                }
            }
        }
        #endregion ChangeDefaultShader用

        #region アルファ調整用

        /// <summary>
        /// 専用Shader変更
        /// </summary>
        public void ChangeAlphaDiffuseShader() {
            // Utility.ModifyRendererSettings performs the swap on the combined renderers, and the
            // validation callback keeps particle renderers out.
            Utility.ModifyRendererSettings(
                        this.CachedModelRenderers,
                        UnitMaterialManager.UsedShader.CustomAlphaDiffuse,
                        true,
                        this.ChangeRendererSettingValidation
                    );
        }



        /// <summary>
        /// カスタムDiffuse
        /// </summary>
        public void ChangeCustomDiffuseShader() {
            // Same flow as the alpha variant, with the custom diffuse shader.
            Utility.ModifyRendererSettings(
                        this.CachedModelRenderers,
                        UnitMaterialManager.UsedShader.CustomDiffuse,
                        true,
                        this.ChangeRendererSettingValidation
                    );
        }
        /// <summary>
        /// カスタムUnlit
        /// </summary>
        public void ChangeSilhouetteShader(string excludeName = null) {
            // Besides particle renderers, a renderer whose name equals excludeName keeps its
            // shader; a null excludeName excludes nothing more.
            Utility.ModifyRendererSettings(
                        this.CachedModelRenderers,
                        UnitMaterialManager.UsedShader.CustomSilhouette_PD,
                        true,
                        r => {
                            if( !this.ChangeRendererSettingValidation(r) ) {
                                return false;
                            }
                            if( excludeName != null && r.name == excludeName ) {
                                return false;
                            }
                            return true;
                        }
                    );
        }

        /// <summary>
        /// 置き換えた場合、置き換え対象にするか判定する用
        /// </summary>
        private bool ChangeRendererSettingValidation(Renderer renderer) {
            // パーティクルは例外
            if (renderer.GetComponent<ParticleSystem>() != null) {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 深度値の影響度の調整
        /// </summary>
        public void SetDepthOffset(float factor, float units) {
            for( int i = 0; i < this.CachedModelRenderers.Length; ++i ) {
                Renderer renderer = this.CachedModelRenderers[i];
                // パーティクルは例外
                if (renderer.GetComponent<ParticleSystem>() != null) {
                    continue;
                }
                Material[] materials = renderer.materials;
                foreach (Material material in materials) {
                    // Takes effect only on materials whose shaders declare these properties.
                    material.SetFloat("_ZOffsetFactor", factor);
                    material.SetFloat("_ZOffsetUnits", units);
                }
            }
        }

        public void SetTintSilhouetteColor(Color tintColor, Color silhouetteColor) {
            for (int i = 0; i < this.CachedModelRenderers.Length; ++i) {
                Renderer renderer = this.CachedModelRenderers[i];
                // パーティクルは例外
                if (renderer.GetComponent<ParticleSystem>() != null) {
                    continue;
                }
                Material[] materials = renderer.materials;
                foreach (Material material in materials) {
                    // Writes both colors onto every material of each non-particle model renderer.
                    material.SetColor("_TintColor", tintColor);
                    material.SetColor("_SilhouetteColor", silhouetteColor);
                }
            }
        }

        public void SetColor(float r, float g, float b) {
            for (int i = 0; i < this.CachedModelRenderers.Length; ++i) {
                Renderer renderer = this.CachedModelRenderers[i];
                // パーティクルは例外
                if (renderer.GetComponent<ParticleSystem>() != null) {
                    continue;
                }
                Material[] materials = renderer.materials;
                foreach (Material material in materials) {
                    var color = material.color;
                    // Keeps each material's current alpha and replaces only RGB.
                    material.color = new Color(r, g, b, color.a);
                }
            }
        }
        public void SetAlpha(float a) {
            for (int i = 0; i < this.CachedModelRenderers.Length; ++i) {
                Renderer renderer = this.CachedModelRenderers[i];
                // パーティクルは例外
                if (renderer.GetComponent<ParticleSystem>() != null) {
                    continue;
                }
                Material[] materials = renderer.materials;
                foreach (Material material in materials) {
                    var color = material.color;
                    // Keeps each material's RGB and replaces only alpha.
                    material.color = new Color(color.r, color.g, color.b, a);
                }
            }
        }


        #endregion アルファ調整用

        #region 透明度制御
        /// <summary>
        /// 透明度
        /// </summary>
        /// <param name="isVisible">true:表示する/false:表示しない</param>
        public virtual void SetVisible(bool isVisible) {
            // Non-particle model renderers are toggled here; the loop below then toggles every
            // extra renderer, particle renderers included.
            for (int i = 0; i < this.CachedModelRenderers.Length; ++i) {
                Renderer renderer = this.CachedModelRenderers[i];
                // パーティクルは例外
                if (renderer.GetComponent<ParticleSystem>() != null) {
                    continue;
                }
                renderer.enabled = isVisible;
            }
            // ModelObject直ではなく、Child以下に紐付けられているRendererを
            foreach(Renderer[] renderers in otherRenderers) {
                for(int i = 0; i < renderers.Length; ++i) {
                    renderers[i].enabled = isVisible;
                }
            }
           
        }
        #endregion 透明度制御

        public void SetShadow(bool isCastShadows, bool isReceiveShadows) {
            for (int i = 0; i < this.CachedModelRenderers.Length; ++i) {
                Renderer renderer = this.CachedModelRenderers[i];
                // パーティクルは例外
                if (renderer.GetComponent<ParticleSystem>() != null) {
                    continue;
                }
                // Particle renderers keep their own shadow settings.
                renderer.castShadows = isCastShadows;
                renderer.receiveShadows = isReceiveShadows;
            }
        }

        #region Getter/Setter
        /// <summary>
        /// 境界ボックス
        /// </summary>
        public Bounds GetBoundingBox() {
            // Starts empty. The first non-particle renderer's bounds replace it, and later ones
            // are merged in. With no such renderer, the result stays zero-sized at the origin.
            Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
            for (int i = 0; i < CachedModelRenderers.Length; ++i) {
                if (CachedModelRenderers[i].GetComponent<ParticleSystem>() != null) {
                    continue;
                }

                if (bounds.size == Vector3.zero) {
                    bounds = CachedModelRenderers[i].bounds;
                } else {
                    bounds.Encapsulate(CachedModelRenderers[i].bounds);
                }
            }

            return bounds;
        }
        #endregion Getter/Setter
        
        public virtual void ChangeModel(string assetBundleName,
                                        string textureBundleName,
                                        string keyName,
                                        int layer) {
            // The new model is spawned before the old body is released, then assigned through
            // BodyObject so renderers and default shaders are re-read.
            GameObject model = ResourceManager.Spawn(Utility.ConvAssetBundleName(assetBundleName, keyName, true),
                                                     null,
                                                     CategoryEnum.Default,
                                                     unloadUnused: true
                                                    );

            if (bodyObject) {
                ResourceManager.Unspawn(bodyObject);
            }

            BodyObject = model;
            // The new body sits at this object's local origin.
            model.transform.parent = CachedTransform;
            model.transform.localPosition = new Vector3(0, 0, 0);

            Utility.SetLayerRecursively(model, layer);

            // Requires ModelObject to be set already; the root object is renamed after the asset
            // bundle.
            modelObject.name = assetBundleName;
        }
    }
}
