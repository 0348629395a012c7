/*
 * One contribution entry: who gave it, the resources given, and the alliance points gained.
 */
namespace DataModel
{
	/// <summary>
	/// 部族への貢献ログ
	/// </summary>
	public interface IAllianceContributeLog
	{
		Sisters.OtherPerson Person { get; }
		ResourceSet GiftResource { get; }
		int GainAlliancePoint { get; }
	}
}
