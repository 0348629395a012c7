using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using UnityEngine;

using MiroNia.Common;
using Jackpot.Network;
using DataModel;
using DataModelImplements;

public class LoadDB : MonoBehaviour {
	
	public static LoadDB Instance { get; private set; }
	public int Version { 
		get { 
			if (dbversion < 0 && sqliteConn != null) { 
				dbversion = SqliteMasterLoader.GetVersion(sqliteConn);
			}
			return dbversion;
		}
	}

	private SqliteConnection sqliteConn = null;
	private int dbversion = -1;
#if UNITY_EDITOR
	private static readonly string dataPath = Application.streamingAssetsPath;
#else
	private static readonly string dataPath = Application.persistentDataPath;
#endif

	public static string FilePath { get { return Path.Combine(dataPath, ApiEndPoint.MasterDbName); } }


	public void Setup(int version, string serverHash, Sisters.LanguageCode code, System.Action callback) {

		if(CheckDBUpdateDemand(version)) {
			// ダウンロード前にコマンドマネージャの掃除
			InteriorCommandManager.Instance.Cleanup();

			DataStorageImplements.MotionMasterRepositorySqlite.ClearCache();
			LoadMasterDataFromServer(version, serverHash, () => LocalSetup(serverHash, code, callback));
		}else {
			LocalSetup(serverHash, code, callback);
		}
	}
	
	public void Load(int platformCode, System.Action callback) {
		SimpleThread.Call(() => { 
			SqliteMasterLoader.Load(sqliteConn, platformCode);
		}, () => {
			callback();
		});
	}

	public bool CheckDBUpdateDemand(int serverVersion) {

		
		if (serverVersion < 0) {
			return true;
		}

		int localVersion = Version;
		if(localVersion < 0) {
			localVersion = DeviceInfo.Instance.MasterVersion;
		}

		return serverVersion > localVersion;
	}

	void Awake() {
		Instance = this;

	}

	void OnDestroy() {
	
		CloseSqliteConn();

		Instance = null;
	}

	void LocalSetup(string serverHash, Sisters.LanguageCode code, System.Action callback) {

		bool failed = false;
		string errorMessage = string.Empty;
		SimpleThread.Call(() => {
			try {
                CheckDBHash(serverHash);
				OpenSqliteConn();
				SqliteMasterLoader.Preload(sqliteConn, code);
			} catch(Exception e) {
                errorMessage = e.Message;
				failed = true;
			}

		}, ()=> {
			if(failed) {
                // 失敗した分はローカル情報を書き換えておく
                Debug.LogError(string.Format("Error occurred when setup master db.\nError content: {0}", errorMessage));
				DeviceInfo.Instance.MasterVersion = -1;
				CloseSqliteConn();
				if(File.Exists(FilePath)) { 
					File.Delete(FilePath);
				}
				Game.Instance.ShowFatalErrorDialogAndReboot(10004, G.uiDicMapping.Get("ERROR_DIALOG_DATA_DOWNLOAD_DES"), errorMessage);
			}else {
				dbversion = SqliteMasterLoader.GetVersion(sqliteConn);
				DeviceInfo.Instance.MasterVersion = dbversion;
				callback();
			}
		});
	}

	void CheckDBHash(string serverHash) {

		if(!File.Exists(FilePath)) {
			throw new Exception("clientdb is not exist.");
		}

		byte[] data = null;
		using (FileStream fs = new FileStream(FilePath, FileMode.Open))
		{
			data = new byte[fs.Length];
			fs.Read(data, 0, data.Length);
		}
		
		using(SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider()) {
			var sha1hash = sha1.ComputeHash(data, 0, data.Length).Select(s => s.ToString("x2"));
			string clientHash = string.Join(string.Empty, sha1hash.ToArray());
			if(clientHash != serverHash) {
				throw new Exception("Invalid client hash");
			}
		}
	}
	
	void OpenSqliteConn() {
		sqliteConn = new SqliteConnection(FilePath);
		sqliteConn.Open();
		sqliteConn.ExecuteNonQuery ("PRAGMA key=\"" + APIConfig.masterDBKey + "\"");
	}
	
	void CloseSqliteConn() {
		if(sqliteConn != null) { 
			sqliteConn.Close();
		}
	}

	#region
	// ダウンロード関連
	IEnumerator DownloadMasterData(int version, string hash, System.Action OnComplete, System.Action<Exception> OnError) {
		byte[] data = BitConverter.GetBytes(version);
		string version_hash = null;

		using(SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider()) {
			var sha1hash = sha1.ComputeHash(data, 0, data.Length).Select(s => s.ToString("x2"));
			version_hash = string.Join(string.Empty, sha1hash.ToArray());
		}

		string url = string.Format(ApiEndPoint.MasterDbUrl, version_hash);
		HTTPRequest request = new HTTPRequest(url, HTTPMethod.Get, HTTPRequestType.Download);
		request.FileName = FilePath;
		// DBのダウンロードは特別にタイムアウト時間をのばす
		Config.MaxTimeout = 300f;
		request.Timeout = 300f;

		WebClient webClient = WebClient.Create(request);
		while (!webClient.Completed) {
			yield return null;
		}

		if (webClient.Error == null) {
			OnComplete();
		} else {
			OnError(webClient.Error);
		}
	}

	public void LoadMasterDataFromServer(int version, string hash, System.Action callback) {
		StartCoroutine(DownloadMasterData(version, hash, callback, (exception) => {
			// 失敗した分はローカル情報を書き換えておく
			Debug.LogError(string.Format("Error occurred when download master db.\nError content: {0}", exception.Message));
			DeviceInfo.Instance.MasterVersion = -1;
			if(File.Exists(FilePath)) { 
				File.Delete(FilePath);
			}
			Game.Instance.ShowFatalErrorDialogAndReboot(ErrorCodes.DB_DOWNLOAD, G.uiDicMapping.Get("ERROR_DIALOG_DATA_DOWNLOAD_DES"), exception.Message);
		}));
	}
	#endregion
}
