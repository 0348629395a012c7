using DataModel;
using DataModel.HelpClasses;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// One help page. Whether it was read is kept per player in the person data.
    /// </summary>
    public class HelpSmallCategory : IHelpSmallCategory
    {
        private readonly HelpMaster master;

        public HelpSmallCategory(HelpMaster master)
        {
            this.master = master;
        }

        public string Title { get { return Localizer.Translate(master.help_small_category); } }

        public string Description { get { return Localizer.Translate(master.description); } }

        public string Image { get { return master.image; } }

        /// <summary>
        /// New until the page has been opened once.
        /// </summary>
        public CategoryState GetState()
        {
            var state = G.personDataService.GetHelpState(master.help_big_category, master.help_small_category);
            return string.IsNullOrEmpty(state) ? CategoryState.New : CategoryState.Read;
        }

        /// <summary>
        /// Marks the page read; true when it was new until now.
        /// </summary>
        public bool ChangeState()
        {
            if (GetState() != CategoryState.New)
            {
                return false;
            }
            G.personDataService.SetHelpState(master.help_big_category, master.help_small_category, ((int)CategoryState.Read).ToString());
            return true;
        }
    }
}
