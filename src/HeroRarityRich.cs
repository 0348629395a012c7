/*
 * Shows a rarity as a count of icons: the first rarity icons are activated, the rest are hidden,
 * and then the grid lays itself out again.
 */
using UnityEngine;

public class HeroRarityRich : MonoBehaviour
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GameObject[] icons;

	public void SetRarity(int rarity)
	{
		for (int i = 0; i < icons.Length; i++)
		{
			// With five icons, rarity 3 shows indices 0 to 2 and hides 3 and 4.
			icons[i].SetActive(i < rarity);
		}
		grid.Reposition();
	}
}
