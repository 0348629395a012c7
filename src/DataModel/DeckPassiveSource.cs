/*
 * Where a deck's passive effect comes from: the civilization or weapon technology.
 */
namespace DataModel
{
	public enum DeckPassiveSource
	{
	    Civilization, // 文明
	    Technology,   // 兵器技術
	}
}
