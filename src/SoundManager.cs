using System.Collections.Generic;
using UnityEngine;
using Jackpot.Wwise;

/// <summary>
/// Plays the game's sound events through the Wwise sound wrapper (Jackpot.Wwise.Sound). The banks
/// of an event come from the resolver given to Initialize (Model.GetSoundBankPathByEventName);
/// sounds without a position play on this manager's own object. The on/off settings of BGM, SE and
/// voice are kept in PlayerPrefs by DeviceInfo and applied as volumes when the manager starts.
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Listener distance in battle, where the camera looks at the field from far above.
	/// </summary>
	public const float BATTLE_LISTENER_DISTANCE = 300f;

	private const string CameraDistanceParameter = "CAMERA_DISTANCE";
	private const string ListenerDistanceParameter = "LISTENER_DISTANCE";

	/// <summary>
	/// Banks shipped inside the application, with the events they hold, usable before any
	/// download: the engine's init bank and the title and common UI sounds.
	/// </summary>
	public static readonly Dictionary<string, List<string>> BuiltInSounds = new Dictionary<string, List<string>>
	{
		{ "Init.bnk", new List<string>() },
		{ "BuiltIn.bnk", new List<string> { "Play_BGM_TITLE", "Play_UI_DECIDE", "Play_UI_CANCEL", "Play_UI_TOGGLE", "Play_UI_TAP", "Play_UI_SWIPE", "Play_UI_DIALOG", "Play_UI_ALERT", "Play_UI_ALERT_TOUCH" } },
	};

	private static SoundManager instance;
	private static bool canPlaySound = true;

	/// <summary>
	/// SE events posted since the last stop, for StopAllSEEvents.
	/// </summary>
	private readonly HashSet<string> playedSEEvents = new HashSet<string>();

	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject("SoundManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SoundManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// False while the application has no focus: new sounds are not started and the sound engine
	/// is suspended until focus returns.
	/// </summary>
	public static bool CanPlaySound
	{
		get { return canPlaySound; }
		set
		{
			if (canPlaySound == value) { return; }
			canPlaySound = value;
			if (value) { Sound.Instance.ResumeBGM(); } else { Sound.Instance.PauseBGM(); }
		}
	}

	/// <summary>
	/// Sets the bank resolver, loads the engine's init bank and applies the stored settings.
	/// </summary>
	public static void Initialize(Sound.BankListResoponseDelegate bankResolver)
	{
		Sound.Instance.Initialize(bankResolver);
		Sound.Instance.PreloadSE("Init.bnk");
		var device = DeviceInfo.Instance;
		Instance.SetBGMVolume(device.CanPlayBgm ? 100f : 0f);
		Instance.SetSEVolume(device.CanPlaySe ? 100f : 0f);
		Instance.SetVoiceVolume(device.CanPlayVoice ? 100f : 0f);
	}

	public static void UnloadAllBank()
	{
		Sound.Instance.UnloadAllBank();
	}

	/// <summary>
	/// Stops everything and drops the manager; the rebooted game makes a new one.
	/// </summary>
	public static void CleanOnReboot()
	{
		Sound.Instance.StopAllEvent();
		Sound.Instance.UnloadAllBank();
		if (instance != null)
		{
			Destroy(instance.gameObject);
			instance = null;
		}
	}

	private void OnDestroy()
	{
		if (instance == this) { instance = null; }
	}

	/// <summary>
	/// Posts an SE (or a Stop_ event) at soundPosition, or on the manager when it is null.
	/// </summary>
	public void PlaySE(string eventName, GameObject soundPosition = null)
	{
		if (!canPlaySound || string.IsNullOrEmpty(eventName)) { return; }
		playedSEEvents.Add(eventName);
		Sound.Instance.PlaySE(eventName, soundPosition != null ? soundPosition : gameObject);
	}

	/// <summary>
	/// Starts a BGM, replacing the current one; the one already playing is left as it is.
	/// </summary>
	public void PlayBGM(string eventName)
	{
		if (!canPlaySound || string.IsNullOrEmpty(eventName)) { return; }
		Sound.Instance.PlayBGM(eventName, gameObject);
		currentBGM = eventName;
	}

	private string currentBGM = string.Empty;

	public bool IsPlayBGM(string eventName)
	{
		return currentBGM == eventName;
	}

	/// <summary>
	/// Stops the BGM; unloadBank also releases the BGM banks.
	/// </summary>
	public void StopBGM(bool unloadBank)
	{
		if (unloadBank) { Sound.Instance.UnloadBGMList(); } else { Sound.Instance.StopBGM(); }
		currentBGM = string.Empty;
	}

	/// <summary>
	/// Stops every SE started through this manager; the BGM goes on.
	/// </summary>
	public void StopAllSEEvents()
	{
		foreach (string eventName in playedSEEvents) { Sound.Instance.StopSE(eventName); }
		playedSEEvents.Clear();
	}

	/// <summary>
	/// Volumes run from 0 (off) to 100.
	/// </summary>
	public void SetBGMVolume(float volume) { Sound.Instance.SetBGMVolume(volume); }

	public void SetSEVolume(float volume) { Sound.Instance.SetSEVolume(volume); }

	public void SetVoiceVolume(float volume) { Sound.Instance.SetVoiceVolume(volume); }

	/// <summary>
	/// Tells the sound engine the camera zoom as 0 (nearest) to 100 (farthest), for distance
	/// dependent mixing.
	/// </summary>
	public void SetDistanceLevel(float distance, float minDistance, float maxDistance)
	{
		float level = maxDistance > minDistance ? Mathf.Clamp01((distance - minDistance) / (maxDistance - minDistance)) * 100f : 0f;
		AkSoundEngine.SetRTPCValue(CameraDistanceParameter, level);
	}

	/// <summary>
	/// Distance of the listener from what it hears, for the attenuation of positioned sounds.
	/// </summary>
	public void SetListenerDistance(float distance)
	{
		AkSoundEngine.SetRTPCValue(ListenerDistanceParameter, distance);
	}
}
