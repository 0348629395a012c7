/*
 * Fills a bar with a player's civilization icon, age icon, name and level, building the age sprite
 * name from the age number.
 */
using UnityEngine;


public class OtherHomeExploreBar : MonoBehaviour
{
	[SerializeField]
	private UISprite civIconSprite;
	[SerializeField]
	private UISprite civAgeSprite;

	[SerializeField]
	private	UILabel playerNameLabel;
	[SerializeField]
	private	UILabel playerLvLabel;

	public void Show(int civ, int age, string playerName, int playerLv)
	{
		civIconSprite.spriteName = DMUtility.CivilizationToIconName(civ);
		civAgeSprite.spriteName  = string.Format("icon-age-{0}", age);
		playerNameLabel.text = playerName;
		playerLvLabel.text = playerLv.ToString();
	}
}
