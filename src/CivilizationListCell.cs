/*
 * One row of the civilization list holding up to two cells. Both cells share the same category and
 * click action. When no second civilization is given, the bottom cell is hidden.
 */
using Daughters;
using DataModel;
using System;
using UnityEngine;

public class CivilizationListCell : MonoBehaviour
{
	[SerializeField]
	private CivilizationCell topCell;

	[SerializeField]
	private CivilizationCell bottomCell;

	[SerializeField]
	private GameObject bottomCellObj;

	public UIWidget cellWidget;

	public void Setup(ICivilization topCiv, ICivilization bottomCiv, CategoryEnum category, Action<ICivilization> onClickedAction)
	{
		this.topCell.Setup(topCiv, category, onClickedAction);
		// A null bottom civilization happens for the last row of an odd-length list; the bottom
		// cell is not set up in that case and only its object is deactivated.
		if (bottomCiv == null)
		{
			this.bottomCellObj.SetActive(false);
		}
		else
		{
			this.bottomCell.Setup(bottomCiv, category, onClickedAction);
			this.bottomCellObj.SetActive(true);
		}
	}
}
