/*
 * Builds and maintains a flat overlay texture on the battle map that shows where the player's army
 * can build. A mass cell is painted white when its Visible bit is set and its Build bit is clear,
 * and black otherwise. Initialize spawns and sizes the mask object, then Setup creates the texture
 * and a per-cell flag map, subscribes to object-map and eyesight change events, and starts a
 * pulsing colour tween. Each event handler updates the flags, reapplies building and resource-land
 * footprints, repaints only the affected rectangle, and sets a flag so Update uploads the texture
 * once per frame.
 */
using UnityEngine;
using BattleModel;

namespace Battle
{
	public class BattleBuildingAreaTexture : MonoBehaviour
	{
		public static void Initialize()
		{
			// Any mask object from an earlier Initialize is unspawned first, so repeated calls do
			// not leave a second overlay in the scene.
			if (buildingAreaMaskObject != null)
			{
				ResourceManager.Unspawn(buildingAreaMaskObject);
			}
			buildingAreaMaskObject = null;
			cacheBuildingAreaTexture = null;

			string assetPath = "Prefabs/SceneBattle/BattleBuildingAreaMask";
			// The synchronous load request makes sure the prefab is available to the Spawn call
			// just below.
			if (ResourceManager.ReserveIfContains(assetPath) == false)
			{
				ResourceManager.AddLoadRequest(assetPath, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
			}

			buildingAreaMaskObject = ResourceManager.Spawn(assetPath, null, Daughters.CategoryEnum.Battle, true);
			cacheBuildingAreaTexture = buildingAreaMaskObject.GetComponent<BattleBuildingAreaTexture>();
			if (cacheBuildingAreaTexture == null)
			{
				cacheBuildingAreaTexture = buildingAreaMaskObject.AddComponent<BattleBuildingAreaTexture>();
			}
			// オブジェクトの大きさを調整
			var mapWidth = DataModel.BattleCondition.MapWidth;
			var mapHeight = DataModel.BattleCondition.MapHeight;
			// With textureMargin 1 this adds 20 world units to each dimension, so a map 400 units
			// wide is scaled to 420 and the black border pixels extend past the map edge.
			var expandSize = textureMargin * 2 * 10f;
			var tra = buildingAreaMaskObject.transform;
			tra.position = new Vector3(mapWidth * 0.5f, 0, mapHeight * 0.5f);
			// Rotating 90 degrees about X lays the object's X/Y extent along the ground's X/Z
			// plane.
			tra.rotation = Quaternion.Euler(90 * Vector3.right);
			tra.localScale = new Vector3(mapWidth + expandSize, mapHeight + expandSize, 0);

			cacheBuildingAreaTexture.Setup();
			// The overlay starts hidden and appears only after Show is called.
			Hide();
		}

		private void Update()
		{
			// Handlers only call SetPixel and set this flag, so the costly Apply upload runs at
			// most once per frame however many events arrive.
			if (isUpdateTexture)
			{
				maskTexture.Apply();
				isUpdateTexture = false;
			}
		}

		private void OnDestroy()
		{
			if (materialTween != null)
			{
				materialTween.destroy();
				materialTween = null;
			}
		}

		public static void Show()
		{
			if (buildingAreaMaskObject != null && buildingAreaMaskObject.renderer != null)
			{
				buildingAreaMaskObject.renderer.enabled = true;
			}
		}

		public static void Hide()
		{
			if (buildingAreaMaskObject != null && buildingAreaMaskObject.renderer != null)
			{
				buildingAreaMaskObject.renderer.enabled = false;
			}
		}

		private void Setup()
		{
			// The texture is one pixel larger than the map on every side, for example 130 pixels
			// wide for a 128-cell map, and those border pixels stay black.
			var textureWidth = BattleMapModel.MapMassWidth + textureMargin * 2;
			var textureHeight = BattleMapModel.MapMassHeight + textureMargin * 2;
			maskTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.RGBA32, false);
			maskTexture.filterMode = FilterMode.Bilinear;
			maskTexture.wrapMode = TextureWrapMode.Clamp;
			for (var y = 0; y < textureHeight; ++y)
			{
				for (var x = 0; x < textureWidth; ++x)
				{
					maskTexture.SetPixel(x, y, Color.black);
				}
			}
			renderer.material.mainTexture = maskTexture;

			flashMaterial = renderer.material;

			// The flag map is indexed by mass cell without the margin; UpdateBuildLine adds
			// textureMargin when it writes pixels.
			propertyMap = new byte[BattleMapModel.MapMassWidth, BattleMapModel.MapMassHeight];

			groupId = DataModel.BattleCondition.MyArmy.GroupID;
			objectMapInfo = BattleObjectMapInfo.Get(groupId);
			objectMapInfo.OnChangeObjectMap += OnChangeBuildInfo;
			eyesightInfo = BattleEyeSightModel.EyeSightInfos[groupId];
			eyesightInfo.UpdateCallback += OnChangeEyesight;

			GoTweenConfig goTweenConfig = new GoTweenConfig();
			// The material alpha ping-pongs between its current value and 0.2 every 0.5 seconds,
			// and -1 iterations keeps the loop running until OnDestroy destroys the tween.
			goTweenConfig.materialColor(new Color(1, 1, 1, 0.2f), "_Color");
			goTweenConfig.setIterations(-1, GoLoopType.PingPong);
			materialTween = Go.to(flashMaterial, 0.5f, goTweenConfig);
			materialTween.play();
		}

		private void OnChangeBuildInfo(int x, int y, int size)
		{
			if (size <= 0 || objectMapInfo == null)
			{
				return;
			}

			// The changed footprint is a size-by-size square starting at (x, y); a cell gets the
			// Build bit when the object map reports a building or an inviolability flag there.
			int startX = x;
			int startY = y;
			int endX = startX + size;
			int endY = startY + size;
			for (int i = startX; i < endX; ++i)
			{
				for (int j = startY; j < endY; ++j)
				{
					var isBuilding = objectMapInfo.CheckBuilding(i, j);
					var isInviolability = objectMapInfo.CheckInviolability(i, j);
					if (isBuilding == false && isInviolability == false)
					{
						InvalidPropertyMapFlag(i, j, (byte)PropertyMapFlag.Build);
					}
					else
					{
						ValidPropertyMapFlag(i, j, (byte)PropertyMapFlag.Build);
					}
				}
			}

			// Building and resource-land footprints are then reapplied, and the repaint covers one
			// extra cell on each side of the changed square.
			UpdateBuildInfo();
			UpdateBuildLine(startX - 1, startY - 1, endX + 1, endY + 1);

			isUpdateTexture = true;
		}

		private void OnChangeEyesight(int x, int y, bool isOpen)
		{
			// Eyesight coordinates are blocks of CellSize mass cells, widened by
			// changeBuildingAreaMargin; for block x=3 the area spans mass cells 18 to 37.
			if (isOpen)
			{
				ChangeBuildingArea(x, y, true, changeBuildingAreaMargin);
			}
			else
			{
				CloseBuildingArea(x, y);
			}

			UpdateBuildInfo();

			var rebuildLineMargin = changeBuildingAreaMargin;
			if (isOpen == false)
			{
				// Closing can re-mark neighbouring blocks up to selfVisibilityMargin (2) blocks
				// away, which is 16 mass cells, so the repaint widens by that amount; for block
				// x=3 the margin becomes 22 and the range becomes 2 to 53.
				rebuildLineMargin += 16;
			}
			var startX = x * CellSize - rebuildLineMargin;
			var startY = y * CellSize - rebuildLineMargin;
			var endX = startX + CellSize + rebuildLineMargin * 2;
			var endY = startY + CellSize + rebuildLineMargin * 2;
			UpdateBuildLine(startX - 1, startY - 1, endX + 1, endY + 1);

			isUpdateTexture = true;
		}

		private void ChangeBuildingArea(int x, int y, bool isOpen, int margin)
		{
			int startX = x * CellSize - margin; 
			int startY = y * CellSize - margin; 
			int endX = startX + CellSize + margin * 2;
			int endY = startY + CellSize + margin * 2;

			// Clamping keeps the widened square inside propertyMap at the map edges.
			startX = System.Math.Max(startX, 0);
			startY = System.Math.Max(startY, 0);
			endX = System.Math.Min(endX, BattleMapModel.MapMassWidth);
			endY = System.Math.Min(endY, BattleMapModel.MapMassHeight);

			for (int i = startX; i < endX; ++i)
			{
				for (int j = startY; j < endY; ++j)
				{
					if (isOpen)
					{
						ValidPropertyMapFlag(i, j, (byte)PropertyMapFlag.Visible);
					}
					else
					{
						InvalidPropertyMapFlag(i, j, (byte)PropertyMapFlag.Visible);
					}
				}
			}
		}

		private void CloseBuildingArea(int x, int y)
		{
			// Clearing the widened square also clears cells that neighbouring blocks' margins
			// cover, so every still-visible block within two blocks, except the closed one, is
			// marked visible again.
			ChangeBuildingArea(x, y, false, changeBuildingAreaMargin);

			var startX = System.Math.Max(x - selfVisibilityMargin, 0);
			var startY = System.Math.Max(y - selfVisibilityMargin, 0);
			// These bounds are inclusive block indices, hence the -1 and the <= loops.
			var endX = System.Math.Min(x + selfVisibilityMargin, BattleMapModel.EyesightMassWidth - 1);
			var endY = System.Math.Min(y + selfVisibilityMargin, BattleMapModel.EyesightMassHeight - 1);
			for (int i = startX; i <= endX; ++i)
			{
				for (int j = startY; j <= endY; ++j)
				{
					if (i == x && j == y)
					{
						continue;
					}
					if (eyesightInfo.GetBlockStatus(i, j, BattleEyeSightModel.EyeSightInfo.BlockStatus.Visible))
					{
						ChangeBuildingArea(i, j, true, changeBuildingAreaMargin);
					}
				}
			}
		}

		private void UpdateBuildInfo()
		{
			foreach (var model in BattleBuildingModel.BuildingModels)
			{
				// A building sets the Build bit on its footprint only while the predicate reports
				// it within eyesight for this army's group; otherwise the bit is cleared.
				UpdateBuildInfoModel(model, defaultBuildingMassSize, model.IsAbsoluteWithinEyesight);
			}
			foreach (var model in BattleResourceLandModel.ResourceLands)
			{
				if (model.ResourceAmount > 0)
				{
					UpdateBuildInfoModel(model, defaultBuildingMassSize, model.IsWithinEyesight);
				}
				else
				{
					// A depleted resource land always clears the Build bit on its footprint.
					UpdateBuildInfoModel(model, defaultBuildingMassSize, i => false);
				}
			}
		}

		private void UpdateBuildInfoModel<T>(T targetModel, int massSize, System.Predicate<int> checkWithinEyesight) where T : BattleBasicModel
		{
			var checkResult = false;
			if (checkWithinEyesight(groupId))
			{
				checkResult = true;
			}
			// The footprint is a massSize square anchored at the model's position index.
			var startX = targetModel.GetPositionXIndex();
			var startY = targetModel.GetPositionYIndex();
			var endX = startX + massSize;
			var endY = startY + massSize;
			for (int i = startX; i < endX; ++i)
			{
				for (int j = startY; j < endY; ++j)
				{
					if(checkResult)
					{
						ValidPropertyMapFlag(i, j, (byte)PropertyMapFlag.Build);
					}
					else
					{
						InvalidPropertyMapFlag(i, j, (byte)PropertyMapFlag.Build);
					}
				}
			}

			UpdateBuildLine(startX - 1, startY - 1, endX + 1, endY + 1);
		}

		private void UpdateBuildLine(int startX, int startY, int endX, int endY)
		{
			startX = System.Math.Max(startX, 0);
			startY = System.Math.Max(startY, 0);
			endX = System.Math.Min(endX, BattleMapModel.MapMassWidth);
			endY = System.Math.Min(endY, BattleMapModel.MapMassHeight);

			for(int i = startX; i < endX; ++i)
			{
				for (int j = startY; j < endY; ++j)
				{
					// A pixel is white only for a visible cell without the Build bit; every other
					// cell in the range is repainted black.
					if ((propertyMap[i,j] & (byte)PropertyMapFlag.Visible) != 0 && (propertyMap[i, j] & (byte)PropertyMapFlag.Build) == 0)
					{
						maskTexture.SetPixel(i + textureMargin, j + textureMargin, Color.white);
					}
					else
					{
						maskTexture.SetPixel(i + textureMargin, j + textureMargin, Color.black);
					}
				}
			}
		}

		/// <summary>
		/// Returns true for a buildable cell that has at least one non-buildable cell, or a cell
		/// outside the map, among its 3x3 neighbours.
		/// </summary>
		private bool CheckEdge(int x, int y)
		{
			if (CheckIndex(x, y) == false)
			{
				return false;
			}
			if (CheckBuild(x, y) == false)
			{
				return false;
			}

			int minX = x - 1;
			int minY = y - 1;
			int maxX = x + 1;
			int maxY = y + 1;
			for (int i = minX; i <= maxX; ++i)
			{
				for (int j = minY; j <= maxY; ++j)
				{
					if (!CheckBuild(i, j))
					{
						return true;
					}
				}
			}

			return false;
		}

		private bool CheckBuild(int x, int y)
		{
			if(CheckIndex(x, y) == false)
			{
				return false;
			}

			// A cell is buildable when it is visible and has no Build bit; indices outside the map
			// count as not buildable.
			return (propertyMap[x, y] & (byte)PropertyMapFlag.Visible) != 0 &&
				(propertyMap[x, y] & (byte)PropertyMapFlag.Build) == 0;
		}

		private bool CheckIndex(int x, int y)
		{
			if (x < 0 || y < 0 || x >= BattleMapModel.MapMassWidth || y >= BattleMapModel.MapMassHeight)
			{
				return false;
			}

			return true;
		}

		private void ValidPropertyMapFlag(int x, int y, byte flag)
		{
			// OR sets only the given bit and leaves the other flag unchanged.
			propertyMap[x, y] |= flag;
		}

		private void InvalidPropertyMapFlag(int x, int y, byte flag)
		{
			// AND with the inverted flag clears only that bit.
			propertyMap[x, y] &= (byte)~flag;
		}

		private enum PropertyMapFlag : byte
		{
			None = 0,
			Visible = 1 << 0,
			Build = 1 << 1,
		}

		/// <summary>
		/// Number of mass cells along one side of an eyesight block.
		/// </summary>
		private const int CellSize = 8;
		private const int selfVisibilityMargin = 2;
		private const int defaultBuildingMassSize = 8;

		private static GameObject buildingAreaMaskObject;
		private static BattleBuildingAreaTexture cacheBuildingAreaTexture;

		private Texture2D maskTexture;

		private BattleEyeSightModel.EyeSightInfo eyesightInfo;

		private BattleObjectMapInfo objectMapInfo;

		private byte[,] propertyMap;

		private bool isUpdateTexture;

		private Material flashMaterial;

		private GoTween materialTween;

		private int groupId;

		private static readonly int textureMargin = 1;
		/// <summary>
		/// Number of mass cells by which each visible eyesight block's buildable area extends past
		/// its edges.
		/// </summary>
		private int changeBuildingAreaMargin = 6;
	}
}
