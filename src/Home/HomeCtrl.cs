using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Daughters;
using DataModel;
using LevelUp;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// Controller of the Home scene ("Ctrl (Home)"): loads the city through HomeLoader, hosts it
	/// (objects, camera, top UI, city events) and tracks what the player is doing in it. The same
	/// scene shows another player's city when ChangeOtherHome asked for it.
	/// </summary>
	public class HomeCtrl : BaseCtrl, ISleeper
	{
		public enum Status
		{
			/// <summary>Before Start.</summary>
			None,
			/// <summary>Loading the city.</summary>
			PreStart,
			/// <summary>The city is up; its opening effects are still running.</summary>
			StartHomeEvent,
			/// <summary>Free to play.</summary>
			Home,
			/// <summary>A building is selected and its menu is open.</summary>
			SelectBuilding,
			/// <summary>A building is being placed or moved.</summary>
			MoveBuilding,
			/// <summary>An event or effect holds the city; input waits.</summary>
			CtrlOther,
		}

		private const string ObjectName = "Ctrl (Home)";

		/// <summary>
		/// The player whose city the next Home scene shows; 0 for the own city.
		/// </summary>
		private static int visitPersonId;

		public static HomeCtrl Instance { get; private set; }

		public Status CurrentStatus { get; private set; }

		public bool IsMyHome { get; private set; }

		/// <summary>
		/// The visited player's id (0 in the own city).
		/// </summary>
		public int PersonId { get; private set; }

		/// <summary>
		/// The visited city; HomeLoader sets it when its data arrives.
		/// </summary>
		public IOtherCity OtherCity { get; set; }

		/// <summary>
		/// False while the city's objects must not be picked (tutorials, effects).
		/// </summary>
		public bool IsPickObjectEnable { get; set; }

		public ObjectManager ObjManager { get; private set; }

		public HomeCamera CameraCtrl { get; private set; }

		public BuildingObject SelectBuildingObject { get; private set; }

		public HomeTopUI HomeTopUi { get { return HomeTopUI.Instance; } }

		private HomeLoader loader;
		private EventManager eventManager;
		private Status statusBeforeEvent = Status.Home;
		private bool pickBeforeEvent = true;

		/// <summary>
		/// Civilization level the player has last been shown, the "before" of a level-up effect.
		/// </summary>
		private int shownCivilizationLevel;

		private void Awake()
		{
			name = ObjectName;
			Instance = this;
			CurrentStatus = Status.None;
			IsMyHome = visitPersonId == 0;
			PersonId = visitPersonId;
			IsPickObjectEnable = true;
		}

		private void Start()
		{
			AwakeCtrl();
			CurrentStatus = Status.PreStart;
			loader = gameObject.AddComponent<HomeLoader>();
			loader.LoadHomeBegin(() => StartCoroutine(SetupCity()));
		}

		private void OnDestroy()
		{
			if (Instance == this) { Instance = null; }
			HomeTopUI.Hide();
		}

		/// <summary>
		/// Builds the city once its resources are loaded, then hands it to the player.
		/// </summary>
		private IEnumerator SetupCity()
		{
			CameraCtrl = FindObjectOfType(typeof(HomeCamera)) as HomeCamera;
			if (CameraCtrl == null)
			{
				Camera main = Camera.main;
				GameObject cameraObject = main != null ? main.gameObject : new GameObject("Main Camera", typeof(Camera));
				CameraCtrl = cameraObject.AddComponent<HomeCamera>();
			}
			ObjManager = gameObject.AddComponent<ObjectManager>();
			while (!ObjManager.IsInitComp) { yield return null; }

			loader.HideLoadingScreen();
			// The home screen, on the UI root (the screens, the top UI and the tutorial lie under it),
			// makes itself the root of the UI stack when it wakes.
			NGUIToolsAOE.GetUIRoot().AddComponent<UIHomeScene>();
			// The header that the home screen brings starts from the player's resources.
			if (IsMyHome && UISceneManager.Instance.ResourcesUI != null) { UISceneManager.Instance.ResourcesUI.DirectRefreshLabels(); }
			CurrentStatus = Status.StartHomeEvent;
			ObjManager.StartUp();
			if (IsMyHome)
			{
				ObjManager.InitWorker();
				HomeTopUI.Show();
				// The local notifications of the city's timers, which a returning player's buildings
				// post and cancel (a new player's start after the city tutorial's clear screen).
				LocalPushService.InitializeIfNeeded();
				shownCivilizationLevel = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Level;
				eventManager = gameObject.AddComponent<EventManager>();
				eventManager.Initialize();
				if (!Util.IsPlayBGM()) { Util.PlayBGM(); }
			}
			else
			{
				SoundManager.Instance.PlayBGM(string.Format("Play_BGM_NAISEI_AGE_{0}", OtherCity.Person.Age));
			}
			// The city shows as the clouds part over its town centre, where the camera is placed.
			bool shown = false;
			gameObject.AddComponent<CloudEffectCtrl>().Play((int)CloudEffectCtrl.Mode.ZoomOut, CameraCtrl.GetComponent<Animator>(), () => shown = true);
			while (!shown) { yield return null; }
			// One frame for the root screen and the top UI to settle before input is taken.
			yield return null;
			CurrentStatus = Status.Home;
			// The home screen keeps the header's buttons off through its first show; then they are
			// the player's, unless a tutorial holds them (its end gives them back).
			HeaderUI header = UISceneManager.Instance.ResourcesUI;
			if (!IsMyHome || header == null) { yield break; }
			while (header.Status == BasicUIState.Showing) { yield return null; }
			if (!TutorialUI.IsShow) { header.SetEnable(true); }
		}

		#region visiting

		/// <summary>
		/// Reloads the Home scene with another player's city.
		/// </summary>
		public void ChangeOtherHome(int personId)
		{
			visitPersonId = personId;
			ChangeHome();
		}

		/// <summary>
		/// Back from a visit to the own city.
		/// </summary>
		public void ChangeMyHome()
		{
			visitPersonId = 0;
			ChangeHome();
		}

		private void ChangeHome()
		{
			CurrentStatus = Status.CtrlOther;
			IsPickObjectEnable = false;
			Game.Instance.ChangeScene(SceneName.Home, true);
		}

		#endregion

		#region input and selection

		/// <summary>
		/// The city takes taps only while the player is free to act and no screen or indicator is
		/// over it (a building menu may be).
		/// </summary>
		public bool CanReceiveInput()
		{
			if (CurrentStatus != Status.Home && CurrentStatus != Status.SelectBuilding && CurrentStatus != Status.MoveBuilding) { return false; }
			var manager = UISceneManager.Instance;
			if ((manager.State & UISceneManager.StateEnum.KuruKuru) == UISceneManager.StateEnum.KuruKuru) { return false; }
			return manager.Current == manager.Root || manager.Current is HomeBuildMenuUI;
		}

		/// <summary>
		/// Selects a building and opens its menu.
		/// </summary>
		public void SelectBuliding(BuildingObject buildingObject, IBuilding buildData)
		{
			if (SelectBuildingObject != null && SelectBuildingObject != buildingObject)
			{
				SelectBuildingObject.HideBuildingGuide();
			}
			SelectBuildingObject = buildingObject;
			CurrentStatus = Status.SelectBuilding;
			HomeBuildMenuUI.Preload(buildData.BuildingCategory, () =>
			{
				// The selection may have been released while the menu loaded.
				if (SelectBuildingObject != buildingObject) { return; }
				HomeBuildMenuUI.Hide();
				UISceneManager.Instance.AddScreen("Prefabs/SceneHome/UI/BuildMenu/BuildMenuUI", new TransitionBottom(), CategoryEnum.Home,
					go => go.GetComponent<HomeBuildMenuUI>().Setup(buildingObject));
			});
		}

		/// <summary>
		/// Deselects the building and closes its menu; calling it again does nothing.
		/// </summary>
		public void ReleaseBuliding()
		{
			if (SelectBuildingObject != null)
			{
				SelectBuildingObject.HideBuildingGuide();
				SelectBuildingObject = null;
			}
			if (CurrentStatus == Status.SelectBuilding) { CurrentStatus = Status.Home; }
			var menu = UISceneManager.Instance.Current as HomeBuildMenuUI;
			if (menu != null && menu.Status == BasicUIState.Active) { HomeBuildMenuUI.Hide(); }
		}

		/// <summary>
		/// A building is being placed: the city UI goes away until it is put down.
		/// </summary>
		public void DisableAllGui()
		{
			// The building being put down keeps its guide: only the selection and its menu go.
			SelectBuildingObject = null;
			ReleaseBuliding();
			CurrentStatus = Status.MoveBuilding;
			HomeTopUI.ButtonAllDisable();
			if (UISceneManager.Instance.ResourcesUI != null) { UISceneManager.Instance.ResourcesUI.SetEnable(false); }
		}

		public void EnableAllGui()
		{
			if (CurrentStatus == Status.MoveBuilding) { CurrentStatus = Status.Home; }
			HomeTopUI.RestoreStock();
			if (UISceneManager.Instance.ResourcesUI != null) { UISceneManager.Instance.ResourcesUI.SetEnable(true); }
		}

		/// <summary>
		/// Starts placing a new building: args are the building class (IBuildingClassData) or a
		/// building item (IMyBuildingItem), and optionally the tile x and y to put it on.
		/// </summary>
		public void OnConstructionCallback(List<object> args)
		{
			var item = args[0] as IMyBuildingItem;
			IBuildingClassData building = item != null ? item.Building : (IBuildingClassData)args[0];
			int? x = args.Count > 2 ? (int?)args[1] : null;
			int? y = args.Count > 2 ? (int?)args[2] : null;
			ReleaseBuliding();
			ObjManager.CreateBuilding(building, item != null, null, x, y);
		}

		public void TrainSoldier(int buildingId, bool isStart)
		{
			ObjManager.TrainSoldier(buildingId, isStart);
		}

		/// <summary>
		/// A tutorial is over: the city tutorial's end shows its clear screen (which clears it and
		/// gives the city back to the player); after another, the city takes input again.
		/// </summary>
		public void EndTutorial()
		{
			if (Model.Instance.TutorialModel.Progress == TutorialModel.ProgressEnum.CityTutorial)
			{
				TutorialClearScreen.Show();
				return;
			}
			IsPickObjectEnable = true;
			HomeTopUI.RestoreStock();
			var header = UISceneManager.Instance.ResourcesUI;
			if (header != null)
			{
				header.MenuButton.isEnabled = true;
				header.CivButton.isEnabled = true;
			}
		}

		#endregion

		#region events and effects

		/// <summary>
		/// An event (a visitor, a tutorial move) takes the city over until EventEnd.
		/// </summary>
		public void EventStart()
		{
			if (CurrentStatus != Status.CtrlOther)
			{
				statusBeforeEvent = CurrentStatus == Status.SelectBuilding ? Status.Home : CurrentStatus;
				pickBeforeEvent = IsPickObjectEnable;
			}
			ReleaseBuliding();
			CurrentStatus = Status.CtrlOther;
			IsPickObjectEnable = false;
		}

		public void EventEnd()
		{
			CurrentStatus = statusBeforeEvent;
			IsPickObjectEnable = pickBeforeEvent;
		}

		/// <summary>
		/// A civilization level-up happened in the city; its effect waits until the experience
		/// effect in the header ends (WaitProductionEnd). It is noted in PlayerPrefs, so it is still
		/// shown after a restart.
		/// </summary>
		public void WaitProductionStart()
		{
			var civilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
			if (string.IsNullOrEmpty(PlayerPrefs.GetString(PrefKey.PLAY_CIVILIZATIOM_LEVELUP, null)))
			{
				PlayerPrefs.SetString(PrefKey.PLAY_CIVILIZATIOM_LEVELUP, civilization.CivilizationID + "," + shownCivilizationLevel);
				PlayerPrefs.Save();
			}
			EventStart();
		}

		public void WaitProductionEnd()
		{
			EventEnd();
			// The level-up took the city's touches and the header's buttons before this wait began
			// (BuildingObject.PlayCivExpEffect): they come back with its end.
			IsPickObjectEnable = true;
			UISceneManager.Instance.ResourcesUI.SetEnable(true);
			if (eventManager != null) { eventManager.CheckEventPlayerCivilization(); }
		}

		/// <summary>
		/// Shows the pending civilization level-up, if any, then calls callback.
		/// </summary>
		public void CheckAndSetProductionCivilizationLevelUp(Action callback)
		{
			string noted = PlayerPrefs.GetString(PrefKey.PLAY_CIVILIZATIOM_LEVELUP, null);
			PlayerPrefs.DeleteKey(PrefKey.PLAY_CIVILIZATIOM_LEVELUP);
			PlayerPrefs.Save();
			string[] values = string.IsNullOrEmpty(noted) ? new string[0] : noted.Split(',');
			int civilizationId, before;
			if (values.Length != 2 || !int.TryParse(values[0], out civilizationId) || !int.TryParse(values[1], out before))
			{
				callback();
				return;
			}
			StartProduction();
			CivilLevelUpUI.Show(CategoryEnum.Civilization, ui =>
			{
				ui.Initialize(CivilLevelUpParam.Of(civilizationId, before));
				ui.HandleNextButton += () =>
				{
					shownCivilizationLevel = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Level;
					EndProduction(callback);
				};
			});
		}

		/// <summary>
		/// The age evolution of the city: the town centre's effect, then the new age's look.
		/// </summary>
		public void SetProductionAgeEvolve(Action callback)
		{
			StartProduction();
			ObjManager.StartAgeEvoEvent(() => EndProduction(callback));
		}

		/// <summary>
		/// A civilization was unlocked: its announcement until the player taps it away.
		/// </summary>
		public void SetProductionCivilizationUnlock(int civilizationId, Action callback)
		{
			StartProduction();
			Transform parent = NGUIToolsAOE.GetUIRoot().transform;
			GameObject go = ResourceManager.Spawn("Prefabs/Civilization/CivilizationUnlockEffect", parent, CategoryEnum.Civilization);
			NGUIToolsAOE.SetUnifiedAnchorsToZero(go.GetComponent<UIWidget>(), parent);
			var effect = go.GetComponent<CivilizationUnlockEffect>();
			effect.HandleUnspawn += () => EndProduction(callback);
			effect.Setup(Model.Instance.D.City.PlayerCivilization.GetPlayerCivilizationList().First(c => c.CivilizationID == civilizationId));
		}

		/// <summary>
		/// Objectives were achieved: their clear effects one after another.
		/// </summary>
		public void SetProductionObjectiveClear(IList<IPersonObjective> objectives, Action callback)
		{
			StartProduction();
			ObjectiveClearEffect.Show(objectives, () => EndProduction(callback));
		}

		/// <summary>
		/// The player changed civilization: the city takes its look, the header its level, and a new
		/// age its music.
		/// </summary>
		public void SetProductionChangeCivilization(int beforeAge)
		{
			ObjManager.ChangeCivilization();
			UISceneManager.Instance.ResourcesUI.RefreshLabels();
			Util.PlayBGM(beforeAge);
			shownCivilizationLevel = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Level;
			if (HomeTopUI.Instance != null) { HomeTopUI.Instance.RefreshBuildableNum(); }
			if (eventManager != null) { eventManager.CheckEventPlayerCivilization(); }
		}

		private void StartProduction()
		{
			EventStart();
			HomeTopUI.ButtonAllDisable();
		}

		private void EndProduction(Action callback)
		{
			HomeTopUI.RestoreStock();
			EventEnd();
			if (callback != null) { callback(); }
		}

		#endregion

		#region ISleeper

		/// <summary>
		/// A full screen covers the city: its objects stop until WakeUp. The camera stays enabled:
		/// disabled, its base would drop the home camera's swipe handlers, which its OnEnable does
		/// not add again (a screen over the city does not take the city's touches anyway).
		/// </summary>
		public void Sleep()
		{
			if (ObjManager != null && ObjManager.IsInitComp) { ObjManager.Sleep(); }
		}

		public void WakeUp()
		{
			if (ObjManager != null && ObjManager.IsInitComp) { ObjManager.WakeUp(); }
		}

		#endregion
	}
}
