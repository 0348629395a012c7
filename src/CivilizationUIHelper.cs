/*
 * Static helper for the civilization screens. Init records the opening trigger and caches the
 * current civilization and its age-increase status. The trigger decides the screen title key and
 * its scene attributes. The cached civilization and status answer InEvolve, IsMaxAge and
 * CanEvolve. The remaining methods start the account-creation and civilization-change loading
 * steps and open the confirmation, cost, shortening, error and unlock-conditions dialogs.
 */
using Daughters;
using DataModel;
using Home;
using System;
using UnityEngine;
using Sisters;

public static class CivilizationUIHelper
{
	public enum Trigger
	{
		Startup,
		InGame,
		Header,
		OtherFunctions
	}

	private const string SelectConfirmMsgKey = "CIVILIZATION_SELECT_DIALOG_CONFIRM";

	private const string SelectConfirmPosiBtnKey = "CIVILIZATION_SELECT_DIALOG_OK";

	private const string SelectConfirmNegaBtnKey = "CIVILIZATION_SELECT_DIALOG_NO";

	private const string ChangeConfirmMsgKey = "CIVILIZATION_DIALOG_CHANGE_CONFIRM";

	private const string ChangeConfirmPosiBtnKey = "CIVILIZATION_DIALOG_CHANGE_CONFIRM_YES";

	private const string ChangeConfirmNegaBtnKey = "CIVILIZATION_DIALOG_CHANGE_CONFIRM_NO";

	private const string OnEvolveErrMsgKey = "CIVILIZATION_SELECT_CHANGE_DES";

	private const string OnEvolveErrBtnKey = "CIVILIZATION_SELECT_CHANGE_DES_OK";

	private const string MaxAgeErrMsgKey = "CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES";

	private const string MaxAgeErrBtnKey = "CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES_OK";

	private const string ConditionsErrMsgKey = "CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES";

	private const string ConditionsErrBtnKey = "CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES_OK";

	/// <summary>
	/// Set by Init and by a completed ChangeCivilization; the evolve-related properties below read
	/// it instead of the live model.
	/// </summary>
	private static ICivilization currentCivilization;

	/// <summary>
	/// Refreshed only by Init when a current civilization exists, so it can lag behind the model.
	/// </summary>
	private static IncreaseAgeStatus ageStatus;

	private static CivilizationUIHelper.Trigger trigger;

	private static Action dsb;

	public static bool IsStartup
	{
		get
		{
			return CivilizationUIHelper.trigger == CivilizationUIHelper.Trigger.Startup;
		}
	}

	public static bool FromHomeMenu
	{
		get
		{
			return CivilizationUIHelper.trigger == CivilizationUIHelper.Trigger.InGame;
		}
	}

	public static bool FromHeader
	{
		get
		{
			return CivilizationUIHelper.trigger == CivilizationUIHelper.Trigger.Header;
		}
	}

	public static bool FromOtherFunctions
	{
		get
		{
			return CivilizationUIHelper.trigger == CivilizationUIHelper.Trigger.OtherFunctions;
		}
	}

	/// <summary>
	/// Reads the status cached by Init, so a status change after Init shows up only after another
	/// Init.
	/// </summary>
	public static bool InEvolve
	{
		get
		{
			return !(CivilizationUIHelper.currentCivilization == null) && CivilizationUIHelper.ageStatus == IncreaseAgeStatus.AGE_INCREASING;
		}
	}

	public static bool IsMaxAge
	{
		get
		{
			return !(CivilizationUIHelper.currentCivilization == null) && CivilizationUIHelper.ageStatus == IncreaseAgeStatus.MAX_AGE;
		}
	}

	public static bool CanEvolve
	{
		get
		{
			return !(CivilizationUIHelper.currentCivilization == null) && CivilizationUIHelper.currentCivilization.CanEvolve;
		}
	}

	public static string SceneNodeName
	{
		get
		{
			// Returns a localize key: the main title for Startup and the list title for every
			// other trigger.
			return (!CivilizationUIHelper.IsStartup) ? "CIVILIZATION_SELECT_LIST_TITLE" : "CIVILIZATION_SELECT_MAIN_TITLE";
		}
	}

	/// <summary>
	/// WeakHeader and WeakFrame are always set. Startup adds only ButtonBack. OtherFunctions adds
	/// ButtonBack and ResourcesUI. InGame and Header add ButtonClose, ResourcesUI and
	/// RemoveUntilRoot.
	/// </summary>
	public static UISceneAttributes SceneNodeAttributes
	{
		get
		{
			UISceneAttributes result = UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
			if (CivilizationUIHelper.IsStartup)
			{
				result |= UISceneAttributes.ButtonBack;
			}
			else if (CivilizationUIHelper.FromOtherFunctions)
			{
				result |= (UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI);
			}
			else
			{
				result |= (UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.RemoveUntilRoot);
			}
			return result;
		}
	}

	/// <summary>
	/// On Startup, or when there is no current civilization, the method returns early. The cached
	/// civilization and status then keep earlier values, although a null civilization makes all
	/// three evolve properties false.
	/// </summary>
	public static void Init(CivilizationUIHelper.Trigger trigger)
	{
		CivilizationUIHelper.trigger = trigger;
		if (CivilizationUIHelper.IsStartup)
		{
			return;
		}
		CivilizationUIHelper.currentCivilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
		if (CivilizationUIHelper.currentCivilization == null)
		{
			return;
		}
		CivilizationUIHelper.ageStatus = CivilizationUIHelper.currentCivilization.GetIncreaseAgeStatus();
	}

	public static void ChangeCivilization(ICivilization civilization)
	{
		// The age is read before the change starts so that HomeCtrl receives the age from before
		// the switch.
		int beforeCivilizationAge = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Age;
		ChangeCivilizationLoadingIndicatorCommand changeCivilizationLoadingIndicatorCommand = new ChangeCivilizationLoadingIndicatorCommand(civilization.CivilizationID);
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(changeCivilizationLoadingIndicatorCommand, delegate
		{
			// After the change completes, the cached civilization is updated but ageStatus is not;
			// screens are removed down to the root before production is updated.
			CivilizationUIHelper.currentCivilization = civilization;
			UISceneManager.Instance.RemoveUntilRoot(true, false);
			HomeCtrl.Instance.SetProductionChangeCivilization(beforeCivilizationAge);
		}
		, true);
	}

    /// <summary>
    /// The civilization ID is cast to CivilizationType and stored in the pre-data model before the
    /// account is created. Chat initialization, the tutorial progress and the scene change to Home
    /// run only after account creation reports done.
    /// </summary>
    public static void SelectCivilization(ICivilization selected)
    {
        CivilizationType civ = (CivilizationType)selected.CivilizationID;
        Model.Instance.PreDataModel.SelectCivilization(civ);

		CreateAccountPreloadCommand createAccount = new CreateAccountPreloadCommand();
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(createAccount, delegate
		{
			Chat.ChatManager.Instance.Initialize();
			Model.Instance.TutorialModel.Progress = TutorialModel.ProgressEnum.CityTutorial;
			Game.Instance.ChangeScene(SceneName.Home, true, null);
		}
		, true);
	}

	public static void ShowSelectConfirmDialog(string name, Action<int> callback)
	{
		string format = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_DIALOG_CONFIRM");
		string message = string.Format(format, name);
		string okLabel = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_DIALOG_OK");
		string noLabel = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_DIALOG_NO");
		// The negative button is passed first and the positive second; callback is handed to
		// UICommonDialog unchanged.
		UICommonDialog.Show(message, UICommonDialog.ButtonStyle.Negative, noLabel, UICommonDialog.ButtonStyle.Positive, okLabel, callback, true, null, null, false);
	}

	public static void ShowChangeConfirmDialog(string name, Action<int> callback)
	{
		string format = DMUtility.GetDicMappedString("CIVILIZATION_DIALOG_CHANGE_CONFIRM");
		string message = string.Format(format, name);
		string yesLabel = DMUtility.GetDicMappedString("CIVILIZATION_DIALOG_CHANGE_CONFIRM_YES");
		string noLabel = DMUtility.GetDicMappedString("CIVILIZATION_DIALOG_CHANGE_CONFIRM_NO");
		UICommonDialog.Show(message, UICommonDialog.ButtonStyle.Negative, noLabel, UICommonDialog.ButtonStyle.Positive, yesLabel, callback, true, null, null, false);
	}

	/// <summary>
	/// The callback is attached to the dialog after it spawns, so it is set only once AddScreen
	/// delivers the object.
	/// </summary>
	public static void ShowChangeCostDialog(ICivilization civilization, Action callback)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Civilization/CivilizationChangeDialog", new TransitionDialog(), CategoryEnum.Civilization, delegate(GameObject go)
		{
			CivilizationChangeDialog dialog = go.GetComponent<CivilizationChangeDialog>();
			dialog.Init(civilization.CivilizationID);
			dialog.onChangeCallback = callback;
		}
		, false, false);
	}

	public static void ShowEvolveAgeDialog()
	{
		EvolveAgeDialog.Show(null);
	}

	public static void ShowShorteningConfirmDialog()
	{
		// Cost and balance are read when this method runs, before the dialog loads, so the dialog
		// shows the values from that moment.
		ICivilization currentCivilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
		int cost = currentCivilization.CostShortenTime;
		int current = Model.Instance.D.PlayerService.VirtualMoney;
		UISceneManager.Instance.AddScreen("Prefabs/SceneHome/UI/ShorteningConfirmDialog", new TransitionDialog(), CategoryEnum.Civilization, delegate(GameObject go)
		{
			ShorteningConfirmDialog component = go.GetComponent<ShorteningConfirmDialog>();
			component.Init(Util.SearchTownCenter(), cost, current, delegate
			{
				// On confirmation the shortening request is sent, and the local push for the
				// current civilization is canceled.
				Model.Instance.D.City.PlayerCivilization.CivilizationShortenTime();
				LocalPushService.Cancel(Model.Instance.D.City.PlayerCivilization.CurrentCivilization);
			}
			, true, false);
		}
		, false, false);
	}

	public static void ShowEvolveConditionsErrorDialog(ICivilization civ)
	{
		string format = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES");
		string okLabel = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_AGE_EVOLUTION_TEXT_DES_OK");
		// The format receives the civilization name as {0} and its IncreaseAgeLevel as {1}.
		UICommonDialog.Show(string.Format(format, civ.Name, civ.IncreaseAgeLevel), UICommonDialog.ButtonStyle.Positive, okLabel, null, true, null);
	}

	public static void ShowMaxAgeErrorDialog()
	{
		string message = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES");
		string okLabel = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES_OK");
		UICommonDialog.Show(message, UICommonDialog.ButtonStyle.Positive, okLabel, null, true, null);
	}

	public static void ShowInEvolutionErrorDialog()
	{
		string message = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_CHANGE_DES");
		string okLabel = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_CHANGE_DES_OK");
		UICommonDialog.Show(message, UICommonDialog.ButtonStyle.Positive, okLabel, null, true, null);
	}

	public static void ShowUnlockConditionsDialog(ICivilization civilization)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Civilization/UnlockConditionsDialog", new TransitionDialog(), CategoryEnum.Civilization, delegate(GameObject go)
		{
			go.GetComponent<UnlockConditionsDialog>().Init(civilization);
		}
		, false, false);
	}
}
