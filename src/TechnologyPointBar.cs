/*
 * Header bar for the technology tree. It shows the current civilization name and age, the
 * available technology points and the title of the selected category. Show fills the labels only
 * when the city has a technology tree, and otherwise hides the point display. ChangeCategory can
 * also be called on its own to switch just the title.
 */
using UnityEngine;
using DataModel;

public class TechnologyPointBar : MonoBehaviour
{
	[SerializeField] private UILabel civilizationAgeLabel;
	[SerializeField] private UILabel titleLabel;

	[SerializeField] private GameObject technologyPoint;
	[SerializeField] private UILabel technologyPointLabel;
	
	/// <summary>
	/// Exposes the point display's transform so other code can use it as a position.
	/// </summary>
	public Transform Target {
		get { return technologyPoint.transform; }
	}

	public void Show(Sisters.TechnologyTileMeshCategory category)
	{
		if (Model.Instance.D.City.TechnologyTree != null) {
			Setup(category);
			technologyPoint.SetActive(true);
		} else {
			technologyPoint.SetActive(false);
		}
	}
	
	/// <summary>
	/// Maps the category to a localization key. Categories without a case fall back to an empty
	/// key, which is still looked up.
	/// </summary>
	public void ChangeCategory(Sisters.TechnologyTileMeshCategory category) {
		string titleKey;
		switch (category) {
		case Sisters.TechnologyTileMeshCategory.Units:
			titleKey = "TECHNOLOGY_TREE_CATEGORY_SOLDIER_UNLOCK";
			break;
		case Sisters.TechnologyTileMeshCategory.Blacksmith:
			titleKey = "TECHNOLOGY_TREE_CATEGORY_UNIPUE_SOLDIER_UNLOCK";
			break;
		case Sisters.TechnologyTileMeshCategory.Fortification:
			titleKey = "TECHNOLOGY_TREE_CATEGORY_MILITARY_ESTABLISHMENTS";
			break;
		case Sisters.TechnologyTileMeshCategory.Siege:
			titleKey = "TECHNOLOGY_TREE_CATEGORY_WEAPON";
			break;
		case Sisters.TechnologyTileMeshCategory.Research:
			titleKey = "TECHNOLOGY_TREE_CATEGORY_CITY";
			break;
		default:
			titleKey = string.Empty;
			break;
		}
		
		titleLabel.text = DMUtility.GetDicMappedString(titleKey);
	}

	/// <summary>
	/// Must only run when TechnologyTree is not null, which Show checks before calling it.
	/// </summary>
	private void Setup(Sisters.TechnologyTileMeshCategory category) {
		var civilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
		// The age is shown as a Roman numeral via DMUtility.AgeToRomanNum.
		civilizationAgeLabel.text = string.Format(DMUtility.GetDicMappedString("TECHNOLOGY_TREE_HEADER_CIV_AGE"), 
			civilization.Name, DMUtility.AgeToRomanNum(civilization.Age));

		technologyPointLabel.text = Model.Instance.D.City.TechnologyTree.CivilizationPoint.ToString();
		
		ChangeCategory(category);
	}
}
