using Sisters;
using UnityEngine;

/// <summary>
/// Tree cell that draws a technology's background, backlight, icon and class icon, greys it out
/// while locked, and adds at most one lock text plus either a level or an age label.
/// </summary>
public class TechnologyTreeCellAutoUnlock : TechnologyTreeCell
{
    [SerializeField]
    protected UIWidget commonObjects;

    [SerializeField]
    private UISprite classIcon;

    [SerializeField]
    private UISprite mainLightSprite;

    [SerializeField]
    private UISprite mainSprite;

    [SerializeField]
    private UILabel ageLabel;

    [SerializeField]
    private UILabel levelLabel;

    [SerializeField]
    private UILabel lockLabel;

    protected override void HideObject()
    {
        // Base hiding runs first; the widget group and all three labels are then switched off as
        // well, so no text set by CreateCell stays visible.
        base.HideObject();
        this.commonObjects.gameObject.SetActive(false);
        this.ageLabel.gameObject.SetActive(false);
        this.levelLabel.gameObject.SetActive(false);
        this.lockLabel.gameObject.SetActive(false);
    }

    protected override void CreateCell()
    {
        base.CreateCell();
        DataModel.ITechnologyGridGraphics technologyGridGraphics = this.TechInfo.Technology.GetTechnologyGridGraphics();
        // Without grid graphics the cell keeps only what base.CreateCell set up: no sprites,
        // labels or cellArea are updated below.
        if (technologyGridGraphics == null)
        {
            return;
        }
        this.backgroundSprite.transform.localPosition = this.NormalCellPosition;
        this.backgroundSprite.gameObject.SetActive(true);
        this.backgroundSprite.spriteName = technologyGridGraphics.BackgroundGraphic;
        this.mainLightSprite.spriteName = this.TechInfo.Technology.Category.GetTechnologyBacklightName(this.TechInfo.Technology.Level);
        UIAtlas technologyIconAtlas = TechnologyTreeScreen.GetTechnologyIconAtlas(this.TechInfo.Technology);
        // With no atlas, mainSprite keeps whatever atlas, sprite name and active state it already
        // had.
        if (technologyIconAtlas != null)
        {
            this.mainSprite.atlas = technologyIconAtlas;
            this.mainSprite.spriteName = this.TechInfo.Technology.Graphic;
            this.mainSprite.gameObject.SetActive(true);
        }
        this.commonObjects.gameObject.SetActive(true);
        this.classIcon.gameObject.SetActive(true);
        this.classIcon.spriteName = technologyGridGraphics.ClassIconGraphic;
        // An unlocked technology shows neither the disable overlay nor the lock label.
        if (this.TechInfo.Technology.IsUnlocked)
        {
            this.disableSprite.gameObject.SetActive(false);
            this.lockLabel.gameObject.SetActive(false);
        }
        else
        {
            // Only age-unlock and campaign technologies get a lock reason; any other locked
            // technology is still greyed out, but its lock label is left as it was.
            if (this.TechInfo.Technology.IsAgeUnlockTechnology)
            {
                this.lockLabel.text = string.Format(Model.Instance.D.UIDicMapping.Get("TECHNOLOGY_UNLOCK_AGE_TEXT"), DMUtility.AgeToRomanNum(this.TechInfo.Technology.Age));
                this.lockLabel.gameObject.SetActive(true);
            }
            else if (this.TechInfo.Technology.IsCampaignTechnology)
            {
                DataModel.ICampaignScenario campaignScenario = this.TechInfo.Technology.CampaignScenario;
                this.lockLabel.text = string.Format(Model.Instance.D.UIDicMapping.Get("TECHNOLOGY_UNLOCK_SCENARIO_TEXT"), campaignScenario.CampaignScenarioID, DMUtility.ToLocalizedString(campaignScenario.Status.Value));
                this.lockLabel.gameObject.SetActive(true);
            }
            this.disableSprite.gameObject.SetActive(true);
        }
        // For a building level unlock, the level shown is EffectFactor truncated by the int cast,
        // so 3.7 reads "3"; other technologies show an age label only when Age is above 0.
        if (this.TechInfo.Technology.IsAgeUnlockTechnology && this.TechInfo.Technology.Category == TechnologyCategory.building_level_unlock)
        {
            this.levelLabel.text = ((int)this.TechInfo.Technology.EffectFactor).ToString();
            this.levelLabel.gameObject.SetActive(true);
        }
        else if (this.TechInfo.Technology.Age > 0)
        {
            this.ageLabel.gameObject.SetActive(true);
            // The localized age word is joined directly to the Roman numeral, with no separator
            // added here.
            this.ageLabel.text = DMUtility.GetDicMappedString("COMMON_AGE") + DMUtility.AgeToRomanNum(this.TechInfo.Technology.Age);
        }
        // The click area is centered on the background sprite and sized to its width and height,
        // with a depth of 1.
        this.cellArea.center = this.backgroundSprite.transform.localPosition;
        this.cellArea.size = new Vector3(this.backgroundSprite.width, this.backgroundSprite.height, 1f);
    }
}
