/*
 * Dialog for a civilization's unlock conditions: Init stores the civilization and enables one
 * label per condition.
 */
using System.Collections.Generic;
using DataModel;
using UnityEngine;

public class UnlockConditionsDialog : UISceneNode
{
	[SerializeField]
	private List<UILabel> conditionLabels;

	private ICivilization civilization;

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	public void Init(ICivilization civilization)
	{
		this.civilization = civilization;
		SetDisplayData();
	}

	public void OnOkButtonClicked()
	{
		UISceneManager.Instance.RemoveScreen(false);
	}

	public override void OnBackKey()
	{
		OnOkButtonClicked();
	}

	/// <summary>
	/// Every label is disabled first, then one label per condition is enabled with empty text. The
	/// list needs at least as many labels as there are conditions.
	/// </summary>
	private void SetDisplayData()
	{
		foreach (UILabel conditionLabel in conditionLabels)
		{
			conditionLabel.enabled = false;
		}
		IList<IConditionCivilizationUnlock> conditionsToUnock = civilization.ConditionsToUnock;
		for (int i = 0; i < conditionsToUnock.Count; i++)
		{
			conditionLabels[i].enabled = true;
			conditionLabels[i].text = string.Empty;
		}
	}
}
