/*
 * Spawns one expansion placeholder with a randomly chosen model at a tile. It parents the
 * placeholder under the shared World/Expansion object, which ExpansionRoot looks up and caches in
 * a static field.
 */
namespace Home
{
    public class ExpansionObject : BaseObject
    {
        private UnityEngine.GameObject currentDialog;

        /// <summary>
        /// The field is static, so every instance shares one root; the lookup runs again whenever
        /// the cached reference is null.
        /// </summary>
        private static UnityEngine.GameObject expansionRoot = null;
        public UnityEngine.GameObject ExpansionRoot
        {
            get
            {
                if (expansionRoot == null)
                {
                    expansionRoot = UnityEngine.GameObject.Find("World/Expansion");
                }
                return expansionRoot;
            }
        }

        /// <summary>
        /// クリエイト.
        /// </summary>
        public static UnityEngine.GameObject Create(int x, int y)
        {
            // Range with int bounds excludes 4, so this gives 0 to 3; 0 falls through to the
            // default case and uses the 00 model.
            var modelType = UnityEngine.Random.Range(0, 4);
            string modelAsset;
            switch (modelType)
            {
                case 1:
                    modelAsset = "building-extension01.unity3d|model";
                    break;

                case 2:
                    modelAsset = "building-extension02.unity3d|model";
                    break;

                case 3:
                    modelAsset = "building-extension03.unity3d|model";
                    break;

                default:
                    modelAsset = "building-extension00.unity3d|model";
                    break;
            }

            var instance = ResourceManager.Spawn(modelAsset);
            var expObject = instance.AddComponent<ExpansionObject>();
            expObject.ModelObject = instance;
            expObject.SetParent(instance);
            expObject.TileX = x;
            expObject.TileY = y;
            expObject.SetDepthOffset(-1f, -1f);

            // Tile coordinates are scaled by 10 into the local position, so tile (-4, 8) becomes
            // (-40, y, 80); the model's own height is kept.
            var pos = new UnityEngine.Vector3(x * 10, 0, y * 10);
            pos.y = instance.transform.localPosition.y;
            instance.transform.localPosition = pos;

            Utility.SetLayerRecursively(instance, LayerConst.BuildingArea);
            return instance;
        }

        protected override void SetParent(UnityEngine.GameObject child, UnityEngine.GameObject parent = null)
        {
            // Without an explicit parent, the shared expansion root is used.
            if (parent == null)
            {
                parent = ExpansionRoot;
            }
            child.transform.parent = parent.transform;
        }
    }
}
