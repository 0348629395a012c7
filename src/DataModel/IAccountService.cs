namespace DataModel
{
	/// <summary>
	/// アカウント処理のインターフェース
	/// </summary>
	public interface IAccountService
	{
		/// <summary>
		/// アカウント作成
		/// </summary>
		void Create(System.Action onLoginResponse, string name, int civId, int lang, Sisters.PersonDataLink dataLink);

		/// <summary>
		/// アカウント引き継ぎ
		/// </summary>
		void Transfer(System.Action onLoginResponse, Sisters.PersonDataLink dataLink, Sisters.LinkedPerson linkedPerson);

		/// <summary>
		/// ログイン
		/// </summary>
		void Login(System.Action onLoginResponse, bool shouldCountForUserReview);
	}
}
