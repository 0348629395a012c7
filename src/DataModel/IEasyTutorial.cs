/*
 * One tutorial page: page number, asset bundle, graphic, title and description.
 */
namespace DataModel
{
    public interface IEasyTutorial {
        int PageNo { get; }
        string AssetBundle { get; }
        string Graphic { get; }
        string Description { get; }
        string Title { get; }
    }
}
