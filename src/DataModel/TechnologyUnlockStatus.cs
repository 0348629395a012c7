/*
 * Bit flags for unlocking a technology; AVAILABLE is 1, no value is zero, and several reasons may
 * combine.
 */
using System;

namespace DataModel
{
	[Flags()]
	public enum TechnologyUnlockStatus
	{
		AVAILABLE = 1,
		ALREADY_UNLOCKED = 2,
		CIVILIZATION_DISCREPANCY = 4,
		INSUFFICIENT_AGE = 8,
		PREREQUISITE_NOT_MET = 16,
		CIVILIZATION_POINT_SHORTAGE = 32,
		UNLOCK_CAMPAIGN = 64,
		INSUFFICIENT_AGE_AUTO = 128,
	}
}
