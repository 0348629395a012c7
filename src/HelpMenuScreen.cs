using System.Collections.Generic;
using Daughters;
using DataModel;
using UnityEngine;

/// <summary>
/// The help menu: the help topics (a list of big categories, each opening its small categories
/// and from there the detail), the support inquiry, the terms of use and the copyrights.
/// </summary>
public class HelpMenuScreen : UISceneNode
{
	private const string CellPath = "Prefabs/Help/HelpMenuCell";

	[SerializeField] private UIJITContent jitContent;

	/// <summary>
	/// The big category whose small categories are listed; null while the big ones are.
	/// </summary>
	private IHelpBigCategory openedCategory;

	public override string Name { get { return "HELP_HELP_MAIN_TITLE"; } }

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; }
	}

	public static void Show()
	{
		UISceneManager.Instance.AddScreen("Prefabs/Help/HelpMenuScreen", new TransitionFade(), CategoryEnum.Help,
			go => go.GetComponent<HelpMenuScreen>().Setup());
	}

	private void Setup()
	{
		buttonCloseOverride = OnBack;
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		ShowCategories(openedCategory);
	}

	private void ShowCategories(IHelpBigCategory category)
	{
		openedCategory = category;
		var titles = new List<string>();
		var actions = new List<System.Action>();
		if (category == null)
		{
			foreach (var big in Model.Instance.D.HelpService.GetBigCategories())
			{
				var selected = big;
				titles.Add(big.Title);
				actions.Add(() => ShowCategories(selected));
			}
		}
		else
		{
			foreach (var small in category.GetSmallCategoryList())
			{
				var selected = small;
				titles.Add(small.Title);
				actions.Add(() => HelpDetailScreen.Show(selected));
			}
		}
		jitContent.Empty();
		jitContent.proto = new MenuProtocol(titles, actions, jitContent.gameObject);
		jitContent.Populate(0, 0, 0);
	}

	public void OnInquiryClicked()
	{
		InquiryScreen.Show(-1, null, null);
	}

	public void OnTermsClicked()
	{
		TermsCtrl.Show(TermsCtrl.Mode.HelpPage, new TransitionFade());
	}

	public void OnCopyrightClicked()
	{
		CopyrightScreen.Show();
	}

	/// <summary>
	/// From the small categories back to the big ones, from there out of the menu.
	/// </summary>
	private void OnBack()
	{
		if (openedCategory != null)
		{
			ShowCategories(null);
		}
		else
		{
			UISceneManager.Instance.RemoveScreen(false);
		}
	}

	private void OnDisable()
	{
		if (jitContent != null) { jitContent.Empty(); }
	}

	private class MenuProtocol : JITContentProtocol
	{
		private readonly List<string> titles;
		private readonly List<System.Action> actions;
		private readonly GameObject listRoot;

		public MenuProtocol(List<string> titles, List<System.Action> actions, GameObject listRoot)
		{
			this.titles = titles;
			this.actions = actions;
			this.listRoot = listRoot;
		}

		public override int Len { get { return titles.Count; } }

		public override UIWidget CellAt(int index)
		{
			if (index < 0 || index >= titles.Count) { return null; }
			GameObject go = ResourceManager.Spawn(CellPath, listRoot.transform, CategoryEnum.Help);
			go.GetComponentInChildren<UILabel>().text = titles[index];
			var button = go.GetComponent<UIButtonAOE>();
			button.EnsureInit();
			button.buttonEvent.onClick.Clear();
			System.Action action = actions[index];
			EventDelegate.Add(button.buttonEvent.onClick, () => action());
			return go.GetComponent<UIWidget>();
		}

		public override void Retire(UIWidget cell)
		{
			ResourceManager.Unspawn(cell.gameObject);
		}
	}
}
