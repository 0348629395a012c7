/// <summary>
/// Marker for UI objects that use the extension methods in UIFadeSupport.
/// </summary>
public interface IUIFadeSupport
{
}
