/*
 * Lays out one news entry in a cell whose height varies with its content. Init stores the news,
 * fills the labels and starts a banner load, then hides the optional banner and term sections. It
 * adds the fixed gaps and heights to the body label's printed height and stacks the sections
 * downward from the top edge. The total sizes both the widget and the collider's Y extent, and
 * Height exposes it to the list. A click passes the stored news to HandleClicked if one is set.
 */
using System;
using UnityEngine;

public class NewsCell : MonoBehaviour
{
    /// <summary>
    /// Gaps above each section. CalcHeight adds these and the heights below, and ArrangeContents
    /// subtracts them in the same order, so both must change together or the sections stop fitting
    /// the total height.
    /// </summary>
    private const float TitleSpace = 24f;
    private const float ImageSpace = 16f;
    private const float TermsSpace = 16f;
    private const float NewsBodySpace = 16f;
    private const float FooterSpace = 16f;
    
    private const float TitleHeight = 48f;
    private const float ImageHeight = 160f;
    private const float TermsHeight = 24f;
    private const float FooterHeight = 48f;

    [SerializeField]
    private UIWidget widget;
    [SerializeField]
    private GameObject titleContainer;
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private GameObject bannerContainer;
    [SerializeField]
    private UITexture banner;
    [SerializeField]
    private GameObject termContainer;
    [SerializeField]
    private UILabel startTime;
    [SerializeField]
    private UILabel endTime;
    [SerializeField]
    private GameObject bodyContainer;
    [SerializeField]
    private UILabel body;
    [SerializeField]
    private GameObject footerContainer;
    [SerializeField]
    private UILabel timeStamp;
    [SerializeField]
    private BoxCollider collider;

    private bool hasImage;
    private bool hasTerms;
    private Sisters.SpecialNews news;
    private float height;
    
    public System.Action<Sisters.SpecialNews> HandleClicked;

    public object News { get { return this.news; } }

    public float Height { get { return this.height; } }

    public void Init(Sisters.SpecialNews news)
    {
        this.news = news;
        this.SetupData();
        this.SetupDisplay();
    }

    public void OnClicked()
    {
        if (this.HandleClicked != null)
        {
            this.HandleClicked(this.news);
        }
    }
    
    private void SetupData()
    {
        this.titleLabel.text = this.news.title;
        this.body.text = this.news.message;
        // The term row is shown only when both bounds are non-null; each is then cast to long for
        // LocalDateTime.
        if (this.news.term_start != null && this.news.term_end != null)
        {
            this.startTime.text = new LocalDateTime((long)this.news.term_start).ToString();
            this.endTime.text = new LocalDateTime((long)this.news.term_end).ToString();
            this.hasTerms = true;
        }
        else
        {
            this.hasTerms = false;
        }

        // Any graphic other than the empty string counts as having an image; the texture itself is
        // assigned later, in the load callback.
        if (this.news.graphic != string.Empty)
        {
            this.LoadBannerImage(this.news.graphic);
            this.hasImage = true;
        }
        else
        {
            this.hasImage = false;       
        }

        this.timeStamp.text = new LocalDateTime((long)this.news.display_start).ToString();
    }

    private void SetupDisplay()
    {
        // SetupData must run first to set the visibility flags, and CalcHeight must run before
        // ArrangeContents, which reads the stored height.
        this.ChangeContentsVisibility();
        this.CalcHeight();
        this.ArrangeContents();
    }

    private void ChangeContentsVisibility()
    {
        this.bannerContainer.SetActive(this.hasImage);
        this.termContainer.SetActive(this.hasTerms);
    }
    
    /// <summary>
    /// Example: with no image, no terms and a body printing 100 high, 24+48+16+100+16+48 gives 252;
    /// an image and terms add 16+160+16+24, giving 468.
    /// </summary>
    private void CalcHeight()
    {
        float height = 0f;
        height += TitleSpace;
        height += TitleHeight;
        if (this.hasImage)
        {
            height += ImageSpace;
            height += ImageHeight;
        }

        if (this.hasTerms)
        {
            height += TermsSpace;
            height += TermsHeight;
        }
       
        height += NewsBodySpace;
        height += this.body.printedSize.y;
        
        height += FooterSpace;
        height += FooterHeight;

        this.height = height;
    }

    private void ArrangeContents()
    {
        // The widget takes the height truncated to an int, while the collider keeps the fractional
        // value and its own X and Z.
        this.widget.height = (int)this.height;
        this.collider.size = new Vector3(this.collider.size.x, this.height, this.collider.size.z);
        
        // Positions start at the top edge, half the height above the centre, and move down. For
        // height 252 the top is at 126, the title at 102, the body at 38 and the footer at -78,
        // leaving exactly 48 for the footer.
        float posY = this.height * 0.5f;
        posY -= TitleSpace;
        this.titleContainer.transform.localPosition = Vector3.up * posY;
        posY -= TitleHeight;

        if (this.hasImage)
        {
            posY -= ImageSpace;
            this.bannerContainer.transform.localPosition = Vector3.up * posY;
            posY -= ImageHeight;
        }

        if (this.hasTerms)
        {
            posY -= TermsSpace;
            this.termContainer.transform.localPosition = Vector3.up * posY;
            posY -= TermsHeight;
        }

        posY -= NewsBodySpace;
        this.bodyContainer.transform.localPosition = Vector3.up * posY;
        posY -= this.body.printedSize.y;

        posY -= FooterSpace;
        this.footerContainer.transform.localPosition = Vector3.up * posY;
    }

    private void LoadBannerImage(string path)
    {
        // The lambda captures path and fetches the loaded texture from the Information category
        // once loading completes.
        LoadTextureHelper.Load(
            path, 
            () => this.banner.mainTexture = LoadTextureHelper.Get(path, Daughters.CategoryEnum.Information));
    }
}
