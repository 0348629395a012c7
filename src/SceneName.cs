/// <summary>
/// シーン名
/// </summary>
public enum SceneName : int
{
	Opening,
	Home,
	Battle,
	RebootTrampoline,
	Cleanup,
	TestBattleSetting,
	SyncBattle,

	/// <summary>
	/// Title and Simple take 100 and 101, apart from the scenes numbered 0 to 6.
	/// </summary>
	Title = 100,

	Simple = 101,
}
