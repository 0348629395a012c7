/*
 * Bit flags for base hero merge checks; OKay is zero, and the others combine.
 */
using System;

namespace DataModel.MergeValidation{

	[Flags()]
	public enum Base{
		OKay = 0,
		EnchantCountMax = 1,
		NoMoreCapUp = 2,
		MaxRarity = 4,
		InsufficientLevel = 8,
		InsufficientEnchantCount = 16
	}
}
