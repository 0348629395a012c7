/*
 * Wraps four before/after change records from a battle's alliance result (experience, level, rank
 * and point) and exposes each as read-only before, after and delta integers, plus a level-up flag.
 * Nothing is computed here: every getter reads the stored record on each access. BattleResults
 * builds it only when the player belongs to an alliance.
 */
namespace DataModel
{
    public class AllianceResults
    {
        /// <summary>
        /// The parameter order is exp, level, rank, point, and BattleResults passes them in that
        /// order; swapping two arguments would compile and silently mix the values up.
        /// </summary>
        public AllianceResults(Sisters.Changes exp, Sisters.Changes level, Sisters.Changes rank, Sisters.Changes point)
        {
            this.exp = exp;
            this.level = level;
            this.rank = rank;
            this.point = point;
        }

        public int RewardExp
        {
            get { return exp.delta; }
        }

        public int BeforeExp
        {
            get { return exp.before; }
        }
        
        public int AfterExp
        {
            get { return exp.after; }
        }
        
        public int RewardLevel
        {
            get { return level.delta; }
        }

        public int AfterLevel
        {
            get { return level.after; }
        }  

        public int BeforeLevel
        {
            get { return level.before; }
        }

        public int RewardPoint
        {
            get { return point.delta; }
        }
        
        public int BeforePoint
        {
            get { return point.before; }
        }
        
        public int AfterPoint
        {
            get { return point.after; }
        }
        
        public int RewardRank  
        {
            get { return rank.delta; }
        }

        public int AfterRank     
        {
            get { return rank.after; }
        }

        public int BeforeRank
        {
            get { return rank.before; }
        }
        
        public bool IsLevelUp
        {
            // Taken straight from the level record's didIncrease flag; the before and after levels
            // are not compared here.
            get { return level.didIncrease; }
        }

        private Sisters.Changes exp;
        private Sisters.Changes level;
        private Sisters.Changes rank;
        private Sisters.Changes point;
    }
}
