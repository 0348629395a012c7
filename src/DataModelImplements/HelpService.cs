using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// The help pages from help_m, grouped by big category in master order; direct_help_m points a
    /// screen's help button at one page.
    /// </summary>
    public class HelpService : IHelpService
    {
        public HelpService()
        {
        }

        public List<IHelpBigCategory> GetBigCategories()
        {
            return G.helpMRepos.GetBigCategories().Select(big => (IHelpBigCategory)new HelpBigCategory(big)).ToList();
        }

        /// <summary>
        /// Null when no page is set for the type.
        /// </summary>
        public IHelpSmallCategory GetSmallCategoyByHelpType(DirectHelpType type)
        {
            var direct = G.directHelpMRepos.GetMaster(type);
            if (direct == null)
            {
                return null;
            }
            var master = G.helpMRepos.GetHelpMaster(direct.help_big_category, direct.help_small_category);
            return master == null ? null : new HelpSmallCategory(master);
        }
    }
}
