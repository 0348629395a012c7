/*
 * A building that produces resources and collects its stock automatically before a level-up or
 * removal begins. Its harvest icon shows an image for its resource type, a balloon chosen by
 * harvest status and a shine only for a resource bonus.
 */
namespace Home
{
    public class ResourceObject : BuildingObject
    {
        public DataModel.ResourceType Type;

        public override void ChangeModel(string assetBundleName, string textureBundleName, string keyName, int layer)
        {
            base.ChangeModel(assetBundleName, textureBundleName, keyName, layer);

            UnityEngine.Renderer resourceModelRenderer = this.bodyObject.GetComponentInChildren<UnityEngine.Renderer>();
        }

        public override void OnLevelUpStart()
        {
            // The harvest runs before the base call, so the stock is collected before the base
            // level-up handling starts.
            this.HarvestByEvent();
            base.OnLevelUpStart();
        }

        public override void OnRemoveStart()
        {
            this.HarvestByEvent();
            base.OnRemoveStart();
        }

        private void HarvestByEvent()
        {
            // When no harvest is possible, the method leaves the icon and the local push
            // untouched.
            if (!this.BuildData.CanHarvest())
            {
                return;
            }

            if (this.BuildData.GetStatusHarvest() == DataModel.HarvestStatus.AVAILABLE_HIDDEN)
            {
                this.InitRecoveryIcon(DataModel.HarvestStatus.AVAILABLE_SHOWN);
            }

            var harvestResult = this.BuildData.Harvest();

            // The effect shows the harvested value; the local push for resources is then cancelled
            // and registered again for the time at which storage fills up.
            this.PlayHarvestEffect(harvestResult.Value);

            // ローカルプッシュキャンセル
            LocalPushService.Cancel(LocalPushService.Category.Resource);
            // ローカルプッシュ登録
            LocalPushService.PostResource(Model.Instance.D.City.GetBuildingPeriodFillStorageEnd());

            // The icon is checked again against the status after the harvest.
            this.CheckStatusHarvest();
        }

        private static string GetRecoveryIconName(DataModel.ResourceType type)
        {
            switch (type)
            {
                case DataModel.ResourceType.FOOD:
                    return "icon-food-m";

                case DataModel.ResourceType.WOOD:
                    return "icon-wood-m";

                case DataModel.ResourceType.STONE:
                    return "icon-stone-m";

                case DataModel.ResourceType.GOLD:
                    return "icon-gold-m";

                default:
                    // Types without an icon return an empty name, and statuses without a case
                    // below use the plain balloon.
                    return string.Empty;
            }
        }

        private static string GetRecoveryBalloonName(DataModel.HarvestStatus status)
        {
            switch (status)
            {
                case DataModel.HarvestStatus.RESOURCE_BONUS:
                    return "btn-tooltip-bonus";

                case DataModel.HarvestStatus.STORAGE_FULL:
                    return "btn-tooltip-limit";
            }

            return "btn-tooltip";
        }

        private static bool GetRecoveryIsShine(DataModel.HarvestStatus status)
        {
            return status == DataModel.HarvestStatus.RESOURCE_BONUS;
        }

        public override void InitRecoveryIcon(DataModel.HarvestStatus status, bool isPopAnim = true)
        {
            // Base runs first, and the early returns below leave the icon as the base set it while
            // the tutorial is unfinished or civilization experience is still waiting to be
            // received.
            base.InitRecoveryIcon(status, isPopAnim);
            if (Model.Instance.D.PlayerService.IsTutorialClear == false)
            {
                return;
            }

            if (this.buildData.IsReceivableCivExp())
            {
                return;
            }

            this.ShowRecoveryIcon(isPopAnim);

            recoveryIconUI.Set(
                GetRecoveryIconName(this.Type),
                GetRecoveryBalloonName(status),
                GetRecoveryIsShine(status),
                OnSimpleTap);
        }
    }
}
