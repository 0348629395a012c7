/*
 * An expansion building whose removal records whether money was used, passes that to the build
 * data, refreshes the resource labels and switches its controller into the Removing mode.
 */
namespace Home
{
    public sealed class ExpandObject : BuildingObject
    {
        public bool RemoveByMoney { get; private set; }

        public void OnRemoveExpandStart(bool removeByMoney)
        {
            RemoveByMoney = removeByMoney;
            this.buildData.RemoveExpand(removeByMoney);
            UISceneManager.Instance.ResourcesUI.RefreshLabels();
            Ctrl.Change((int)BuildingCtrl.Mode.Removing);
        }

        public override void OnLongTapStart()
        {
            // 長押し拡張タッチ無し
        }
    }
}
