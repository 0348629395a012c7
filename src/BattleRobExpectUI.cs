/*
 * Overlay that shows the expected loot of the pending battle rob: four resource amounts and up to
 * five reward thumbnails. Show runs a preload command behind the loading indicator, then adds the
 * screen and calls Setup on it. The overlay closes itself once the rob's remaining time is 1 or
 * less, and tapping or the back key closes it too. Closing unspawns the thumbnails and then
 * removes the screen.
 */
using System.Collections.Generic;
using DataModel;
using UnityEngine;

public class BattleRobExpectUI : UISceneNode {
    public override UISceneAttributes Attributes {
        get { return UISceneAttributes.Overlay; }
    }

    [SerializeField]
    private UIButtonAOE tapButton;

    [SerializeField]
    private UILabel woodLabel;

    [SerializeField]
    private UILabel foodLabel;

    [SerializeField]
    private UILabel goldLabel;

    [SerializeField]
    private UILabel stoneLabel;

    [SerializeField]
    private UISmartGrid rewardsParent;

    private static readonly Vector2 RewardIconSize = new Vector2(96, 96);
    private const int MaxRewardIconNumber = 5;
    private List<GameObject> rewardIcons = new List<GameObject>();

    /// <summary>
    /// Assigned at the end of Setup, and LateUpdate depends on it being set.
    /// </summary>
    private IBattleRobService battleRobService;

    /// <summary>
    /// Keeps the automatic close from firing more than once.
    /// </summary>
    private bool isCloseWindow;

    void LateUpdate()
    {
        // Closes automatically once a rob exists and its remaining time is 1 or less.
        if (this.isCloseWindow == false
            && this.battleRobService.HasBattleRob()
            && this.battleRobService.RemainingTime() <= 1)
        {
            this.isCloseWindow = true;
            OnScreenTapped();
        }
    }

    private class PreloadCommand : ILoadingIndicatorCommand {
        private int required;
        private int done;

        public bool isDone {
            get {
                return this.required == this.done;
            }
        }

        /// <summary>
        /// Reserves the prefab if it is already held, and otherwise queues a synchronous load that
        /// lives until the level changes.
        /// </summary>
        public void Process() {
            if (!ResourceManager.ReserveIfContains("Prefabs/PreBattle/BattleRobExpectUI")) {
                ResourceManager.AddLoadRequest("Prefabs/PreBattle/BattleRobExpectUI", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
            }
        }
    }

    public static void Show() {
        var preloadCommand = new PreloadCommand();
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(preloadCommand, () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/PreBattle/BattleRobExpectUI", new TransitionOverlayFade(), Daughters.CategoryEnum.PreBattle, go => go.GetComponent<BattleRobExpectUI>().Setup());
        });
    }

    /// <summary>
    /// Thumbnails are returned to the resource manager before the list is cleared and the screen
    /// removed.
    /// </summary>
    public void OnScreenTapped() {
        foreach (GameObject o in rewardIcons) {
            ResourceManager.Unspawn(o);
        }
        rewardIcons.Clear();
        UISceneManager.Instance.RemoveScreen(false);
    }

    public override void OnBackKey()
    {
        OnScreenTapped();
    }

    void Setup() {
        tapButton.isEnabled = true;

        var resources = Model.Instance.D.BattleRobService.GetLootResourceSet();
        woodLabel.text = resources.Wood.ToString();
        foodLabel.text = resources.Food.ToString();
        goldLabel.text = resources.Gold.ToString();
        stoneLabel.text = resources.Stone.ToString();

        SetRewards();

        this.battleRobService = Model.Instance.D.BattleRobService;
        this.isCloseWindow = false;
    }

    /// <summary>
    /// Rewards are gathered in a fixed order: gem, heroes, technologies, social point, civilization
    /// point, then items. Only the first five get icons, so 1 gem, 3 heroes and 2 items show the
    /// gem, the heroes and the first item.
    /// </summary>
    private void SetRewards() {
        var rewards = new List<BattleResult.OtherReward>();
        var otherRewardResults = Model.Instance.D.BattleRobService.GetWinRewardList(Model.Instance.D.PlayerService.TireClassMId);
        var gem = otherRewardResults.Gem;
        if (gem > 0) {
            rewards.Add(BattleResult.OtherReward.OfGem(gem));
        }
        var heroIds = otherRewardResults.HeroIds;
        if (heroIds.Count > 0) {
            rewards.AddRange(BattleResult.OtherReward.OfHeroes(heroIds));
        }
        var technologies = otherRewardResults.TechnologyIds;
        if (technologies.Count > 0) {
            rewards.AddRange(BattleResult.OtherReward.OfTechnologies(technologies));
        }
        var socialPoint = otherRewardResults.SocialPoint;
        if (socialPoint > 0) {
            rewards.Add(BattleResult.OtherReward.OfSocialPoint(socialPoint));
        }
        var civilizationPoint = otherRewardResults.CivilizationPoint;
        if (civilizationPoint > 0) {
            rewards.Add(BattleResult.OtherReward.OfCivilizationPoint(civilizationPoint));
        }
        var items = otherRewardResults.RewardItems;
        if (items.Count > 0) {
            rewards.AddRange(BattleResult.OtherReward.OfItems(items));
        }
        
        rewardIcons.Clear();
        var parent = rewardsParent.transform;
        for (var i = 0; i < rewards.Count && i < MaxRewardIconNumber; ++i) {
            var o = RewardThumbnailCtrl.CreateRewardThumbnail(rewards[i], parent, Category, RewardIconSize,
                rewardsParent.depth + 1);
            rewardIcons.Add(o);
        }
        // Lays out the newly created icons in the grid.
        rewardsParent.Reposition();
    }
}
