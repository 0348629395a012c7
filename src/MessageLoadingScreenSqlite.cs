/*
 * Keeps every loading-screen message row in an array in load order. Callers read the count with
 * getAllCount and fetch a row by zero-based index. An index outside 0 to count minus one throws
 * IndexOutOfRangeException.
 */
using DataStorage;
using Sisters;
using System;
using System.Linq;

// <summary>
// データ読み込みを一箇所にまとめるためのリポジトリクラス
// </summary>
public class MessageLoadingScreenSqlite : IMessageLoadingScreenMasterRepository
{
	MessageLoadingScreenMaster[] messageLoadingScreenMasters;
	SqliteConnection conn;

	public MessageLoadingScreenSqlite(SqliteConnection conn)
	{
		this.conn = conn;
		this.messageLoadingScreenMasters = MessageLoadingScreenMaster.LoadAll(conn, string.Empty).ToArray();
	}

	public int getAllCount()
	{
		return messageLoadingScreenMasters.Count();
	}

	public MessageLoadingScreenMaster Get(int key)
	{
		return messageLoadingScreenMasters[key];
	}
}
