/*
 * Process-wide holder for device settings and identity values, all backed by PlayerPrefs. Every
 * setter writes and calls PlayerPrefs.Save at once, so a value persists as soon as it is set.
 * Common key, person id, auth count and master version are cached in fields, with sentinel values
 * meaning not yet loaded. Clear resets those caches without deleting their stored prefs. The
 * nested Uuid class keeps its own static cache.
 */
using System;
using System.Text;
using UnityEngine;

public class DeviceInfo
{
	private string mCommonKey;
	private int mPersonId;
	private int authCount = -1;
	private int masterVersion = -1;

	// for singleton
	private static object lockObject = new object ();
	/// <summary>
	/// Stays null until the first Instance read, and Destroy sets it back so the next read builds a
	/// fresh object.
	/// </summary>
	static DeviceInfo instance = null; // あえてインスタンスを生成しない

	public static DeviceInfo Instance {
		get {
			// The lock stops two threads from each creating an instance on first access.
			lock (lockObject) {
				if (instance == null) {
					instance = new DeviceInfo ();
				}

				return instance;
			}
		}
	}

	public bool NeedsPushAgreementDialog {
		get {
			// The flags with default 1 (this one, the sound switches and the graphics dialog) read
			// true until set false.
			return 1 == PlayerPrefs.GetInt (PrefKey.PUSH_AGREEMENT, 1);	
		}
		set {
			PlayerPrefs.SetInt (PrefKey.PUSH_AGREEMENT, value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public string PostingNotificationId {
		// プッシュ用
		get {
			return PlayerPrefs.GetString (PrefKey.NOTICE_ID_LIST);	
		}
		set {
			PlayerPrefs.SetString (PrefKey.NOTICE_ID_LIST, value);	
			PlayerPrefs.Save ();
		}
	}
	
	public bool CanNotificationCityGrowth {
		// プッシュ用
		get {
			// The notification flags default to 0, so they read false until enabled.
			return 1 == PlayerPrefs.GetInt (PrefKey.CITY_GROWTH, 0);	
		}
		set {
			PlayerPrefs.SetInt (PrefKey.CITY_GROWTH, value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}
	
	public bool CanNotificationProduce {
		// プッシュ用
		get {
			return 1 == PlayerPrefs.GetInt (PrefKey.PRODUCE, 0);	
		}
		set {
			PlayerPrefs.SetInt (PrefKey.PRODUCE, value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}
	
	public bool CanPlayBgm {
		// サウンドON/OFF
		get {
			return 1 == PlayerPrefs.GetInt (PrefKey.SOUND_BGM, 1);	
		}
		set {
			PlayerPrefs.SetInt (PrefKey.SOUND_BGM, value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}
	
	public bool CanPlaySe {
		// サウンドON/OFF
		get {
			return 1 == PlayerPrefs.GetInt (PrefKey.SOUND_SE, 1);	
		}
		set {
			PlayerPrefs.SetInt (PrefKey.SOUND_SE, value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}
	
	public bool CanPlayVoice {
		// サウンドON/OFF
		get {
			return 1 == PlayerPrefs.GetInt (PrefKey.SOUND_VOICE, 1);
		}
		set {
			PlayerPrefs.SetInt (PrefKey.SOUND_VOICE, value ? 1 : 0);	
			PlayerPrefs.Save ();
		}
	}
	
	public bool NeedShowGraphicsFirstDialog {
		get {
			return 1 == PlayerPrefs.GetInt (PrefKey.GRAPHICS_FIRST_DIALOG, 1);	
		}
		set {
			PlayerPrefs.SetInt (PrefKey.GRAPHICS_FIRST_DIALOG, value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public GraphicsQualityController.GraphicsQuality GraphicsQualityMode {
		get {
      // Falls back to the app config's default quality when nothing is stored; the stored int is
      // cast straight to the enum.
      int mode = PlayerPrefs.GetInt (PrefKey.GRAPHICS_QUALITY_MODE, (int)AppConfig.GetDefaultGraphicsQuality ());
      return (GraphicsQualityController.GraphicsQuality)mode;
		}
		set {
			PlayerPrefs.SetInt (PrefKey.GRAPHICS_QUALITY_MODE, (int)value);
			PlayerPrefs.Save ();
		}
	}
	
#region 言語 language
  public Sisters.LanguageCode LanguageCode
  {
    get 
    {
      // GetInt returns 0 when the key is absent, so 0 means no choice is stored; the
      // system-language fallback is worked out on every read and not saved.
      int code = PlayerPrefs.GetInt(PrefKey.PREDM_LANGUAGE);
      if (code == 0)
      {
        switch (Application.systemLanguage)
        {
          case SystemLanguage.Japanese: return Sisters.LanguageCode.ja;
          case SystemLanguage.Chinese: return Sisters.LanguageCode.zht;
          case SystemLanguage.Korean: return Sisters.LanguageCode.ko;
          default: return Sisters.LanguageCode.en;
        }
      }
      else
      {
        return (Sisters.LanguageCode)code;
      }
    }
    set
    {
      PlayerPrefs.SetInt(PrefKey.PREDM_LANGUAGE, (int)value);	
      PlayerPrefs.Save();
    }
  }
  
  
  #endregion
	
	public static void Destroy ()
	{
		instance = null;
	}

	public string CommonKey {
		get {
			// An empty cache triggers a reload, and the default keeps the value non-empty when the
			// key is absent.
			if (string.IsNullOrEmpty (mCommonKey)) {
				mCommonKey = PlayerPrefs.GetString (PrefKey.COMMON_KEY, "initial dummy"); // 空にすると、NullPointerException
				return mCommonKey;
			} else {
				return mCommonKey;
			}
		}
		set {
			if (string.IsNullOrEmpty (value))
				throw new UnityException ("common key cannot be null or empty");
		
			// Writes only when the value changes, so repeated assignments of the same key do not
			// save again.
			if (mCommonKey != value) {
				mCommonKey = value;
				PlayerPrefs.SetString (PrefKey.COMMON_KEY, mCommonKey);
				PlayerPrefs.Save ();
			}
		}
	}
	
	public string Token { set; get; }

	public int PersonId {
		get {
			// Only positive ids are cached, so while none is stored every read queries PlayerPrefs
			// again.
			if (0 < mPersonId) {
				return mPersonId;
			} else {
				mPersonId = PlayerPrefs.GetInt (PrefKey.PERSON_ID, 0);	
				return mPersonId;
			}
		}
		set {
			// Non-positive values and the already stored id are ignored, so assigning 0 never
			// clears the saved id.
			if (0 < value && PlayerPrefs.GetInt (PrefKey.PERSON_ID, 0) != value) {
				PlayerPrefs.SetInt (PrefKey.PERSON_ID, value);	
				PlayerPrefs.Save ();
				mPersonId = value;
			}
		}
	}
	
	public int AuthCount {
		get
    {
      // -1 marks not yet loaded; after the first read the cached value is returned.
      if (authCount < 0)
      {
        return authCount = PlayerPrefs.GetInt (PrefKey.AUTH_COUNT, 0);
      }
      else
      {
        return authCount;
      }
		}
		set
    {
      authCount = value;
      PlayerPrefs.SetInt (PrefKey.AUTH_COUNT, authCount);
      PlayerPrefs.Save ();
		}
	}
	
	public void IncrementAuthCount ()
	{
		AuthCount++;
	}
	
	public int MasterVersion {
		get {
			// The stored default is also -1, so with nothing stored the cache stays -1 and each
			// read goes back to PlayerPrefs.
			if(masterVersion < 0) {
				return masterVersion = PlayerPrefs.GetInt (PrefKey.MASTER_VERSION, -1);
			} else {
				return masterVersion;
			}
		}
		set {
			masterVersion = value;
			PlayerPrefs.SetInt (PrefKey.MASTER_VERSION, masterVersion);	
			PlayerPrefs.Save ();
		}
	}


	/// <summary>
	/// Only in-memory caches are reset, so the stored common key, person id and counts reload on
	/// the next read; Uuid.Clear is the one call here that deletes a stored value.
	/// </summary>
	public void Clear()
	{
		mPersonId = 0;
		mCommonKey = null;
		authCount = -1;
		masterVersion = -1;
		Uuid.Clear ();
	}

	/// <summary>
	/// Generate makes a candidate held only in memory, Save persists it and fills the cache, and
	/// Get serves the cache or the stored value; Generate then Save must run before Get, which
	/// throws otherwise.
	/// </summary>
	public class Uuid
	{
		private static bool hasCache = false;
		private static string cache = null;
		private static string preliminaryUuid;

		public static string Get()
		{
			if(hasCache)
			{
				return cache;
			}
			else if(PlayerPrefs.HasKey(PrefKey.UUID))
			{
				cache = PlayerPrefs.GetString(PrefKey.UUID);
				hasCache = true;
				return cache;
			}
			else
			{
				throw new UnityException("Uuid.Get() called before uuid-generation");
			}
		}
		
		public static string Generate()
		{
			preliminaryUuid = System.Guid.NewGuid().ToString();
      return preliminaryUuid;
		}
		
		public static void Save()
		{
      PlayerPrefs.SetString(PrefKey.UUID, preliminaryUuid);
			PlayerPrefs.Save();
      
			cache = preliminaryUuid;
			hasCache = true;
		}
		
		public static void Clear()
		{
			// With hasCache false, Get goes back to PlayerPrefs, which no longer has the key, so
			// it throws until a new uuid is saved.
			hasCache = false;
			PlayerPrefs.DeleteKey(PrefKey.UUID);	
			PlayerPrefs.Save();
		}

		[System.Diagnostics.Conditional ("DEBUG")]
		public static void Set(string value)
		{
			cache = value;
			hasCache = true;
			PlayerPrefs.SetString(PrefKey.UUID, cache);
			PlayerPrefs.Save();
		}
	}
}
