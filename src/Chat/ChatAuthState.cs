namespace Chat
{
	/// <summary>
	/// Authorization state of the chat connection.
	/// </summary>
	public enum ChatAuthState
	{
		Unauthorized, // 未認証
		Authorized,	  // 認証済み
		Requesting    // 認証リクエスト中
	};
}
