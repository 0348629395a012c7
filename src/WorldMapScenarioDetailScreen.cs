/*
 * Shows a campaign scenario's description, the lock and clear state of its three difficulties, and
 * a grid of reward icons, with buttons that open battle preparation for the chosen difficulty. The
 * static Show runs a PreloadCommand through the loading indicator first, and adds the screen
 * prefab only when that command reports done. The prefab's callback then passes the scenario to
 * SetDialogData. SetDialogData unspawns the previous scenario's icons before spawning new ones, so
 * rewardIcons only holds icons currently on screen, and OnUnspawn returns them as well.
 */
using Sisters;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataModel;

public class WorldMapScenarioDetailScreen : UISceneNode
{
    /// <summary>
    /// AddLevelReward wraps icons into a new row after this many, so reward index 4 lands in row 1,
    /// column 1.
    /// </summary>
    private const int // columns of reward grid
    ColumnsNum = 3;

    [SerializeField]
    private UILabel DescLabel;
    [SerializeField]
    private List<GameObject> easyObjects;
    [SerializeField]
    private List<GameObject> normalObjects;
    [SerializeField]
    private List<GameObject> hardObjects;
    [SerializeField]
    private UIButtonAOE easyButton;
    [SerializeField]
    private UIButtonAOE normalButton;
    [SerializeField]
    private UIButtonAOE hardButton;
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private UIWidget rewardEasy;
    [SerializeField]
    private UIWidget rewardNormal;
    [SerializeField]
    private UIWidget rewardHard;

    [SerializeField]
    private GameObject randomEasyLabel;
    [SerializeField]
    private GameObject randomNormalLabel;
    [SerializeField]
    private GameObject randomHardLabel;

    private UIAtlas itemAtlas;
    private UIAtlas emblemAtlas;
    private UIAtlas heroAtlas;
    /// <summary>
    /// The click handlers read this, so they rely on SetDialogData having run first.
    /// </summary>
    private DataModel.ICampaignScenario scenarioInfo;
    /// <summary>
    /// Stays null until the first ShowRewards, which replaces it with a new list; every spawned
    /// thumbnail is kept here so ClearAllReward can unspawn it.
    /// </summary>
    private List<GameObject> rewardIcons;

    /// <summary>
    /// Static and written by Show just before the screen is added, so Name reports the subject key
    /// of the most recently shown scenario.
    /// </summary>
    public static string Title = string.Empty;

    /// <summary>
    /// Both the icon size passed to the thumbnail factory and the step between grid cells, before
    /// margins are added.
    /// </summary>
    private static Vector2 RewardSize = new Vector2(80, 80);
    private static Vector2 Margin = new Vector2(6, 6);

    public override string Name
    {
        get
        {
            return WorldMapScenarioDetailScreen.Title;
        }
    }

    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; }
    }

    /// <summary>
    /// The steps run in order: set the difficulty rows, clear the old icons, spawn the new ones,
    /// then reset the scroll position.
    /// </summary>
    public void SetDialogData(DataModel.ICampaignScenario scenario)
    {
        scenarioInfo = scenario;
        DescLabel.text = scenarioInfo.Description;

        SetLevelStatus(scenarioInfo.Easy.Status, easyObjects, easyButton);
        SetLevelStatus(scenarioInfo.Normal.Status, normalObjects, normalButton);
        SetLevelStatus(scenarioInfo.Hard.Status, hardObjects, hardButton);

        // This must come before ShowRewards, which assigns a new list; clearing afterwards would
        // lose the references to the old icons, which would then never be unspawned.
        ClearAllReward();
        ShowRewards(scenarioInfo);

        scrollView.ResetPosition();
    }

    public void OnEsayClick()
    {
        // Each handler passes the level for its own difficulty, the scenario's map and subject,
        // and whether the campaign service is in event mode right now.
        BattlePreparationScreen.Show(scenarioInfo.GetCampaignLevel(CampaignDifficulty.easy), scenarioInfo.Map, scenarioInfo.Subject, Model.Instance.D.CampaignService.IsEventModeNow, false);
    }

    public void OnNormalClick()
    {
        BattlePreparationScreen.Show(scenarioInfo.GetCampaignLevel(CampaignDifficulty.normal), scenarioInfo.Map, scenarioInfo.Subject, Model.Instance.D.CampaignService.IsEventModeNow, false);
    }

    public void OnHardClick()
    {
        BattlePreparationScreen.Show(scenarioInfo.GetCampaignLevel(CampaignDifficulty.hard), scenarioInfo.Map, scenarioInfo.Subject, Model.Instance.D.CampaignService.IsEventModeNow, false);
    }

    public override void OnUnspawn()
    {
        base.OnUnspawn();
        // The icons were spawned through ResourceManager, so they are returned to it here rather
        // than left under the pooled screen.
        this.ClearAllReward();
    }

    private void ShowRewards(DataModel.ICampaignScenario scenario)
    {
        rewardIcons = new List<GameObject>();

        AddLevelReward(scenario.Easy.Rewards, rewardEasy);
        AddLevelReward(scenario.Normal.Rewards, rewardNormal);
        AddLevelReward(scenario.Hard.Rewards, rewardHard);

        // A level's random label is shown only when that level is cleared; every other status
        // hides it.
        randomEasyLabel.SetActive(scenario.Easy.Status == CampaignLevelStatus.CLEARED);
        randomNormalLabel.SetActive(scenario.Normal.Status == CampaignLevelStatus.CLEARED);
        randomHardLabel.SetActive(scenario.Hard.Status == CampaignLevelStatus.CLEARED);
    }

    private void ClearAllReward()
    {
        // This guard covers the first use, when no list exists yet, and repeated calls after the
        // list was already emptied.
        if (rewardIcons == null || rewardIcons.Count == 0)
        {
            return;
        }

        rewardIcons.ForEach(icon =>
        {
            ResourceManager.Unspawn(icon);
        });

        rewardIcons.Clear();
    }

    private void AddLevelReward(IList<DataModel.ICampaignReward> rewards, UIWidget parent)
    {
        // Each icon is shifted by half its size, (40, -40), as the base offset of cell 0.
        Vector3 horizontalSpace = new Vector3(RewardSize.x / 2, -RewardSize.y / 2, 0);
        for (int i = 0, count = rewards.Count; i < count; i++)
        {
            var icon = RewardThumbnailCtrl.CreateRewardThumbnail(rewards[i],
                parent.transform,
                Category,
                RewardSize,
                parent.depth + 1,
                CommonBalloonBase.ArrowDirection.Top);

            int row = i / ColumnsNum;
            int column = i % ColumnsNum;
            // For i = 2 (row 0, column 2) the position is (40, -40) + (160, 0) + (12, 0) = (212,
            // -40). For i = 4 (row 1, column 1) it is (40, -40) + (80, -80) + (6, -6) = (126,
            // -126).
            icon.transform.localPosition = horizontalSpace + new Vector3(column * RewardSize.x, -row * RewardSize.y)
                + new Vector3(column == 0 ? 0 : Margin.x * column, row == 0 ? 0 : -Margin.y * row);
            rewardIcons.Add(icon);
        }
    }

    /// <summary>
    /// The items list is used by position: index 0 is the cleared marker and index 1 is the locked
    /// marker, so it needs at least two entries. Statuses other than CLEARED and LOCKED leave every
    /// marker hidden.
    /// </summary>
    private void SetLevelStatus(CampaignLevelStatus status, List<GameObject> items, UIButtonAOE button)
    {
        // 清除所有圖示
        foreach (var item in items)
        {
            item.SetActive(false);
        }

        // 鎖定關卡禁用按鈕
        if (status == CampaignLevelStatus.LOCKED)
        {
            // Only a locked level disables and dims its button; every other status enables it at
            // full brightness.
            button.isEnabled = false;
            button.SetBrightnessImmediate(false);
        }
        else
        {
            button.isEnabled = true;
            button.SetBrightnessImmediate(true);
        }

        switch (status)
        {
            case CampaignLevelStatus.CLEARED:
                items[0].SetActive(true);
                break;
            case CampaignLevelStatus.LOCKED:
                items[1].SetActive(true);
                break;
        }
    }

    public static void Show(DataModel.ICampaignScenario selectedScenario)
    {
        // The screen is added only after the preload command completes, so the atlases and reward
        // building atlases are reserved or loaded before SetDialogData builds thumbnails.
        var preloadCmd = new PreloadCommand(selectedScenario);
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(preloadCmd, delegate
        {
            // Title is set before AddScreen so that Name already returns the new subject when the
            // screen is added.
            Title = selectedScenario.SubjectKey;
            UISceneManager.Instance.AddScreen("Prefabs/WorldMap/WorldMapScenarioDetailScreen", new TransitionBottom(), Daughters.CategoryEnum.PreBattle, go =>
            {
                WorldMapScenarioDetailScreen screen = go.GetComponent<WorldMapScenarioDetailScreen>();
                screen.SetDialogData(selectedScenario);
            }
            , false, false);
        }, true);
    }

    /// <summary>
    /// This tracks loading by counting: each request it issues raises required, and each completion
    /// callback raises done.
    /// </summary>
    private class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required, done;

        private IList<string> bundleNames;

        public PreloadCommand(DataModel.ICampaignScenario scenario)
        {
            // The list starts with the item and emblem atlases, then gains the distinct building
            // atlas paths found in the rewards of all three difficulties.
            bundleNames = new List<string>();
            bundleNames.Add("Prefabs/Atlas/ui-ItemAtlas");
            bundleNames.Add("Prefabs/Atlas/ui-EmblemAtlas");
            LoadRewardThumbAsetBundleName(scenario.Easy.Rewards);
            LoadRewardThumbAsetBundleName(scenario.Normal.Rewards);
            LoadRewardThumbAsetBundleName(scenario.Hard.Rewards);
        }

        public bool isDone
        {
            get
            {
                // Process raises required before issuing each request it counts, so done matches
                // it only after those callbacks have fired.
                return required == done;
            }
        }

        public void Process()
        {

            // When ResourceManager already holds the asset, it is only reserved: no request is
            // made and required is not raised, so the count stays balanced.
            if (!ResourceManager.ReserveIfContains("Prefabs/WorldMap/WorldMapScenarioDetailScreen"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/WorldMap/WorldMapScenarioDetailScreen", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            // The thumbnail helper counts as one unit of work, and its callback raises done
            // directly rather than going through LoadComplete.
            required++;
            LoadThumbnailHelper.Load(() => done++);

            // building asset
            int civilizationID = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            // This loads the building atlas of the player's current civilization, and below it the
            // default building atlas, each using the same reserve-or-load pattern.
            string bundleName = DMUtility.GetBuildingAssetBundleName(civilizationID);
            string atlasName = DMUtility.GetBuildingAtlasName(civilizationID);
            string atlasPath = DMUtility.AssetBundlePathOf(bundleName, atlasName);
            if (!ResourceManager.ReserveIfContains(atlasPath))
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>(atlasPath, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }
            // 預設建築
            bundleName = DMUtility.GetBuildingAssetBundleName();
            atlasName = DMUtility.GetBuildingAtlasName();
            atlasPath = DMUtility.AssetBundlePathOf(bundleName, atlasName);
            if (!ResourceManager.ReserveIfContains(atlasPath))
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>(atlasPath, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }
            if (!ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-TechnologyTreeAtlas"))
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>("Prefabs/Atlas/ui-TechnologyTreeAtlas", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            // required grows by one per queued name, so isDone waits for that many LoadComplete
            // calls from the batch request.
            required += bundleNames.Count;
            ResourceManager.AddLoadRequest<GameObject>(bundleNames, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
        }

        private void LoadComplete(Type t, string n)
        {
            // The type and name are ignored; only the number of completions matters.
            done++;
        }

        /// <summary>
        /// 要先下載建築外觀才會出現在列表裡面
        /// </summary>
        private void LoadRewardThumbAsetBundleName(IList<DataModel.ICampaignReward> rewards)
        {
            // Only building rewards that have a Building add an entry. Paths already present are
            // skipped, so two rewards from the same civilization queue one atlas.
            foreach (var reward in rewards)
            {
                string bundleName, atlasName, atlasPath;
                switch (reward.ElementType)
                {
                    case Sisters.GameElementType.building:
                        if (reward.Building != null)
                        {
                            bundleName = DMUtility.GetBuildingAssetBundleName(reward.Building.civilization_m_id);
                            atlasName = DMUtility.GetBuildingAtlasName(reward.Building.civilization_m_id);
                            atlasPath = DMUtility.AssetBundlePathOf(bundleName, atlasName);
                            if (!bundleNames.Contains(atlasPath))
                            {
                                bundleNames.Add(atlasPath);
                            }
                        }
                        break;
                }
            }
        }
    }
}
