/*
 * Results of a member list settings request: OK, or one of five errors.
 */
namespace DataModel
{
	/// <summary>
	/// メンバリスト設定通信用レスポンス
	/// </summary>
	public enum AllianceConfigurationResponseStatus
	{
		OK,
		AllianceScoutCoolingDown,
		NotInAlliance,
		NotMasterOfAlliance,
		CommentShort,
		NGWord,
	}
}
