/*
 * Holds one immutable page of an event tutorial behind IEasyTutorial. Unlike EasyTutorial it takes
 * the title from the caller and stores it as given, so a null argument leaves Title null.
 */
using DataModel;

namespace DataModelImplements
{
    /// <summary>
    /// One page of an event's short tutorial, with its own title.
    /// </summary>
    public class EventEasyTutorial : IEasyTutorial
    {
        public EventEasyTutorial(int pageNo, string assetBundle, string graphic, string title, string description)
        {
            PageNo = pageNo;
            AssetBundle = assetBundle;
            Graphic = graphic;
            Title = title;
            Description = description;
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
