/*
 * Centres the scene's UICircularPlate on this item's index when it is tapped; UseAlphaHit chooses
 * whether a plain click (false) or an alpha hit (true) triggers it, so only one path acts.
 */
using UnityEngine;

[AddComponentMenu("NGUI/AOE/Interaction/Center on Click Circular Plate")]
public class UICenterOnClickCircularPlate : MonoBehaviour, IHitAlphaTest
{
	public void Awake()
	{
		plate = UnityEngine.Object.FindObjectOfType<UICircularPlate>();
		item = base.GetComponent<UICircularListItem>();
	}

	private void OnClick()
	{
		if (!UseAlphaHit)
		{
			plate.CenterOn(item.Index, false);
		}
	}

	public void OnAlphaHit()
	{
		if (UseAlphaHit)
		{
			plate.CenterOn(item.Index, false);
		}
	}

	private UICircularPlate plate;

	private UICircularListItem item;

	public bool UseAlphaHit;
}
