/*
 * Wraps UnityEngine.PlayerPrefs under the same class name and prefixes every key before passing it
 * through. String keys get "_Raw:" and PrefKey values get "_Enum:" plus the enum member's name, so
 * a string and an enum with the same text land on different stored keys; SetString("abc", v)
 * stores under "_Raw:abc". Since the enum name is the key, renaming a PrefKey member leaves its
 * old stored value under the old key. Code that calls UnityEngine.PlayerPrefs directly with an
 * unprefixed key will not see these values.
 */
using UnityEngine;

public class PlayerPrefs
{
	private static string rawStringKeyPrefix = "_Raw:";
	private static string enumKeyPrefix = "_Enum:";

	private static string Mangle(string key)
	{
		return rawStringKeyPrefix + key;
	}

	private static string Mangle(PrefKey key)
	{
		return enumKeyPrefix + key.ToString();
	}

	/// <summary>
	/// Returns the stored key for a given key, for checking the prefixing without touching storage.
	/// </summary>
	public static string TestMangling(string key)
	{
		return Mangle(key);
	}

	public static string TestMangling(PrefKey key)
	{
		return Mangle(key);
	}

	/// <summary>
	/// Not prefixed: removes every stored key, including ones written without this wrapper.
	/// </summary>
	public static void DeleteAll()
	{
		UnityEngine.PlayerPrefs.DeleteAll();
	}

	public static void DeleteKey(string key)
	{
		UnityEngine.PlayerPrefs.DeleteKey(Mangle(key));
	}

	public static void DeleteKey(PrefKey key)
	{
		UnityEngine.PlayerPrefs.DeleteKey(Mangle(key));
	}

	public static float GetFloat(string key)
	{
		return UnityEngine.PlayerPrefs.GetFloat(Mangle(key));
	}

	public static float GetFloat(PrefKey key)
	{
		return UnityEngine.PlayerPrefs.GetFloat(Mangle(key));
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return UnityEngine.PlayerPrefs.GetFloat(Mangle(key), defaultValue);
	}

	public static float GetFloat(PrefKey key, float defaultValue)
	{
		return UnityEngine.PlayerPrefs.GetFloat(Mangle(key), defaultValue);
	}

	public static int GetInt(string key)
	{
		return UnityEngine.PlayerPrefs.GetInt(Mangle(key));
	}

	public static int GetInt(PrefKey key)
	{
		return UnityEngine.PlayerPrefs.GetInt(Mangle(key));
	}

	public static int GetInt(string key, int defaultValue)
	{
		return UnityEngine.PlayerPrefs.GetInt(Mangle(key), defaultValue);
	}

	public static int GetInt(PrefKey key, int defaultValue)
	{
		return UnityEngine.PlayerPrefs.GetInt(Mangle(key), defaultValue);
	}

	public static string GetString(string key)
	{
		return UnityEngine.PlayerPrefs.GetString(Mangle(key));
	}

	public static string GetString(PrefKey key)
	{
		return UnityEngine.PlayerPrefs.GetString(Mangle(key));
	}

	public static string GetString(string key, string defaultValue)
	{
		return UnityEngine.PlayerPrefs.GetString(Mangle(key), defaultValue);
	}

	public static string GetString(PrefKey key, string defaultValue)
	{
		return UnityEngine.PlayerPrefs.GetString(Mangle(key), defaultValue);
	}

	public static bool HasKey(string key)
	{
		return UnityEngine.PlayerPrefs.HasKey(Mangle(key));
	}

	public static bool HasKey(PrefKey key)
	{
		return UnityEngine.PlayerPrefs.HasKey(Mangle(key));
	}

	/// <summary>
	/// Writes pending changes to disk; the Set methods alone do not call this.
	/// </summary>
	public static void Save()
	{
		UnityEngine.PlayerPrefs.Save();
	}

	public static void SetFloat(string key, float value)
	{
		UnityEngine.PlayerPrefs.SetFloat(Mangle(key), value);
	}

	public static void SetFloat(PrefKey key, float value)
	{
		UnityEngine.PlayerPrefs.SetFloat(Mangle(key), value);
	}

	public static void SetInt(string key, int value)
	{
		UnityEngine.PlayerPrefs.SetInt(Mangle(key), value);
	}

	public static void SetInt(PrefKey key, int value)
	{
		UnityEngine.PlayerPrefs.SetInt(Mangle(key), value);
	}

	public static void SetString(string key, string value)
	{
		UnityEngine.PlayerPrefs.SetString(Mangle(key), value);
	}

	public static void SetString(PrefKey key, string value)
	{
		UnityEngine.PlayerPrefs.SetString(Mangle(key), value);
	}
}
