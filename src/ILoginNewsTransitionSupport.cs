/// <summary>
/// Marker for objects that may open game screens from a news entry; the methods are the extension
/// methods in LoginNewsTransitionSupport.
/// </summary>
public interface ILoginNewsTransitionSupport
{
}
