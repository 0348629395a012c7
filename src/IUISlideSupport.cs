/// <summary>
/// Marker for UI objects that use the extension methods in UISlideSupport.
/// </summary>
public interface IUISlideSupport
{
}
