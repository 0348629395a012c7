/*
 * Builds and tears down the world map scene. SetupMap spawns ground tiles, terrain layers, a
 * town-centre sprite, a touch collider and fog overlays, in an order that matters. The collider
 * size uses the grid counts from LoadQuad, and LoadFog scales the fog parent to that collider.
 * RemoveMap returns the spawned objects to ResourceManager and destroys the collider. Fog objects
 * are keyed by category ID, with -1 for the base fog. Fogs of unlocked categories are hidden and
 * tracked in fogAnimItems: SetFogAnim shows them and makes them blink, and RemoveFogAnim restores
 * the shared fogColor and hides them again.
 */
using System.Collections.Generic;

using DataModel;

using Daughters;

using Sisters;

using UnityEngine;

public class WorldMapMapCtrl : CameraBaseCtrl
{
	/// <summary>
	/// Each ground tile is scaled to 512 by 512 units, and LoadQuad derives the column and row
	/// counts from this size.
	/// </summary>
	protected readonly Vector2 MapQuadSize = new Vector2(512f, 512f);
	/// <summary>
	/// Depths separate terrain layers, the town centre and fog from the ground tiles, which sit at
	/// z 0.
	/// </summary>
	protected readonly float MapLayerZ = -5f;
	protected readonly float MapTownCenterZ = -8f;
	protected readonly float MapFogZ = -10f;

	/// <summary>
	/// FogAlpha is applied to every fog material. FogFirstAlpha and FogLastAlpha bound the blink,
	/// and FogLastAlpha also scales fogColor: 0.7 × 0.525 = 0.3675.
	/// </summary>
	private const float FogAlpha = 0.7f;
	private const float FogFirstAlpha = 0.3f;
	private const float FogLastAlpha = 0.525f;

	private BetterList<GameObject> quads = new BetterList<GameObject>(); // 面
	private BetterList<GameObject> quadsLayer = new BetterList<GameObject>();
	/// <summary>
	/// Category ID to fog object, for unlocked categories whose fog is hidden and can be made to
	/// blink.
	/// </summary>
	private IDictionary<int, GameObject> fogAnimItems = new Dictionary<int,GameObject>();

	protected int mapColumnsMax;
	protected int mapRowsMax;
	/// <summary>
	/// Every spawned fog by category ID, plus the base fog under key -1.
	/// </summary>
	protected IDictionary<int, GameObject> fogItems = new Dictionary<int, GameObject>();
	protected BoxCollider touchAbleColllider;

	[SerializeField]
	private Transform parentOfMapsTransform;
	[SerializeField]
	private Transform parentOfFogsTransform;

	/// <summary>
	/// One atlas per asset bundle name, recreated by each SetupMap.
	/// </summary>
	private Dictionary<string, UIAtlas> cacheMapAtlases;
	/// <summary>
	/// Loaded on first use and kept across SetupMap and RemoveMap calls.
	/// </summary>
	private UIAtlas cacheLayerAtlas;
	private GameObject townCenterGO;
	private Color fogColor;
	private IList<GoTweenChain> currentAnims;

	protected void SetupMap()
	{
		this.cacheMapAtlases = new Dictionary<string, UIAtlas>();

		// The collider depends on mapColumnsMax and mapRowsMax set by LoadQuad, and LoadFog reads
		// the collider, so these calls must stay in this order.
		this.LoadQuad();
		this.LoadLayerObj();

		this.LoadTownCenter();

		this.CreateCollider();

		this.LoadFog();
	}

	protected void RemoveMap()
	{
		// Stops any running blink, which restores and hides the tracked fogs, before the tracking
		// map is emptied.
		this.RemoveFogAnim();
		this.fogAnimItems.Clear();

		foreach (var item in this.quads)
		{
			ResourceManager.Unspawn(item);
		}
		this.quads.Clear();
		foreach (var item in this.quadsLayer)
		{
			ResourceManager.Unspawn(item);
		}
		this.quadsLayer.Clear();

		ResourceManager.Unspawn(this.townCenterGO);
	

		// Destroying the component removes the BoxCollider from the maps parent; CreateCollider
		// adds a new one on the next setup.
		Object.Destroy(this.touchAbleColllider);

		foreach (var item in this.fogItems)
		{
			ResourceManager.Unspawn(item.Value);
		}
		this.fogItems.Clear();

		// Undoes the fog scaling applied by LoadFog.
		this.parentOfFogsTransform.transform.localScale = Vector3.one;
	}

	protected void ReloadFogAnim()
	{
		// Adds categories unlocked since LoadFog to fogAnimItems. Each category's ID must already
		// be in fogItems, or the indexer throws.
		IList<ICampaignCategory> categories = Model.Instance.D.CampaignService.CampaignCategories;
		var categoriesLength = categories.Count;
		for (var i = 0; i < categoriesLength; i++)
		{
			ICampaignCategory category = categories[i];
			// Skips locked categories and those already tracked.
			if (!(category.IsUnlocked && !this.fogAnimItems.ContainsKey(category.CampaignCategoryID)))
			{
				continue;
			}
			// Hides the fog and refreshes fogColor from its material, with alpha scaled by
			// FogLastAlpha.
			GameObject fog = this.fogItems[category.CampaignCategoryID];
			fog.SetActive(false);
			fogColor = fog.renderer.material.color;
			fogColor.a = fogColor.a * FogLastAlpha;
			this.fogAnimItems.Add(category.CampaignCategoryID, fog);
		}
	}

	protected void SetFogAnim(ICampaignCategory category)
	{
		// For a locked category nothing changes, and any running blink continues.
		if (!category.IsUnlocked)
		{
			return;
		}

		RemoveFogAnim();
		IList<Material> materials = new List<Material>();
		foreach (var item in this.fogAnimItems)
		{
			// Every tracked fog except the chosen category's is shown in fogColor and made to
			// blink; the chosen one stays hidden.
			if (item.Key != category.CampaignCategoryID)
			{
				materials.Add(item.Value.renderer.material);
				item.Value.renderer.material.color = this.fogColor;
				item.Value.SetActive(true);
			}
		}
		var duration = 1.0f;
		var delay = 0.0f;
		// Passes a 1 s duration, no delay and alpha bounds of 0.3 and 0.525; the returned chains
		// are kept so RemoveFogAnim can stop them.
		this.currentAnims = UIAnimationUtil.BulkBlinkAnimation(materials, duration, delay, FogFirstAlpha, FogLastAlpha);
	}

	protected void RemoveFogAnim()
	{
		// With no blink running, this returns early and the fogs are left as they are.
		if (this.currentAnims == null || this.currentAnims.Count == 0)
		{
			return;
		}
		foreach (var item in this.currentAnims)
		{
			item.complete();
			item.destroy();
		}
		this.currentAnims.Clear();
		// Restores each tracked fog to fogColor and hides it again.
		foreach (var item in this.fogAnimItems)
		{
			item.Value.renderer.material.color = this.fogColor;
			item.Value.SetActive(false);
		}
	}

	private void LoadQuad()
	{
		IList<ICampaignWorldMapInfo> worldMapInfos = Model.Instance.D.CampaignService.GetCampaignWorldMapInfoForSplice(WorldMapGraphicType.ground);
		var worldMapInfosCount = worldMapInfos.Count;

		int mapWidthMax = 0;
		int mapHeightMax = 0;

		for (var i = 0; i < worldMapInfosCount; i++)
		{
			ICampaignWorldMapInfo worldMapInfo = worldMapInfos[i];
			// Tracks the largest tile origin on each axis for the grid counts below.
			mapWidthMax = Mathf.Max(mapWidthMax, (int)worldMapInfo.MapX);
			mapHeightMax = Mathf.Max(mapHeightMax, (int)worldMapInfo.MapY);

			GameObject quad = this.CreatePlane();
			quad.name = string.Format("mapbase-{0}", i);
			quad.transform.localPosition = new Vector3(worldMapInfo.MapX, worldMapInfo.MapY);
			quad.transform.localScale = new Vector3(this.MapQuadSize.x, this.MapQuadSize.y, 1); // uv-mapのマス1つの領域分

			var assetBundleName = DMUtility.CampaignMapSpriteToAssetBundle(worldMapInfo.AssetPath);
			// Each bundle's atlas is loaded once, even when several tiles share it.
			if (!this.cacheMapAtlases.ContainsKey(assetBundleName))
			{
				this.cacheMapAtlases[assetBundleName] =
					ResourceManager.Get<GameObject>(assetBundleName, Daughters.CategoryEnum.PreBattle).GetComponent<UIAtlas>();
			}

			quad.renderer.material.mainTexture = this.cacheMapAtlases[assetBundleName].texture;
			// UVs from the sprite's rectangle in the atlas, so the quad shows only that sprite.
			quad.GetComponent<MeshFilter>().mesh.uv = NGUIToolsAOE.GetTextureUVFromAtlas(this.cacheMapAtlases[assetBundleName], worldMapInfo.AssetPath);
			this.quads.Add(quad);
		}

		// The largest coordinate divided by 512, rounded half up: 1300 gives (1300 + 256) / 512 =
		// 3.04, truncated to 3.
		this.mapColumnsMax = (int)(((mapWidthMax + (this.MapQuadSize.x / 2)) / this.MapQuadSize.x));
		this.mapRowsMax = (int)(((mapHeightMax + (this.MapQuadSize.y / 2)) / this.MapQuadSize.y));
	}

	private void LoadLayerObj()
	{
		IList<ICampaignWorldMapInfo> worldMapInfos = Model.Instance.D.CampaignService.GetCampaignWorldMapInfoForSplice(WorldMapGraphicType.terrain);
		var worldMapInfosCount = worldMapInfos.Count;
		for (var i = 0; i < worldMapInfosCount; i++)
		{
			ICampaignWorldMapInfo worldMapInfo = worldMapInfos[i];

			GameObject quad = this.CreateLayer();
			quad.name = string.Format("maplayer-{0}", i);
			quad.transform.localPosition = new Vector3(worldMapInfo.MapX, worldMapInfo.MapY, this.MapLayerZ);

			// The single layer atlas is fetched on the first terrain entry only.
			if (null == this.cacheLayerAtlas)
			{
				this.cacheLayerAtlas = ResourceManager.Get<GameObject>("Prefabs/Atlas/ui-WorldMapLayAtlas", Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
			}

			quad.renderer.material.mainTexture = this.cacheLayerAtlas.texture;
			quad.GetComponent<MeshFilter>().mesh.uv = NGUIToolsAOE.GetTextureUVFromAtlas(this.cacheLayerAtlas, worldMapInfo.AssetPath);
			UISpriteData spriteData = this.cacheLayerAtlas.GetSprite(worldMapInfo.AssetPath);
			// Scaled to the sprite's pixel size, so the layer keeps its native proportions.
			quad.transform.localScale = new Vector3(spriteData.width, spriteData.height, 1);
			this.quadsLayer.Add(quad);
		}
	}

	private void LoadTownCenter()
	{
		// 街、首都（城前）
		IBuilding building = null;
		// After the loop, building is the town centre or, if there is none, the last building
		// checked. At least one building id is required.
		List<int> bids = Model.Instance.D.City.GetBuildingIds();
		for (int i = 0, count = bids.Count; i < count; i++)
		{
			building = Model.Instance.D.City.GetBuilding(bids[i]);
			if (building.BuildingCategory == BuildingCategory.town_center)
			{
				break;
			}
		}
		// Uses the building left by the loop above, which reads bids[0] at least, so the building
		// list must not be empty.
		string assetName = DMUtility.GetBuildingAssetBundleName(building.BuildingClassId,
			building.CivilizationAge, building.CivilizationId);
		string atlasName = DMUtility.GetBuildingAtlasName(building.BuildingClassId,
			building.CivilizationAge, building.CivilizationId);
		string assetPath = DMUtility.AssetBundlePathOf(assetName, atlasName);

		var atlas = ResourceManager.Get<GameObject>(assetPath, CategoryEnum.Default).GetComponent<UIAtlas>();
		// The graphic also depends on the player's current civilization and age, not only the
		// building's own.
		string graphic = DMUtility.GetBuildingGraphic(building.BuildingClassId, building.CivilizationAge, building.CivilizationId,
				Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID,
				Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Age);

		var categories = Model.Instance.D.CampaignService.CampaignCategories;

		// The first campaign category anchors the town centre, 40 units left of and below its pin,
		// so at least one category is required.
		ICampaignCategory cate = categories[0];
		GameObject quad = this.CreateTownCenter();
		quad.name = "town-center";
		quad.transform.localPosition = new Vector3(cate.PinX - 40, cate.PinY - 40, this.MapTownCenterZ);
		quad.renderer.material.mainTexture = atlas.texture;
		quad.GetComponent<MeshFilter>().mesh.uv = NGUIToolsAOE.GetTextureUVFromAtlas(atlas, graphic);
		UISpriteData spriteData = atlas.GetSprite(graphic);
		quad.transform.localScale = new Vector3(spriteData.width, spriteData.height, 1);
		this.townCenterGO = quad;
	}

	private void LoadFog()
	{
		// The base fog covers the whole map under key -1 and is the reference LoadFog scales
		// against.
		GameObject go = this.CreateFog("worldmap-area000");
		go.transform.localPosition = Vector3.zero;
		// A transparent shader, so the alpha set below takes effect.
		go.renderer.material.shader = Shader.Find("Transparent/Diffuse");
		Color color = go.renderer.material.color;
		color.a = FogAlpha;
		go.renderer.material.color = color;
		this.fogItems.Add(-1, go);

		GameObject result = go;

		// 霧
		int resultLastAreaId = int.MaxValue;
		// Stays int.MaxValue unless the open effect is due; then the newest category's fog stays
		// visible and is not tracked.
		if (Model.Instance.D.CampaignService.IsShowOpenEffectCampaignCategory())
		{
			resultLastAreaId = Model.Instance.D.CampaignService.GetNewestCategory().CampaignCategoryID;
		}

		foreach (var item in Model.Instance.D.CampaignService.CampaignCategories)
		{
			go = this.CreateFog(item.FogAssetBundle);
			go.transform.localPosition = Vector3.zero;
			go.renderer.material.shader = Shader.Find("Transparent/Diffuse");
			color = go.renderer.material.color;
			color.a = FogAlpha;
			go.renderer.material.color = color;
			// Unlocked fogs other than the newest are hidden and tracked; locked fogs stay visible
			// at alpha 0.7.
			if (item.IsUnlocked && item.CampaignCategoryID != resultLastAreaId)
			{
				go.SetActive(false);
				// fogColor is overwritten on each match, so the last tracked fog's material sets
				// it.
				fogColor = go.renderer.material.color;
				fogColor.a = fogColor.a * FogLastAlpha;
				this.fogAnimItems.Add(item.CampaignCategoryID, go);
			}

			// Dictionary.Add throws on a duplicate key, so category IDs must be unique and not -1,
			// and RemoveMap must clear fogItems before the next SetupMap.
			this.fogItems.Add(item.CampaignCategoryID, go);
		}

		// Scales the fog parent so the base fog's bounds match the collider: a collider 2048 wide
		// over bounds 1024 wide gives an x scale of 2.
		var goScaleX = this.touchAbleColllider.size.x / result.renderer.bounds.size.x;
		var goScaleY = this.touchAbleColllider.size.y / result.renderer.bounds.size.y;
		this.parentOfFogsTransform.transform.localScale = new Vector3(goScaleX, goScaleY, 1);

		// Shifts the parent by the base fog's bounds minimum, read after the rescale, and sets its
		// depth to MapFogZ.
		var goX = this.parentOfFogsTransform.localPosition.x - result.renderer.bounds.min.x;
		var goY = this.parentOfFogsTransform.localPosition.y - result.renderer.bounds.min.y;
		this.parentOfFogsTransform.localPosition = new Vector3(goX, goY, this.MapFogZ);
	}

	private GameObject CreatePlane()
	{
		return ResourceManager.Spawn(
			"Prefabs/WorldMap/WorldMapBase",
			this.parentOfMapsTransform,
			Daughters.CategoryEnum.PreBattle,
			true);
	}

	private GameObject CreateLayer()
	{
		return ResourceManager.Spawn(
			"Prefabs/WorldMap/WorldMapLayer",
			this.parentOfMapsTransform,
			Daughters.CategoryEnum.PreBattle,
			true);
	}

	private GameObject CreateTownCenter()
	{
		// The town centre reuses the terrain layer prefab.
		return ResourceManager.Spawn(
			"Prefabs/WorldMap/WorldMapLayer",
			this.parentOfMapsTransform,
			Daughters.CategoryEnum.PreBattle,
			true);
	}

	private GameObject CreateFog(string fogAssetBundle)
	{
		// The bundle file name is the fog name plus ".unity3d".
		var assetBundleName = DMUtility.AssetBundlePathOf(fogAssetBundle + ".unity3d", fogAssetBundle);
		return ResourceManager.Spawn(
			assetBundleName,
			this.parentOfFogsTransform,
			Daughters.CategoryEnum.PreBattle,
			true);
	}

	private void CreateCollider()
	{
		BoxCollider boxCollider = this.parentOfMapsTransform.gameObject.AddComponent<BoxCollider>();
		// A 3 by 2 grid gives 1536 by 1024; centring at half the size makes the collider span from
		// the origin.
		boxCollider.size = new Vector3(this.mapColumnsMax * this.MapQuadSize.x, this.mapRowsMax * this.MapQuadSize.y, 1);
		boxCollider.center = new Vector3(boxCollider.size.x / 2, boxCollider.size.y / 2, 0);
		this.touchAbleColllider = boxCollider;
	}
}
