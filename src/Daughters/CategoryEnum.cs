/*
 * Bit-flag categories that can be OR-combined, one bit each, from Default at bit 0 to Chat at bit
 * 30.
 */
using System;

namespace Daughters
{
	[Flags]
	public enum CategoryEnum
	{
		/// <summary>
		/// Zero has no bit set, so Invalid is also what an empty combination of flags equals.
		/// </summary>
		Invalid			= 0,
		Default			= 1 << 0,
		Common			= 1 << 1,
		Compose			= 1 << 2,
		Technology		= 1 << 3,
		Battle			= 1 << 4,
		Deck			= 1 << 5,
		Alliance		= 1 << 6,
		Loading			= 1 << 7,
		Objective		= 1 << 8,
		Opening			= 1 << 9,
		Civilization	= 1 << 10,
		Reward			= 1 << 11,
		ShaderLoader	= 1 << 12,
		BattleResult	= 1 << 13,
		Home			= 1 << 14,
		Friend			= 1 << 15,
		Information		= 1 << 16,
		SecretBox		= 1 << 17,
		Item			= 1 << 18,
		PreBattle		= 1 << 19,
		Profile			= 1 << 20,
		Shop			= 1 << 21,
		LoginBonus		= 1 << 22,
		Tutorial		= 1 << 23,
		Option			= 1 << 24,
		Help			= 1 << 25,
		Ranking			= 1 << 26,
		Marketplace		= 1 << 27,
		Dominance		= 1 << 28,
		Arena			= 1 << 29,
		Chat			= 1 << 30
	}
}
