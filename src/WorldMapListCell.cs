/*
 * Draws one row of the world map list, either a campaign category or a scenario, and forwards taps
 * and drags to its owning WorldMapListView. SetUp stores the view, the item data and the selection
 * flag. SetCellView then clears every optional element, fills the labels, lock tag, perfect mark
 * and difficulty stars from the data, and finally forces SetSelected to apply the colors and
 * background. SetSelected swaps the fonts and background between the selected and unselected
 * sprite names, and it plays a scroll sound while the list is shown. The active state of lockedTag
 * also serves as the lock flag that IsLock and SetSelected read.
 */
using DataModel;
using UnityEngine;

public class WorldMapListCell : MonoBehaviour
{
    /// <summary>
    /// Background heights for category rows and scenario rows, applied in SetCellView.
    /// </summary>
    const int CategoryHeight = 96;
    const int ScenarioHeight = 112;
    const string UnselectCategoryBgSpriteName = "bg-list-category";
    const string SelectCategoryBgSpriteName = "bg-list-category-select";
    const string UnselectScenarioBgSpriteName = "bg-list-scenario";
    const string SelectScenarioBgSpriteName = "bg-list-scenario-select";

    [SerializeField] private GameObject lockedTag;
    [SerializeField] private GameObject lockedTagLabel;
    [SerializeField] private UIButtonAOE button;
    [SerializeField] private UISprite background;
    [SerializeField] private UIWidget baseWidget;

    [SerializeField] private GameObject goCategory;
    [SerializeField] private UILabel categoryIndexLabel;
    [SerializeField] private UILabelAOE categoryIndexLabelAOE;
    [SerializeField] private UILabel categoryLabel;
    [SerializeField] private UILabelAOE categoryLabelAOE;

    [SerializeField] private GameObject goPerfect;
    [SerializeField] private GameObject goScenario;
    [SerializeField] private UILabel scenarioIndexLabel;
    [SerializeField] private UILabelAOE scenarioIndexLabelAOE;
    [SerializeField] private UILabel scenarioLabel;
    [SerializeField] private UILabelAOE scenarioLabelAOE;
    [SerializeField] private GameObject goStar;
    [SerializeField] private GameObject easyStarParent;
    [SerializeField] private GameObject normalStarParent;
    [SerializeField] private GameObject hardStarParent;
    [SerializeField] private GameObject easyStar;
    [SerializeField] private GameObject normalStar;
    [SerializeField] private GameObject hardStar;

    #region Property

    WorldMapListView listCtrl;
    WorldMapListView.ListItemData listData;

    public UIWidget Widget { get { return baseWidget; } }
    /// <summary>
    /// Reads the tag's visibility, which SetCellView sets from the data's unlock state.
    /// </summary>
    public bool IsLock { get { return lockedTag.activeSelf; } }
    public bool IsSelecting { get; private set; }

    #endregion

    /// <summary>
    /// Only the vertical component of the drag is passed to the list.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        listCtrl.DragCell(delta.y);
    }

    void OnDragEnd()
    {
        listCtrl.DragEnd();
    }

    public void SetUp(WorldMapListView listCtrl, WorldMapListView.ListItemData listData, bool isSelecting)
    {
        this.listCtrl = listCtrl;
        this.listData = listData;
        this.IsSelecting = isSelecting;

        SetCellView();
    }

    public void OnCellClick()
    {
        // Data is cast to the type that IsCategory indicates; with the as operator, a mismatched
        // type reaches the list handler as null.
        if (this.listData.IsCategory)
        {
            var category = this.listData.Data as ICampaignCategory;
            this.listCtrl.OnCellClick(category);
        }
        else
        {
            var scenario = this.listData.Data as ICampaignScenario;
            this.listCtrl.OnCellClick(scenario);
        }
    }

    public void SetSelected(bool selected, bool isForce = false)
    {
        // Locked rows keep their unselected visuals, and only the flag and the sound change; the
        // sound plays on every selected call, including repeated ones.
        if (this.lockedTag.activeSelf)
        {
            if (this.listCtrl.IsShow && selected)
            {
                SoundManager.Instance.PlaySE("Play_UI_MAP_LISTSCROLL");
            }

            this.IsSelecting = selected;
            return;
        }

        // Without isForce, a repeated call with the same state does nothing. SetCellView passes
        // isForce so the visuals match IsSelecting after it resets the background.
        if (selected == this.IsSelecting && !isForce)
        {
            return;
        }

        if (selected)
        {
            // The sound plays only while the list is shown, so setting up cells while the list is
            // hidden stays silent.
            if (this.listCtrl.IsShow)
            {
                SoundManager.Instance.PlaySE("Play_UI_MAP_LISTSCROLL");
            }

            if (this.listData.IsCategory)
            {
                this.categoryIndexLabelAOE.FontColor = UILabelAOE.FontColorType.Brown;
                this.categoryLabelAOE.FontColor = UILabelAOE.FontColorType.DarkBrown;
                this.background.spriteName = SelectCategoryBgSpriteName;
            }
            else
            {
                this.scenarioIndexLabelAOE.FontColor = UILabelAOE.FontColorType.Brown;
                this.scenarioLabelAOE.FontColor = UILabelAOE.FontColorType.DarkBrown;
                this.background.spriteName = SelectScenarioBgSpriteName;
            }
        }
        else
        {
            if (this.listData.IsCategory)
            {
                this.categoryIndexLabelAOE.FontColor = UILabelAOE.FontColorType.LightBrown;
                this.categoryLabelAOE.FontColor = UILabelAOE.FontColorType.Default;
                this.background.spriteName = UnselectCategoryBgSpriteName;
            }
            else
            {
                this.scenarioIndexLabelAOE.FontColor = UILabelAOE.FontColorType.LightBrown;
                this.scenarioLabelAOE.FontColor = UILabelAOE.FontColorType.Default;
                this.background.spriteName = UnselectScenarioBgSpriteName;
            }
        }

        this.IsSelecting = selected;
    }

    void SetCellView()
    {
        // Resets every optional object, so a reused cell keeps nothing from its previous data.
        ClearView();

        if (this.listData.IsCategory)
        {
            this.background.spriteName = UnselectCategoryBgSpriteName;
            this.background.height = CategoryHeight;
            var data = this.listData.Data as ICampaignCategory;
            if (data != null)
            {
                this.categoryLabel.text = data.CategorySubject;
                // D2 pads the ID to two digits: an ID of 3 shows as "03", and 12 stays "12".
                this.categoryIndexLabel.text = string.Format("{0:D2}", data.CampaignCategoryID);
                
                // A locked category keeps goCategory hidden and shows only the lock tag.
                if (data.IsUnlocked)
                {
                    this.goCategory.SetActive(true);
                    this.button.SetBrightnessImmediate(true);
                }
                else
                {
                    this.lockedTag.SetActive(true);
                    this.lockedTagLabel.SetActive(true);
                    this.button.SetBrightnessImmediate(false);
                }

                // The perfect mark follows IsCompleted even when the category is locked.
                this.goPerfect.SetActive(data.IsCompleted);
            }
        }
        else
        {
            this.background.spriteName = UnselectScenarioBgSpriteName;
            this.background.height = ScenarioHeight;
            var data = this.listData.Data as ICampaignScenario;
            if (data != null)
            {
                this.scenarioLabel.text = data.Subject;
                this.scenarioIndexLabel.text = string.Format("{0:D2}", data.CampaignScenarioID);

                // A scenario counts as open if any difficulty is not LOCKED. For example, Easy
                // CLEARED with Normal and Hard LOCKED still shows the row, with one star lit.
                if (this.ScenarioExistUnlock(data))
                {
                    this.goScenario.SetActive(true);
                    this.easyStarParent.SetActive(true);
                    this.normalStarParent.SetActive(true);
                    this.hardStarParent.SetActive(true);
                    // A star lights only for a difficulty whose status is CLEARED; any other
                    // status leaves that slot's parent visible with no star.
                    this.easyStar.SetActive(data.Easy.Status == CampaignLevelStatus.CLEARED);
                    this.normalStar.SetActive(data.Normal.Status == CampaignLevelStatus.CLEARED);
                    this.hardStar.SetActive(data.Hard.Status == CampaignLevelStatus.CLEARED);
                    this.button.SetBrightnessImmediate(true);
                }
                else
                {
                    this.lockedTag.SetActive(true);
                    this.lockedTagLabel.SetActive(true);
                    this.button.SetBrightnessImmediate(false);
                }

                // During the async battle tutorial, scenario rows are dimmed afterwards, which
                // overrides the brightness set above.
                if (Model.Instance.D.BattleService.IsAsyncBattleTutorial)
                {
                    this.button.bright = false;
                }
            }
        }

        // Forced because the background was just reset to the unselected sprite. For locked rows,
        // SetSelected returns early and the unselected look stays.
        this.SetSelected(this.IsSelecting, true);
    }

    /// <summary>
    /// True when at least one of the three difficulties is not LOCKED.
    /// </summary>
    bool ScenarioExistUnlock(ICampaignScenario scenario)
    {
        return scenario.Easy.Status != CampaignLevelStatus.LOCKED
            || scenario.Normal.Status != CampaignLevelStatus.LOCKED
            || scenario.Hard.Status != CampaignLevelStatus.LOCKED;
    }

    void ClearView()
    {
        this.lockedTag.SetActive(false);
        this.lockedTagLabel.SetActive(false);

        this.goCategory.SetActive(false);

        this.goPerfect.SetActive(false);
        this.goScenario.SetActive(false);
        this.easyStarParent.SetActive(false);
        this.normalStarParent.SetActive(false);
        this.hardStarParent.SetActive(false);
        this.easyStar.SetActive(false);
        this.normalStar.SetActive(false);
        this.hardStar.SetActive(false);
    }
}
