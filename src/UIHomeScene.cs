/*
 * Home scene UI node with two modes, chosen by HomeCtrl.IsMyHome. When visiting another home,
 * Awake spawns an explore bar, and Start fills it with the visited person's data and adds a back
 * button; both lead to OnButtonBackClicked. In the player's own home, the scene uses the resources
 * header instead. Becoming active frees resources of many categories, and the back key is
 * dispatched on the current HomeCtrl status.
 */
using UnityEngine;
using System;
using Home;

public class UIHomeScene : UISceneNode, ISleeper
{
    public static readonly string HomeName = "Home";
    public override string Name
    {
        get { return HomeName; }
    }

    private GameObject otherHomeExploreBar;
    private WindowBackCtrl BackButton;

    protected override void Awake()
    {
        base.Awake();

        if (!Home.HomeCtrl.Instance.IsMyHome)
        {
            // In visiting mode, the scene gets back-button attributes and routes close to
            // OnButtonBackClicked. The explore bar is spawned hidden so that Start can fill it
            // before showing it.
            Attributes = UISceneAttributes.ButtonBack;
            this.buttonCloseOverride = OnButtonBackClicked;
            otherHomeExploreBar = ResourceManager.Spawn("Prefabs/SceneHome/UI/OtherHomeExploreBar", NGUIToolsAOE.GetUIRoot().transform, Daughters.CategoryEnum.Default, true);
            otherHomeExploreBar.SetActive(false);
        }
        else
        {
            Attributes = UISceneAttributes.ResourcesUI;
        }

        UISceneManager.Instance.Root = this;

        if (UISceneManager.Instance.ResourcesUI != null)
        {
            // The resources UI is disabled now and again each time it finishes showing, so it
            // stays off while this scene is root.
            UISceneManager.Instance.ResourcesUI.SetEnable(false, false);
            UISceneManager.Instance.ResourcesUI.onFinishShowing += () =>
            {
                UISceneManager.Instance.ResourcesUI.SetEnable(false, false);
            };
        }
    }

    void Start()
    {
        if (!Home.HomeCtrl.Instance.IsMyHome)
        {
            otherHomeExploreBar.SetActive(true);

            var otherCityCache = Home.HomeCtrl.Instance.OtherCity;
            otherHomeExploreBar.GetComponent<OtherHomeExploreBar>().Show(otherCityCache.Person.MainCivilizationID, otherCityCache.Person.Age, otherCityCache.Person.Name, otherCityCache.Person.Level);

            var backButtonObj = ResourceManager.Spawn("Prefabs/Common/UI/windowBack", NGUIToolsAOE.GetUIRoot().transform, Daughters.CategoryEnum.Default, true);
            BackButton = backButtonObj.GetComponent<WindowBackCtrl>();
            BackButton.SetButtonEvent(new EventDelegate.Callback(OnButtonBackClicked));
            BackButton.Initialize(this);
            BackButton.ChangeIcon(false);
        }
    }

    public void OnButtonBackClicked()
    {
        // The header is removed only while the explore bar reference is set. Clearing the
        // reference makes a second click go straight to ChangeMyHome.
        if (otherHomeExploreBar != null) {
            UISceneManager.Instance.ResourcesUI.RemoveHeader(true);
            otherHomeExploreBar = null;
        }

        Home.HomeCtrl.Instance.ChangeMyHome();
    }

    protected override void OnActive()
    {
        base.OnActive();

        // The categories are combined with bitwise OR into one mask, so a single call kills
        // resources in all of them. Pooled objects and unused assets are released afterwards.
        ResourceManager.KillByCategory(
            Daughters.CategoryEnum.Technology| 
            Daughters.CategoryEnum.Deck|
            Daughters.CategoryEnum.Alliance|
            Daughters.CategoryEnum.Objective|
            Daughters.CategoryEnum.Civilization|
            Daughters.CategoryEnum.Reward|
            Daughters.CategoryEnum.BattleResult|
            Daughters.CategoryEnum.Friend|
            Daughters.CategoryEnum.Information|
            Daughters.CategoryEnum.SecretBox|
            Daughters.CategoryEnum.Item|
            Daughters.CategoryEnum.PreBattle|
            Daughters.CategoryEnum.Shop|
            Daughters.CategoryEnum.LoginBonus|
            Daughters.CategoryEnum.Option|
            Daughters.CategoryEnum.Help);

		ResourceManager.CleanupPool();
		
		//強制的にGC呼出し
		GC.Collect();
		Resources.UnloadUnusedAssets();
    }

    public void WakeUp()
    {
        // The controller is looked up by object name on every call, so the object must keep the
        // name "Ctrl (Home)".
        GameObject.Find("Ctrl (Home)").GetComponent<HomeCtrl>().WakeUp();
    }
    public void Sleep()
    {
        GameObject.Find("Ctrl (Home)").GetComponent<HomeCtrl>().Sleep();
    }

    public override void OnBackKey()
    {
        // Back-key checks run in priority order. The key is ignored during StartHomeEvent, and a
        // visit returns home. Otherwise it cancels a building move or dismisses an age-advance or
        // civilization-unlock effect. Only on the plain Home status does it offer to quit.
        if(Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.StartHomeEvent)
        {
            return;
        }

        if (!Home.HomeCtrl.Instance.IsMyHome)
        {
            OnButtonBackClicked();
        }
        else
        {
            if (Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.MoveBuilding)
            {
                Home.HomeCtrl.Instance.ObjManager.GetMoveTargetObject().GetComponent<BuildingObject>().YesNoUI.OnNoButton();
            }
            else if(AgeAdvancedEffect.Instance != null)
            {
                AgeAdvancedEffect.Instance.OnClick();
            }
            else if(CivilizationUnlockEffect.Instance != null)
            {
                CivilizationUnlockEffect.Instance.OnClick();
            }
            else if (Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home)
            {
                ShowQuitApplicationDialog();
            }
        }
    }

    public override object GetTarget()
    {
        return HomeTopUI.Instance.BuildingListButton;
    }
}
