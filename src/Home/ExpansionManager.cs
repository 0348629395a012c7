/*
 * Keeps the placeholders for expansion around the city. CreateAll lays them out in blocks of
 * EXPANSION_TILE_COUNT tiles along the city's edges, Reload destroys the whole set and rebuilds
 * it, and Sleep and WakeUp hide or show them.
 */
namespace Home
{
    public class ExpansionManager : UnityEngine.MonoBehaviour
    {
        public const int EXPANSION_TILE_COUNT = 4;
        private System.Collections.Generic.List<UnityEngine.GameObject> expansionObjList = new System.Collections.Generic.List<UnityEngine.GameObject>();

        private void Awake()
        {

        }

        private void Start()
        {

        }

        private void Update()
        {

        }

        public void Sleep()
        {
            // Only the first entry is touched because ExpansionRoot is a static object shared by
            // all placeholders, so a single SetActive covers every one of them; with an empty list
            // nothing happens.
            foreach (UnityEngine.GameObject obj in expansionObjList)
            {
                var request = obj.GetComponent<ExpansionObject>();
                request.ExpansionRoot.SetActive(false);
                break;
            }
        }

        public void WakeUp()
        {
            foreach (UnityEngine.GameObject obj in expansionObjList)
            {
                var request = obj.GetComponent<ExpansionObject>();
                request.ExpansionRoot.SetActive(true);
                break;
            }
        }

        private void CreateAll()
        {
            // Rows above and below the city: x starts at -4 and steps by 4 while it stays below
            // CITY_SIZE_X + 4, so the corners are covered as well; for example, a size of 8 gives
            // x = -4, 0, 4, 8.
            for (var x = -EXPANSION_TILE_COUNT; x < DataModel.Constants.CITY_SIZE_X + EXPANSION_TILE_COUNT; x += EXPANSION_TILE_COUNT)
            {
                CreateExpansion(x, -EXPANSION_TILE_COUNT);
                CreateExpansion(x, DataModel.Constants.CITY_SIZE_X);
            }

            // The side columns start at y = 0, because the corner blocks were already placed by
            // the rows above.
            for (var y = 0; y < DataModel.Constants.CITY_SIZE_Y; y += EXPANSION_TILE_COUNT)
            {
                CreateExpansion(-EXPANSION_TILE_COUNT, y);
                CreateExpansion(DataModel.Constants.CITY_SIZE_Y, y);
            }
        }

        public void Reload()
        {
            // 削除
            foreach (UnityEngine.GameObject obj in expansionObjList)
            {
                BaseObject request = obj.GetComponent<BaseObject>();
                UnityEngine.Object.Destroy(obj);
            }
            expansionObjList.Clear();
            // 再度生成
            this.CreateAll();
        }

        public void CreateExpansion(int x, int y)
        {
            UnityEngine.GameObject expansionObj = ExpansionObject.Create(x, y);
            expansionObjList.Add(expansionObj);
        }
    }
}
