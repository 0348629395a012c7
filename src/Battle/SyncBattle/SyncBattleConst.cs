namespace Battle.SyncBattle
{
	/// <summary>
	/// 同時対戦の定数
	/// </summary>
	public static class SyncBattleConst
	{
		// 同時対戦参加可能人数
		public const int SyncPlayerNum = 2;

		// Photonの転送頻度
		public const int PhotonSendRate = 10;

		// サーバタイムを取得するインターバル
		public const int FetchServerTimeInterval = 5;

		// OnSerialize用の転送頻度
		public const int PhotonSendRateOnSerialize = 10;

		// バックグラウンドに行った場合のタイムアウト
		public const float BackgroundTimeout = 3.0f;

		// PhotonServerの時刻変動許容量
		public const float PhotonServerTimeLeapThreshold = 1.0f;

		//バトルプレパーツ終了から前処理の時間
		public const double WaitPreStartBattle = 2.0d;

		//バトル開始演出でゲーム開始が待たされる時間
		public const double WaitStartBattleEffect = 4.5d;

		//技演出中や押し出し等でReady状態になっていない時間が続いた時に補完してEndにすませて良い時間
		public const double ReadyStatusBufferThreshold = 3.0d;

		//リトリートなどで次Updateの実行タイミングを指定したい場合の指定時間
		public const double WaitNextTimeExec = 0.25d;

		//ロビーが同期バトルの準備待ちに入るときの最大待機時間
		public const float LobyPrepareWaitLimit = 11.5f;

		//アリーナマッチングで、対象とするランキングポイント差の最小値
		public const int ArenaMatchingMinDeltaPoint = 100;

		//アリーナマッチングで、対象とするランキングポイント差の最大値
		public const int ArenaMatchingMaxDeltaPoint = 10000;
	}
}
