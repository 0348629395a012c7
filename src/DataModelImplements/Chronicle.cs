using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// One time-limited chronicle event. Its button shows from term_display_start to
    /// term_display_end: first as an announcement until the event starts at term_start, then the
    /// event runs until term_end, then the result is shown until the display ends.
    /// </summary>
    public class Chronicle : IChronicle
    {
        private readonly ChronicleMaster master;

        /// <summary>
        /// Scenarios unlock in order: the first one, and each one after a cleared one.
        /// </summary>
        public Chronicle(ChronicleMaster master, ICollection<int> clearedScenarioIds)
        {
            this.master = master;
            var scenarioMasters = G.chronicleMRepos.GetChronicleScenarioMasterList(master.chronicle_id).ToList();
            var scenarios = new List<IChronicleScenario>();
            for (int i = 0; i < scenarioMasters.Count; i++)
            {
                var status = clearedScenarioIds.Contains(scenarioMasters[i].chronicle_scenario_id) ? CampaignLevelStatus.CLEARED
                    : (i == 0 || clearedScenarioIds.Contains(scenarioMasters[i - 1].chronicle_scenario_id)) ? CampaignLevelStatus.NOT_CLEARED
                    : CampaignLevelStatus.LOCKED;
                scenarios.Add(new ChronicleScenario(scenarioMasters[i], status, i == scenarioMasters.Count - 1));
            }
            Scenarios = scenarios;
        }

        public int ChronicleId { get { return master.chronicle_id; } }
        public string Title { get { return Localizer.Translate(master.title); } }
        public string ButtonGrapchic { get { return master.button_graphic; } }
        public string BackgroundGraphic { get { return master.background_graphic; } }
        public IList<IChronicleScenario> Scenarios { get; private set; }

        public long EventRemainingSeconds
        {
            get { return IsDuringEvent ? master.term_end - G.Clock.Now : 0; }
        }

        public bool IsDuringAnnounceBanner
        {
            get { return master.term_display_start <= G.Clock.Now && IsBeforeEvent; }
        }

        public bool IsBeforeEvent { get { return G.Clock.Now < master.term_start; } }

        public bool IsDuringEvent { get { return !IsBeforeEvent && !IsAfterEvent; } }

        public bool IsAfterEvent { get { return master.term_end <= G.Clock.Now; } }

        /// <summary>
        /// The last CHRONICLE_BEFORE_END_MINUTES of the event.
        /// </summary>
        public bool IsNearTheEnd
        {
            get { return IsDuringEvent && EventRemainingSeconds <= G.constant.CHRONICLE_BEFORE_END_MINUTES * 60L; }
        }

        public bool IsDuringResultBanner
        {
            get { return IsAfterEvent && !IsClose; }
        }

        public bool IsClose { get { return master.term_display_end <= G.Clock.Now; } }

        public bool IsEnableScenario(int index)
        {
            return index >= 0 && index < Scenarios.Count && Scenarios[index].Status != CampaignLevelStatus.LOCKED;
        }
    }
}
