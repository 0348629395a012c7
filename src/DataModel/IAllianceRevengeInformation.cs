/*
 * One alliance revenge entry: its id, the rival person and alliance, the challenger, its status,
 * the remaining time, whether it has been read and whether a battle is possible.
 */
namespace DataModel
{
	/// <summary>
	/// 部族のリベンジ情報
	/// </summary>
	public interface IAllianceRevengeInformation
	{
		long RevengeId { get; }
		Sisters.OtherPerson RivalPerson { get; }
		Sisters.OtherAlliance RivalAlliance { get; }
		Sisters.OtherPerson ChallengePerson { get; }
		Sisters.RevengeStatus Status { get; }
		int RemainingTime { get; }
		bool IsRead { get; }
		bool CanBattle { get; }
	}
}
