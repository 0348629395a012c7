/*
 * Secret box tiers: premium, normal and special, with explicit values.
 */
namespace DataModel
{
	public enum SecretBoxType
	{
		Premium = 0,
		Normal = 1,
		Special = 2,
	}
}
