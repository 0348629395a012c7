/*
 * Adds the wonder effect to the building whenever its effect target is checked. The effect is
 * spawned only for the player's own civilization and hidden for other civilizations. When the
 * effect name changes, the effect is replaced.
 */
namespace Home
{
    public class WonderObject : BuildingObject
    {
        /// <summary>
        /// Name of the effect currently spawned, compared with the current name to detect a change.
        /// </summary>
        private string WonderEffectName { get; set; }

        /// <summary>
        /// Checks the effect add target.
        /// </summary>
        /// <param name="buildingCategory">Building category.</param>
        protected override void CheckEffectAddTarget(
			Sisters.BuildingCategory buildingCategory,
			int buildingCivilization = -1
		)
        {
            base.CheckEffectAddTarget(buildingCategory,buildingCivilization);

            ShowWonderEffect(buildingCivilization);
        }

		public void ShowWonderEffect(int buildingCivilization = -1)
		{
            var wonderEffectName = Util.GetWonderEffectName();
            var playerCivID = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            // The civilization comes from BuildData, or from the argument when BuildData is null;
            // for example, null data with argument 3 and player civilization 3 counts as own.
            var buildDataCivID = this.BuildData?.CivilizationId ?? buildingCivilization;
            var isOwn = (playerCivID == buildDataCivID);

            if (this.effectObject == null)
            {
                if (isOwn)
                {
                    WonderEffectName = wonderEffectName;
                    effectObject = ResourceManager.Spawn(wonderEffectName, this.CachedTransform);
                    effectObject.transform.localPosition = UnityEngine.Vector3.zero;
                    Utility.SetLayerRecursively(effectObject, LayerConst.TransparentFX);
                }
            }
            else
            {
                // 指定したエフェクト違うとき
                if (wonderEffectName != WonderEffectName)
                {
                    // Replacement only happens for effects managed by the pool; otherwise the old
                    // effect stays and only its visibility is updated below.
                    if (ResourceManager.IsPoolManaged(effectObject))
                    {
                        ResourceManager.Unspawn(effectObject);
                        WonderEffectName = wonderEffectName;
                        effectObject = ResourceManager.Spawn(wonderEffectName, this.CachedTransform);
                        effectObject.transform.localPosition = UnityEngine.Vector3.zero;
                        Utility.SetLayerRecursively(effectObject, LayerConst.TransparentFX);
                    }
                }
                effectObject.SetActive(isOwn);
            }
		}
	}
}
