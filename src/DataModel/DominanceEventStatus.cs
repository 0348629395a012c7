using DataModelRemote;


namespace DataModel
{
	/// <summary>
	/// 部族対抗戦PhaseType
	/// </summary>
	public enum DominanceEventStatus
	{
		/// <summary>
		/// 告知
		/// </summary>
		ANNOUNCE = 1,

		/// <summary>
		/// 開催中
		/// </summary>
		OPEN,

		/// <summary>
		/// サマリー
		/// </summary>
		SUMMARY,

		/// <summary>
		/// 結果発表
		/// </summary>
		RESULT,

		/// <summary>
		/// 終了
		/// </summary>
		CLOSED
	}
}
