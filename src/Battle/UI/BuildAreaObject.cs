/*
 * Shows the square build area marker on the battle field, places it and keeps its tint in step
 * with whether building there is allowed. Show loads and spawns the prefab and runs Init, which
 * puts the area at the ground point under the screen centre, clamps it to the map, moves it to a
 * walkable spot, scrolls the camera there and creates the anchor child that the ring menu follows.
 * Each frame Update calls CanBuild and swaps between the blue and red textures only when the
 * answer changes.
 */
using System;
using UnityEngine;
using BattleModel;
using DataModel;

namespace Battle.UI {
	public class BuildAreaObject : MonoBehaviour {
		private GameObject mGameObject;
		private Transform mTransform;

		private Renderer[] renderers;
		private Animator anim;

		private GameObject anchorPoint;
		private Bounds areaBounds;
		private Vector3 boundsOffset;

		/// <summary>
		/// Starts true, so the first frame swaps to red only if building is blocked; a first result
		/// of true keeps the prefab's own texture.
		/// </summary>
		private bool prevBuildStatus = true;
		private static readonly float colScaleSize = 1.2f;
		private static readonly int scrollMsec = 200;

		public GameObject CachedGameObject {
			get { return mGameObject ?? (mGameObject = gameObject); }
		}

		public Transform CachedTransform {
			get { return mTransform ?? (mTransform = transform); }
		}

		public GameObject AnchorPoint {
			get { return anchorPoint; }
		}

		public static BuildAreaObject Show() {
			if (!ResourceManager.ReserveIfContains("Effects.unity3d|Effects/Town/town041/town041_l_prefab")) {
				ResourceManager.AddLoadRequest("Effects.unity3d|Effects/Town/town041/town041_l_prefab",
											   Daughters.PriorityEnum.Synchronous,
											   Daughters.LifeTimeEnum.OnLevelChange);
			}
			GameObject go = ResourceManager.Spawn("Effects.unity3d|Effects/Town/town041/town041_l_prefab",
				DisplayObject.BuildingsRootTrans, Daughters.CategoryEnum.Battle, true);

			// Reuses the component a pooled instance already carries, else adds one, and Init runs
			// on each Show so a reused object is placed afresh.
			BuildAreaObject script = go.GetComponent<BuildAreaObject>() ??
				go.AddComponent<BuildAreaObject>();

			script.Init();

			return script;
		}

		public void Close() {
			// Only pooled instances go back to the pool; the anchor child is destroyed and the
			// cached references are cleared.
			if (ResourceManager.IsPoolManaged(mGameObject)) {
				ResourceManager.Unspawn(mGameObject);
			}
			Destroy(anchorPoint);
			anchorPoint = null;
			mGameObject = null;
			mTransform = null;
			renderers = null;
		}

		/// <summary>
		/// 位置を更新
		/// </summary>
		/// <param name="position"></param>
		public void UpdatePosition(Vector3 position) {
			mTransform.localPosition = position;
			// The bounds follow the transform's world position plus the 40-unit offset, since the
			// transform sits at the area's corner rather than its centre.
			areaBounds.center = mTransform.position + boundsOffset;
		}

		/// <summary>
		/// 建築可能か調べる
		/// </summary>
		/// <returns></returns>
		public bool CanBuild() {
			if (CachedTransform == null) {
				Debug.LogError("no initialized BuildAreaObject !!");
				return false;
			}

			// Building needs the spot visible to the player's group and then free of buildings,
			// inviolable territory and heroes; any one hit blocks it.
			if (!BattleEyeSightModel.GetIsVisible(DataModel.BattleCondition.MyArmy.GroupID,
				CachedTransform.position,
				7)) {
				return false;
			}

			var map = BattleObjectMapInfo.Get(DataModel.BattleCondition.MyArmy.GroupID);
			bool isCheckBuilding = map.CheckBuilding(CachedTransform.position,
				BattleConst.BUILDING_MASS_SIZE);

			bool isCheckTerritory = map.CheckInviolability(CachedTransform.position, BattleConst.BUILDING_MASS_SIZE);

			bool isCheckHero = map.CheckHero(areaBounds);

			return !(isCheckBuilding || isCheckTerritory || isCheckHero);
		}

		public void Pause() {
			// Pause and Resume only freeze or restart the animation; the per-frame build check
			// keeps running.
			anim.speed = 0f;
		}

		public void Resume() {
			anim.speed = 1f;
		}

		#region MonoBehaviour method

		private void Update() {
			bool canBuild = CanBuild();
			if (canBuild != prevBuildStatus) {
				ChangeBuildAreaColor(canBuild);
			}

			prevBuildStatus = canBuild;
		}

		#endregion

		private void Init() {
			mTransform = transform;
			mGameObject = gameObject;

			SphereCollider sphereCollider = mGameObject.GetComponent<SphereCollider>();
			if (sphereCollider == null) {
				sphereCollider = mGameObject.AddComponent<SphereCollider>();
			}
			// Radius 40 × 1.2 = 48 and centre (24, 0, 24), so the collider sits offset toward the
			// +x/+z side of the transform.
			float sphereRadius = 40f * colScaleSize;
			Vector3 sphereCenter = new Vector3(sphereRadius, 0f, sphereRadius);
			sphereCollider.radius = sphereRadius;
			sphereCollider.center = sphereCenter * 0.5f;


			areaBounds = new Bounds(Vector3.zero, new Vector3(80f, 0f, 80f));
			boundsOffset = new Vector3(40f, 0f, 40f);

			Plane plane = new Plane(Vector3.up, Vector3.zero);
			// Casts a ray from the screen centre onto the y = 0 plane to find the starting point;
			// if the ray misses, the spawn position is kept.
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
			float distance;
			if (plane.Raycast(ray, out distance)) {
				Vector3 position = ray.GetPoint(distance);
				// Clamping the centre to 40..map size minus 40 keeps the whole area on the map, for
				// example width 500 gives x in 40..460.
				position.x = Mathf.Clamp(position.x, 40f, (int)(DataModel.BattleCondition.MapWidth - 40f));
				position.z = Mathf.Clamp(position.z, 40f, (int)(DataModel.BattleCondition.MapHeight - 40f));
				mTransform.localPosition = position;
			}

			mTransform.localScale = Vector3.one * 2f;

			renderers = GetComponentsInChildren<Renderer>();
			anim = GetComponent<Animator>();

			Utility.SetLayerRecursively(mGameObject, LayerConst.BuildingArea);

			//歩けるか判定
			Pathfinding.AreaNNConstraint nnConstraint = new Pathfinding.AreaNNConstraint(80f, true) {
				constrainArea = true, constrainAroundArea = true, area = (int)AOEPath.EnableArea
			};
			Vector3 halfSize = new Vector3(40f, 0f, 40f);
			Vector3 originalPosition = mTransform.position;
			// Shifts the transform back by half the 80-unit size, so the transform marks a corner
			// while originalPosition stays the area's centre for the walkability test and the
			// camera move.
			mTransform.position -= halfSize;
			if (!AOEPathFinder.Instance.IsPutable(originalPosition, nnConstraint)) {
				//歩けるところに運ばれます。
				mTransform.position = AOEPathFinder.Instance.GetNearestPosition(originalPosition, nnConstraint, true)
					- halfSize;
			}

			//ボタン押下時に、画面中央にくるようにする
			BattleBaseCtrl.Instance.BattleCamera.MoveForTarget(originalPosition, scrollMsec);

			areaBounds.center = mTransform.position + boundsOffset;

			anchorPoint = new GameObject("AnchorPoint");
			Transform anchorTransform = anchorPoint.transform;
			anchorTransform.parent = mTransform;
			anchorTransform.localScale = Vector3.one;
			// Local (20, 0, 20) under the localScale of 2 set above equals the 40-unit
			// boundsOffset, placing the anchor at the bounds centre when the parent is unscaled.
			anchorTransform.localPosition = boundsOffset * 0.5f;
		}

		/// <summary>
		/// 建築エリアのテクスチャ切り替え
		/// </summary>
		/// <param name="bBlue"></param>
		private void ChangeBuildAreaColor(bool bBlue) {
			string resourcePath = (bBlue ? "Effects.unity3d|Effects/Town/town041/town041_light_tex" : "Effects.unity3d|Effects/Town/town041/town041_light_red_tex");

			//テクスチャ切り替え
			if (!ResourceManager.ReserveIfContains(resourcePath)) {
				ResourceManager.AddLoadRequest<Texture>(resourcePath,
														Daughters.PriorityEnum.Synchronous,
														Daughters.LifeTimeEnum.OnLevelChange);
			}
			Texture texture = ResourceManager.Get<Texture>(resourcePath, Daughters.CategoryEnum.Default);
			// If the texture can't be had, the tint is left as it was, though Update still records
			// the new status.
			if (texture == null) {
				return;
			}

			// Every renderer whose name doesn't contain "arrow" gets the texture on all its
			// materials; arrows keep their own look.
			foreach (Renderer renderer in renderers) {
				//矢印除いて
				if (renderer.name.IndexOf("arrow") >= 0) {
					continue;
				}

				int matCount = renderer.materials.Length;
				for (int i = 0; i < matCount; i++) {
					renderer.materials[i].SetTexture("_MainTex", texture);
				}
			}
		}
	}
}
