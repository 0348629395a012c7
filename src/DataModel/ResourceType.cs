/*
 * The four resources, with NONE at zero meaning no resource.
 */
namespace DataModel
{
	public enum ResourceType
	{
		NONE = 0,
		FOOD = 1,
		WOOD = 2,
		STONE = 3,
		GOLD = 4,
	}
}
