/*
 * Types of stored PlayerPrefs value; Undefined is 0, the default.
 */
namespace Jackpot
{
	public enum PlayerPrefsValueType
	{
		Undefined,
		IntValue,
		FloatValue,
		StringValue
	}
}
