/*
 * Builds the scene object for a non-standard building from its data. It picks the graphic for the
 * building's class, age and civilization, and spawns that model if it is already available or can
 * be loaded from a local bundle. Otherwise it shows an under-construction model while the real one
 * is requested in the background. The model is parented under a fresh root object that carries the
 * BuildingOtherObject component, and that root is then layered and placed at the building's tile.
 */
namespace Home
{
    public class BuildingOtherObject : BuildingBaseObject
    {
        public static BuildingBaseObject Create(DataModel.IOtherBuilding buildData, int buildAge, int civ, int age)
        {
            var ret = new UnityEngine.GameObject(string.Format("Building"));

            var modelAssetBundleName = Utility.ConvAssetBundleName(DMUtility.GetBuildingGraphic(buildData.BuildingClassId, buildAge, buildData.CivilizationGraphicId, civ, age), "model");
            UnityEngine.GameObject model;
            var isDownload = false;

            // When the model is not already reserved, the bundle is checked next; a bundle that is
            // present locally is loaded synchronously, so the Spawn right after it works within
            // the same call.
            if (ResourceManager.ReserveIfContains(modelAssetBundleName) == false)
            {
                // BundleCheck
                var bundleName =  Utility.GetAssetBundleName(modelAssetBundleName);
                if (ResourceManager.Contains(bundleName))
                {
                    ResourceManager.AddLoadRequest(modelAssetBundleName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
                    model = ResourceManager.Spawn(modelAssetBundleName, null, Daughters.CategoryEnum.Default, true);
                }
                else
                {
                    // The real model is not local, so this class's under-construction model is
                    // spawned instead, and isDownload triggers the asynchronous request for the
                    // real model further down.
                    isDownload = true;
                    var modelName = Util.GetUnderConstructionModelName(buildData.BuildingClassId);
                    bundleName = Utility.GetAssetBundleName(modelName);
                    if (ResourceManager.ReserveIfContains(modelName) == false && ResourceManager.Contains(bundleName))
                    {
                        ResourceManager.AddLoadRequest(modelName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
                    }
                    model = ResourceManager.Spawn(modelName, null, Daughters.CategoryEnum.Default, true);
                }
            }
            else
            {
                model = ResourceManager.Spawn(modelAssetBundleName, null, Daughters.CategoryEnum.Default, true);
            }
            model.transform.parent = ret.transform;

            BuildingOtherObject buildingObj = null;
            buildingObj = ret.AddComponent<BuildingOtherObject>();
            buildingObj.ModelObject = ret;
            buildingObj.OtherBuildData = buildData;
            buildingObj.SetParent(ret);
            buildingObj.InitUnderFloorModel(buildData.BuildingClassId, buildData.CivilizationGraphicId, buildAge, civ, age);
            buildingObj.BodyObject = model;
			buildingObj.CheckEffectAddTarget(
				buildData.BuildingCategory,
				buildData.CivilizationGraphicId
			);
            buildingObj.SetEnableRenderer(true, true);
            if (isDownload)
            {
                // The request is queued only after the component exists, because its completion
                // callback is a method on that component; the pending bundle name is stored on the
                // component as well.
                ResourceManager.AddLoadRequest(modelAssetBundleName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, buildingObj.OnFinishDownload);
                buildingObj.BuildAssetBundleName = modelAssetBundleName;
            }
            Utility.SetLayerRecursively(ret, LayerConst.Building);
            // Position is set last and on the root, so the child model follows it.
            ret.transform.position = Util.ConvTileToWorldPos(buildData.X, buildData.Y);

            return buildingObj;
        }
	}
}
