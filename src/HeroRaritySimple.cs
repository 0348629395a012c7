/*
 * Shows the same icon-count rarity display, and adds a lazily cached GameObject reference that is
 * cleared on disable and a setter for the grid's repositionNow flag.
 */
using UnityEngine;

public class HeroRaritySimple : MonoBehaviour
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GameObject[] icons;

	private GameObject cachedGameObject;

	public GameObject CachedGameObject
	{
		get { return cachedGameObject ?? (cachedGameObject = this.gameObject); }
	}

	public void SetRarity(int rarity)
	{
		for (int i = 0; i < icons.Length; i++)
		{
			// A rarity of 0 or less hides every icon, and a rarity above the icon count shows them
			// all.
			icons[i].SetActive(i < rarity);
		}
		grid.Reposition();
	}

	public void RepositionNow(bool isReposition)
	{
		grid.repositionNow = isReposition;
	}

	void OnDisable()
	{
		this.cachedGameObject = null;
	}
}
