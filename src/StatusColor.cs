/*
 * Sets a label's font colour from the sign of a change: a value near zero gets the default colour,
 * a negative value the lower colour and a positive value the upper colour. For example, 0.15 picks
 * UpperColor.
 */
using UnityEngine;

[RequireComponent(typeof(UILabelAOE))]
public class StatusColor : MonoBehaviour
{
	[SerializeField]
	UILabelAOE.FontColorType defaultColor;

	[SerializeField]
	UILabelAOE.FontColorType UpperColor;

	[SerializeField]
	UILabelAOE.FontColorType lowerColor;

	public void SetColorAdd(double add)
	{
		UILabelAOE label = GetComponent<UILabelAOE>();
		// The near-zero test runs first, so tiny float noise gets the default colour instead of
		// the up or down colour.
		if (DMUtility.AboutEqualToZero(add))
		{
			label.FontColor = defaultColor;
		}
		else if (add < 0)
		{
			label.FontColor = lowerColor;
		}
		else
		{
			label.FontColor = UpperColor;
		}
	}

	public void SetDefaultColor()
	{
		UILabelAOE label = GetComponent<UILabelAOE>();
		label.FontColor = defaultColor;
	}
}
