/*
 * Small-menu scene node that shows a text in a scroll view; FillHistoryContent sets the label and
 * resets the scroll position, and CloseHistory removes the screen.
 */
using UnityEngine;

public class CivilizationHistory : UISceneNode
{
	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private UILabel content;

	public override string Name
	{
		get
		{
			return "History";
		}
	}

	protected override void Awake()
	{
		base.Awake();
		base.Attributes = UISceneAttributes.SmallMenu;
	}

	public void CloseHistory()
	{
		UISceneManager.Instance.RemoveScreen(false);
	}

	public void FillHistoryContent(string key)
	{
		this.content.text = key;
		this.scrollView.ResetPosition();
	}
}
