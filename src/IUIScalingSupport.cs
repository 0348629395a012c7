/// <summary>
/// Marker for UI objects that use the extension methods in UIScalingSupport.
/// </summary>
public interface IUIScalingSupport
{
}
