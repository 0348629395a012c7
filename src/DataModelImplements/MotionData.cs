/*
 * Wraps one motion master row and, once at construction, fetches its related state data from the
 * motion event repository, exposing both through UniqName and StatesData.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class MotionData : IMotionData
    {
        private readonly MotionMaster master;
        private readonly IList<IMotionStateData> stateDatas;

        public MotionData(MotionMaster master)
        {
            this.master = master;
            stateDatas = G.motionEventMRepos.GetDataFromRelation(master);
        }

        public string UniqName
        {
            get { return master.uniq_name; }
        }

        public IList<IMotionStateData> StatesData
        {
            get { return stateDatas; }
        }
    }
}
