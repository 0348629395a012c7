/*
 * Maps UI keys to dictionary keys using master rows loaded once into a dictionary keyed by ui_key,
 * so lookups after construction do not touch the connection.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Sisters;
using DataStorage;


/// <summary>
/// UiDicのマッピング、Sqliteで実装版
/// </summary>
public class UIDicMappingSqlite : IUIDicMapping
{
	private Dictionary<string, UiDicMappingMaster> uiDicMappingMaster;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UIDicMappingSqlite(SqliteConnection conn)
	{
		// ToDictionary throws if two rows share a ui_key, so such master data makes construction
		// fail.
		uiDicMappingMaster = UiDicMappingMaster.LoadAll(conn, string.Empty).ToDictionary(m => m.ui_key, m => m);
	}

	/// <summary>
	/// 指定したキーが存在すれば対応するDicKeyを返す。
	/// 存在しなければ、空の文字列。
	/// </summary>
	public string Get(string key)
	{
		UiDicMappingMaster mappingMaster = null;
		if (uiDicMappingMaster.TryGetValue(key, out mappingMaster) == false)
		{
			return string.Empty;
		}

		return mappingMaster.DicKey;
	}

	/// <summary>
	/// 指定したキーがマスターデータに存在しているかを判定する。
	/// 存在していればtrue、存在していなければfalse
	/// </summary>
	public bool Contains(string key)
	{
		return uiDicMappingMaster.ContainsKey(key);
	}

}
