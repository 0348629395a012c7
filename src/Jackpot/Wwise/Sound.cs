/*
 * Lazily created singleton over the Wwise AkSoundEngine that loads soundbanks, posts and stops
 * sound-effect and BGM events, and sets volume RTPCs. Initialize stores a delegate that maps an
 * event name to the banks it needs; PlaySE, PlayBGM and StopSE go through BnkLoad, which asks that
 * delegate for the banks and hands them to SetEvent, SetBGMEvent or StopEvent. Those methods load
 * each bank into one of two name-to-id maps, SE or BGM, and a bank already in either map is not
 * loaded again. Sound-effect playing IDs are tracked per event name, while BGM keeps a single
 * playing ID plus the current event name. Initialize must run before any play or stop call, since
 * BnkLoad invokes the stored delegate without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jackpot.Wwise {
    public class Sound {
        /// <summary>
        /// Single-bank form of the lookup; Initialize wraps it so the rest of the class only ever
        /// sees the list form.
        /// </summary>
        public delegate string BankResoponseDelegate(string eventName);
        public delegate ICollection<string> BankListResoponseDelegate(string eventName);

        /// <summary>
        /// RTPC names passed to GetRTPCValue and SetRTPCValue by the volume getters and setters.
        /// </summary>
        private const string SeVolumeName = "VOL_SE_MASTER";
        private const string BgmVolumeName = "VOL_BGM_MASTER";
        private const string VoiceVolumeName = "VOL_VOX_MASTER";
        /// <summary>
        /// Inclusive bounds checked in SetVolume: 0 and 100 are accepted, while -0.1 or 100.5
        /// throw.
        /// </summary>
        private const float minVolume = 0f;
        private const float maxVolume = 100f;

        /// <summary>
        /// Created on first Instance access; the static EndCallback reaches the tracking maps
        /// through this field.
        /// </summary>
        private static Sound instance;
        private static readonly ILogger logger = Logger.Get<Sound>();
        /// <summary>
        /// Zero means no BGM is tracked; IsPlayBGM, StopBGM and SetBGMEvent all treat it that way.
        /// </summary>
        private uint playingBgmId;
        private BankListResoponseDelegate bankListResoponseDelegate;

        /// <summary>
        /// Bank name to the bank id returned by LoadBank, stored as its decimal string; this one
        /// holds SE banks, the next holds BGM banks.
        /// </summary>
        private Dictionary<string, string> bankIdList = new Dictionary<string, string>();
        private Dictionary<string, string> bankIdListBGM = new Dictionary<string, string>();

        /// <summary>
        /// Event name to its most recent playing ID, set to 0 once stopped; the counter map beside
        /// it gets one increment per post and is reset to 0 by EndCallback.
        /// </summary>
        private Dictionary<string, uint> playingIdList = new Dictionary<string, uint>();
        private Dictionary<string, uint> playingIdCtrList = new Dictionary<string, uint>();
        /// <summary>
        /// PlayBGM compares against this to skip reposting the same event; StopBGM resets it so the
        /// same event can be played again.
        /// </summary>
        private string curBgmName = string.Empty;

        /// <summary>
        /// Private so the only instance is the one created by Instance.
        /// </summary>
        private Sound() {}

        public static Sound Instance {
            get {
                // No locking, so the first caller creates the instance.
                if (instance == null) {
                    instance = new Sound();
                }
                return instance;
            }
        }

        public void Initialize(BankResoponseDelegate bankResoponseDelegate) {
            // Wraps the single result in a list, e.g. a delegate returning "A" yields ["A"]; a
            // null result gives a one-element list holding null, which makes LoadSE or LoadBGM
            // throw.
            BankListResoponseDelegate temp = (eventName) => {
                string bank = bankResoponseDelegate(eventName);
                return new List<string>(new string[] {
                    bank,
                });
            };
            Initialize(temp);
        }

        public void Initialize(BankListResoponseDelegate bankListResoponseDelegate) {
            this.bankListResoponseDelegate = bankListResoponseDelegate;
            // Only forgets tracked state; banks already in the engine stay loaded, so a later load
            // of the same name calls LoadBank again.
            bankIdList.Clear();
            playingIdList.Clear();
            bankIdListBGM.Clear();
            playingIdCtrList.Clear();
            curBgmName = string.Empty;
        }

        #region Load & Unload

        public void PreloadSE(string bankName) {
            LoadSE(bankName);
        }

        /// <summary>
        /// Consumes the enumerator without resetting it, so an enumerator that is already exhausted
        /// loads nothing.
        /// </summary>
        public void PreloadSE(IEnumerator<string> bankNames) {
            while (bankNames.MoveNext()) {
                LoadSE(bankNames.Current);
            }
        }

        private void LoadSE(string bankName) {
            // An empty name also throws ArgumentNullException, not only null.
            if (string.IsNullOrEmpty(bankName)) {
                throw new System.ArgumentNullException(string.Format("BankName was null. BankName:{0}", bankName));
            }
            if (HasLoadedSEName(bankName)) {
                return;
            }
            // A bank needed by both SE and BGM is loaded once and stays recorded under BGM, so
            // UnloadBGMList also unloads it.
            if (HasLoadedBGMName(bankName)) {
                logger.Info(string.Format("Bank found in BGMList. BankName:{0}", bankName));
                return;
            }
            uint bank = uint.MaxValue;
            AKRESULT result = AkSoundEngine.LoadBank(bankName, -1, out bank);
            if (result == AKRESULT.AK_Success) {
                bankIdList[bankName] = bank.ToString();
            } else if (result == AKRESULT.AK_InsufficientMemory) {
                logger.Warn("Bank Load Not Success result:{0} BankName:{1}", result.ToString(), bankName);
                UnloadBankList(bankIdList);
                playingIdList.Clear();
                playingIdCtrList.Clear();
                result = AkSoundEngine.LoadBank(bankName, -1, out bank);
                if (result == AKRESULT.AK_Success) {
                    bankIdList[bankName] = bank.ToString();
                } else {
                    logger.Error("Bank Load Failure result: {0} BankName:{1}", result.ToString(), bankName);
                    return;
                }
            } else {
                // Other failures are only logged and the name is not recorded, so the next call
                // for this bank tries LoadBank again.
                logger.Error("Bank Load Failure result: {0} BankName:{1}", result.ToString(), bankName);
            }
        }

        public void PreloadBGM(string bankName) {
            LoadBGM(bankName);
        }

        public void PreloadBGM(IEnumerator<string> bankNames) {
            while (bankNames.MoveNext()) {
                LoadBGM(bankNames.Current);
            }
        }

        private void LoadBGM(string bankName) {
            if (string.IsNullOrEmpty(bankName)) {
                throw new System.ArgumentNullException(string.Format("BankName was null. BankName:{0}", bankName));
            }
            if (HasLoadedBGMName(bankName)) {
                return;
            }
            if (HasLoadedSEName(bankName)) {
                logger.Info(string.Format("Bank found in SEList. BankName:{0}", bankName));
                return;
            }
            uint bank = uint.MaxValue;
            AKRESULT result = AkSoundEngine.LoadBank(bankName, -1, out bank);
            if (result == AKRESULT.AK_Success) {
                bankIdListBGM[bankName] = bank.ToString();
            } else if (result == AKRESULT.AK_InsufficientMemory) {
                logger.Warn("Bank Load not Success result:{0} BankName:{1}", result.ToString(), bankName);
                UnloadBankList(bankIdListBGM);
                result = AkSoundEngine.LoadBank(bankName, -1, out bank);
                if (result == AKRESULT.AK_Success) {
                    bankIdListBGM[bankName] = bank.ToString();
                } else {
                    logger.Error("Bank Load Failure result: {0} BankName:{1}", result.ToString(), bankName);
                    return;
                }
            } else {
                logger.Error("Bank Load Failure result: {0} BankName:{1}", result.ToString(), bankName);
            }
        }

        public void UnloadAllBank() {
            UnloadSEList();
            UnloadBGMList();
        }

        /// <summary>
        /// Names not in the SE map are ignored, including banks dropped by the out-of-memory path
        /// in LoadSE.
        /// </summary>
        public void UnloadSE(string bankName) {
            if (!bankIdList.ContainsKey(bankName)) {
                return;
            }
            UnloadBank(bankName);
            bankIdList.Remove(bankName);
        }

        public void UnloadSEList() {
            UnloadBankList(bankIdList);
        }

        public void UnloadBGM(string bankName) {
            if (!bankIdListBGM.ContainsKey(bankName)) {
                return;
            }
            // Stops the current BGM even when it does not use this bank.
            StopBGM();
            UnloadBank(bankName);
            bankIdListBGM.Remove(bankName);
        }

        public void UnloadBGMList() {
            StopBGM();
            UnloadBankList(bankIdListBGM);
        }

        private void UnloadBank(string bankName) {
            // Failures are only logged; callers still remove the entry from their map.
            AKRESULT result = AkSoundEngine.UnloadBank(bankName, System.IntPtr.Zero);
            if (result != AKRESULT.AK_Success) {
                logger.Warn("Unload not Success Result:{0} bankName:{1}", result.ToString(), bankName);
            }
        }

        /// <summary>
        /// Unloads every key first and clears afterwards, so the dictionary is not modified while
        /// it is being enumerated; entries are dropped even when an unload failed.
        /// </summary>
        private void UnloadBankList(Dictionary<string, string> bankList) {
            var enumerator = bankList.Keys.GetEnumerator();
            while (enumerator.MoveNext()) {
                UnloadBank(enumerator.Current);
            }
            bankList.Clear();
        }

        /// <summary>
        /// Linear scan with ordinal string equality, giving the same answer as ContainsKey on a
        /// default-comparer dictionary.
        /// </summary>
        private bool HasLoadedSEName(string bankName) {
            var enumerator = bankIdList.Keys.GetEnumerator();
            while (enumerator.MoveNext()) {
                string val = enumerator.Current;
                if (val == bankName) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ids are stored as decimal strings, so the argument must be in uint.ToString() form to
        /// match.
        /// </summary>
        private bool HasLoadedSEId(string bankId) {
            var enumerator = bankIdList.Values.GetEnumerator();
            while (enumerator.MoveNext()) {
                string val = enumerator.Current;
                if (val == bankId) {
                    return true;
                }
            }
            return false;
        }

        private bool HasLoadedBGMName(string bankName) {
            var enumerator = bankIdListBGM.Keys.GetEnumerator();
            while (enumerator.MoveNext()) {
                string val = enumerator.Current;
                if (val == bankName) {
                    return true;
                }
            }
            return false;
        }

        private bool HasLoadedBGMId(string eventId) {
            var enumerator = bankIdListBGM.Values.GetEnumerator();
            while (enumerator.MoveNext()) {
                string val = enumerator.Current;
                if (val == eventId) {
                    return true;
                }
            }
            return false;
        }

        #endregion
        #region Play & Stop

        public void PlaySE(string eventName, GameObject soundPosition) {
            BnkLoad(eventName, soundPosition, SetEvent);
        }

        /// <summary>
        /// Every bank the event needs is loaded before posting, so the event's bank is in memory
        /// when PostEvent runs.
        /// </summary>
        private void SetEvent(ICollection<string> bankNames, string eventName, GameObject place) {
            if (bankNames == null) {
                throw new System.ArgumentNullException(string.Format("BankName was Null. BankName:{0}", bankNames));
            }
            if (string.IsNullOrEmpty(eventName)) {
                throw new System.ArgumentNullException(string.Format("EventName was Null. EventName:{0}", eventName));
            }
            foreach (string bank in bankNames) {
                LoadSE(bank);
            }
            // Both maps get the key together, after LoadSE (which may clear them), so later
            // indexing of either one by eventName cannot miss.
            if (!playingIdList.ContainsKey(eventName)) {
                playingIdList.Add(eventName, 0);
                playingIdCtrList.Add(eventName, 0);
            }
            // Each post overwrites the stored playing ID, so only the latest instance of an event
            // can be stopped through StopSE.
            playingIdCtrList[eventName]++;
            // Requests an end-of-event callback to EndCallback; a failed post returns 0, which
            // IsPlaySE reads as not playing.
            playingIdList[eventName] = AkSoundEngine.PostEvent(eventName, place, (uint)AkCallbackType.AK_EndOfEvent, EndCallback, null);
        }

        /// <param name="in_info"> AkCallbackManager.AkEventCallbackInfo </param>
        private static void EndCallback(object in_cookie, AkCallbackType in_type, object in_info) {
            if (in_info == null) {
                return;
            }
            // The engine passes the event details as an untyped object, so it is cast here to
            // reach playingID.
            AkCallbackManager.AkEventCallbackInfo palInfo = (AkCallbackManager.AkEventCallbackInfo)in_info;
            KeyValuePair<string, uint> playingInfo = new KeyValuePair<string, uint>();
            bool foundFlag = false;
            // Matches the ended playing ID against the latest stored IDs; if a newer post already
            // replaced it, nothing matches and no state changes.
            foreach (var info in instance.playingIdList) {
                if (info.Value == palInfo.playingID) {
                    foundFlag = true;
                    playingInfo = info;
                    break;
                }
            }
            if (foundFlag) {
                if (instance.playingIdCtrList[playingInfo.Key] < 0) {
                    logger.Error(string.Empty);
                }
                // Only the counter is reset; playingIdList keeps the ended ID, so IsPlaySE still
                // reports true until StopSE or StopAllEvent clears it.
                instance.playingIdCtrList[playingInfo.Key] = 0;
            }
        }

        public void PlayBGM(string eventName, GameObject soundPosition) {
            if (string.IsNullOrEmpty(eventName)) {
                throw new System.ArgumentNullException(string.Format("EventName was Null. EventName:{0}", eventName));
            }
            // PlayBGM("A") called twice posts once; after StopBGM clears the name, "A" plays
            // again.
            if (eventName == this.curBgmName) {
                return;
            }
            BnkLoad(eventName, soundPosition, SetBGMEvent);
            this.curBgmName = eventName;
        }

        private void SetBGMEvent(ICollection<string> bankNames, string eventName, GameObject place) {
            // Stops the previous BGM before loading and posting, so at most one BGM playing ID is
            // tracked.
            if (playingBgmId != 0) {
                AkSoundEngine.StopPlayingID(playingBgmId);
                playingBgmId = 0;
            }
            foreach (string bank in bankNames) {
                LoadBGM(bank);
            }
            // Posted without a callback; a failed post returns 0, which leaves IsPlayBGM false.
            playingBgmId = AkSoundEngine.PostEvent(eventName, place);
            this.curBgmName = eventName;
        }

        public void StopAllEvent() {
            StopBGM();
            // //再生終了後にCollectionが変更されたタイミングでのExceptionを回避するためListに再生中Seの要素をディープコピー
            List<string> eventKeys = new List<string>(playingIdList.Keys);
            foreach (string key in eventKeys) {
                // Entries already at 0 are skipped; the keys and their counters stay in place.
                if (playingIdList[key] != 0) {
                    AkSoundEngine.StopPlayingID(playingIdList[key]);
                    playingIdList[key] = 0;
                }
            }
        }

        private bool IsPlaySE(string eventName) {
            if (playingIdList.ContainsKey(eventName) && playingIdList[eventName] != 0) {
                return true;
            }
            return false;
        }

        private bool IsPlayBGM() {
            if (playingBgmId == 0) {
                return false;
            }
            return true;
        }

        public void StopSE(string eventName) {
            // Still consults the bank delegate, so a null bank list throws even though stopping
            // needs no banks.
            BnkLoad(eventName, StopEvent);
        }

        private void StopEvent(ICollection<string> bankNames, string eventName) {
            if (bankNames == null) {
                throw new System.ArgumentNullException(string.Format("BankName was Null. BankName:{0}", bankNames));
            }
            if (string.IsNullOrEmpty(eventName)) {
                throw new System.ArgumentNullException(string.Format("EventName was Null. EventName:{0}", eventName));
            }
            // Only the most recent playing ID for this event is stopped.
            if (IsPlaySE(eventName)) {
                AkSoundEngine.StopPlayingID(playingIdList[eventName]);
                playingIdList[eventName] = 0;
            }
        }

        public void StopBGM() {
            if (IsPlayBGM()) {
                AkSoundEngine.StopPlayingID(playingBgmId);
                playingBgmId = 0;
            }
            // Cleared even when nothing was playing, so the next PlayBGM of any name posts.
            curBgmName = string.Empty;
        }

        public void ReloadSE() {
            if (bankIdList.Count <= 0) {
                return;
            }
            // Names are copied before UnloadSEList clears the map, e.g. banks {A, B} are unloaded
            // and then reloaded from the copy.
            List<string> bankName = new List<string>(bankIdList.Keys);
            UnloadSEList();
            PreloadSE(bankName.GetEnumerator());
        }

        public void ReloadBGM() {
            if (bankIdListBGM.Count <= 0) {
                return;
            }
            // UnloadBGMList also stops the current BGM, so reloading interrupts playback and
            // clears curBgmName.
            List<string> bankName = new List<string>(bankIdListBGM.Keys);
            UnloadBGMList();
            PreloadBGM(bankName.GetEnumerator());
        }
        #endregion  // Play & Stop

        #region Volume Management

        public float GetSEVolume(GameObject soundPosition) {
            return GetGameParameter(Sound.SeVolumeName, soundPosition);
        }

        public float GetBGMVolume(GameObject soundPosition) {
            return GetGameParameter(Sound.BgmVolumeName, soundPosition);
        }

        public float GetVoiceVolume(GameObject soundPosition) {
            return GetGameParameter(Sound.VoiceVolumeName, soundPosition);
        }

        public void SetSEVolume(float volume) {
            SetVolume(Sound.SeVolumeName, volume);
        }

        public void SetBGMVolume(float volume) {
            SetVolume(Sound.BgmVolumeName, volume);
        }

        public void SetVoiceVolume(float volume) {
            SetVolume(Sound.VoiceVolumeName, volume);
        }

        private float GetGameParameter(string paramName, GameObject soundPosition) {
            float value = 0;
            int index = 2;
            // The returned result code is ignored, so a failed query returns whatever value the
            // call leaves in the out parameter.
            AkSoundEngine.GetRTPCValue(paramName, soundPosition, out value, ref index);
            return value;
        }

        private void SetVolume(string volumeName, float volume) {
            if (Sound.minVolume > volume || Sound.maxVolume < volume) {
                throw new System.ArgumentOutOfRangeException(string.Format("{0} volume was OutOfRange.", volumeName));
            }
            this.SetGameParameter(volumeName, volume);
        }

        private void SetGameParameter(string paramName, float value) {
            // Set without a game object, so the value applies globally rather than to one emitter.
            AkSoundEngine.SetRTPCValue(paramName, value);
        }
        #endregion  // Volume Management

        #region Private Method
        /// <summary>
        /// Throws NullReferenceException if Initialize was never called, because the delegate is
        /// invoked directly.
        /// </summary>
        private void BnkLoad(string ev, Action<ICollection<string>, string> action) {
            ICollection<string> bankNames = bankListResoponseDelegate(ev);
            action(bankNames, ev);
        }

        private void BnkLoad(string ev, GameObject obj, Action<ICollection<string>, string, GameObject> action) {
            ICollection<string> bankNames = bankListResoponseDelegate(ev);
            action(bankNames, ev, obj);
        }

        /// <summary>
        /// オプション設定でのサウンドOFF状態で、アプリ終了時にBGMが残り続ける現象への対応
        /// </summary>
        public void PauseBGM() {
            // Suspends the whole sound engine, so sound effects stop along with BGM.
            AkSoundEngine.Suspend();
        }

        /// <summary>
        /// オプション設定でのサウンドOFF状態で、アプリ終了時にBGMが残り続ける現象への対応
        /// </summary>
        public void ResumeBGM() {
            AkSoundEngine.WakeupFromSuspend();
        }

        /// <summary>
        /// BGMアプリ起動前から他アプリで再生されているかが判定
        /// </summary>
        /// <returns></returns>
        private bool IsOtherAudioPlaying() {
            return false;
        }
        #endregion  // Private Method
    }
}
