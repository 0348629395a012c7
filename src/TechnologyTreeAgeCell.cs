/*
 * Places and labels one row header of the technology tree's age column. Setup keeps the given
 * vertical position, moves the cell left of the tree by a fixed offset, sizes it to one cell
 * height and writes the age as a Roman numeral.
 */
using UnityEngine;

public class TechnologyTreeAgeCell : MonoBehaviour
{

	[SerializeField] private UILabel ageLabel;
	[SerializeField] private UIWidget widget;

	private readonly float space = 40f;
	private readonly float width = 68f;

	public void Setup(Vector3 pos, int age)
	{
		// Centres the 68-wide cell 40 units beyond half of the cell offset plus its width. For
		// example, if CellOffset.x were 100, x would be -(100+68)/2 - 40 = -124.
		pos.x = -(TechnologyTreeCellBase.CellOffset.x + width) / 2f - space;
		transform.localPosition = pos;
		
		widget.width = (int)width;
		widget.height = (int)TechnologyTreeCellBase.CellOffset.y;
		
		ageLabel.text = GetAgeText(age);
	}

	/// <summary>
	/// Ages 1 to 10 map to single Roman numeral characters, and any other value, including 0 or
	/// negatives, is shown as its decimal number.
	/// </summary>
	private string GetAgeText(int age)
	{
		switch (age)
		{
		case 1:
			return "Ⅰ";
		case 2:
			return "Ⅱ";
		case 3:
			return "Ⅲ";
		case 4:
			return "Ⅳ";
		case 5:
			return "Ⅴ";
		case 6:
			return "Ⅵ";
		case 7:
			return "Ⅶ";
		case 8:
			return "Ⅷ";
		case 9:
			return "Ⅸ";
		case 10:
			return "Ⅹ";
		default:
			return age.ToString();
		}
	}

}
