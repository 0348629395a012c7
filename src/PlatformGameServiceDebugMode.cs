/// <summary>
/// プラットフォームのゲームサービスのデバッグ動作
/// </summary>
public enum PlatformGameServiceDebugMode
{
	/// <summary>
	/// Success is 0, so an unset mode makes the debug calls succeed.
	/// </summary>
	Success = 0,
	Fail = 1,
}
