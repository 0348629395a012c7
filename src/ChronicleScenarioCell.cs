/*
 * Fills one row of a chronicle scenario list from an IChronicleScenario: the enemy hero thumbnail,
 * the scenario number and title, a status view, difficulty stars and a countdown. Setup must run
 * first, because it creates the list of reward thumbnails that Cleanup later walks and unspawns
 * through ResourceManager. SetRemainingTime can be called again on its own to refresh only the
 * countdown. OnCellClick passes taps on to the callback given to Setup.
 */
using DataModel;
using Daughters;
using Sisters;
using System;
using UnityEngine;
using System.Collections.Generic;

public class ChronicleScenarioCell : MonoBehaviour
{
    [SerializeField]
    private UISprite thumbnail;

    [SerializeField]
    private UILabel scenarioNumberLabel;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UISmartGrid rewardGrid;

    [SerializeField]
    private Vector2 rewardThumbnailSize;

    [SerializeField]
    private UILabel clearedLabel;

    [SerializeField]
    private GameObject easyStar;

    [SerializeField]
    private GameObject easyStarActive;

    [SerializeField]
    private GameObject normalStar;

    [SerializeField]
    private GameObject normalStarActive;

    [SerializeField]
    private GameObject hardStar;

    [SerializeField]
    private GameObject hardStarActive;

    [SerializeField]
    private UILabel difficultLabel;

    [SerializeField]
    private UILabel remainingLabel;

    [SerializeField]
    private GameObject lockedObject;

    /// <summary>
    /// Stored by Setup and invoked by OnCellClick; a null callback makes clicks do nothing.
    /// </summary>
    private Action onClickCallback;

    /// <summary>
    /// Holds every reward thumbnail spawned by SetupRewards so that Cleanup can unspawn them; Setup
    /// replaces it with a new list each time.
    /// </summary>
    private IList<GameObject> rewardThumbnails;

    public void Setup(IChronicleScenario scenario, long remainingSeconds, Action onClickCallback)
    {
        this.onClickCallback = onClickCallback;

        rewardThumbnails = new List<GameObject>();

        // The atlas is looked up by the hero's sprite name in the PreBattle category, and the same
        // name then selects the sprite within it.
        var enemyMainHero = scenario.EnemyMainHero;
        thumbnail.atlas = LoadThumbnailHelper.Get(enemyMainHero.SpriteName, CategoryEnum.PreBattle);
        thumbnail.spriteName = enemyMainHero.SpriteName;

        scenarioNumberLabel.text = scenario.ChronicleScenarioId.ToString();

        titleLabel.text = scenario.Subject;

        // Status sets the active stars, the cleared label, the lock overlay and the reward grid,
        // and difficulty then sets the base stars, so the star display depends on both calls.
        SetupStatus(scenario);

        SetupDifficulty(scenario.Difficulty);

        SetRemainingTime(remainingSeconds);
    }


    public void SetRemainingTime(long remainingSeconds)
    {
        remainingLabel.text = TimeFormat.RemainTime(remainingSeconds);
    }

    public void OnCellClick()
    {
        if(onClickCallback != null)
        {
            onClickCallback();
        }
    }

    /// <summary>
    /// Unspawns each thumbnail recorded since the last Setup and empties the list, so the cell can
    /// be reused or unspawned without leaving reward objects behind.
    /// </summary>
    public void Cleanup()
    {
        foreach(var item in rewardThumbnails)
        {
            ResourceManager.Unspawn(item);
        }

        rewardThumbnails.Clear();
    }

    private void SetupStatus(IChronicleScenario scenario)
    {
        // Locked and not-cleared scenarios both list their rewards and differ only in the lock
        // overlay. A cleared scenario shows the cleared label and all three active stars and hides
        // the reward grid without spawning anything. Any other status is logged, and every status
        // element is hidden.
        switch (scenario.Status)
        {
            case CampaignLevelStatus.LOCKED:
                lockedObject.SetActive(true);
                clearedLabel.gameObject.SetActive(false);
                easyStarActive.SetActive(false);
                normalStarActive.SetActive(false);
                hardStarActive.SetActive(false);

                rewardGrid.gameObject.SetActive(true);
                SetupRewards(scenario.IgnoreResourceRewards);
                break;
            case CampaignLevelStatus.NOT_CLEARED:
                lockedObject.SetActive(false);
                clearedLabel.gameObject.SetActive(false);
                easyStarActive.SetActive(false);
                normalStarActive.SetActive(false);
                hardStarActive.SetActive(false);

                rewardGrid.gameObject.SetActive(true);
                SetupRewards(scenario.IgnoreResourceRewards);
                break;
            case CampaignLevelStatus.CLEARED:
                lockedObject.SetActive(false);
                clearedLabel.gameObject.SetActive(true);
                easyStarActive.SetActive(true);
                normalStarActive.SetActive(true);
                hardStarActive.SetActive(true);

                rewardGrid.gameObject.SetActive(false);
                break;
            default:
                Debug.LogError(string.Format("Invalid CampaignLevelStatus {0}", scenario.Status));
                clearedLabel.gameObject.SetActive(false);
                easyStarActive.SetActive(false);
                normalStarActive.SetActive(false);
                hardStarActive.SetActive(false);
                lockedObject.SetActive(false);
                rewardGrid.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Spawns one thumbnail per reward under the grid at the grid's depth and records each one for
    /// Cleanup; an empty list spawns nothing but still repositions the grid.
    /// </summary>
    private void SetupRewards(IList<ICampaignReward> rewards)
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            var rewardGameObject = RewardThumbnailCtrl.CreateRewardThumbnail(rewards[i], rewardGrid.transform, CategoryEnum.PreBattle, rewardThumbnailSize, rewardGrid.depth);
            // Names count down from the total: with three rewards, the objects are named "3", "2"
            // and "1" in list order.
            rewardGameObject.name = (rewards.Count - i).ToString();
            rewardThumbnails.Add(rewardGameObject);
        }

        rewardGrid.Reposition();
    }

    /// <summary>
    /// Easy shows one base star, normal two and hard three, each with its own label key. A value
    /// outside these three leaves the label and the stars as they were.
    /// </summary>
    private void SetupDifficulty(ChronicleDifficulty difficulty)
    {
        switch (difficulty)
        {
            case ChronicleDifficulty.easy:
                difficultLabel.text = DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_NORMAL");
                easyStar.SetActive(true);
                normalStar.SetActive(false);
                hardStar.SetActive(false);
                break;
            case ChronicleDifficulty.normal:
                difficultLabel.text = DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_HARD");
                easyStar.SetActive(true);
                normalStar.SetActive(true);
                hardStar.SetActive(false);
                break;
            case ChronicleDifficulty.hard:
                difficultLabel.text = DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_LIST_EXPERT");
                easyStar.SetActive(true);
                normalStar.SetActive(true);
                hardStar.SetActive(true);
                break;
        }
    }
}
