/*
 * Three animal kinds, each pinned to an explicit integer value from zero.
 */
namespace DataModel.Animal
{
	public enum Type
	{
		Boar = 0,
		Deer = 1,
		Sheep = 2,
	}
}
