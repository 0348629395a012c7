/*
 * Base class for content shown inside DetailDialog. SetupBase receives the dialog's shared header,
 * thumbnail, info bar and count widgets, stores them, applies the thumbnail background and button
 * anchors chosen in the inspector, and hides the optional parts. Subclasses then fill those
 * widgets through the protected helpers, and DisplayTechnologyAge and SetCategoryIconSpriteName
 * pass through to the parent dialog, so SetupBase must run before any of them. The inspector
 * fields thumbBgColor, countIconType and countIconColor select sprite names and colors through
 * small switch lookups.
 */
using UnityEngine;

/// <summary>
/// 詳細ダイアログのアイテム基底クラス
/// </summary>
public abstract class DetailDialogItem : MonoBehaviour
{
    protected GameObject headArea;
    protected UISprite headCivIcon;
    protected UILabel headNameLabel;
    protected GameObject headLevelArea;
    protected UILabel headLevelLabel;

    protected GameObject infoBarArea;
    protected UILabel infoBarLabel;
    protected UILabel infoBarValueLabel;

    protected UISprite thumbnailSprite;
    protected UISprite siteAreaIcon;
    protected bool showResourceUI;

    /// <summary>
    /// Dialog that owns this item, set in SetupBase; HeadTitle and the pass-through helpers
    /// dereference it.
    /// </summary>
    DetailDialog parent;

    private UISprite thumbnailLightSprite;

    private GameObject countInfoArea;
    private UISprite countInfoBg;
    private UISprite countIcon;
    private UILabel countLabel;
    private UILabel maxCountLabel;
    /// <summary>
    /// The UILabelAOE of each child of countIcon, cached so SetCountLabelColor can recolor them
    /// together.
    /// </summary>
    private UILabelAOE[] countLabelsAOE;

    /// <summary>
    /// When assigned, SetupBase anchors it to the parent dialog with the parent's ButtonAnchor
    /// margins and repositions its grid, so it needs both a UIWidget and a UISmartGrid component.
    /// </summary>
    public GameObject buttonArea;

    [SerializeField]
    private DetailThumbBgColor thumbBgColor = DetailThumbBgColor.White;
    [SerializeField]
    private CountIconType countIconType = CountIconType.None;
    [SerializeField]
    private CountIconColor countIconColor = CountIconColor.White;

    public enum DetailThumbBgColor
    {
        White,
        Yellow,
        Green,
        Blue,
        Red
    }

    public enum CountIconType
    {
        None,
        Building,
        Soldier,
        Item
    }

    public enum CountIconColor
    {
        White,
        Gray
    }

    /// <summary>
    /// Tint shared by countIcon and the count background, chosen by countIconColor.
    /// </summary>
    private readonly Color iconColorWhite = Utility.ColorFromRGB(230, 207, 161);
    private readonly Color iconColorGray = Utility.ColorFromRGB(106, 86, 70);

    /// <summary>
    /// Never adds SubRoot. With showResourceUI true the result is ButtonClose | WeakHeader |
    /// WeakFrame | ResourcesUI; with false the last flag is dropped.
    /// </summary>
    public virtual UISceneAttributes Attributes
    {
        get
        {
            UISceneAttributes attr = UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
            if (this.showResourceUI) { attr |= UISceneAttributes.ResourcesUI; }
            return attr;
        }
    }

    /// <summary>
    /// Reads and writes the parent's title key, so setting it changes the Name that DetailDialog
    /// reports.
    /// </summary>
    protected string HeadTitle
    {
        get
        {
            return parent.Name;
        }
        set
        {
            parent.HeadName = value;
        }
    }

    public virtual void SetupBase(
        DetailDialog parent,
        GameObject headArea,
        UISprite headCivIcon,
        UILabel headBuildNameLabel,
        GameObject headLevelArea,
        UILabel headLevelLabel,
        UISprite thumbnailSprite,
        UISprite thumbnailBgSprite,
        UISprite thumbnailLightSprite,
        GameObject infoBarArea,
        UILabel infoBarLabel,
        UILabel infoBarValueLabel,
        GameObject countInfoArea,
        UISprite countIcon,
        UILabel countLabel,
        UILabel maxCountLabel,
        UISprite siteAreaIcon,
        bool showResourceUI
    )
    {
        this.parent = parent;
        this.headArea = headArea;
        this.headCivIcon = headCivIcon;
        this.headNameLabel = headBuildNameLabel;
        this.headLevelArea = headLevelArea;
        this.headLevelLabel = headLevelLabel;

        this.thumbnailSprite = thumbnailSprite;

        this.infoBarArea = infoBarArea;
        this.infoBarLabel = infoBarLabel;
        this.infoBarValueLabel = infoBarValueLabel;
        // The background sprite name depends only on thumbBgColor, so it is set here once.
        thumbnailBgSprite.spriteName = GetThumbBgName();

        this.thumbnailLightSprite = thumbnailLightSprite;

        this.countInfoArea = countInfoArea;
        // The count area's first child is taken as its background sprite, which SetCountLabel
        // tints.
        this.countInfoBg = countInfoArea.transform.GetChild(0).GetComponent<UISprite>();
        this.countIcon = countIcon;
        this.countLabel = countLabel;
        // When a max label is given, countLabel's current text becomes "count / max" built from
        // both labels' existing text; SetCountLabel later overwrites it.
        if (maxCountLabel != null) this.countLabel.text = string.Format("{0} / {1}", countLabel.text, maxCountLabel.text);
        countLabelsAOE = new UILabelAOE[countIcon.transform.childCount];
        for (int i = 0, length = countLabelsAOE.Length; i < length; ++i)
        {
            countLabelsAOE[i] = countIcon.transform.GetChild(i).GetComponent<UILabelAOE>();
        }
        this.siteAreaIcon = siteAreaIcon;

        this.showResourceUI = showResourceUI;

        if (this.buttonArea != null)
        {
            var anchorSettings = new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting(
                    parent.transform,
                    NGUIToolsAOE.AnchorSlot.Left,
                    parent.ButtonAnchor.Left.AnchorTarget,
                    parent.ButtonAnchor.Left.Mergin
                ),
                new NGUIToolsAOE.AnchorSetting(
                    parent.transform,
                    NGUIToolsAOE.AnchorSlot.Right,
                    parent.ButtonAnchor.Right.AnchorTarget,
                    parent.ButtonAnchor.Right.Mergin
                ),
                new NGUIToolsAOE.AnchorSetting(
                    parent.transform,
                    NGUIToolsAOE.AnchorSlot.Bottom,
                    parent.ButtonAnchor.Bottom.AnchorTarget,
                    parent.ButtonAnchor.Bottom.Mergin
                ),
                new NGUIToolsAOE.AnchorSetting(
                    parent.transform,
                    NGUIToolsAOE.AnchorSlot.Top,
                    parent.ButtonAnchor.Top.AnchorTarget,
                    parent.ButtonAnchor.Top.Mergin
                )
            };
            NGUIToolsAOE.SetAnchors(this.buttonArea.GetComponent<UIWidget>(), anchorSettings);
            this.buttonArea.GetComponent<UISmartGrid>().Reposition();
        }

        // Header, level area and info bar start hidden. The light's GameObject is activated, but
        // its sprite stays disabled until SetThumbnailLight.
        this.headArea.SetActive(false);
        this.headLevelArea.SetActive(false);
        this.infoBarArea.SetActive(false);
        infoBarLabel.gameObject.SetActive(false);
        infoBarValueLabel.gameObject.SetActive(false);
        thumbnailLightSprite.enabled = false;
        thumbnailLightSprite.gameObject.SetActive(true);
    }

    public virtual void ActiveScreen()
    {
    }

    public virtual void OnUnspawn()
    {
    }

    protected void SetThumbnailLight(int technologyLevel)
    {
        // For level 2, the sprite name becomes bg-tech-thumb-light-lv2.
        thumbnailLightSprite.spriteName = string.Format("bg-tech-thumb-light-lv{0}", technologyLevel);
        thumbnailLightSprite.enabled = true;
    }

    /// <summary>
    /// Does nothing unless countIconType names an icon. With the max shown, count 12 and max 10
    /// format PROFILE_ITEM_SUMMARY_NUMBER with "10+" and 10, while 7 and 10 pass 7 and 10. With
    /// isMaxCountShow false, only the count is written.
    /// </summary>
    protected void SetCountLabel(int count, int maxCount, bool isMaxCountShow = true)
    {
        string countIconName = this.GetCountIconName();
        if (string.IsNullOrEmpty(countIconName)) return;

        this.countIcon.spriteName = countIconName;
        if (isMaxCountShow) {
            if (count > maxCount)
            {
                this.countLabel.text = string.Format(Model.Instance.D.UIDicMapping.Get("PROFILE_ITEM_SUMMARY_NUMBER"), maxCount.ToString() + "+", maxCount);
            }
            else
            {
                this.countLabel.text = string.Format(Model.Instance.D.UIDicMapping.Get("PROFILE_ITEM_SUMMARY_NUMBER"), count, maxCount);
            }
        } else {
            this.countLabel.text = count.ToString();
        }
        this.countInfoArea.SetActive(true);
        Color iconColor = this.GetCountIconColor();
        // Icon and background share one tint so they match.
        this.countInfoBg.color = this.countIcon.color = iconColor;
    }

    protected void SetCountLabelColor(UILabelAOE.FontColorType color)
    {
        foreach (UILabelAOE cl in this.countLabelsAOE)
        {
            cl.FontColor = color;
        }
    }

    protected void DisplayTechnologyAge(int technologyAge)
    {
        this.parent.DisplayTechnologyAge(technologyAge);
    }

    protected void SetCategoryIconSpriteName(string spriteName)
    {
        this.parent.SetCategoryIconSpriteName(spriteName);
    }

    /// <summary>
    /// Values outside the enum give an empty sprite name.
    /// </summary>
    private string GetThumbBgName()
    {
        switch(this.thumbBgColor)
        {
            case DetailThumbBgColor.White: return "bg-tech-thumb-item";
            case DetailThumbBgColor.Yellow: return "bg-tech-thumb-soldier";
            case DetailThumbBgColor.Green: return "bg-tech-thumb-building";
            case DetailThumbBgColor.Blue: return "bg-tech-thumb-battlebuilding";
            case DetailThumbBgColor.Red: return "bg-tech-thumb-weapon";
            default: return string.Empty;
        }
    }

    private string GetCountIconName()
    {
        switch(this.countIconType)
        {
            case CountIconType.Building: return "icon-building-number";
            case CountIconType.Soldier: return "icon-soldier-number";
            case CountIconType.Item: return "icon-item-number";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Values outside the enum fall back to plain white.
    /// </summary>
    private Color GetCountIconColor()
    {
        switch(this.countIconColor)
        {
            case CountIconColor.White: return this.iconColorWhite;
            case CountIconColor.Gray: return this.iconColorGray;
            default: return Color.white;
        }
    }

    /// <summary>
    /// The base content has no target; DetailDialog.GetTarget returns whatever an override
    /// supplies.
    /// </summary>
    public virtual object GetTarget()
    {
        return null;
    }

}
