/*
 * Mutable value bundling a hero's level and experience figures, where the next level and gained
 * experience default to 0 when not passed.
 */
namespace DataModel
{
	public struct HeroExpLevelData
	{
		public int BaseLevel;
		public int HeroExp;
		public int HeroNextExp;
		public int HeroNextLevel;
		public int GetExp;
		
		public HeroExpLevelData(int baseLevel, int heroExp,  int heroNextExp, int heroNextLevel = 0, int getExp = 0)
		{
			this.BaseLevel = baseLevel;
			this.HeroExp = heroExp;
			this.HeroNextExp = heroNextExp;
			this.HeroNextLevel = heroNextLevel;
			this.GetExp = getExp;
		}
	}
}
