/// <summary>
/// Order in which queued city events play. CityEvent.CompareTo sorts the higher value first, so
/// the last entry here is the most urgent: notices that stop play come before effects, and badge
/// counts come last.
/// </summary>
public enum CityEventPriority
{
	ObjectiveCount,
	RewardCount,
	InformationCount,
	Navitext,
	Review,
	Sns,
	BattleRob,
	Objective,
	Civilization,
	AgeEvolve,
	LoginBonus,
	LoginNews,
	DataTransfer,
	MaintenanceNotification
}
