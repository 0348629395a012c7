/*
 * Immutable snapshot of one hero instance: id, master id, level, experience, level-cap-up count,
 * and an optional creation time that stays null when not passed.
 */
namespace DataModel.TroopsClasses
{
	public class HeroInstanceData
	{
		public HeroInstanceData(int id, int hero_m_id, int level, int exp, int levelCapUpCount, long? CreatedAt = null)
		{
			this.ID = id;
			this.Hero_m_id = hero_m_id;
			this.Level = level;
			this.Exp = exp;
			this.LevelCapUpCount = levelCapUpCount;
			this.CreatedAt = CreatedAt;
		}

		public int ID { get; private set; }
		public int Hero_m_id { get; private set; }
		public int Level { get; private set; }
		public int Exp { get; private set; }
		public int MainSkillLevel { get; private set; }
		public int LevelCapUpCount { get; private set; }
		public long? CreatedAt { get; private set; }
	}
}
