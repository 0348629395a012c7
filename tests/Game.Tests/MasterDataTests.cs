using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DataModel;
using DataModelImplements;
using Sisters;
using Xunit;

// A master file as LoadDB opens it: the game's SqliteConnection over native sqlcipher, keyed with
// APIConfig's PRAGMA key, tables from src/MasterData/schema.sql.
static class MasterDb
{
	public static SqliteConnection Create(params string[] sql)
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "src/MasterData/schema.sql"))) dir = Path.GetDirectoryName(dir);
		string path = Path.Combine(Path.GetTempPath(), "master-" + Environment.ProcessId + ".db");
		File.WriteAllBytes(path, new byte[0]);
		var conn = new SqliteConnection(path);
		conn.Open();
		conn.ExecuteNonQuery("PRAGMA key=\"" + APIConfig.masterDBKey + "\"");
		string schema = Regex.Replace(File.ReadAllText(Path.Combine(dir, "src/MasterData/schema.sql")), "--[^\n]*", "");
		foreach (string s in schema.Split(';').Concat(sql).Where(s => s.Trim().Length > 0)) conn.ExecuteNonQuery(s);
		return conn;
	}
}

public class MasterDataTests
{
	// Every SELECT of the master setup and of every master class finds its table and columns; the
	// game constants come from aoe_constant: a stored row wins even at 0, an absent optional key
	// gives its default.
	[Fact]
	public void EmptyMasterFileLoadsThroughEveryLoader()
	{
		UnityEngine.EngineHost.Reset();
		SqliteConnection conn = MasterDb.Create("INSERT INTO aoe_constant VALUES ('SNS_SHARE_FIRST_LOGIN_RATE', 0)");
		Assert.Equal(0, SqliteMasterLoader.GetVersion(conn));
		SqliteMasterLoader.Preload(conn, LanguageCode.en);
		// Only the required aoe_constant / aoe_parameter keys are added, one by one as the loaders ask.
		for (Match m = null; ; ) {
			try { SqliteMasterLoader.Load(conn, APIServerConnection.EditorPlatformCode); break; }
			catch (Exception e) when ((m = Regex.Match(e.Message, "^could not find (constant|parameter) master for key: (\\w+)$")).Success) {
				conn.ExecuteNonQuery(string.Format("INSERT INTO aoe_{0} ({0}_key, {0}_value) VALUES ('{1}', 1)", m.Groups[1].Value, m.Groups[2].Value));
			}
		}
		Assert.Equal(0, G.constant.SNS_SHARE_FIRST_LOGIN_RATE);
		Assert.Equal(100000, G.constant.SNS_SHARE_SECRET_BOX_RATE);
		Assert.Equal(1, G.constant.MAX_DECK_ENABLE_PAGE);
		var loaders = typeof(LoadDB).Assembly.GetTypes()
			.Select(t => t.GetMethod("LoadAll", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(SqliteConnection), typeof(string) }, null))
			.Where(m => m != null).ToList();
		Assert.True(loaders.Count > 150);
		foreach (MethodInfo load in loaders)
			try { ((IEnumerable)load.Invoke(null, new object[] { conn, "" })).Cast<object>().ToList(); }
			catch (Exception e) { throw new Exception(load.DeclaringType + ": " + e.Message, e); }
		conn.Close();
	}

	// Screen texts: ui key -> dictionary key (ui_dic_mapping_m) -> the device language's column of
	// dic_m, "<br>" as a line break; an unmapped key or an empty text shows the key itself.
	[Theory]
	[InlineData(LanguageCode.en, "TITLE_START", "Tap to\nstart")]
	[InlineData(LanguageCode.ja, "TITLE_START", "スタート")]
	[InlineData(LanguageCode.en, "TITLE_EMPTY", "TITLE_EMPTY")]
	[InlineData(LanguageCode.en, "NOT_MAPPED", "NOT_MAPPED")]
	public void DictionaryMappedTextFollowsTheLanguage(LanguageCode lang, string key, string text)
	{
		UnityEngine.EngineHost.Reset();
		SqliteConnection conn = MasterDb.Create(
			"INSERT INTO ui_dic_mapping_m VALUES ('TITLE_START', 'DIC_START'), ('TITLE_EMPTY', 'DIC_EMPTY')",
			"INSERT INTO dic_m (dic_key, en, ja) VALUES ('DIC_START', 'Tap to<br>start', 'スタート'), ('DIC_EMPTY', NULL, '空')");
		SqliteMasterLoader.Preload(conn, lang);
		conn.Close();
		Assert.Equal(text, DMUtility.GetDicMappedString(key));
	}
	// The dialogs of errors, of the inquiry and of the day's change, and the titles of the menu,
	// options and objectives: once the shipped master file is open (the start's built-in texts
	// gone), each shows its text (a built-in one the same), not its key.
	[Fact]
	public void ShippedMasterHoldsTheDialogsTexts()
	{
		UnityEngine.EngineHost.Reset();
		var builtIn = new DataStorageImplements.UIDicMappingBuildin();
		string dir = Path.Combine(Path.GetTempPath(), "MasterDataTests-" + Guid.NewGuid().ToString("N"));
		new GameServer.Server(dir).Dispose();
		var conn = new SqliteConnection(Path.Combine(dir, "client.db"));
		conn.Open();
		conn.ExecuteNonQuery("PRAGMA key=\"" + APIConfig.masterDBKey + "\"");
		SqliteMasterLoader.Preload(conn, LanguageCode.ja);
		conn.Close();
		Directory.Delete(dir, true);
		string[] keys = { "START_UP_RELOAD_DAILY_DES", "START_UP_RELOAD_DAILY_OK", "TUTORIAL_CLEAR_UNLOCKED", "OPTION_NOTIFICATION_QUALITY_CHANGE",
			"CITY_SUB_MENU_TITLE_MENU", "OPTION_MAIN_TITLE", "OBJECTIVE_MAIN_TITLE", "CIVILIZATION_SELECT_AGE_EVOLUTION_LIMIT_TEXT_DES" };
		string[] builtInKeys = { "ERROR_DIALOG_ERROR_CODE", "ERROR_DIALOG_DATA_DOWNLOAD_DES", "ERROR_DIALOG_INVALID_MASTERDATA_DES", "ERROR_DIALOG_INVALID_AUTH_COUNT_DES",
			"ERROR_DIALOG_INVALID_TOKEN_DES", "ERROR_DIALOG_BAD_REQUEST_DES", "ERROR_DIALOG_TIME_OUT_DES", "ERROR_DIALOG_CONNECT_DES", "ERROR_DIALOG_CALCULATION_PROCESS_DES",
			"ERROR_UNKNOWN_RELOAD", "NETWORK_CONNECTION_FAIL_DES", "HELP_INQUIRY_MAIN_TITLE", "HELP_INQUIRY_NOTICE_DIALOG_DES", "HELP_INQUIRY_LIST_MEIL_1", "CUSTOMER_SUPPORT_MAIL_ADDRESS" };
		Assert.Empty(keys.Concat(builtInKeys).Where(k => DMUtility.GetDicMappedString(k) == k));
		Assert.Empty(builtInKeys.Where(k => DMUtility.GetDicMappedString(k) != builtIn.Get(k)));
	}
}
