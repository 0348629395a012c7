/*
 * Shows which soldier classes a hero's bonus covers and highlights the class of the current
 * soldier when it is covered. Setup first hides every icon and effect. It then turns on the icon
 * or icons for the bonus class and turns on at most one effect. It returns that effect widget, or
 * null, so the caller can use it. The grid is laid out again after each Setup and whenever the
 * object is enabled.
 */
using Sisters;
using UnityEngine;

public class DeckHeroClassMatchingCtrl : MonoBehaviour
{
	[SerializeField]
	private UIGrid heroClassGrid;

	[SerializeField]
	private GameObject heroBonusMilitiaIcon;

	[SerializeField]
	private UIWidget heroBonusMilitiaEffect;

	[SerializeField]
	private GameObject heroBonusSpearmanIcon;

	[SerializeField]
	private UIWidget heroBonusSpearmanEffect;

	[SerializeField]
	private GameObject heroBonusArcherIcon;

	[SerializeField]
	private UIWidget heroBonusArcherEffect;

	[SerializeField]
	private GameObject heroBonusCavalryIcon;

	[SerializeField]
	private UIWidget heroBonusCavalryEffect;

	/// <summary>
	/// Clears the state left by an earlier Setup call; without it, icons and effects from a
	/// previous hero would stay visible.
	/// </summary>
	private void HideAllClassIcon()
	{
		heroBonusMilitiaIcon.SetActive(false);
		heroBonusMilitiaEffect.gameObject.SetActive(false);
		heroBonusSpearmanIcon.SetActive(false);
		heroBonusSpearmanEffect.gameObject.SetActive(false);
		heroBonusCavalryIcon.SetActive(false);
		heroBonusCavalryEffect.gameObject.SetActive(false);
		heroBonusArcherIcon.SetActive(false);
		heroBonusArcherEffect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the effect widget that was turned on, or null when the soldier's class gets no
	/// bonus. For example, an archer bonus with a cavalry soldier shows only the archer icon and
	/// returns null.
	/// </summary>
	public UIWidget Setup(SoldierCategory heroBonusClass, SoldierCategory soldierClass)
	{
		HideAllClassIcon();
		UIWidget result = null;
		switch (heroBonusClass)
		{
		case SoldierCategory.militia:
			heroBonusMilitiaIcon.SetActive(true);
			if (heroBonusClass == soldierClass)
			{
				heroBonusMilitiaEffect.gameObject.SetActive(true);
				result = heroBonusMilitiaEffect;
			}
			break;
		case SoldierCategory.spear_man:
			heroBonusSpearmanIcon.SetActive(true);
			if (heroBonusClass == soldierClass)
			{
				heroBonusSpearmanEffect.gameObject.SetActive(true);
				result = heroBonusSpearmanEffect;
			}
			break;
		case SoldierCategory.cavalry:
			heroBonusCavalryIcon.SetActive(true);
			if (heroBonusClass == soldierClass)
			{
				heroBonusCavalryEffect.gameObject.SetActive(true);
				result = heroBonusCavalryEffect;
			}
			break;
		case SoldierCategory.archer:
			heroBonusArcherIcon.SetActive(true);
			if (heroBonusClass == soldierClass)
			{
				heroBonusArcherEffect.gameObject.SetActive(true);
				result = heroBonusArcherEffect;
			}
			break;
		// An all-class bonus shows all four icons, and the soldier's class alone picks the effect.
		// A soldier class outside these four leaves the result null.
		case SoldierCategory.all:
			heroBonusMilitiaIcon.SetActive(true);
			heroBonusSpearmanIcon.SetActive(true);
			heroBonusCavalryIcon.SetActive(true);
			heroBonusArcherIcon.SetActive(true);
			switch (soldierClass)
			{
			case SoldierCategory.militia:
				heroBonusMilitiaEffect.gameObject.SetActive(true);
				result = heroBonusMilitiaEffect;
				break;
			case SoldierCategory.spear_man:
				heroBonusSpearmanEffect.gameObject.SetActive(true);
				result = heroBonusSpearmanEffect;
				break;
			case SoldierCategory.cavalry:
				heroBonusCavalryEffect.gameObject.SetActive(true);
				result = heroBonusCavalryEffect;
				break;
			case SoldierCategory.archer:
				heroBonusArcherEffect.gameObject.SetActive(true);
				result = heroBonusArcherEffect;
				break;
			}
			break;
		}
		// Lays the grid out again because the set of active icons has just changed.
		heroClassGrid.Reposition();
		return result;
	}

	private void OnEnable()
	{
		heroClassGrid.Reposition();
	}
}
