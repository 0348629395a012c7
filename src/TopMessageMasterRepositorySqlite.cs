/*
 * Reads top message master rows through a stored connection, querying again on every call rather
 * than caching.
 */
using System;
using System.Collections.Generic;
using Sisters;
using DataStorage;

/// <summary>
/// TopMessageMasterRepository Sqlite実装
/// </summary>
public class TopMessageMasterRepositorySqlite : ITopMessageMasterRepository
{
	private SqliteConnection conn;

	public TopMessageMasterRepositorySqlite(SqliteConnection conn)
	{
		this.conn = conn;
	}

	/// <summary>
	/// TopMessageMaster取得
	/// </summary>
	/// <returns>TopMessageMaster全部</returns>
	public IEnumerable<TopMessageMaster> GetAllTopMessageMasters()
	{
		return TopMessageMaster.LoadAll(conn, string.Empty);
	}

	/// <summary>
	/// TopMessageMaster取得
	/// </summary>
	/// <param name="id">id</param>
	/// <returns>TopMessageMasterのデータ</returns>
	public TopMessageMaster GetTopMessageMasterById(int id)
	{
		// Returns the first row the id condition yields and stops enumerating; when the query
		// yields nothing the loop ends and null is returned.
		foreach (var master in TopMessageMaster.LoadAll(conn, String.Format("id = {0}", id)))
		{
			return master;
		}
		return null;
	}

}
