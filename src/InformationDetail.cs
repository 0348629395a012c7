/*
 * Detail screen for either a plain information entry or a special news item, chosen by the Setup
 * overload. The news overload fills the title, an optional banner, an optional period, the body
 * text, the delivery time and the button label. It then switches the optional containers on or off
 * and stacks them vertically using fixed heights. The link button appears only when a callback is
 * given, and a click passes the stored news to it.
 */
using UnityEngine;
using Sisters;

public class InformationDetail : UISceneNode
{
	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private GameObject infoDetail;

	[SerializeField]
	private GameObject newsDetail;

	[SerializeField]
	private UILabel infoDescription;

	[SerializeField]
	private UILabel newsTitle;

	[SerializeField]
	private UITexture newsImage;

	[SerializeField]
	private UILabel newsStartTime;

	[SerializeField]
	private UILabel newsEndTime;

	[SerializeField]
	private UILabel newsDescription;

	[SerializeField]
	private UILabel newsProvideTime;

	[SerializeField]
	private GameObject newsButton;

	[SerializeField]
	private UILabel newsButtonLabel;

	[SerializeField]
	private GameObject newsImageContainer;

	[SerializeField]
	private GameObject newsTermsContainer;

	[SerializeField]
	private GameObject newsProvideTimeContainer;

	// お知らせ画像の横のスペース
	private const float ImageSpace = 6;

	// お知らせ画像と期間表示の間のスペース
	private const float TermsSpace = 6;

	// お知らせタイトル・画像・期間・お知らせ本文の前のスペース
	private const float NewsBodySpace = 19;

	// タイトルの高さ
	private const float TitleHeight = 56;

	// 画像の高さ(スペース込)
	private const float ImageHeight = 188;

	// 期間の高さ(スペース込)
	private const float TermsHeight = 46;

	// 画像あり
	private bool hasNewsImage;

	// 期間表示あり
	private bool hasNewsTerms;

	private Information information;
	/// <summary>
	/// Stored so OnNewsButtonClicked and SetButtonText can read it after Setup.
	/// </summary>
	private SpecialNews news;
	private System.Action<SpecialNews> HandleNewsButton;

	// シーン遷移時に渡されたheaderの表示タイトル
	public override string Name
	{
		get
		{
			return "INFO_DETAILS_TITLE";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.ButtonClose |
				   UISceneAttributes.ResourcesUI |
				   UISceneAttributes.WeakHeader |
				   UISceneAttributes.WeakFrame;
		}
	}

	public void Setup(Information information)
	{
		this.infoDetail.SetActive(true);
		this.newsDetail.SetActive(false);
		// お知らせ表示
		this.infoDescription.text = information.details;
	}

	public void Setup(SpecialNews news, System.Action<SpecialNews> buttonCallback)
	{
		// news must be stored before SetButtonText runs, since that method reads this field.
		this.news = news;
		HandleNewsButton = buttonCallback;
		if (HandleNewsButton == null) {
			// ボタンが無い時は非表示
			newsButton.SetActive(false);
		} else {
			newsButton.SetActive(true);
		}

		infoDetail.SetActive(false);
		newsDetail.SetActive(true);

		// お知らせ表示
		// タイトル
		newsTitle.text = news.title;

		// 画像
		if (news.graphic != string.Empty)
		{
			// The banner texture loads asynchronously, but its height is reserved at once, because
			// ArrangeNewsContents uses the fixed ImageHeight.
			hasNewsImage = true;
			LoadBannerImage(news.graphic);
		}
		else
		{
			hasNewsImage = false;
		}

		// 掲載期間
		if (news.term_start != null && news.term_end != null)
		{
			// Both ends are required; if either is missing the whole period block is hidden and
			// takes no space.
			hasNewsTerms = true;
			this.newsStartTime.text = new LocalDateTime(news.term_start.Value).ToString();
			this.newsEndTime.text = new LocalDateTime(news.term_end.Value).ToString();
		}
		else
		{
			hasNewsTerms = false;
		}

		// 本文
		newsDescription.text = news.message;

		// 配信日時
		newsProvideTime.text = new LocalDateTime(news.display_start).ToString();

		// ボタンテキスト
		SetButtonText(news.link);

		// 表示非表示切り替え
		SetNewsContentsVisibility();

		// UIの配置を調整
		ArrangeNewsContents();
	}

	public void OnNewsButtonClicked()
	{
		if (HandleNewsButton != null) {
			HandleNewsButton(news);
		}
	}

	void OnEnable()
	{
		// Scrolls back to the top each time the screen is enabled.
		this.scrollView.ResetPosition();
	}

	private void SetButtonText(SpecialNewsLinkType type)
	{
		// The switch reads news.link rather than the parameter. A link type not listed here leaves
		// the label's previous text.
		switch (news.link) {
		case SpecialNewsLinkType.battle:
			newsButtonLabel.text = DMUtility.GetDicMappedString ("LOGIN_NEWS_BUTTON_MAP");
			break;
		case SpecialNewsLinkType.gacha:
			newsButtonLabel.text = DMUtility.GetDicMappedString ("LOGIN_NEWS_BUTTON_GACHA");
			break;
		case SpecialNewsLinkType.merge:
			newsButtonLabel.text = DMUtility.GetDicMappedString ("LOGIN_NEWS_BUTTON_ENCHANT");
			break;
		case SpecialNewsLinkType.shop_gem:
		case SpecialNewsLinkType.shop_resource:
		case SpecialNewsLinkType.shop_points:
		case SpecialNewsLinkType.shop_sale:
			newsButtonLabel.text = DMUtility.GetDicMappedString ("LOGIN_NEWS_BUTTON_SHOP");
			break;
		case SpecialNewsLinkType.city:
			newsButtonLabel.text = DMUtility.GetDicMappedString ("LOGIN_NEWS_BUTTON_CITY");
			break;
		case SpecialNewsLinkType.url:
			newsButtonLabel.text = DMUtility.GetDicMappedString ("LOGIN_NEWS_BUTTON_URL");
			break;
		}
	}

	// コンテンツの表示・非表示調整
	private void SetNewsContentsVisibility()
	{
		// 画像有無で表示・非表示切り替え
		this.newsImageContainer.SetActive(hasNewsImage);

		// 期間表示有無で表示・非表示切り替え
		this.newsTermsContainer.SetActive(hasNewsTerms);
	}

	// UIの配置を調整する
	private void ArrangeNewsContents()
	{
		// Positions run downward from zero. With both image and period: -56, then -6 puts the
		// image at -62, -188 gives -250, -6 puts the period at -256, -46 gives -302, and -19 puts
		// the body at -321. With neither, the body sits at -56 - 19 = -75.
		float nextBottomPoint = 0;

		// タイトルの高さ分
		nextBottomPoint -= TitleHeight;

		// 画像有りの場合
		if (hasNewsImage)
		{
			// 上のスペース
			nextBottomPoint -= ImageSpace;

			// The container's top edge is placed at the current running offset.
			this.newsImageContainer.transform.localPosition = Vector3.up * nextBottomPoint;

			// 画像の高さ分
			nextBottomPoint -= ImageHeight;
		}

		// 掲載期間が存在する場合
		if (hasNewsTerms)
		{
			// 上のスペース
			nextBottomPoint -= TermsSpace;

			this.newsTermsContainer.transform.localPosition = Vector3.up * nextBottomPoint;

			// 表示期間の高さ分
			nextBottomPoint -= TermsHeight;
		}

		// 上のスペース
		nextBottomPoint -= NewsBodySpace;

		// 本文の位置まで
		this.newsDescription.transform.localPosition = Vector3.up * nextBottomPoint;

		// 本文（可変なので本文は最後に配置）
		nextBottomPoint -= this.newsDescription.printedSize.y;
	}

	/// <summary>
	/// The texture is assigned when the load callback fires, using the Information category.
	/// </summary>
	private void LoadBannerImage(string path)
	{
		LoadTextureHelper.Load(path, () =>
		{
			this.newsImage.mainTexture = LoadTextureHelper.Get(path, Daughters.CategoryEnum.Information);
		});
	}
}
