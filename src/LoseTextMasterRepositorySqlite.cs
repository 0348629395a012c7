/*
 * Holds all lose-text rows in load order so a caller can pick one by a zero-based index below
 * getAllCount. An index outside that range throws IndexOutOfRangeException from the array access.
 */
using DataStorage;
using Sisters;
using System;
using System.Linq;

// <summary>
// データ読み込みを一箇所にまとめるためのリポジトリクラス
// </summary>
public class LoseTextMasterRepositorySqlite : ILoseTextMasterRepository
{
	LoseTextMaster[] loseTextMasters;
	SqliteConnection conn;

	public LoseTextMasterRepositorySqlite(SqliteConnection conn)
	{
		this.conn = conn;
		this.loseTextMasters = LoseTextMaster.LoadAll(conn, string.Empty).ToArray();

	}

	public int getAllCount()
	{
		return loseTextMasters.Count();
	}

	public LoseTextMaster Get(int key)
	{
		return loseTextMasters[key];
	}
}
