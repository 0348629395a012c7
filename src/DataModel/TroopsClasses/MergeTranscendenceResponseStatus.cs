/*
 * Response status for a transcendence merge; only OK, at zero, exists.
 */
namespace DataModel.TroopsClasses
{
	public enum MergeTranscendenceResponseStatus
	{
		OK = 0,
	}
}
