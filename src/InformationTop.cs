using System.Collections.Generic;
using Daughters;
using Sisters;
using UnityEngine;

/// <summary>
/// The notices screen: news (the login news), notices from the management and notices of the
/// alliance, one tab each; a cell opens its detail and is marked read, which the server hears of
/// as the screen gives way. A news item's detail holds a button that goes where the item links.
/// </summary>
public class InformationTop : UISceneNode, ILoginNewsTransitionSupport
{
	[SerializeField] private UIJITContent jitContent;
	[SerializeField] private GameObject emptyNotice;

	private InformationTab.Type tab = InformationTab.Type.News;

	public override string Name { get { return "INFO_TITLE"; } }

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; }
	}

	/// <summary>
	/// Shows the tab, fetching the notices from the server first when none are held.
	/// </summary>
	public void Init(InformationTab.Type type)
	{
		tab = type;
		var service = Model.Instance.D.NewsService;
		if (service.InformationData == null)
		{
			service.FetchInformations(Refresh);
		}
		else
		{
			Refresh();
		}
	}

	/// <summary>
	/// Opens on the news tab with the detail of one news item over it.
	/// </summary>
	public void InitWithNews(SpecialNews news)
	{
		Init(InformationTab.Type.News);
		ShowDetail(news);
	}

	/// <summary>
	/// Drops the held notices, so the next Init fetches them again.
	/// </summary>
	public void ClearLocalInformationCache()
	{
		Model.Instance.D.NewsService.ClearInformationDataCache();
	}

	/// <summary>
	/// Lists the tab's notices; a screen not shown yet (its list not awake) lists them as it shows.
	/// </summary>
	private void Refresh()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		var data = Model.Instance.D.NewsService.InformationData;
		jitContent.Empty();
		int count;
		if (tab == InformationTab.Type.News)
		{
			var news = data != null ? data.NewsInfo : new List<SpecialNews>();
			jitContent.proto = new NewsListProtocol(news, jitContent.gameObject, ShowDetail);
			count = news.Count;
		}
		else
		{
			var list = data == null ? new List<Information>() : (tab == InformationTab.Type.Management ? data.ManagementInfo : data.AllianceInfo) ?? new List<Information>();
			jitContent.proto = new InformationListProtocol(list, jitContent.gameObject, tab, ShowDetail);
			count = list.Count;
		}
		emptyNotice.SetActive(count == 0);
		if (count > 0) jitContent.Populate(0, 0, 0);
	}

	private void ShowDetail(Information info)
	{
		var category = tab == InformationTab.Type.Alliance ? InformationCategory.alliance : InformationCategory.operation_news;
		Model.Instance.D.NewsService.MarkInformationRead(category, info.id);
		UISceneManager.Instance.AddScreen("Prefabs/Information/InformationDetail", new TransitionFade(), CategoryEnum.Information,
			go => go.GetComponent<InformationDetail>().Setup(info));
	}

	private void ShowDetail(SpecialNews news)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Information/InformationDetail", new TransitionFade(), CategoryEnum.Information,
			go => go.GetComponent<InformationDetail>().Setup(news, OnNewsButtonClicked));
	}

	/// <summary>
	/// Goes where the news item links: the battle's preparation, the secret box, the heroes'
	/// enchant, the shop's tab, back to the city, or the item's page.
	/// </summary>
	private void OnNewsButtonClicked(SpecialNews news)
	{
		switch (news.link)
		{
		case SpecialNewsLinkType.battle:
			this.TransitionToPreBattle();
			break;
		case SpecialNewsLinkType.gacha:
			this.TransitionToSecretBox();
			break;
		case SpecialNewsLinkType.merge:
			this.TransitionToCompose();
			break;
		case SpecialNewsLinkType.shop_gem:
			this.TransitionToShop(ShopBase.CategoryType.Gem);
			break;
		case SpecialNewsLinkType.shop_resource:
			this.TransitionToShop(ShopBase.CategoryType.Item);
			break;
		case SpecialNewsLinkType.shop_points:
			this.TransitionToShop(ShopBase.CategoryType.Point);
			break;
		case SpecialNewsLinkType.shop_sale:
			this.TransitionToShop(ShopBase.CategoryType.Sale);
			break;
		case SpecialNewsLinkType.city:
			UISceneManager.Instance.RemoveUntilRoot(true, false);
			break;
		case SpecialNewsLinkType.url:
			if (news.HasUrl)
			{
				Application.OpenURL(news.Url);
			}
			break;
		}
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		Refresh();
	}

	/// <summary>
	/// The notices read on the tab shown are sent as the screen gives way.
	/// </summary>
	protected override void OnHiding()
	{
		base.OnHiding();
		if (tab != InformationTab.Type.News && Model.Instance.D.NewsService.InformationData != null)
		{
			Model.Instance.D.NewsService.ReadInformation(tab == InformationTab.Type.Alliance ? InformationCategory.alliance : InformationCategory.operation_news, null);
		}
	}

	private void OnDisable()
	{
		if (jitContent != null) { jitContent.Empty(); }
	}

	private class InformationListProtocol : JITContentProtocol
	{
		private readonly List<Information> list;
		private readonly GameObject listRoot;
		private readonly InformationTab.Type tab;
		private readonly System.Action<Information> onClicked;

		public InformationListProtocol(List<Information> list, GameObject listRoot, InformationTab.Type tab, System.Action<Information> onClicked)
		{
			this.list = list;
			this.listRoot = listRoot;
			this.tab = tab;
			this.onClicked = onClicked;
		}

		public override int Len { get { return list.Count; } }

		public override UIWidget CellAt(int index)
		{
			if (index < 0 || index >= list.Count) { return null; }
			GameObject go = ResourceManager.Spawn("Prefabs/Information/InformationCell", listRoot.transform, CategoryEnum.Information);
			var cell = go.GetComponent<InformationCell>();
			cell.Setup(list[index], tab);
			cell.OnCellClicked = onClicked;
			return go.GetComponent<UIWidget>();
		}

		public override void Retire(UIWidget cell)
		{
			ResourceManager.Unspawn(cell.gameObject);
		}
	}
}
