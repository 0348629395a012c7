/// <summary>
/// Which side and which battle mode a deck panel of the battle preparation screen shows.
/// AsyncPlayer is 0 and is the default of BattlePreparationDeck.Initialize.
/// </summary>
public enum BattlePreparationDisplayType
{
	AsyncPlayer,
	AsyncEnemy,
	CampaignPlayer,
	CampaignEnemy,
	ChroniclePlayer,
	ChronicleEnemy,
	RobPlayer,
	RobEnemy,
	RevengePlayer,
	RevengeEnemy,
	DominancePlayer,
	DominanceEnemy,
	AllianceDominancePlayer,
	AllianceDominanceEnemy,
	SyncPlayer,
	SyncEnemy,
	SyncResultLeftPlayer,
	SyncResultRightPlayer
}
