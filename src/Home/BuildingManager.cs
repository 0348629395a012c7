// ** using **

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using Sisters;
using Daughters;
using System;
using DataModel;

namespace Home {

/// <summary>
/// 建物管理クラス
/// </summary>
public class BuildingManager : MonoBehaviour
{

	#region ** 定数 **

	/// <summary> 1フレームに生成する数</summary>
	const int FrameCreateLimit = 10;
	#endregion

	#region ** 変数 **

	/// <summary>リソース生成インジケータ </summary>
	private BuildGuideCtrl buildGuideCtrl = null;
	/// <summary> 建物グリッド</summary>
	private BuildGridCtrl buildGridCtrl = null;
	/// <summary> 建物データリスト</summary>
	private List<BuildingObject> buildingObjList = new List<BuildingObject>();
	#endregion

	#region ** プロパティ **

	///<summary>建物データリスト</summary>
	public List<BuildingObject> BuildingObjList {
		get { return buildingObjList; }
	}

	///<summary>リソース生成インジケータ </summary>
	public BuildGuideCtrl BuildGuide {
		get { return this.buildGuideCtrl; }
	}

	///<summary>建物グリッド</summary>
	public BuildGridCtrl BuildGrid {
		get { return this.buildGridCtrl; }
	}
	#endregion

	#region ** パブリック関数 **

	/// <summary>
	/// 起動
	/// </summary>
	public void StartUp() {
		foreach(BuildingObject buildingObject in buildingObjList) {
			buildingObject.Ctrl.Change((int)BuildingCtrl.Mode.StateCheck, false);
		}

		//回収可能オブジェクトアイコン表示
		SetActiveResourceIcon(true);
	}

	/// <summary>
	/// 待機
	/// </summary>
	public void Sleep() {
		// The loop breaks after one pass, so only the first element's BuildingsRoot is switched
		// off, and an empty list toggles nothing; WakeUp mirrors this with SetActive(true).
		foreach(BuildingObject buildingObject in buildingObjList) {
			//塔が建物のコリジョンを邪魔する
			buildingObject.BuildingsRoot.SetActive(false);
			break;
		}

		// 内部でBuildingObject.Sleep()が呼ばれる
		foreach(BuildingObject buildingObject in buildingObjList) {
			buildingObject.Sleep();
		}

		// The guide exists only after CreateMyHome has added it, so this check lets Sleep run
		// before the city is built.
		if(this.buildGuideCtrl != null) {
			this.buildGuideCtrl.Hide();
		}
	}

	/// <summary>
	/// Reverses Sleep. It reactivates the root through the first element, wakes each building, and
	/// starts the capture coroutine when the posting service asks for it.
	/// </summary>
	public void WakeUp() {
		foreach(BuildingObject buildingObject in buildingObjList) {
			//塔が建物のコリジョンを邪魔する
			buildingObject.BuildingsRoot.SetActive(true);
			break;
		}

		foreach(BuildingObject buildingObject in buildingObjList) {
			buildingObject.WakeUp();
		}

		// A milestone captured while a screen covered the city is offered for posting with a capture of it.
		if(Model.Instance.D.SnsPostService.ShouldPromptPosting) {
			StartCoroutine(ScreenCaptureSequence());
		}
	}

	/// <summary>
	/// Passes the same index to every building unchanged, with no range check made here.
	/// </summary>
	public void ChangeLOD(int index) {
		foreach(BuildingObject buildingObject in buildingObjList) {
			buildingObject.ChangeLOD(index);
		}
	}


	/// <summary>
	/// 街生成
	/// </summary>
	/// <returns></returns>
	public IEnumerator CreateMyHome() {
		//≪1フレーム待機 エフェクト付属スクリプトがAwakeの初期化を行うため、
		//処理を行うEnumeratorはエフェクトをInstantiate後 最低でも次のフレームから行われなければならない。≫
		var weof = new WaitForEndOfFrame();

		//フレームロード処理
		int required = 0;
		// required counts the buildings started in the current batch, and done counts the
		// completion callbacks received for them.
		int done = 0;

		// The guide is added at once, while the grid is added only after one end-of-frame wait.
		buildGuideCtrl = gameObject.AddComponent<BuildGuideCtrl>();

		yield return weof;
		buildGridCtrl = gameObject.AddComponent<BuildGridCtrl>();

		List<int> ids = Model.Instance.D.City.GetBuildingIds();
		foreach(int id in ids) {

			++required;
			var buildData = Model.Instance.D.City.GetBuilding(id);

			// The lambda runs as compCallback at the very end of CreateBuilding's creation
			// callback, so done rises only after the building has been added to buildingObjList.
			CreateBuilding(buildData, () => ++done);

			// With 25 ids, the coroutine stops after the 10th and 20th building and waits frame by
			// frame until all ten callbacks of that batch have run, then resets both counters. The
			// last 5 are started without any wait, so the coroutine can finish before they are
			// done.
			if(required >= FrameCreateLimit) {

				//読み込みが完了するまで待機
				while(required != done) {
					yield return weof;
				}
				required = 0;
				done = 0;
			}
		}
	}

	/// <summary>
	/// 街生成
	/// </summary>
	/// <returns></returns>
	public IEnumerator CreateOtherHome(IOtherCity otherCity) {
		//≪1フレーム待機 エフェクト付属スクリプトがAwakeの初期化を行うため、
		//処理を行うEnumeratorはエフェクトをInstantiate後 最低でも次のフレームから行われなければならない。≫
		var weof = new WaitForEndOfFrame();

		// Buildings of another city are created one per frame. They get no completion callback and
		// are never added to buildingObjList.
		IList<int> ids = otherCity.GetBuildingIds();

		foreach(int id in ids) {

			IOtherBuilding buildData = otherCity.GetBuilding(id);
			// The building age comes from the civilization of its graphic id, while civ and age
			// come from the city owner's Person.
			CreateBuilding(buildData, otherCity.GetCivilization(buildData.CivilizationGraphicId).Age, otherCity.Person.MainCivilizationID, otherCity.Person.Age);

			yield return weof;
		}
	}

	/// <summary>
	/// 建物すべて削除
	/// </summary>
	public void DeleteAll() {
		// Destroy is given each BuildingObject, and then the list is emptied; Reload repeats the
		// same two steps.
		foreach(BuildingObject building in buildingObjList) {
			Destroy(building);
		}
		this.buildingObjList.Clear();
	}

	/// <summary>
	/// 建物すべて再読み込み
	/// </summary>
	public void Reload() {
		foreach(BuildingObject building in buildingObjList) {
			Destroy(building);
		}
		this.buildingObjList.Clear();

		CreateMyHome();
	}

	/// <summary>
	/// 建物生成
	/// </summary>
	/// <param name="buildData">データ</param>
	/// <param name="compCallback">生成＋演出終了時に呼ばれるコールバック</param>
	public void CreateBuilding(IBuilding buildData, Action compCallback) {
		// Steps inside the callback run in order: soldier count refresh, move collider, shutdown
		// hook, StateCheck, list add, ambient sound, and compCallback last.
		BuildingObject.Create(buildData, (bo) => {
			bo.UpdateProduceSoldierRemainingNumber();
			CreateMoveCollider(bo.ModelObject, buildData.BuildingClassId);
			BuildingCtrl ctrl = bo.Ctrl;

			// When the controller shuts down, CtrlFinishCallback takes this building out of the
			// list and destroys its model.
			ctrl.shutDownCallBack = CtrlFinishCallback;

			// The status change runs before the add, so the building is not yet in buildingObjList
			// while StateCheck is entered.
			ctrl.Change((int)BuildingCtrl.Mode.StateCheck, false);

			buildingObjList.Add(bo);

			// 常駐SE
			Util.PlaySoundAmbientBuilding(buildData.AmbientSE, bo.ModelObject);

			if(compCallback != null) {
				compCallback();
			}
		});
	}

	/// <summary>
	/// 建物生成
	/// </summary>
	/// <param name="buildData">データ</param>
	public void CreateBuilding(IOtherBuilding buildData, int buildAge, int civ, int age) {
		// This building is not registered in buildingObjList and gets no move collider or shutdown
		// hook, so the manager's other methods never see it.
		var buildObject = BuildingOtherObject.Create(buildData, buildAge, civ, age);

		// 常駐SE
		Util.PlaySoundAmbientBuilding(buildData.AmbientSE, buildObject.ModelObject);
	}

	/// <summary>
	/// 建物をタップして生成
	/// </summary>
	/// <param name="buildClassData">生成基データ</param>
	public void CreateBuilding(IBuildingClassData buildClassData, bool bUseItem, System.Action compCallback, int? x = null, int? y = null) {
		// The current civilization is read once, when the call is made, and its age and id are
		// passed to the creation.
		ICivilization civ = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;

		BuildingObject.CreateBeforeBuild(
			buildClassData.BuildingClassID,
			buildClassData.BuildingCategory,
			buildClassData.SelectSE,
			buildClassData.AmbientSE,
			civ.Age, // 生成時は派生自分に見せるは禁止なので現文明を使う
			civ.CivilizationID,
			(bo) => {
				CreateMoveCollider(bo.ModelObject, buildClassData.BuildingClassID);
				BuildingCtrl ctrl = bo.Ctrl;

				// Uses the same removal hook as loaded buildings, so a placed building that shuts
				// down also leaves the list.
				ctrl.shutDownCallBack = CtrlFinishCallback;

				ctrl.IsUseItem = bUseItem;

				buildingObjList.Add(bo);

				// Newly bought buildings start in PlaceSelect with IsMove set. GetMoveTargetObject relies
				// on this flag to find the one being placed.
				ctrl.Change((int)BuildingCtrl.Mode.PlaceSelect, false);
				ctrl.IsMove = true;

				if(compCallback != null) {
					compCallback();
				}
			},
			x,
			y
		);
	}

	/// <summary>
	/// Returns the model of the first building whose IsMove is set, or null when none is set or the
	/// list is empty.
	/// </summary>
	public GameObject GetMoveTargetObject() {
		foreach(BuildingObject buildingObject in buildingObjList) {
			if(buildingObject.Ctrl.IsMove) {
				return buildingObject.ModelObject;
			}
		}
		return null;
	}

	/// <summary>
	/// 文明変更イベント
	/// </summary>
	public void ChangeCivilization() {
		// Every WonderObject gets ShowWonderEffect(-1), whatever the result of the category check
		// below.
		for(int i = 0; i < buildingObjList.Count; ++i) {
			IBuilding build = buildingObjList[i].BuildData;

			WonderObject wonderObject = buildingObjList[i] as WonderObject;
			if(wonderObject != null) {
				wonderObject.ShowWonderEffect(-1);
			}

			// Only the town centre reloads its graphics and plays the change effect and
			// sound.
			if(build.BuildingCategory != BuildingCategory.town_center) {
				continue;
			}

			//変更した文明で見た目データを入れてやる
			string path = DMUtility.GetBuildingGraphic(build.BuildingClassId, build.CivilizationAge, build.CivilizationId);
			// The path is built from the build data's class id, age and civilization id, so it
			// follows whatever civilization the data now holds.
			buildingObjList[i].LoadAssetBundle(path);

			// The effect is placed at the model's local position plus CenterOffset and is passed
			// 2.0f along with the prefab path.
			Vector3 effectPos = buildingObjList[i].ModelObject.transform.localPosition + buildingObjList[i].CenterOffset;
			Util.PlayEffect("Effects/Town/town003/town003_l_prefab", effectPos, 2.0f);
			SoundManager.Instance.PlaySE("Play_SE_CHANGE", null);
		}
	}

	/// <summary>
	/// 建物の文明を変更する
	/// </summary>
	public void ChangeBuildingExterior(int buildId, int civ) {
		// Stops at the first matching id, and changes nothing when no building has that id. The
		// data is updated first, so the controller redraws from the new civilization.
		for(int i = 0; i < buildingObjList.Count; ++i) {
			IBuilding build = buildingObjList[i].BuildData;
			//指定したId以外はスキップ
			if(build.BuildingId != buildId) {
				continue;
			}

			//変更した文明で見た目データを入れてやる
			build.ChangeExterior(civ);
			buildingObjList[i].Ctrl.ChangeExterior();
			break;
		}

	}

	/// <summary>
	/// 回収可能オブジェクトアイコン表示
	/// </summary>
	public void SetActiveResourceIcon(bool isShow, bool isPopAnim = false) {

		// isPopAnim is used only in the show branch. Hiding just clears IsCheckStatus and the
		// recovery icon.
		foreach(BuildingObject buildingObject in buildingObjList) {

			buildingObject.IsCheckStatus = isShow;

			if(isShow) {

				buildingObject.CheckStatusHarvest(isPopAnim);

			} else {
				//非表示
				buildingObject.HideRecoveryIcon();

			}


		}
	}
	#endregion


	#region ** プライベート関数 **

	/// <summary>
	/// 解体処理後終了処理
	/// </summary>
	void CtrlFinishCallback(BaseObject baseObject) {
		// Matches by reference. The break right after Remove ends the foreach, because continuing
		// over the changed list would throw InvalidOperationException.
		foreach(BuildingObject buildingObject in buildingObjList) {
			if(buildingObject == baseObject) {
				buildingObjList.Remove(buildingObject);

				//モデルオブジェクトを今直ぐ破棄
				GameObject.Destroy(buildingObject.ModelObject);
				break;
			}
		}
	}
	#endregion


	#region ** オーバーライド **

	/// <summary>
	/// 時代進化
	/// </summary>
	public void StartAgeEvolution() {

		//対象の建物へ时代进化通知
		foreach(BuildingObject buildingObject in buildingObjList) {
			// Null entries and entries without data are skipped. Only AVAILABLE town centres are
			// switched to Evolution mode.
			if(buildingObject == null || buildingObject.BuildData == null) {
				continue;
			}

			if(buildingObject.BuildData.Status != BuildingStatus.AVAILABLE) {
				continue;
			}

			//時代進化を行う
			if(buildingObject.BuildingCategory == BuildingCategory.town_center) {
				buildingObject.Ctrl.Change((int)BuildingCtrl.Mode.Evolution, false);
			}
		}
	}

	/// <summary>
	/// 時代進化
	/// </summary>
	public void StartAgeEvoEvent(Action callback) {

		BuildingObject townhall = null;
		// Sized to the whole list, since at most every building can pass the filters.
		IList<BuildingObject> effectTarget = new List<BuildingObject>(buildingObjList.Count);

		// The player's current civilization id is read once and compared against each building's
		// graphic civilization below.
		int civilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;

		for(int i =0,l=buildingObjList.Count; i<l; i++) {

			BuildingObject buildingObject = buildingObjList[i];

			if(buildingObject == null || buildingObject.BuildData == null) {
				continue;
			}

			//完成済み以外は対象外
			if(buildingObject.BuildData.Status != BuildingStatus.AVAILABLE) {
				continue;
			}

			//進化エフェクト対象外の場合はスキップ
			if(   buildingObject.BuildingCategory == BuildingCategory.expand_object
			   || buildingObject.BuildingCategory == BuildingCategory.embassy
			   || buildingObject.BuildingCategory == BuildingCategory.marketplace
			   || buildingObject.BuildingCategory == BuildingCategory.wonder
			   || buildingObject.BuildingCategory == BuildingCategory.decoration ) {
				continue;
			}

			//ハーベスタ（資源生産建物）
			if(buildingObject.BuildingCategory != BuildingCategory.town_center
			   && buildingObject.BuildData.CivilizationGraphicId != civilization) {
				// Buildings other than the town centre are kept only when their graphic civilization is
				// the current one, their graphic exists for their age and they are not common
				// buildings.
				continue;
			}

			//ハーベスタ（資源生産建物）
			if(buildingObject.BuildingCategory != BuildingCategory.town_center
			   && !DMUtility.IsExitBuildingGraphic(buildingObject.BuildData.BuildingClassId, buildingObject.BuildData.CivilizationAge) ) {
				continue;
			}
			//ハーベスタ（資源生産建物）
			if(buildingObject.BuildingCategory != BuildingCategory.town_center
			   && DMUtility.IsCommonBuilding(buildingObject.BuildData.BuildingClassId, buildingObject.BuildData.CivilizationAge)) {
				continue;
			}
			//拠点
			if(buildingObject.BuildingCategory == BuildingCategory.town_center) {
				// If several town centres pass the filters, the last one seen
				// becomes townhall. It is still added to effectTarget as well.
				townhall = buildingObject; //拠点だけあとにしたい
			}

			// Every building that passes the filters is added here, town centres included.
			effectTarget.Add(buildingObject);
		}

		//拠点が無い場合は終了
		if(townhall == null) {
			// When no town centre passes the filters, no effect plays and callback is never
			// invoked.
			return;
		}


		//進化前の建物を演出で見せるので壊し忘れ厳禁
		townhall.Ctrl.OnAgeEvoEvent(() => {
			//エフェクト表示
			for(int i =0,l=effectTarget.Count; i<l; i++) {
				effectTarget[i].Ctrl.AgeEvolveEffectShow();
			}

			if(callback != null) {
				callback();
				// Clearing the captured variable makes callback run at most once, even if this
				// lambda is invoked again.
				callback = null;
			}

			Util.PlayBGM(-1);//OP_GROWUPの再生終了後、BGMを流す

			//進化後リソースを更新
			UISceneManager.Instance.ResourcesUI.RefreshLabels();
		});
	}

	/// <summary>
	/// Acts on the first building with a matching id: Train mode when isStart is true, Normal mode
	/// otherwise. Null entries are skipped.
	/// </summary>
	public void TrainSoldier(int buildId, bool isStart) {
		for(int i = 0; i < buildingObjList.Count; ++i) {
			var build = buildingObjList[i];
			if(build == null) {
				continue;
			}

			//指定したId以外はスキップ
			if(build.BuildData.BuildingId != buildId) {
				continue;
			}

			if(isStart) {
				// 生産演出開始
				buildingObjList[i].Ctrl.Change((int)BuildingCtrl.Mode.Train, false);
			}
			else {
				// 生産開始しない
				buildingObjList[i].Ctrl.Change((int)BuildingCtrl.Mode.Normal, false);
			}
			break;
		}
	}

	/// <summary>
	/// Linear search that returns the first building with the given id, or null when there is none.
	/// </summary>
	public BuildingObject GetBuildingObject(int buildId) {
		foreach(BuildingObject buildingObject in buildingObjList) {
			if(buildingObject.BuildData.BuildingId == buildId) {
				return buildingObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Only the four resource-producing categories are considered. posList is keyed by screen
	/// depth, so when two buildings share exactly the same z value, the one met first keeps the
	/// slot.
	/// </summary>
	public void AdjustHeadIconDepth(SortedList<float, GameObject> posList) {
		foreach(BuildingObject buildingObject in buildingObjList) {
			if(buildingObject.BuildingCategory != BuildingCategory.produce_resource_food
			   && buildingObject.BuildingCategory != BuildingCategory.produce_resource_wood
			   && buildingObject.BuildingCategory != BuildingCategory.produce_resource_stone
			   && buildingObject.BuildingCategory != BuildingCategory.produce_resource_gold) {
				continue;
			}

			// 座標の計算
			Vector3 localPos = buildingObject.transform.localPosition + buildingObject.CenterOffset;

			// 画面上の座標を計算
			Vector3 screenPos = Camera.main.WorldToScreenPoint(localPos);

			// アイコンを表示するかしないか
			if(posList.ContainsKey(screenPos.z) == false) {
				posList.Add(screenPos.z, buildingObject.ModelObject);
			}
		}
	}


	/// <summary>
	/// Waits 2.2 seconds, captures the screen, waits one more frame, and then opens the post dialog
	/// only if capture is implemented. The dialog's creation callback is empty.
	/// </summary>
	IEnumerator ScreenCaptureSequence() {
		yield return new WaitForSeconds(2.2f);

		yield return StartCoroutine(SNSScreenCapture.CaptureScreen(null));
		yield return null;

		if(SNSScreenCapture.IsImplemented) {
			//投稿ダイアログ表示
			UISceneManager.Instance.AddScreen(
				"Prefabs/SceneHome/UI/SNSPostDialog",
				new TransitionDialog(),
				CategoryEnum.Common,
				(go) => {
				}
			);
		}
	}

	/// <summary>
	/// Adds a child object at the model's origin on the BuildingMove layer, carrying a box collider
	/// whose bounds depend on the building size.
	/// </summary>
	private void CreateMoveCollider(GameObject go, int buildingClassId) {
		GameObject colliderBlock = new GameObject("move_collider");
		BoxCollider c = colliderBlock.AddComponent<BoxCollider>();
		colliderBlock.transform.parent = go.transform;
		colliderBlock.transform.localPosition = Vector3.zero;
		Utility.SetLayerRecursively(colliderBlock, LayerConst.BuildingMove);

		int size = Model.Instance.D.City.GetBuildingSize(buildingClassId);
		// For size 2, the center is (10,5,10) and the size is (50,10,50). Sizes other than 1, 2 or
		// 4 keep BoxCollider's default bounds.
		switch(size) {
			case 1:
				c.center = new Vector3(5, 5, 5);
				c.size = new Vector3(40, 10, 40);
				break;
			case 2:
				c.center = new Vector3(10, 5, 10);
				c.size = new Vector3(50, 10, 50);
				break;
			case 4:
				c.center = new Vector3(20, 5, 20);
				c.size = new Vector3(80, 10, 80);
				break;
		}
	}
	#endregion
}
}
