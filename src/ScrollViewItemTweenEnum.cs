/// <summary>
/// スクロールビュー項目のトゥイーン方向
/// </summary>
public enum ScrollViewItemTweenEnum
{
	/// <summary>
	/// Off is 0, so items do not tween unless a direction is set.
	/// </summary>
	Off = 0,
	Forward = 1,
	Reverse = 2,
}
