/*
 * Three job preprocess outcomes: Clear is 0 and the default, Merged is 1, Wait is 2.
 */
namespace Daughters
{
	public enum JobPreprocessStatusEnum
	{
		Clear
	,	Merged
	,	Wait
	}
}
