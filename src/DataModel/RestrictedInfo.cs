/*
 * Mutable value pairing a restriction flag with a remaining time held as an int.
 */
namespace DataModel
{
	public struct RestrictedInfo
	{

		public bool IsRestricted;
		public int RemainTime;

		public RestrictedInfo(bool isRestricted, int remainTime)
		{
			this.IsRestricted = isRestricted;
			this.RemainTime = remainTime;
		}
	}
}
