/*
 * Bit flags for booster checks; OKay, zero, means no flag is set.
 */
using System;

namespace DataModel.MergeValidation{

	[Flags()]
	public enum Booster{
		OKay = 0,
		DeckMember = 1,
		HeroDiscrepancy = 4,
		InsufficientLevel = 8,
		InsufficientEnchantCount = 16,
		RarityMismatch = 32
	}
}
