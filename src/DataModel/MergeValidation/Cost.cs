/*
 * One bit per short resource, so several shortages combine; OKay is zero.
 */
using System;

namespace DataModel.MergeValidation{

	[Flags()]
	public enum Cost {
		OKay = 0,
		ShortOfFood = 1,
		ShortOfWood = 2,
		ShortOfStone = 4,
		ShortOfGold = 8
	}

}
