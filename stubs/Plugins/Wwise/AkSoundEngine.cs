// Stand-in for the Wwise Unity integration (AkSoundEngine, AKRESULT, AkCallbackType,
// AkCallbackManager, AkBankPathUtil). Nothing is played: banks "load" with an id, events get
// playing ids and end at once (their AK_EndOfEvent callback arrives on the next frame), RTPC
// values are kept. Written from the calls in src/.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum AKRESULT { AK_Success, AK_Fail, AK_InsufficientMemory }

[Flags]
public enum AkCallbackType : uint { AK_EndOfEvent = 1 }

public static class AkCallbackManager
{
	public delegate void EventCallback(object in_cookie, AkCallbackType in_type, object in_info);

	public class AkEventCallbackInfo
	{
		public uint playingID;
		public string eventName;
	}
}

public static class AkBankPathUtil
{
	// Where downloaded sound banks are kept on the device.
	public static string GetPlatformStoragePath()
	{
		return Path.Combine(Application.persistentDataPath, "SoundBanks");
	}
}

public static class AkSoundEngine
{
	static readonly Dictionary<string, uint> banks = new Dictionary<string, uint>();
	static readonly Dictionary<string, float> rtpcValues = new Dictionary<string, float>();
	static readonly Queue<System.Action> callbacks = new Queue<System.Action>();
	static uint lastPlayingId;
	static CallbackPump pump;

	sealed class CallbackPump : MonoBehaviour
	{
		void LateUpdate()
		{
			while (callbacks.Count > 0) callbacks.Dequeue()();
		}
	}

	public static AKRESULT LoadBank(string bankName, int memPoolId, out uint bankID)
	{
		if (!banks.TryGetValue(bankName, out bankID)) {
			bankID = (uint)StringComparer.Ordinal.GetHashCode(bankName);
			banks[bankName] = bankID;
		}
		return AKRESULT.AK_Success;
	}

	public static AKRESULT UnloadBank(string bankName, IntPtr memoryBank)
	{
		return banks.Remove(bankName) ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
	}

	public static uint PostEvent(string eventName, GameObject gameObject)
	{
		return PostEvent(eventName, gameObject, 0u, null, null);
	}

	public static uint PostEvent(string eventName, GameObject gameObject, uint flags, AkCallbackManager.EventCallback callback, object cookie)
	{
		uint id = ++lastPlayingId;
		if (callback != null && (flags & (uint)AkCallbackType.AK_EndOfEvent) != 0) {
			if (pump == null) {
				var go = new GameObject("AkSoundEngine");
				UnityEngine.Object.DontDestroyOnLoad(go);
				pump = go.AddComponent<CallbackPump>();
			}
			var info = new AkCallbackManager.AkEventCallbackInfo { playingID = id, eventName = eventName };
			callbacks.Enqueue(() => callback(cookie, AkCallbackType.AK_EndOfEvent, info));
		}
		return id;
	}

	// Every event ends as soon as it starts, so there is nothing left to stop.
	public static void StopPlayingID(uint playingId) { }

	public static AKRESULT SetRTPCValue(string rtpcName, float value)
	{
		rtpcValues[rtpcName] = value;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT GetRTPCValue(string rtpcName, GameObject gameObject, out float value, ref int type)
	{
		return rtpcValues.TryGetValue(rtpcName, out value) ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
	}

	public static AKRESULT Suspend() { return AKRESULT.AK_Success; }

	public static AKRESULT WakeupFromSuspend() { return AKRESULT.AK_Success; }
}
