/*
 * Confirmation dialog for moving the player's civilization to its next age. Show first runs a
 * preload command through the loading indicator to load the header texture, then opens the dialog
 * prefab and calls Setup. Setup reads the current civilization and fills in the age numerals, the
 * effect comparisons, the required time, the level check and the resource costs. The OK button
 * does one of three things: it shows the level error, offers to buy missing resources and reopens
 * the dialog, or starts the age increase, clears the screens and runs the caller's callback.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using UnityEngine;
using ResourceSet = DataModel.ResourceSet;

public class EvolveAgeDialog : UISceneNode
{
	/// <summary>
	/// Counts requested and finished loads; isDone becomes true once every Load callback has fired.
	/// Before Process runs, both counts are zero, so isDone already reads true.
	/// </summary>
	private class PreLoadCommand : ILoadingIndicatorCommand
	{
		private int required;

		private int done;

		public bool isDone
		{
			get
			{
				return done == required;
			}
		}

		/// <summary>
		/// Requests the same texture that Setup later reads with LoadTextureHelper.Get for the
		/// background.
		/// </summary>
		public void Process()
		{
			required++;
			string image = "ui-bg-age-advance-header.unity3d|ui-bg-age-advance-header";
			LoadTextureHelper.Load(image, delegate
			{
				done++;
			});
		}
	}

	[SerializeField]
	private UITexture background;

	[SerializeField]
	private UILabel currentAge;

	[SerializeField]
	private UILabel evolvedAge;

	[SerializeField]
	private UILabel civilizationName;

	[SerializeField]
	private UITable detailTable;

	[SerializeField]
	private CivilizationEffectCtrl[] effectCtrls;

	[SerializeField]
	private UILabel technologyLabel;

	[SerializeField]
	private UILabel buildingLevelLabel;

	[SerializeField]
	private UILabel requiredTime;

	[SerializeField]
	private GameObject levelEnabledCheckIcon;

	[SerializeField]
	private GameObject levelDisabledCheckIcon;

	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private UILabelAOE woodLabel;

	[SerializeField]
	private UILabelAOE foodLabel;

	[SerializeField]
	private UILabelAOE stoneLabel;

	[SerializeField]
	private UILabelAOE goldLabel;

	[SerializeField]
	private UIButtonAOE evolveButton;

	private ICivilization current;

	private IncreaseAgeStatus increaseStatus;

	/// <summary>
	/// Cached from the civilization in Setup; OnOkButtonClicked reads these two flags in order,
	/// level first and then resources.
	/// </summary>
	private bool reachesLevel;

	private bool hasEnoughResources;

	/// <summary>
	/// Set by SetRequiredResources and passed to Home.Util.GetInsufficientResource when the buying
	/// dialog is offered.
	/// </summary>
	private ResourceSet requiredResources;

	/// <summary>
	/// Invoked only after a successful age increase, and carried into the dialog that is reopened
	/// after buying resources.
	/// </summary>
	private Action increasedCallback;

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	public static void Show(Action increasedCallback = null)
	{
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreLoadCommand(), delegate
		{
			UISceneManager.Instance.AddScreen("Prefabs/Civilization/EvolveAgeDialog", new TransitionDialog(), Daughters.CategoryEnum.Civilization, delegate(GameObject go)
			{
				go.GetComponent<EvolveAgeDialog>().Setup(increasedCallback);
			});
		});
	}

	public void OnOkButtonClicked()
	{
		// Level is checked before resources, so when both are short only the level error is shown.
		if (!reachesLevel)
		{
			current = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
			CivilizationUIHelper.ShowEvolveConditionsErrorDialog(current);
		}
		else if (!hasEnoughResources)
		{
			// After the purchase, Show opens a new dialog with the same callback, so every value
			// is read again.
			SimpleBuyingDialog.ShowResource(Home.Util.GetInsufficientResource(requiredResources), delegate
			{
				Show(increasedCallback);
			}, null, null, true);
		}
		else
		{
			// The model is told to increase the age and the home scene starts its evolution. Then
			// every screen down to the root and the resource header are removed before the
			// callback runs.
			Model.Instance.D.City.PlayerCivilization.CivilizationIncreaseAge();
			Home.HomeCtrl.Instance.ObjManager.StartAgeEvolution();
			UISceneManager.Instance.RemoveUntilRoot(true);
			UISceneManager.Instance.ResourcesUI.RemoveHeader(false);
			if (increasedCallback != null)
			{
				increasedCallback();
			}
		}
	}

	public void OnCancelButtonClicked()
	{
		UISceneManager.Instance.RemoveScreen(false);
	}

	public override void OnBackKey()
	{
		OnCancelButtonClicked();
	}

	private void Setup(Action increasedCallback)
	{
		this.increasedCallback = increasedCallback;
		current = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
		increaseStatus = current.GetIncreaseAgeStatus();
		reachesLevel = current.ReachesLevelIncreaseAge;
		hasEnoughResources = current.HasEnoughResourcesIncreaseAge;
		civilizationName.text = string.Format(DMUtility.GetDicMappedString("AGE_EVOLVE_CONFIRM_DETAIL_NAME"), current.Name);
		string image = "ui-bg-age-advance-header.unity3d|ui-bg-age-advance-header";
		background.mainTexture = LoadTextureHelper.Get(image, Daughters.CategoryEnum.Civilization);
		SetAges();
		SetMeritTexts();
		SetRequirements();
		SetButtonBrightness();
	}

	private void SetAges()
	{
		currentAge.text = DMUtility.AgeToRomanNum(current.Age);
		// The evolved label shows current.Age + 1.
		evolvedAge.text = DMUtility.AgeToRomanNum(current.Age + 1);
	}

	private void SetRequirements()
	{
		requiredTime.text = TimeFormat.ConditionTime(current.IncreaseAgePeriod);
		levelEnabledCheckIcon.SetActive(reachesLevel);
		levelDisabledCheckIcon.SetActive(!reachesLevel);
		levelLabel.text = string.Format(DMUtility.GetDicMappedString("CIVILIZATION_DETAIL_REQUIRED_LEVEL"), current.Name, current.IncreaseAgeLevel, current.Level);
		SetRequiredResources();
	}

	private void SetRequiredResources()
	{
		requiredResources = current.IncreaseAgeResource;
		IPlayerService playerService = Model.Instance.D.PlayerService;
		SetLabelNumber(requiredResources.Wood, playerService.Wood, woodLabel);
		SetLabelNumber(requiredResources.Food, playerService.Food, foodLabel);
		SetLabelNumber(requiredResources.Stone, playerService.Stone, stoneLabel);
		SetLabelNumber(requiredResources.Gold, playerService.Gold, goldLabel);
	}

	/// <summary>
	/// Each effect control pairs the i-th effect of the current age with the i-th effect of the
	/// next age. Controls beyond the current age's effect count are hidden. The next age's list is
	/// indexed the same way, so it needs at least as many entries as the current one.
	/// </summary>
	private void SetMeritTexts()
	{
		IList<ICivilizationEffect> effects = current.GetEffects(current.Age);
		IList<ICivilizationEffect> effects2 = current.GetEffects(current.Age + 1);
		for (int i = 0; i < effectCtrls.Length; i++)
		{
			CivilizationEffectCtrl civilizationEffectCtrl = effectCtrls[i];
			if (effects.Count <= i)
			{
				civilizationEffectCtrl.gameObject.SetActive(false);
				continue;
			}
			civilizationEffectCtrl.gameObject.SetActive(true);
			civilizationEffectCtrl.Setup(effects[i], effects2[i]);
		}
		// Asks the table to lay itself out again after its rows were shown or hidden.
		detailTable.repositionNow = true;
		// While the next age is within MaxAge, both notes are hidden. They are filled only when
		// current.Age + 1 exceeds MaxAge.
		if (current.Age + 1 <= Model.Instance.D.City.PlayerCivilization.MaxAge)
		{
			technologyLabel.gameObject.SetActive(false);
			buildingLevelLabel.gameObject.SetActive(false);
			return;
		}
		ITechnology autoUnlockGarrisonLevelTechnology = Model.Instance.D.City.TechnologyTree.GetAutoUnlockGarrisonLevelTechnology(current.Age + 1);
		technologyLabel.gameObject.SetActive(autoUnlockGarrisonLevelTechnology != null);
		if (autoUnlockGarrisonLevelTechnology != null)
		{
			technologyLabel.text = string.Format(DMUtility.GetDicMappedString("AGE_EVOLVE_GARRISON_TEXT"), DMUtility.AgeToRomanNum(autoUnlockGarrisonLevelTechnology.Age));
		}
		// Shown only when the technology tree returns at least one building-limit technology for
		// the next age.
		buildingLevelLabel.gameObject.SetActive(Model.Instance.D.City.TechnologyTree.GetAutoUnlockBuildingLevelLimitTechnologies(current.Age + 1).Count > 0);
	}

	private void SetButtonBrightness()
	{
		// The button is bright for AVAILABLE and for RESOURCE_SHORTAGE, because the OK path can
		// buy the missing resources; every other status dims it.
		evolveButton.bright = increaseStatus == IncreaseAgeStatus.AVAILABLE || increaseStatus == IncreaseAgeStatus.RESOURCE_SHORTAGE;
	}

	/// <summary>
	/// The current parameter hides the current field inside this method. For example, needing 500
	/// wood while holding 300 shows 500 in WarningLight.
	/// </summary>
	private void SetLabelNumber(int required, int current, UILabelAOE label)
	{
		label.Label.text = required.ToString();
		if (required > current)
		{
			label.FontColor = UILabelAOE.FontColorType.WarningLight;
		}
		else
		{
			label.FontColor = UILabelAOE.FontColorType.Default;
		}
	}
}
