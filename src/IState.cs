using System;

/// <summary>
/// Statusに変化が必要なインターフェース
/// </summary>
public interface IState<T, U> : IStateBase where T : IConvertible where U : IState<T, U>
{
	/// <summary>
	/// ステータスが変化するときに送信するイベントを登録するイベント
	/// </summary>
	event Action<U> onStatusChanged;

	/// <summary>
	/// ステータスを格納するプロパティ
	/// </summary>
	T Status { set; get; }
}
