/*
 * Represents one big help category by its key. The title is the localized key, and the small
 * categories are rebuilt from the help master data on every call, so the state is always worked
 * out fresh, never cached.
 */
using System.Collections.Generic;
using System.Linq;
using DataModel;
using DataModel.HelpClasses;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// One big help category; it is new while any of its pages is unread.
    /// </summary>
    public class HelpBigCategory : IHelpBigCategory
    {
        private readonly string bigCategory;

        public HelpBigCategory(string bigCategory)
        {
            this.bigCategory = bigCategory;
        }

        public string Title { get { return Localizer.Translate(bigCategory); } }

        public CategoryState GetBigCategoryState()
        {
            var states = GetSmallCategoryList().Select(s => s.GetState()).ToList();
            // A category with no small categories has state None rather than Read.
            if (states.Count == 0)
            {
                return CategoryState.None;
            }
            // For example, small states Read, New, Read give New, and all Read gives Read.
            return states.Contains(CategoryState.New) ? CategoryState.New : CategoryState.Read;
        }

        public IList<IHelpSmallCategory> GetSmallCategoryList()
        {
            var list = new List<IHelpSmallCategory>();
            foreach (var small in G.helpMRepos.GetSmallCategories(bigCategory))
            {
                var master = G.helpMRepos.GetHelpMaster(bigCategory, small);
                // Small categories without a help master row are left out, so they neither show
                // nor count toward the state.
                if (master != null)
                {
                    list.Add(new HelpSmallCategory(master));
                }
            }
            return list;
        }
    }
}
