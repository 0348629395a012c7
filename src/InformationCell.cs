/*
 * One row in the information list. Setup stores the entry and shows the title only on the News
 * tab, along with the description, the new flag and how long ago the entry was created. A click
 * hides the new icon and passes the stored entry to OnCellClicked.
 */
using System;
using UnityEngine;
using Sisters;
using DataModelImplements;

public class InformationCell : MonoBehaviour
{
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private GameObject timeIcon;
	[SerializeField]
	private UILabel descriptionLabel;
	[SerializeField]
	private GameObject newIcon;

	public System.Action<Sisters.Information> OnCellClicked;

	// ボタン自身
	private UIButtonAOE cellButton;

	private Sisters.Information info;

	void Awake()
	{
		// The button component may be absent, in which case SetClickable does nothing.
		this.cellButton = this.GetComponent<UIButtonAOE>();
	}

	public void Setup(Sisters.Information info, InformationTab.Type viewingTab)
	{
		this.info = info;

		// viewingTab が news の場合のみ title を表示
		if (viewingTab == InformationTab.Type.News) {
			this.titleLabel.text = info.title;
		} else {
			this.titleLabel.text = string.Empty;
		}
		this.descriptionLabel.text = info.details;
		this.newIcon.SetActive(info.is_new);
		if (this.timeLabel != null)
		{
			// The age is clamped to zero, so an entry stamped later than the current clock shows
			// zero rather than a negative time. The time label is optional.
			this.timeLabel.text = TimeFormat.BeforeTime(Math.Max(G.Clock.Now - info.created_at, 0));
		}
	}

	public void OnClickCell()
	{
		// 新規アイコン非表示
		this.newIcon.SetActive(false);

		// The new icon is hidden even when no handler is attached.
		if (OnCellClicked != null)
		{
			OnCellClicked(this.info);
		}
	}

	public void SetClickable(bool active)
	{
		if (this.cellButton != null)
		{
			this.cellButton.isEnabled = active;
		}
	}
}
