/*
 * How a secret box can be paid for, or which currency is short.
 */
namespace DataModel
{
	public enum SecretBoxUseStatus
	{
		VIRTUAL_MONEY = 0,
		TICKET = 1,
		SOCIAL_POINT = 2,
		NOT_ENOUGH_VIRTUAL_MONEY = 3,
		NOT_ENOUGH_SOCIAL_POINT = 4,
		NOT_ENOUGH_TICKET = 5,
	}
}
