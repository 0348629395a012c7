/*
 * Gives buildings their shared scene behaviour on top of BaseObject: it keeps the building's data
 * in one of two slots, loads and spawns a floor model under the building, turns body renderers on
 * or off along with an attached effect, and adds effect prefabs under specially named child
 * transforms. Floor loading goes from InitUnderFloorModel to LoadUnderFloorModel; when the asset
 * bundle is not yet present, the second step waits until it has been cached. Children are parented
 * under one buildings root, which is found by path and kept in a static field shared by all
 * instances.
 */
using UnityEngine;
using System;
using DataModel;
using Sisters;
using Daughters;

namespace Home
{
	public class BuildingBaseObject : BaseObject
	{
		protected const string ConstructionName = "construction";
		protected const string FloorName = "floor";
		protected int buildingSize;
		protected GameObject floorModel;
		private Renderer[] floorRenderers;
		/// <summary>
		/// Stays null until BuildingsRoot finds the object, so a failed lookup is tried again on
		/// the next access.
		/// </summary>
		private static GameObject buildingsRoot = null;
		
		public int BuildingSize
		{
			get
			{
				return this.buildingSize;
			}
		}
		protected string buildAssetBundleName;
		public string BuildAssetBundleName
		{
			get
			{
				return this.buildAssetBundleName;
			}
			set
			{
				buildAssetBundleName = value;
			}
		}
		public GameObject BuildingsRoot 
		{
			get
			{
				if( buildingsRoot == null)
				{
					buildingsRoot = GameObject.Find( "World/Buildings");
				}
				return buildingsRoot;
			}
		}
		protected DataModel.IBuilding buildData;
		public virtual DataModel.IBuilding BuildData	
		{
			get{return this.buildData;}
			set{this.buildData = value;}
		}
		protected DataModel.IOtherBuilding otherBuildData;
		public virtual DataModel.IOtherBuilding OtherBuildData	
		{
			get{return this.otherBuildData;}
			set{this.otherBuildData = value;}
		}
		/// <summary>
		/// Prefers buildData and falls back to otherBuildData; returns null when neither is set.
		/// </summary>
		private DataModel.IOtherBuilding GetBuildData()
		{
			if (buildData != null) 
			{
				return this.buildData;
			}
			return this.otherBuildData;
		}

		//ダウンロード時コールバック.
		protected virtual void OnFinishDownload (System.Type type, string path)
		{
			//今回欲しかったデータが読めてなかったら終わり
			if (path != this.BuildAssetBundleName)
			{
				return;
			}
			this.ChangeModel(path, string.Empty, "model", LayerConst.Building);
		}

		//下の土台を作る
		protected void InitUnderFloorModel(
			int buildingClassId,
			int buildingCivilizationId,
			int buildingCivilizationAge,
			int? currentCivilizationId = null,
			int? currentCivilizationAge = null
			)
		{
			string assetName;
			ICivilization playerCiv = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
			// Missing current-civilization values default to the player's current civilization and
			// age, so the floor graphic depends on both the building's and the current
			// civilization.
			if (currentCivilizationId == null) {
				currentCivilizationId = playerCiv.CivilizationID;
			}
			if (currentCivilizationAge == null) {
				currentCivilizationAge = playerCiv.Age;
			}

			assetName = DMUtility.GetBuildingFloorGraphic (
				buildingClassId,
				buildingCivilizationId,
				buildingCivilizationAge,
				currentCivilizationId.Value,
				currentCivilizationAge.Value
			);

			//土台情報取得...
			if (string.IsNullOrEmpty(assetName)) {
				return;
			}
			//ダウンロードしてなかったらダウンロード!!
			if(!ResourceManager.Contains(assetName))
			{
				// The callback loads the floor once the bundle is cached; the return keeps it from
				// loading before the bundle is there.
				ResourceManager.CacheAssetBundle( 
					new string[] {assetName},
					Daughters.CategoryEnum.Home,
					(type, name) =>
					{
						this.LoadUnderFloorModel(assetName);
					}
				);
				return;
			}
			this.LoadUnderFloorModel(assetName);
		}

		private void LoadUnderFloorModel(string assetName)
		{
			string modelAssetName = DMUtility.AssetBundlePathOf(assetName, "model");
			// When the model asset is not already held, a synchronous load is requested only if
			// its bundle is present; Spawn runs in either case.
			if (!ResourceManager.ReserveIfContains(modelAssetName))
			{
				if (ResourceManager.Contains(assetName))
				{
					ResourceManager.AddLoadRequest(modelAssetName , Daughters.PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
				}
			}
			this.floorModel = ResourceManager.Spawn( modelAssetName, CachedTransform );
			this.floorModel.transform.localPosition = new Vector3(0.0f, -0.1f, 0.0f);
			this.floorModel.name = "floor-" + assetName;
			Utility.SetLayerRecursively( floorModel, LayerConst.Building );
			// Takes out the previous floor's renderers before adding the new ones, so reloading
			// does not keep the old floor's renderers.
			if(floorRenderers != null)
			{
				RemoveRenderer( floorRenderers );
			}
			floorRenderers = floorModel.GetComponentsInChildren<MeshRenderer>( true );
			AddRenderer( floorRenderers );
			// Every floor renderer, including those on inactive children, is switched on and its
			// object renamed to FloorName.
			foreach( Renderer renderer in floorRenderers ) 
			{
				renderer.enabled = true;
				renderer.gameObject.name = FloorName;
			}
		}

		//モデルの表示切替
		public virtual void SetEnableRenderer( bool isShow, bool isConstruction = true)
		{
			foreach(Renderer renderer in CachedBodyRenderers)
			{
				renderer.enabled = isShow;
			}
			//School,Hutなど宮殿特典を受ける場合はエフェクトを表示するオブジェクトがないため表示しない
			if( effectObject == null)
			{
				return;
			}
			//宮殿特典があればエフェクト切る切らないを判断してセット
			if(isShow)
			{
				// When showing, a wonder's effect is left as it is; hiding always turns the effect
				// off.
				IOtherBuilding data = this.GetBuildData();
				//宮殿は先に作りたいので特別
				if( data != null && data.BuildingCategory == BuildingCategory.wonder)
				{
					return;
				}
			}
			effectObject.SetActive(isShow);
		}

		//エフェクトを出す対象にかける
		protected virtual void CheckEffectAddTarget( BuildingCategory buildingCategory, int buildingCivilization = -1)
		{
			Transform[] my =  bodyObject.GetComponentsInChildren<Transform>(true);
			foreach( Transform myParent in my)
			{
				string[] split;
				string effectPath;

				// Only transforms whose names contain effectHeader get an effect.
				if( !myParent.name.Contains(effectHeader))
				{
					continue;
				}
				//effectPrehabをつける
				split = myParent.name.Split(new string[]{"_"}, StringSplitOptions.None);
				//town01
				effectPath = "Effects/Town/town"+split[1] + "/town"+split[1]+"_prefab";
				// When several children match, effectObject keeps only the last one created.
				effectObject = GameObject.Instantiate(Resources.Load(effectPath), Vector3.zero, Quaternion.identity) as GameObject;
				effectObject.transform.parent=myParent;
				effectObject.transform.localPosition = Vector3.zero;
				Utility.SetLayerRecursively( effectObject, LayerConst.TransparentFX );
			}
		}
		protected override void SetParent( GameObject child, GameObject parent = null )
		{
			// Without an explicit parent, the child goes under the shared buildings root.
			if (parent == null) 
			{
				parent = BuildingsRoot;
			}
			child.transform.parent = parent.transform;
		}
	}
}
