using System;
using System.Collections.Generic;

using DataModel;
using Sisters;
using DataModelRemote;

/// <summary>
/// apiの通信用Interface
/// ユニットテスト用或いはサーバ仕様変更用にインターフェースで処理の仕様を固める
/// </summary>
public interface IAPIServerConnection
{
	/// <summary>
	/// 通信開始
	/// </summary>
	void Call(string path, Dictionary<string, string> payload, Action<Dictionary<string, object>> callback, Dictionary<ErrorCode, Action> errorCallback, bool secure = false, bool syncTime = false, bool retryable = true, int retryCount = 3, float timetout = 10f);

	/// <summary>
	/// サーバへの送信で json ではなくバイナリを送る場合のcall()
	/// </summary>
	void Call(string apipath, Dictionary<string, string> request_params, Byte[] payload, int retryCount = 3, float timeout = 10.0f);
	
	/// <summary>
	/// アカウント作成
	/// </summary>
	void AccountCreate(Action<Dictionary<string, object>> onAccountCreateResponse, AccountCreateRequest request, Dictionary<ErrorCode, Action> errorCallback);
	/// <summary>
	/// ログイン
	/// </summary>
	void Login(Action<Dictionary<string, object>> onLoginResponse, bool shouldCountForUserReview);

	/// <summary>
	/// アカウント引き継ぎ
	/// </summary>
	void AccountTransfer(Action<Dictionary<string, object>> onDeviceLinkResponse, int personId, PersonDataLink dataLink, Dictionary<ErrorCode, Action> errorCallback);

	/// <summary>
	/// 対戦ログ送信
	/// </summary>
	void SendBattleLog(byte[] logData, BattleType battle_type, long battle_id, bool is_backup = false);
}
