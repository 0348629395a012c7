using DataModel;
using Sisters;

namespace DataModelImplements
{
	/// <summary>
	/// A reward shown on the tutorial clear screen: its graphic, its amount, and whether it is a hero.
	/// </summary>
	public class TutorialReward : ITutorialReward
	{
		private readonly GameElementType type;

		public TutorialReward(string spriteName, int num, GameElementType type)
		{
			SpriteName = spriteName;
			Num = num;
			this.type = type;
		}

		public string SpriteName { get; private set; }

		public int Num { get; private set; }

		public bool IsHero { get { return type == GameElementType.hero; } }
	}
}
