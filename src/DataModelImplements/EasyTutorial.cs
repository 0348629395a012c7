/*
 * Holds one immutable page of a short tutorial behind IEasyTutorial. The constructor copies its
 * four values and sets Title to an empty string, so readers of the interface never get a null
 * title from this type.
 */
using DataModel;

namespace DataModelImplements
{
    /// <summary>
    /// One page of a short feature tutorial; these pages have no title.
    /// </summary>
    public class EasyTutorial : IEasyTutorial
    {
        public EasyTutorial(int pageNo, string assetBundle, string graphic, string description)
        {
            PageNo = pageNo;
            AssetBundle = assetBundle;
            Graphic = graphic;
            Description = description;
            Title = string.Empty;
        }

        #region IEasyTutorial implementation

        public int PageNo { get; private set; }

        public string AssetBundle { get; private set; }

        public string Graphic { get; private set; }

        public string Description { get; private set; }

        public string Title { get; private set; }

        #endregion
    }
}
