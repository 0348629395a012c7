/*
 * A tutorial reward shown by sprite and count, flagged when it is a hero.
 */
using Sisters;

namespace DataModel{
	public interface ITutorialReward
	{
		string SpriteName {get;}
		int Num {get;}
		bool IsHero {get;}
	}
}
