using UnityEngine;
using Daughters;

public class CopyrightCell : MonoBehaviour
{
	[SerializeField]
	private UIWidget cell;
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel descLabel;



	private static readonly int copyrightMargin = 176;

	public void SetUp(string title, string desc, bool isLast)
	{
		this.titleLabel.text = title;
		this.descLabel.text = desc;
		this.cell.height = this.descLabel.height;

		if (!isLast)
		{
			return;
		}

		this.cell.height += CopyrightCell.copyrightMargin;
	}
}
