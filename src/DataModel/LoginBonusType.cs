/*
 * Kind of login bonus: a hero or an item, with explicit values.
 */
namespace DataModel
{
	public enum LoginBonusType
	{
		hero = 0,
		item = 1,
	}
}
