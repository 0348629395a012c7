/// <summary>
/// Marker for UI objects that use the extension methods in UITweenSupport.
/// </summary>
public interface IUITweenSupport
{
}
