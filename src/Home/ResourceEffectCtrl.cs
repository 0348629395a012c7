/*
 * Plays one-time harvest feedback on a building, for either collected resources or gained
 * civilization experience. This feedback is an effect at the building's centre, a sound, a number
 * popup anchored to the building and a delayed update of the header counters. Each play is a mode
 * whose init does all the work and then changes straight back to Normal, so the controller rests
 * in Normal between plays.
 */
namespace Home
{
    [UnityEngine.DisallowMultipleComponent]
    public class ResourceEffectCtrl : ObjectCtrl
    {
        #region MODE

        public enum Mode
        {
            Normal,
            ResourcesPlay,
            CivExpPlay,
        }

        #endregion // MODE

        private BuildingObject buildingObject;

        /// <summary>
        /// Only ResourceObject buildings set these in Awake; on other buildings the effect name
        /// stays empty and the sound name stays null.
        /// </summary>
        private string effectName = string.Empty;
        private float delayTime = 1.5f;
        private float destTime = 4f;

        private HeaderUI.RefreshType type;
        private string seEventName;

        private int harvestValue;
        private System.Collections.Generic.Queue<DataModel.BuildingClasses.ResultCivilzationExp> civilizationExpResult;
        private DataModel.BuildingClasses.ResultCivilzationExp currentCivilizationExpResult;

        /// <summary>
        /// 初期化.
        /// </summary>
        protected override void Awake()
        {
            // base.Awake must run first, because it fills baseObject, which is used below.
            base.Awake();

            // Normal is registered first, so it is also what GetMode falls back to for an
            // unregistered mode.
            SetMode((int)Mode.Normal, this.InitNormal, this.ExecNormal, null);
            SetMode((int)Mode.ResourcesPlay, this.InitResourcesStockPlay, null, null);
            SetMode((int)Mode.CivExpPlay, this.InitCivExpPlay, null, null);

            this.buildingObject = this.baseObject.GetComponent<BuildingObject>();

            var resource = this.buildingObject as ResourceObject;
            if (resource == null)
            {
                return;
            }

            switch (resource.Type)
            {
                case DataModel.ResourceType.FOOD:
                    this.effectName = "Effects/Town/town014/town014_prefab";
                    this.type = HeaderUI.RefreshType.Food;
                    this.seEventName = "Play_SE_COLLECT_FOOD";
                    break;

                case DataModel.ResourceType.WOOD:
                    this.effectName = "Effects/Town/town015/town015_prefab";
                    this.type = HeaderUI.RefreshType.Wood;
                    this.seEventName = "Play_SE_COLLECT_WOOD";
                    break;

                case DataModel.ResourceType.STONE:
                    this.effectName = "Effects/Town/town016/town016_prefab";
                    this.type = HeaderUI.RefreshType.Stone;
                    this.seEventName = "Play_SE_COLLECT_STONE";
                    break;

                case DataModel.ResourceType.GOLD:
                    this.effectName = "Effects/Town/town017/town017_prefab";
                    this.type = HeaderUI.RefreshType.Gold;
                    this.seEventName = "Play_SE_COLLECT_GOLD";
                    break;
            }
        }

        private float waitTime;

        public void ResourcePlay(int value = 0)
        {
            this.harvestValue = value;
            // Because the play mode returns to Normal within its own init, repeated calls are not
            // dropped by the same-mode check in Change.
            Change((int)Mode.ResourcesPlay);
        }

        public void CivExpPlay(DataModel.BuildingClasses.ResultCivilzationExp result)
        {
            if (this.civilizationExpResult == null)
            {
                this.civilizationExpResult = new System.Collections.Generic.Queue<DataModel.BuildingClasses.ResultCivilzationExp>();
            }

            // While the header is animating experience, the result goes straight to it without
            // delay; otherwise it waits in the queue until InitCivExpPlay drains the queue with
            // delayTime.
            if (UISceneManager.Instance.ResourcesUI.IsPlayCivExpAnimation())
            {
                UISceneManager.Instance.ResourcesUI.RequestUpdateCivExpLabels(result);
            }
            else
            {
                this.civilizationExpResult.Enqueue(result);
            }
            // The result is kept separately so that the popup shows its gained experience even
            // when it was forwarded instead of queued.
            this.currentCivilizationExpResult = result;
            Change((int)Mode.CivExpPlay);
        }

        private void InitNormal()
        {
        }

        private void ExecNormal()
        {
        }

        private void InitResourcesStockPlay()
        {
            // The effect position is the building's local position plus its centre offset;
            // destTime (4) is passed along with the effect.
            var framePosition = this.buildingObject.CachedTransform.localPosition + this.buildingObject.CenterOffset;
            Util.PlayEffect(this.effectName, framePosition, this.destTime);

            SoundManager.Instance.PlaySE(this.seEventName);

            // The popup prefab is loaded synchronously when it is not yet reserved, so the Spawn
            // below can find it.
            if (!ResourceManager.ReserveIfContains("Prefabs/SceneHome/UI/ResourceHarvestEffect"))
            {
                ResourceManager.AddLoadRequest("Prefabs/SceneHome/UI/ResourceHarvestEffect", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
            }

            // 数字ポップアップ表示
            var popUp = ResourceManager.Spawn("Prefabs/SceneHome/UI/ResourceHarvestEffect", NGUIToolsAOE.GetUIRoot().transform);
            // The popup shows harvestValue, which is 0 when ResourcePlay is called without a
            // value.
            popUp.GetComponent<ResourceHarvestEffect>().Show(popUp, this.harvestValue);
            var uiWiget = popUp.GetComponent<UIWidget>();
            NGUIToolsAOE.SetWidgetAnchorsToGameObject(uiWiget, this.buildingObject.centerPointObj, 0, false);

            // 資源量更新
            UISceneManager.Instance.ResourcesUI.RefreshDelayLabel(this.type, this.harvestValue, this.delayTime);

            Change((int)Mode.Normal);
        }

        private void InitCivExpPlay()
        {
            var framePosition = this.buildingObject.CachedTransform.localPosition + this.buildingObject.CenterOffset;
            Util.PlayEffect("Effects/Town/town048/town048_prefab", framePosition, this.destTime);

            SoundManager.Instance.PlaySE("Play_UI_CIV_POINT_GET");

            // 数字ポップアップ表示
            var popUp = ResourceManager.Spawn("Prefabs/SceneHome/UI/ResourceHarvestEffect", NGUIToolsAOE.GetUIRoot().transform);
            var uiWiget = popUp.GetComponent<UIWidget>();
            popUp.GetComponent<ResourceHarvestEffect>().Show(popUp, this.currentCivilizationExpResult.GainedExp);
            NGUIToolsAOE.SetWidgetAnchorsToGameObject(uiWiget, this.buildingObject.centerPointObj, 0, false);

            // Every queued result is handed to the header with the delay of 1.5 seconds, which
            // empties the queue; results forwarded directly in CivExpPlay never enter it.
            while (0 < this.civilizationExpResult.Count)
            {
                UISceneManager.Instance.ResourcesUI.RequestUpdateCivExpLabels(this.civilizationExpResult.Dequeue(), this.delayTime);
            }

            Change((int)Mode.Normal);
        }
    }
}
