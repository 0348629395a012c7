/*
 * Shows the detail screen for one chronicle scenario: background, description, a start button
 * styled by difficulty, and a scrollable row of reward icons. Show first runs PreloadCommand under
 * the loading indicator to fetch the background, thumbnails, the screen prefab and several
 * atlases; only then does it add the screen and call Setup with the chosen scenario. Setup fills
 * the view, SetSprite picks sprites by difficulty, and SetRewards spawns icons into rewardIcons,
 * which ClearAllReward unspawns again when rewards are reset or in OnUnspawn. A closed chronicle
 * found by the button makes OnActive return to the root screen.
 */
using Daughters;
using System;
using UnityEngine;
using System.Collections.Generic;
using DataModel;
using Sisters;

public class ChronicleScenarioDetailScreen : UISceneNode
{
    [SerializeField]
    UITextureBackground background;

    [SerializeField]
    UILabel DescLabel;

    [SerializeField]
    UIButtonAOE button;

    [SerializeField]
    UISprite buttonSprite;

    [SerializeField]
    UISprite starSprite;

    [SerializeField]
    UILabel buttonLabel;

    [SerializeField]
    string easyButtonSpriteName;

    [SerializeField]
    string normalButtonSpriteName;

    [SerializeField]
    string hardButtonSpriteName;

    [SerializeField]
    string easyStarSpriteName;

    [SerializeField]
    string normalStarSpriteName;

    [SerializeField]
    string hardStarSpriteName;

    [SerializeField]
    UIScrollView scrollView;

    [SerializeField]
    UISmartGrid rewardGrid;

    [SerializeField]
    Vector2 rewardSize;

    [SerializeField]
    GameObject randomLabel;

    [SerializeField]
    UISprite rewardsFrameSprite;

    [SerializeField]
    string easyRewardsFrameSpriteName;

    [SerializeField]
    string normalRewardsFrameSpriteName;

    [SerializeField]
    string hardRewardsFrameSpriteName;

    /// <summary>
    /// Assigned by Setup before SetSprite and SetRewards run, and read again by OnButtonClick;
    /// those calls depend on it already being set.
    /// </summary>
    private IChronicleScenario scenarioInfo;
    /// <summary>
    /// Set by the callback of the closed-chronicle dialog and read in OnActive; Setup resets it to
    /// false for each new scenario.
    /// </summary>
    private bool isReturnRoot;

    private List<GameObject> rewardIcons = new List<GameObject>();

    public override string Name { get; set; }

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.NonLocalizeHeader;
        }
    }

    /// <summary>
    /// Checks run in order. A closed chronicle shows a dialog whose callback marks the screen to
    /// return to the root. An after-event chronicle only shows a dialog. Any other state sends the
    /// scenario to battle preparation.
    /// </summary>
    public void OnButtonClick()
    {
        if (Model.Instance.D.ChronicleService.Chronicle.IsClose)
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_PERIOD_DES"),
            UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_ERROR_DIALOG_NOT_PERIOD_OK"), null, true, () =>
            {
                isReturnRoot = true;
            });
        }
        else if (Model.Instance.D.ChronicleService.Chronicle.IsAfterEvent)
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_DETAIL_ERROR_DIALOG_NOT_PERIOD_DES"),
            UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_DETAIL_ERROR_DIALOG_NOT_PERIOD_OK"), null, true);
        }
        else
        {
            BattlePreparationScreen.Show(scenarioInfo);
        }
    }

    /// <summary>
    /// Once isReturnRoot has been set, the next activation removes screens down to the root instead
    /// of staying on this one.
    /// </summary>
    protected override void OnActive()
    {
        base.OnActive();
        if (isReturnRoot)
        {
            UISceneManager.Instance.RemoveUntilRoot(false, false);
        }
    }

    /// <summary>
    /// Reward icons are unspawned when the screen itself is unspawned, so a later Setup starts from
    /// an empty grid.
    /// </summary>
    public override void OnUnspawn()
    {
        base.OnUnspawn();
        ClearAllReward();
    }

    private void Setup(IChronicleScenario scenario)
    {
        this.scenarioInfo = scenario;

        Name = scenarioInfo.Subject;
        background.mainTexture = LoadBackgroundHelper.Get(scenario.BackgroundGraphic, CategoryEnum.PreBattle);
        DescLabel.text = scenarioInfo.Description;
        isReturnRoot = false;
        // The button's brightness follows IsDuringEvent, but whether a press starts anything is
        // decided separately in OnButtonClick.
        button.SetBrightnessImmediate(Model.Instance.D.ChronicleService.Chronicle.IsDuringEvent);
        SetSprite();
        // Closing first closes any balloon opened from a reward icon and then removes this screen.
        buttonCloseOverride = () =>
        {
            foreach (var rewardIcon in rewardIcons)
            {
                rewardIcon.GetComponent<RewardThumbnailCtrl>().CloseBalloon();
            }

            UISceneManager.Instance.RemoveScreen(false);
        };

        SetRewards(scenario.Rewards);
        // Scroll position is reset after the rewards are added so that the new content starts at
        // its initial position.
        scrollView.ResetPosition();
    }

    void ClearAllReward()
    {
        // A null or empty list has nothing to unspawn.
        if (rewardIcons == null || rewardIcons.Count == 0)
        {
            return;
        }

        for (int i = 0; i < rewardIcons.Count; i++)
        {
            ResourceManager.Unspawn(rewardIcons[i]);
        }
        rewardIcons.Clear();
    }

    /// <summary>
    /// Unspawns the previous icons before spawning new ones, so repeated calls never stack rewards.
    /// Icons sit one depth above the grid, get a top-pointing balloon arrow, and are named "0", "1"
    /// and so on in list order. The random label is shown only for a cleared scenario.
    /// </summary>
    private void SetRewards(IList<ICampaignReward> rewards)
    {
        ClearAllReward();

        for (int i = 0; i < rewards.Count; i++)
        {
            var rewardGameObject = RewardThumbnailCtrl.CreateRewardThumbnail(rewards[i], rewardGrid.transform, Category, rewardSize, rewardGrid.depth + 1, CommonBalloonBase.ArrowDirection.Top);
            rewardGameObject.name = i.ToString();
            rewardIcons.Add(rewardGameObject);
        }

        rewardGrid.Reposition();

        randomLabel.SetActive(scenarioInfo.Status == DataModel.CampaignLevelStatus.CLEARED);
    }

    private void SetSprite()
    {
        // Each difficulty sets the button sprite, button label, star sprite and rewards frame
        // sprite together; an unlisted difficulty changes none of them. The star sprite is visible
        // only when the scenario is cleared.
        switch (scenarioInfo.Difficulty)
        {
            case ChronicleDifficulty.easy:
                buttonSprite.spriteName = easyButtonSpriteName;
                buttonLabel.text = DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_NORMAL");
                starSprite.spriteName = easyStarSpriteName;
                rewardsFrameSprite.spriteName = easyRewardsFrameSpriteName;
                break;
            case ChronicleDifficulty.normal:
                buttonSprite.spriteName = normalButtonSpriteName;
                buttonLabel.text = DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_HARD");
                starSprite.spriteName = normalStarSpriteName;
                rewardsFrameSprite.spriteName = normalRewardsFrameSpriteName;
                break;
            case ChronicleDifficulty.hard:
                buttonSprite.spriteName = hardButtonSpriteName;
                buttonLabel.text = DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_EXPERT");
                starSprite.spriteName = hardStarSpriteName;
                rewardsFrameSprite.spriteName = hardRewardsFrameSpriteName;
                break;
        }

        starSprite.enabled = scenarioInfo.Status == CampaignLevelStatus.CLEARED;
    }

    public static void Show(IChronicleScenario selectedScenario)
    {
        var command = new PreloadCommand(selectedScenario);

        UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/Chronicle/ChronicleScenarioDetailScreen", new TransitionBottom(), CategoryEnum.PreBattle, (go) =>
            {
                var screen = go.GetComponent<ChronicleScenarioDetailScreen>();
                screen.Setup(selectedScenario);
            }, false, false);
        }, true);
    }

    /// <summary>
    /// Counts expected loads in required and finished loads in done, and isDone is true when the
    /// two match. Each counter is raised before its load starts, so a load that completes at once
    /// never leaves done ahead of required.
    /// </summary>
    class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required;
        private int done;
        private IList<string> bundleNames;
        private IChronicleScenario scenario;

        public PreloadCommand(IChronicleScenario scenario)
        {
            this.scenario = scenario;
            // The item and emblem atlases are always requested; LoadRewardThumbAsetBundleName then
            // adds building atlases needed by the rewards.
            bundleNames = new List<string>();
            bundleNames.Add("Prefabs/Atlas/ui-ItemAtlas");
            bundleNames.Add("Prefabs/Atlas/ui-EmblemAtlas");

            LoadRewardThumbAsetBundleName(scenario.Rewards);
        }

        public bool isDone
        {
            get
            {
                return required == done;
            }
        }

        public void Process()
        {
            ++required;
            LoadBackgroundHelper.Load(scenario.BackgroundGraphic, () =>
            {
                ++done;
            });

            string assetBundleName;
            string atlasName;
            string assetBundlePath;

            // When ReserveIfContains returns true the prefab is already held, so nothing is loaded
            // or counted.
            if (!ResourceManager.ReserveIfContains("Prefabs/Chronicle/ChronicleScenarioDetailScreen"))
            {
                ++required;
                ResourceManager.AddLoadRequest("Prefabs/Chronicle/ChronicleScenarioDetailScreen", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            ++required;
            LoadThumbnailHelper.Load(() =>
            {
                ++done;
            }, false, false);

            // Requests the building atlas for the player's current civilization and then the one
            // the helpers return for a null id, each only if it is not already held.
            var currentCivilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
            var atlasType = currentCivilization.CivilizationID;
            assetBundleName = DMUtility.GetBuildingAssetBundleName(atlasType);
            atlasName = DMUtility.GetBuildingAtlasName(atlasType);
            assetBundlePath = DMUtility.AssetBundlePathOf(assetBundleName, atlasName);
            if (!ResourceManager.ReserveIfContains(assetBundlePath))
            {
                ++required;
                ResourceManager.AddLoadRequest<GameObject>(assetBundlePath, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            assetBundleName = DMUtility.GetBuildingAssetBundleName(null);
            atlasName = DMUtility.GetBuildingAtlasName(null);
            assetBundlePath = DMUtility.AssetBundlePathOf(assetBundleName, atlasName);

            if (!ResourceManager.ReserveIfContains(assetBundlePath))
            {
                ++required;
                ResourceManager.AddLoadRequest<GameObject>(assetBundlePath, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-TechnologyTreeAtlas"))
            {
                ++required;
                ResourceManager.AddLoadRequest<GameObject>("Prefabs/Atlas/ui-TechnologyTreeAtlas", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            // The whole list is requested in one call, and required grows by its length, so one
            // LoadComplete is expected per name.
            required += bundleNames.Count;
            ResourceManager.AddLoadRequest<GameObject>(bundleNames, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
        }

        /// <summary>
        /// Shared completion handler for every request; type and path are ignored, because only the
        /// count matters.
        /// </summary>
        private void LoadComplete(System.Type type, string path)
        {
            ++done;
        }

        /// <summary>
        /// Only building rewards with a Building set contribute, each adding its civilization's
        /// atlas path once; duplicates and other reward types are skipped. For example, two
        /// building rewards from the same civilization add a single path.
        /// </summary>
        private void LoadRewardThumbAsetBundleName(IList<ICampaignReward> rewards)
        {
            foreach (var reward in rewards)
            {
                switch (reward.ElementType)
                {
                    case GameElementType.building:
                        if (reward.Building != null)
                        {
                            var assetBundleName = DMUtility.GetBuildingAssetBundleName(reward.Building.civilization_m_id);
                            var atlasName = DMUtility.GetBuildingAtlasName(reward.Building.civilization_m_id);
                            var assetBundlePath = DMUtility.AssetBundlePathOf(assetBundleName, atlasName);
                            if (!bundleNames.Contains(assetBundlePath))
                            {
                                bundleNames.Add(assetBundlePath);
                            }
                        }
                        break;
                }
            }
        }
    }
}
