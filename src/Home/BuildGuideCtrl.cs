/*
 * Shows a placement guide effect that follows a building and can switch between blue and red
 * textures. Awake queues both textures, makes sure the small, medium and large guide prefabs are
 * loaded, spawns one of each under World/Effect and keeps them inactive in that order. Show
 * activates the one matching the building size and records the transform to follow; Update tracks
 * that transform each frame until Hide clears both. ArrowVisible and color changes apply to the
 * guide currently shown.
 */
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using Home;

namespace Home {
    public class BuildGuideCtrl : MonoBehaviour {
        private enum GuideType {
            GuideOne = 0,
            GuideTwo = 1,
            GuideFour = 2,
        }
        public enum GuideColor {
            Blue = 0,
            Red = 1,
        }

        /// <summary>テクスチャーベースのパス。</summary>
        private const string BLUE_TEXTURE_PATH = "Effects/Town/town041/town041_light_tex";
        private const string RED_TEXTURE_PATH = "Effects/Town/town041/town041_light_red_tex";


        private Transform parent;
        private GameObject active;
        private GameObject effectRoot;

        private List<GameObject> cacheList = new List<GameObject>();

        private void Awake() {
            effectRoot = GameObject.Find("World/Effect");
            // Textures load asynchronously, so ChangeGuideColor may run before they are available;
            // ChangeTexture ignores a null texture.
            ResourceManager.AddLoadRequest<Texture>(
                                BLUE_TEXTURE_PATH,
                                PriorityEnum.Asynchronous,
                                LifeTimeEnum.OnLevelChange);
            ResourceManager.AddLoadRequest<Texture>(
                                RED_TEXTURE_PATH,
                                PriorityEnum.Asynchronous,
                                LifeTimeEnum.OnLevelChange);

            List<string> myPathList = new List<string>(){
                "Effects/Town/town041/town041_s_prefab",
                "Effects/Town/town041/town041_m_prefab",
                "Effects/Town/town041/town041_l_prefab",
            };

            foreach (string path in myPathList) {
                // A prefab that ReserveIfContains does not report as held is loaded synchronously,
                // so Spawn below can use it at once.
                if (!ResourceManager.ReserveIfContains(path)) {
                    // 未Preloadの建造物も存在するのでここで読んでしまって良い
                    ResourceManager.AddLoadRequest(
                                    path,
                                    PriorityEnum.Synchronous,
                                    LifeTimeEnum.OnLevelChange
                    );
                }
                // The list order small, medium, large is what Show indexes into.
                GameObject go = ResourceManager.Spawn(path, effectRoot.transform, CategoryEnum.Home);
                go.SetActive(false);
                cacheList.Add(go);
            }
        }

        private void Update() {
            // Follows the target's X and Z and pins the guide just above the ground at height 0.1.
            if (parent != null) {
                Vector3 pos = parent.transform.position;
                pos.y = 0.1f;
                active.transform.position = pos;
            }
        }

        public void Show(Transform parent, int size) {
            // Hide clears active first, so size must be one of the three tile-size constants for a
            // guide to be chosen before SetActive.
            Hide();

            switch (size) {
                case DataModel.Constants.BUILDING_TILE_SIZE1:
                    active = cacheList[0];
                    break;

                case DataModel.Constants.BUILDING_TILE_SIZE2:
                    active = cacheList[1];
                    break;

                case DataModel.Constants.BUILDIGN_TILE_SIZE4:
                    active = cacheList[2];
                    break;
            }
            active.SetActive(true);

            this.parent = parent;
        }

        public void ArrowVisible(bool isVisible) {
            if (active == null) { return; }
            // Each guide prefab must carry a BuildingGuideObject component.
            active.GetComponent<BuildingGuideObject>().ArrowVisible(isVisible);
        }

        public void Hide() {
            if (active != null) {
                active.SetActive(false);
            }

            // parent and active are set together in Show and cleared together here, so Update
            // never sees one without the other.
            parent = null;
            active = null;
        }

        public void ChangeGuideColor(GuideColor guildColor) {
            switch (guildColor) {
                case GuideColor.Blue:
                    ChangeTexture(ResourceManager.Get<Texture>(BLUE_TEXTURE_PATH));
                    break;
                case GuideColor.Red:
                    ChangeTexture(ResourceManager.Get<Texture>(RED_TEXTURE_PATH));
                    break;
            }
        }

        /// <summary>
        /// Requires a guide to be shown. Renderers whose name contains arrow keep their texture,
        /// and every other material gets the new main texture.
        /// </summary>
        private void ChangeTexture(Texture tex) {
            if (tex == null) { return; }
            Renderer[] rens = active.GetComponentsInChildren<Renderer>();
            foreach (Renderer ren in rens) {
                if (ren.name.IndexOf("arrow") >= 0) {
                    // Skip for Arrow
                    continue;
                }
                foreach (Material mat in ren.materials) {
                    mat.SetTexture("_MainTex", tex);
                }
            }
        }
    }
}
