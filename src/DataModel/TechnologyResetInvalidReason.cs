/*
 * Flags that block a tree reset; Valid is 1, so no state is zero.
 */
using System;

namespace DataModel
{
	[Flags()]
	public enum TechnologyResetInvalidReason
	{
		Valid = 1,
		NOT_ENOUGH_MONEY = 2,
		INITIAL_STATE = 4,
		AGE_INCREASING = 8,
		SOLDIER_PRODUCE = 16,
	}
}
