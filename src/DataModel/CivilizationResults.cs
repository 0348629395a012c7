/*
 * Wraps a battle's civilization experience and level change records and exposes their before,
 * after and delta values and a level-up flag. Every getter reads the stored records on each
 * access.
 */
namespace DataModel
{
    public class CivilizationResults
    {
        public CivilizationResults(Sisters.Changes exp, Sisters.Changes level)
        {
            this.exp = exp;
            this.level = level;
        }

        public int RewardExp
        {
            get { return exp.delta; }
        }
        
        public int BeforeLevel
        {
            get { return level.before; }
        }
        
        public int AfterLevel
        {
            get { return level.after; }
        }

        public int BeforeExp
        {
            get { return exp.before; }
        }
        
        public int AfterExp
        {
            get { return exp.after; }
        }

        /// <summary>
        /// Comes directly from the level record's didIncrease flag.
        /// </summary>
        public bool IsLevelUp
        {
            get { return level.didIncrease; }
        }
        
        private Sisters.Changes exp;
        private Sisters.Changes level;
    }
}
