namespace Chat
{
	/// <summary>
	/// State of the chat WebSocket connection.
	/// </summary>
	public enum WSConnectState
	{
		Disconnected, // 未接続状態
		Connecting,   // 接続中
		Connected,    // 接続済み状態
	};
}
