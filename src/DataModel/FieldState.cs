/*
 * The nine terrain kinds a field cell can have, listed in alphabetical order.
 */
namespace DataModel
{
	/// <summary>
	/// フィールドマス状態
	/// </summary>
	public enum FieldState
	{
		Desert,
		Ford,
		Forest,
		Grassland,
		Hill,
		Mountain,
		River,
		Sea,
		Wasteland
	}
}
