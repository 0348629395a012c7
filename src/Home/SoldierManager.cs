/*
 * Keeps on-screen soldier figures in proportion to the city's soldier counts, capped at
 * SOLDIER_MAX_NUM per soldier-yard building. Init works out a target count per type and creates
 * figures one at a time, each waiting for the previous completion callback, then subscribes to
 * produce events. CreateSoldier can keep the cap by sending a figure of an over-represented type
 * to Leave. It assigns each new figure to the yard with the fewest non-leaving soldiers and builds
 * it through SoldierObject.Create. Figures leave the list through CtrlFinishCallback or Clear.
 * UpdateSoldier tops up counts and rebalances yards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Daughters;
using Sisters;

namespace Home
{
	public class SoldierManager : MonoBehaviour
	{
		/// <summary>
		/// Cap per yard; the total cap is this times the number of pool_soldier buildings, for
		/// example 30 with three yards.
		/// </summary>
		public static int SOLDIER_MAX_NUM = 10;
		/// <summary>
		/// Entries are added in the Create callback and removed in CtrlFinishCallback or Clear.
		/// </summary>
		private List<SoldierObject> soldierObjList = new List<SoldierObject>();

		public IEnumerator Init()
		{
			WaitForEndOfFrame weof = new WaitForEndOfFrame();
			int civId = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
			Dictionary<int, int> soldierCreateList = GetSoldierCreateList();
			yield return weof;
			foreach (KeyValuePair<int, int> kvp in soldierCreateList) {
				for (int i = 0; i < kvp.Value; i++) {
					bool waitProc = false;
					// The completion callback sets waitProc, and the loop yields each frame until
					// it is set, so creations never overlap. CreateSoldier calls the callback even
					// when it skips creating, so the loop cannot stall there.
					CreateSoldier(kvp.Key, true, () => waitProc = true, null, true, true);
					while(!waitProc) yield return weof;
				}
			}
			Model.Instance.DObserver.OnProduceSoldier += OnProduceSoldier;
		}

		void OnDestroy()
		{
			if (Model.Instance == null) return;
			if (Model.Instance.DObserver == null) return;
			// The guards cover teardown after Model or its observer is already gone.
			Model.Instance.DObserver.OnProduceSoldier -= OnProduceSoldier;
		}

		public void Sleep()	{
			foreach (SoldierObject ro in soldierObjList)	{
				ro.Sleep();
			}
		}

		public void WakeUp() {
			foreach (SoldierObject ro in soldierObjList) {
				ro.WakeUp();
			}
		}

		public void ChangeLOD(int index) {
			foreach (SoldierObject ro in soldierObjList)	{
				ro.ChangeLOD(index);
			}
		}

		public void Reload() {
			Clear();
			StartCoroutine(Init());
		}

		public void Clear() {
			foreach (SoldierObject obj in soldierObjList) {
				// ModelObject is the root GameObject made in SoldierObject.Create, so destroying
				// it removes the figure and its components.
				Destroy(obj.ModelObject);
			}
			soldierObjList.Clear();
		}

		public void OnProduceSoldier(int buildId)
		{
			ICity City = Model.Instance.D.City;
			IBuilding buildData = City.GetBuilding(buildId);
			int soldierTypeId = City.GetProduceSoldierBuilding(buildId).SoldierTypeId;
			BuildingObject buildingObj = HomeCtrl.Instance.ObjManager.GetBuildingObject(buildData.BuildingId);
			CheckLoadAssetBundle(soldierTypeId, () => {
				// The figure starts at the producing building's tile and walks to a yard. Passing
				// false for bFixDel means the cap is not enforced for produced soldiers.
				CreateSoldier(soldierTypeId, false, () => SoundManager.Instance.PlaySE("Play_SE_BIRTH"), buildData, false, true);
			}, buildId);
		}

		/// <summary>
		/// Each asset already present, meaning ReserveIfContains returns true, is skipped; missing
		/// ones are queued. Horse assets are checked only when the master names a horse model. If
		/// nothing is missing, compCallback runs at once on the same call.
		/// </summary>
		private void CheckLoadAssetBundle(int typeId, System.Action compCallback, int buildId = -1)
		{
			bool needLoad = false;
			IList<string> loadList = new List<string>(2);
			IList<string> loadTexList = new List<string>(2);
			Sisters.BattleSoldierGraphicMaster soldierGraphicM = Model.Instance.D.DeckService.GetSoldierGraphicMaster(typeId);
			string unitAssetName = Utility.ConvAssetBundleName(soldierGraphicM.Graphic, "unit", true);
			if (!ResourceManager.ReserveIfContains(unitAssetName)) {
				needLoad = true;
				loadList.Add(unitAssetName);
			}
			string texAssetName = Utility.ConvAssetBundleName(soldierGraphicM.SoldierTexture, "tex-b", true);
			if (!ResourceManager.ReserveIfContains(texAssetName)) {
				needLoad = true;
				loadTexList.Add(texAssetName);
			}
			
			string horseModelName = DMUtility.GetHorseModelName(soldierGraphicM.HorseModelType);
			if (horseModelName != null) {
				string horseAssetName = Utility.ConvAssetBundleName(horseModelName, "horse", true);
				if (!ResourceManager.ReserveIfContains(horseAssetName)) {
					needLoad = true;
					loadList.Add(horseAssetName);
				}
				
				string horsetexName = DMUtility.GetHorseTextureName(soldierGraphicM.HorseTextureType);
				string horsetexAssetName = Utility.ConvAssetBundleName(horsetexName, "horse-tex-b", true);
				if (!ResourceManager.ReserveIfContains(horsetexAssetName)) {
					needLoad = true;
					loadTexList.Add(horsetexAssetName);
				}
			}
			
			if (needLoad) {
				BuildingObject buildingObj = null;
				if (buildId != -1) {
					IBuilding buildData = Model.Instance.D.City.GetBuilding(buildId);
					buildingObj = HomeCtrl.Instance.ObjManager.GetBuildingObject(buildData.BuildingId);
					buildingObj.InitLoadingIcon();
				}
				
				// If the unit model and the horse texture are missing, requireCount is 2, and
				// compCallback runs on the second load callback after the loading icon is hidden.
				int requireCount = loadList.Count + loadTexList.Count;
				int loadedCount = 0;
				System.Action<System.Type, string> loadCallBack = (t, n) => {
					if (++loadedCount >= requireCount) {
						if (buildingObj != null) buildingObj.HideLoadingIcon(false);
						compCallback();
					}
				};
				if (loadTexList.Count > 0) {
					ResourceManager.AddLoadRequest<Texture2D>(loadTexList, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, loadCallBack);
				}
				if (loadList.Count > 0) {
					ResourceManager.AddLoadRequest(loadList, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, loadCallBack);
				}
			} else {
				compCallback();
			}
		}

		private void CtrlFinishCallback(BaseObject baseObject)
		{
			foreach (SoldierObject obj in soldierObjList)	{
				if (obj == baseObject) {
					// The break is required: removing from the list and then continuing the
					// foreach would throw.
					soldierObjList.Remove(obj);
					Destroy(obj.ModelObject);
					break;
				}
			}
		}

		public void CreateSoldier(int typeId, bool startMilitaryYard, System.Action compCallback, IBuilding startBuilding = null, bool bFixDel = true, bool cancelFade = false)
		{
			// At the cap, FixDelTarget chooses a type, and the first non-leaving figure of that
			// type is sent to Leave while the new one is still created. If no figure matches, for
			// example when the id is -1, nothing is created and only the callback runs.
			if (bFixDel && soldierObjList.Count >= SOLDIER_MAX_NUM * GetMilitaryYardNum()) {
				int id = FixDelTarget();
				bool bDel = false;
				foreach (var m in soldierObjList) {
					if (id == m.TypeId && !m.Ctrl.IsMode((int)SoldierCtrl.Mode.Leave)) {
						m.Ctrl.Change((int)SoldierCtrl.Mode.Leave);
						bDel = true;
						break;
					}
				}
				if (!bDel) {
					if (compCallback != null) compCallback();
					return;
				}
			}
			Vector3 pos;
			if (startBuilding != null) {
				pos = Util.ConvTileToWorldPos(startBuilding.X, startBuilding.Y);
			} else {
				// A random point in a 200 by 200 area, used only when startMilitaryYard is false.
				pos = new Vector3(Random.Range(0, 200), 0, Random.Range(0, 200));
			}
			IBuilding targetPoolSoldier = GetMilitaryYard();
			if (targetPoolSoldier == null) {
				if (compCallback != null) compCallback();
				return;
			}
			StartCoroutine(SoldierObject.Create(typeId, (obj) => {
				SoldierCtrl ctrl = obj.Ctrl;
				ctrl.shutDownCallBack = CtrlFinishCallback;
				soldierObjList.Add(obj);
				ctrl.LinkMilitaryYard(targetPoolSoldier);
				if (startMilitaryYard) {
					pos = Util.ConvTileToWorldPos(targetPoolSoldier.X, targetPoolSoldier.Y);
					// Spawns within a 25 by 25 square from the yard's tile. cancelFade skips
					// FadeIn and starts in Wander.
					pos.x = Random.Range(pos.x, pos.x + 25);
					pos.y = 0;
					pos.z = Random.Range(pos.z, pos.z + 25);
					ctrl.SetInitPos(pos);
					ctrl.Change(cancelFade ? (int)SoldierCtrl.Mode.Wander : (int)SoldierCtrl.Mode.FadeIn);
				} else {
					ctrl.SetInitPos(pos);
					ctrl.Change((int)SoldierCtrl.Mode.GoMilitaryYard);
				}
				if (compCallback != null) compCallback();
			}, null));
		}

		private int GetMilitaryYardNum()
		{
			return Model.Instance.D.City.GetBuildingIds(Sisters.BuildingCategory.pool_soldier).Count;
		}

		/// <summary>
		/// Counts non-leaving soldiers only for yards whose status is AVAILABLE and returns the
		/// yard with the lowest count. Because the comparison is strict, ties keep the first seen:
		/// with A:3, B:1, C:1 the result is B. With no yards, lowId stays 0 and is passed to
		/// GetBuilding.
		/// </summary>
		private IBuilding GetMilitaryYard()
		{
			List<int> buildIdList = Model.Instance.D.City.GetBuildingIds();
			Dictionary<int, int> result = new Dictionary<int, int>();
			foreach (int buildId in buildIdList) {
				IBuilding build = Model.Instance.D.City.GetBuilding(buildId);
				if (build.Status != BuildingStatus.AVAILABLE) continue;
				if (build.BuildingCategory == BuildingCategory.pool_soldier) result.Add(build.BuildingId, 0);
			}
			foreach (SoldierObject soldierObj in soldierObjList) {
				SoldierCtrl ctrl = soldierObj.Ctrl;
				if (ctrl.IsMode((int)SoldierCtrl.Mode.Leave)) continue;
				IBuilding yard = ctrl.GetMilitaryYard();
				if (result.ContainsKey(yard.BuildingId)) result[yard.BuildingId]++;
			}
			// The value -1 marks that no yard has been seen yet, so the first entry seeds low.
			float low = -1;
			int lowId = 0;
			foreach (var kvp in result) {
				float soldierCount = kvp.Value;
				if (low < 0) {
					low = soldierCount;
					lowId = kvp.Key;
				} else {
					if (soldierCount < low) {
						low = soldierCount;
						lowId = kvp.Key;
					}
				}
			}
			return Model.Instance.D.City.GetBuilding(lowId);
		}

		public void ChangeDisplaySolider(IBuilding targetBuilding, bool isShow)
		{
			for (int i = 0; i < soldierObjList.Count; ++i) {
				SoldierCtrl ctrl = soldierObjList[i].Ctrl;
				if (Util.IsTargetBuilding(ctrl.GetMilitaryYard(), targetBuilding)) {
					ctrl.Change(isShow ? (int)SoldierCtrl.Mode.Show : (int)SoldierCtrl.Mode.Hide, true);
				}
			}
		}

		public void LeaveSoldier(IBuilding targetBuilding)
		{
			for (int i = 0; i < soldierObjList.Count; ++i) {
				SoldierCtrl ctrl = soldierObjList[i].Ctrl;
				if (Util.IsTargetBuilding(ctrl.GetMilitaryYard(), targetBuilding)) {
					ctrl.Change((int)SoldierCtrl.Mode.Leave, true);
				}
			}
		}

		public void UpdateSoldierPosition(int buildingId)
		{
			for (int i = 0; i < soldierObjList.Count; ++i) {
				SoldierCtrl ctrl = soldierObjList[i].Ctrl;
				if(ctrl.GetMilitaryYard().BuildingId == buildingId) {
					ctrl.Change((int)SoldierCtrl.Mode.GoTarget, true);
				}
			}
		}

		public void UpdateSoldier()
		{
			StartCoroutine(UpdateSoldierNum());
			UpdateSoldierYard();
		}

		/// <summary>
		/// Creates only the shortfall per type against non-leaving figures and never removes
		/// surplus. For example, a target of 4 with 2 shown creates two. bFixDel is false, so no
		/// figure is sent away here.
		/// </summary>
		private IEnumerator UpdateSoldierNum()
		{
			WaitForEndOfFrame weof = new WaitForEndOfFrame();
			Dictionary<int, int> showSoldierList = GetShowSoldierList();
			Dictionary<int, int> createSoldierList = GetSoldierCreateList();
			yield return weof;
			foreach (var kvp in createSoldierList) {
				if (!showSoldierList.ContainsKey(kvp.Key)) showSoldierList.Add(kvp.Key, 0);
				for (; showSoldierList[kvp.Key] < kvp.Value; showSoldierList[kvp.Key]++) {
					bool waitProc = false;
					CreateSoldier(kvp.Key, true, () => waitProc = true, null, false);
					while(!waitProc) yield return weof;
				}
			}
		}

		private void UpdateSoldierYard()
		{
			List<int> buildIdList = Model.Instance.D.City.GetBuildingIds();
			Dictionary<int, int> yardNum = new Dictionary<int, int>();
			foreach (int buildId in buildIdList) {
				IBuilding build = Model.Instance.D.City.GetBuilding(buildId);
				if (build.Status != BuildingStatus.AVAILABLE) continue;
				if (build.BuildingCategory == BuildingCategory.pool_soldier) yardNum.Add(build.BuildingId, 0);
			}
			List<SoldierCtrl> showSoldiers = new List<SoldierCtrl>();
			int count = 0;
			for(int i = 0; i < soldierObjList.Count; ++i) {
				SoldierCtrl ctrl = soldierObjList[i].Ctrl;
				if (ctrl.IsMode((int)SoldierCtrl.Mode.Leave)) continue;
				count++;
				IBuilding yard = ctrl.GetMilitaryYard();
				if (yardNum.ContainsKey(yard.BuildingId)) {
					yardNum[yard.BuildingId]++;
					showSoldiers.Add(ctrl);
				}
			}
			// Each yard's share is rounded up, for example 7 soldiers over 2 yards gives 4. A yard
			// holding 6 runs the loop from 2 down to 0, three passes. Each pass relinks the first
			// soldier still tied to that yard, and GetMilitaryYard recounts before every pick.
			int perNum = Mathf.CeilToInt((float)count / (float)yardNum.Count);
			foreach (KeyValuePair<int, int> kvp in yardNum) {
				if (kvp.Value > perNum) {
					for (int i = kvp.Value - perNum; i >= 0; i--) {
						SoldierCtrl ctrl = showSoldiers.Find(s => s.GetMilitaryYard().BuildingId == kvp.Key);
						if (ctrl != null) {
							ctrl.LinkMilitaryYard(GetMilitaryYard());
							ctrl.Change((int)SoldierCtrl.Mode.GoTarget, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns city soldier counts into figure counts. Below the cap each type gets about its own
		/// count. At or above the cap, each type gets floor(share * cap), and the cut-off fractions
		/// are kept. Any type with soldiers gets at least one figure. Any shortfall goes to the
		/// largest fractions. With a cap of 20 and counts A:30, B:10, C:5, the floors are 13, 4 and
		/// 2, summing to 19. B has the largest fraction, .44, so B becomes 5.
		/// </summary>
		private Dictionary<int, int> GetSoldierCreateList()
		{
			int yardNum = GetMilitaryYardNum();
			int totalSoldier = 0;
			Dictionary<int, int> soldierCounts = Model.Instance.D.City.GetSoldierCounts();
			Dictionary<int, float> soldierRate = new Dictionary<int, float>();
			foreach (int v in soldierCounts.Values) {
				totalSoldier += v;
			}
			foreach (KeyValuePair<int, int> kvp in soldierCounts) {
				if (kvp.Value == 0 || totalSoldier == 0) {
					soldierRate.Add(kvp.Key, 0);
				} else {
					soldierRate.Add(kvp.Key, (float)kvp.Value / totalSoldier);
				}
			}
			Dictionary<int, int> result = new Dictionary<int, int>();
			Dictionary<int, float> resultLayer1 = new Dictionary<int, float>();
			List<float> notCreateRateList = new List<float>();
			foreach (KeyValuePair<int, float> kvp in soldierRate) {
				int figureCount = 0;
				if (totalSoldier < SOLDIER_MAX_NUM * yardNum) {
					figureCount = (int)(kvp.Value * totalSoldier);
				} else {
					float per = kvp.Value * SOLDIER_MAX_NUM * yardNum;
					figureCount = (int)per;
					resultLayer1.Add(kvp.Key, per - figureCount);
					notCreateRateList.Add(per - figureCount);
				}
				if (soldierCounts[kvp.Key] > 0 && figureCount <= 0) figureCount = 1;
				result.Add(kvp.Key, figureCount);
			}
			int copyNum = 0;
			foreach (KeyValuePair<int, int> kvp in result) {
				copyNum += kvp.Value;
			}
			if (copyNum < SOLDIER_MAX_NUM * yardNum) {
				int diff = SOLDIER_MAX_NUM * yardNum - copyNum;
				// Sorting ascending puts the largest fraction last. It is matched back to its type
				// by float equality and removed after use, so each fraction adds at most one
				// figure.
				notCreateRateList.Sort();
				for (int i = 0; i < diff; ++i) {
					foreach (KeyValuePair<int, float> kvp in resultLayer1) {
						if (kvp.Value == notCreateRateList[notCreateRateList.Count - 1]) {
							result[kvp.Key]++;
							notCreateRateList.RemoveAt(notCreateRateList.Count - 1);
							break;
						}
					}
				}
			}
			return result;
		} 

		/// <summary>
		/// Counts non-leaving figures per type; types with none are absent from the result.
		/// </summary>
		private Dictionary<int, int> GetShowSoldierList()
		{
			Dictionary<int, int> showSoldierList = new Dictionary<int, int>();
			foreach (SoldierObject soldierObj in soldierObjList) {
				SoldierCtrl ctrl = soldierObj.Ctrl;
				if (ctrl.IsMode((int)SoldierCtrl.Mode.Leave)) continue;
				if (!showSoldierList.ContainsKey(soldierObj.TypeId)) showSoldierList.Add(soldierObj.TypeId, 1);
				else showSoldierList[soldierObj.TypeId]++;
			}
			return showSoldierList;
		}

		/// <summary>
		/// Picks the type whose on-screen share most exceeds its city share. Types with exactly one
		/// figure on screen are skipped so their last figure stays, and -1 means every type was
		/// skipped. With an even split in the city and 7 A and 3 B on screen, A is +0.2 and B is
		/// -0.2, so A is chosen. Ties go to the later entry because of &lt;=.
		/// </summary>
		private int FixDelTarget()
		{
			int showSoldierTotal = 0;
			Dictionary<int, int> showSoldierList = new Dictionary<int, int>();
			foreach (var soldierObj in soldierObjList) {
				if (soldierObj.Ctrl.IsMode((int)SoldierCtrl.Mode.Leave)) continue;
				int id = soldierObj.TypeId;
				if (!showSoldierList.ContainsKey(id)) showSoldierList.Add(id, 1);
				else showSoldierList[id]++;
				showSoldierTotal++;
			}
			int DSoldierTotal = 0;
			Dictionary<int, int> DSoldierCounts = Model.Instance.D.City.GetSoldierCounts();
			foreach (KeyValuePair<int, int> kvp in DSoldierCounts) {
				DSoldierTotal += kvp.Value;
			}
			Dictionary<int, float> DSoldierRate = new Dictionary<int, float>();
			Dictionary<int, float> showSoldierRate = new Dictionary<int, float>();
			foreach (KeyValuePair<int, int> kvp in DSoldierCounts) {
				if (!showSoldierList.ContainsKey(kvp.Key)) showSoldierList.Add(kvp.Key, 0);
				DSoldierRate.Add(kvp.Key, (float)kvp.Value / DSoldierTotal);
				showSoldierRate.Add(kvp.Key, (float)showSoldierList[kvp.Key] / showSoldierTotal);
			}
			int result = -1;
			float lowest = 0;
			foreach (KeyValuePair<int, float> kvp in DSoldierRate) {
				if (showSoldierList.ContainsKey(kvp.Key) && showSoldierList[kvp.Key] == 1) continue;
				if (result == -1) {
					result = kvp.Key;
					lowest = showSoldierRate[kvp.Key] - kvp.Value;
				} else {
					float temp = showSoldierRate[kvp.Key] - kvp.Value;
					if (lowest <= temp) {
						lowest = temp;
						result = kvp.Key;
					}
				}
			}
			return result;
		}
	}
}
