/// <summary>
/// エラーの出力レベル
/// </summary>
public enum ErrorLevel
{
	/// <summary>
	/// Values start at 1, so the default value 0 has no named level.
	/// </summary>
	ErrorLevel_Message = 1,
	ErrorLevel_Error = 2,
	ErrorLevel_All = 3,
}
