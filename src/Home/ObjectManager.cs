/*
 * Builds the home scene's object managers as components on this GameObject, in a fixed order
 * spread over several frames by the Init coroutine, then forwards building, worker, soldier and
 * icon calls to them. Buildings are created first, then soldiers (only in the player's own home),
 * then workers. Carpenter requests that come in before the worker manager exists are queued and
 * replayed one at a time at the end of Init. IsInitComp turns true only after that replay, and
 * Update re-orders icon depths every frame from then on.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Home.Animal;
using DataModel;

namespace Home
{
	public class ObjectManager : MonoBehaviour
	{
		/// <summary>
		/// Icon depths start at -3 and drop by 3 per target, so the nth icon in sort order,
		/// counting from 0, gets -3 - 3n.
		/// </summary>
		int DepthBase = -3;
		int DepthInterval = 3;
		
		HomeCtrl homeCtrl;

		BuildingManager buildingManager;

		SoldierManager soldierManager;

		WorkerManager workerManager;

		#region CityEnter

		/// <summary>
		/// Only the building is stored, so Init replays each entry with the current civilization,
		/// start index 0 and its own completion callback.
		/// </summary>
		Queue<IBuilding> carpenterQueue;

		bool isInitComp = false;


		/// <summary>
		/// 都市ロードが完了しているか
		/// </summary>
		public bool IsInitComp { get { return isInitComp; } }
		#endregion

		// Use this for initialization
		void Start()
		{
			StartCoroutine(Init());
		}
		
		IEnumerator Init()
		{
			// One WaitForEndOfFrame is reused for every yield, so each manager's setup lands on a
			// later frame.
			var wait = new WaitForEndOfFrame();

			homeCtrl = HomeCtrl.Instance;

			yield return wait;

			buildingManager = this.gameObject.AddComponent<BuildingManager>();

			yield return wait;
			
			// Soldiers exist only in the player's own home, so soldierManager stays null when
			// visiting another city; methods below guard with IsMyHome or a null check.
			if (homeCtrl.IsMyHome)
			{
				yield return this.StartCoroutine(buildingManager.CreateMyHome());

				soldierManager = this.gameObject.AddComponent<SoldierManager>();

				yield return this.StartCoroutine(soldierManager.Init());
			}
			else
			{
				yield return this.StartCoroutine(buildingManager.CreateOtherHome(homeCtrl.OtherCity));
			}

			// Until this assignment, CreateCarpenter calls land in carpenterQueue instead of
			// reaching the worker manager.
			workerManager = this.gameObject.AddComponent<WorkerManager>();

			//他
			AnimalManager.Initialize();

			#region CityEnter
			if (carpenterQueue != null)
			{
				var currentCivilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
				var createCount = 0;
				// The count is read once; workerManager is now set, so CreateCarpenter no longer
				// enqueues and the loop drains exactly the buildings queued so far.
				var queueCount = carpenterQueue.Count;
				while (createCount < queueCount)
				{
					var compFlg = false;
					var building = carpenterQueue.Dequeue();

					// Each carpenter must report completion through compFlg before the next one
					// starts; if the callback never fires, Init never finishes and isInitComp
					// stays false.
					CreateCarpenter(currentCivilization, building, 0, () =>
					{
						compFlg = true;
					});

					// 作成が完了するまで待つ
					while (!compFlg)
					{
						yield return wait;
					}
					++createCount;
				}
			}
			#endregion

			isInitComp = true;

			yield break;
		}

		/// <summary>
		/// Valid only after Init has created workerManager; earlier calls would dereference null.
		/// </summary>
		public void InitWorker()
		{
			StartCoroutine(workerManager.Init());
		}

		// Update is called once per frame
		void Update()
		{
			if (isInitComp)
			{
				AdjustHeadIconDepth();
			}
		}

		void OnDestroy()
		{
			AnimalManager.Destroy();
		}

		public void StartUp()
		{
			buildingManager.StartUp();
		}

		public void Sleep()
		{
			// Each manager is disabled before Sleep and re-enabled before WakeUp; soldiers are
			// touched only in the player's own home.
			buildingManager.enabled = false;

			buildingManager.Sleep();

			workerManager.enabled = false;

			workerManager.Sleep();

			if (homeCtrl.IsMyHome)
			{
				soldierManager.enabled = false;

				soldierManager.Sleep();
			}
		}

		public void WakeUp()
		{
			buildingManager.enabled = true;

			buildingManager.WakeUp();

			workerManager.enabled = true;

			workerManager.WakeUp();

			if (homeCtrl.IsMyHome)
			{
				soldierManager.enabled = true;

				soldierManager.WakeUp();
			}
		}

		public void Reload()
		{
			buildingManager.Reload();

			// Unity object truthiness skips a soldier manager that is missing or destroyed; the
			// home path-finding scan is refreshed afterwards.
			if (homeCtrl.IsMyHome && soldierManager)
			{
				soldierManager.Reload();
			}

			AOEPathFinder.Instance.UpdateScan(AOEPathFinder.SceneType.Home, null);
		}

		public void ChangeLOD(int index)
		{
			buildingManager.ChangeLOD(index);

			workerManager.ChangeLOD(index);
			
			if (homeCtrl.IsMyHome)
			{
				soldierManager.ChangeLOD(index);
			}
		}

		#region 奥行き調整
		/// <summary>
		/// Both managers add objects to one list sorted by float key; walking it assigns -3, -6, -9
		/// and so on, so lower keys get higher depths. ResourceObject sets its recovery icon,
		/// otherwise VisitorObject its head icon, and any other entry still uses up a depth step.
		/// </summary>
		void AdjustHeadIconDepth()
		{
			var targetList = new SortedList<float, GameObject>();

			// 走査
			buildingManager.AdjustHeadIconDepth(targetList);
			workerManager.AdjustHeadIconDepth(targetList);

			// Depthの調整
			int currentDepth = DepthBase;
			foreach (var target in targetList)
			{
				var resObj = target.Value.GetComponent<ResourceObject>();
				if (resObj != null)
				{
					resObj.SetRecoveryIconDepth(currentDepth);
				}
				else
				{
					var visitorObj = target.Value.GetComponent<VisitorObject>();
					if (visitorObj != null) visitorObj.SetHeadIconDepth(currentDepth);
				}

				currentDepth -= DepthInterval;
			}
		}
		#endregion


		public void OnBuild(int buildId)
		{
			workerManager.OnBuild(buildId);
		}

		#region CityEnter
		/// <summary>
		/// Forwards straight to workerManager once it exists; before that, civId, startPosIndex and
		/// compCallback are discarded.
		/// </summary>
		public void CreateCarpenter(int civId, IBuilding targetBuilding, int startPosIndex = 0, System.Action compCallback = null)
		{
			if (this.workerManager != null) this.workerManager.CreateCarpenter(civId, targetBuilding, startPosIndex, compCallback);
			else
			{
				if (this.carpenterQueue == null) this.carpenterQueue = new Queue<IBuilding>();
				this.carpenterQueue.Enqueue(targetBuilding);
			}
		}

		#endregion

		public void UpdateWorkerPath()
		{
			workerManager.UpdateWorkerPath();
		}

		/// <summary>
		/// The soldier methods below return silently when soldierManager is null, as in another
		/// player's home.
		/// </summary>
		public void UpdateSoldierPosition(int buildingId)
		{
			if (soldierManager == null)
			{
				return;
			}

			soldierManager.UpdateSoldierPosition(buildingId);
		}

		public void ChangeDisplaySolider(IBuilding targetBuilding, bool isShow)
		{
			if (soldierManager == null)
			{
				return;
			}

			soldierManager.ChangeDisplaySolider(targetBuilding, isShow);
		}

		public void LeaveSoldier(IBuilding targetBuilding)
		{
			if (soldierManager == null)
			{
				return;
			}
			
			soldierManager.LeaveSoldier(targetBuilding);
		}

		public void UpdateSoldier()
		{
			if (soldierManager == null)
			{
				return;
			}

			soldierManager.UpdateSoldier();
		}

		public void ClearSoldier()
		{
			if (soldierManager == null)
			{
				return;
			}

			soldierManager.Clear();
		}

		/// <summary>
		/// 移動新規
		/// </summary>
		public GameObject GetMoveTargetObject()
		{
			return buildingManager.GetMoveTargetObject();
		}

		public void CreateBuilding(IBuildingClassData buildClassData, bool bUseItem, System.Action compCallback = null, int? x = null, int? y = null)
		{
			buildingManager.CreateBuilding(buildClassData, bUseItem, compCallback, x, y);
		}
		
		/// <summary>
		/// 文明を切り替え
		/// </summary>
		public void ChangeCivilization()
		{
			buildingManager.ChangeCivilization();

			workerManager.ChangeCivilization();
		}

		/// <summary>
		/// 建物の外観変更
		/// </summary>
		public void ChangeBuildingExterior(int buildId, int civ)
		{
			buildingManager.ChangeBuildingExterior(buildId, civ);
		}

		public void SetActiveIcon(bool isShow)
		{
			buildingManager.SetActiveResourceIcon(isShow, false);

			workerManager.SetActiveHeadIcon(isShow);
		}

		public void StartAgeEvolution()
		{
			buildingManager.StartAgeEvolution();

            LocalPushService.Post(Model.Instance.D.City.PlayerCivilization.CurrentCivilization);
		}

		public void StartAgeEvoEvent(System.Action callback)
		{
			buildingManager.StartAgeEvoEvent(callback);
		}

		public void TrainSoldier(int buildId, bool isStart)
		{
			buildingManager.TrainSoldier(buildId, isStart);
		}

		/// <summary>
		/// HomeのBuildingObject
		/// </summary>
		/// <param name="buildId"></param>
		/// <returns></returns>
		public BuildingObject GetBuildingObject(int buildId)
		{
			return buildingManager.GetBuildingObject(buildId);
		}

		/// <summary>
		/// HomeのBuildingObjectのList
		/// </summary>
		/// <param name="buildClassId"></param>
		/// <returns></returns>
		public IList<BuildingObject> GetBuildingObjectList(int buildClassId)
		{
			// Skips objects without BuildData and returns a new list, possibly empty.
			return buildingManager.BuildingObjList.FindAll((BuildingObject obj) =>{ return obj.BuildData != null && obj.BuildData.BuildingClassId == buildClassId; });
		}

		public int GetBuildingNum()
		{
			return buildingManager.BuildingObjList.Count;
		}

		public BuildingObject GetBuildingTarget(int index)
		{
			if (index < 0 || buildingManager.BuildingObjList.Count <= index) { return null; }
			return buildingManager.BuildingObjList[index];
		}

		/// <summary>
		/// An out-of-range index gives the zero vector; otherwise the result is the building's
		/// local position plus its CenterOffset.
		/// </summary>
		public Vector3 GetBuildingPos(int index)
		{
			Vector3 targetnPos = new Vector3(0, 0, 0);
            if (index < 0 || buildingManager.BuildingObjList.Count <= index)
            {
	            return targetnPos;
            }

			return buildingManager.BuildingObjList[index].CachedTransform.localPosition + buildingManager.BuildingObjList[index].CenterOffset;
		}
	}
}
