/*
 * Values 1 to 3 are async battle kinds, 4 to 6 are campaign kinds, and None is 0.
 */
namespace DataModel
{
	/// <summary>
	/// バトル経験値ボーナスイベントの種別
	/// </summary>
	public enum BattleExpBonusEventType
	{
		None = 0,
		AsyncCiv = 1,
		AsyncHero = 2,
		AsyncCivHero = 3,
		CampaignCiv = 4,
		CampaignHero = 5,
		CampaignCivHero = 6,
	}
}
