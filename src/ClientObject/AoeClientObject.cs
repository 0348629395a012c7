/*
 * Wraps an Android Java plugin object as a Unity component so game code can reach native features:
 * Parse installation data and columns, local notifications, sharing and clipboard copy. Initialize
 * must run first; it creates the Java object and sets it up. Until then, each method that would
 * call the plugin returns a default without touching native code. Calls are forwarded by method
 * name through AndroidJavaObject.Call, and OnDestroy calls the plugin's Destroy. The two JSON
 * helpers read the objectId and deviceToken fields from a JSON string locally with AOEJsonReader.
 */
using UnityEngine;

namespace ClientObject
{
    public class AoeClientObject : MonoBehaviour
    {
        public const int KeyLocalNotificationApRest = 1;
        public const int KeyLocalNotificationBattleStart = 2;
        public const int KeyLocalNotificationBattleEnd = 3;

        /// <summary>
        /// False from Awake until Initialize finishes; the bridging methods test aoeClient for null
        /// rather than this flag.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Null until Initialize runs; every forwarding method checks it first so early calls do
        /// nothing instead of throwing.
        /// </summary>
        private AndroidJavaObject aoeClient;
        private readonly string parseObjectIdKey = "objectId";
        private readonly string parseDeviceTokenKey = "deviceToken";

        /// <summary>
        /// Init and InitParse run in that order on the new object; IsInitialized is set only after
        /// both return, so if either throws the flag stays false. A second call replaces the Java
        /// object.
        /// </summary>
        public void Initialize()
        {
            this.aoeClient = new AndroidJavaObject("com.rennoto.aoe.plugin.AoeClientPlugin");
            this.aoeClient.Call("Init", "if plugin send to message unity then set this section receiver gameobject name");
            this.aoeClient.Call("InitParse");
            this.IsInitialized = true;
        }

        /// <summary>
        /// Returns an empty string when uninitialized, which GetParseObjectId and
        /// GetParseDeviceToken also treat as no data.
        /// </summary>
        public string GetParseInstallationData()
        {
            if (this.aoeClient == null)
            {
                return string.Empty;
            }
            return this.aoeClient.Call<string>("GetParseInstallationData");
        }

        public void UpdateParseColumn(ParseColumn column, bool enable)
        {
            if (this.aoeClient == null)
            {
                return;
            }
            // The column goes across as its enum member name, so renaming a ParseColumn member
            // changes the string the plugin receives.
            this.aoeClient.Call("UpdateParseColumn", column.ColumnName(), enable);
        }

        public void UpdateParseColumn(ParseColumn column, string value)
        {
            if (this.aoeClient == null)
            {
                return;
            }
            this.aoeClient.Call("UpdateParseColumn", column.ColumnName(), value);
        }

        public void SetLocalNotificationInterval(int id, string title, string msg, int interval)
        {
            if (this.aoeClient == null)
            {
                return;
            }
            // The interval is passed through unchanged, with no range check on this side.
            this.aoeClient.Call("SetLocalNotificationInterval", id, title, msg, interval);
        }

        public void SetLocalNotificationRepeatable(int id, string title, string msg, string target)
        {
        }

        public void SetLocalNotificationRepeatable(int id, string title, string msg, int dayofweek, int hour)
        {
            if (this.aoeClient == null)
            {
                return;
            }
            this.aoeClient.Call("SetLocalNotificationRepeatable", id, title, msg, dayofweek, hour);
        }

        public void CancelLocalNotification(int id)
        {
            if (this.aoeClient == null)
            {
                return;
            }
            this.aoeClient.Call("CancelLocalNotification", id);
        }

        public bool ShareViaTwitter(string message, string imagePath)
        {
            if (this.aoeClient == null)
            {
                return false;
            }
            // False means either not initialized or the plugin reported false; callers cannot tell
            // these apart.
            return this.aoeClient.Call<bool>("ShareViaTwitter", message, imagePath);
        }

        public static bool IsOtherAudioPlaying()
        {
            return false;
        }

        public bool IsIos7OrNewer()
        {
            return false;
        }

        public bool CopyClipboard(string text)
        {
            if (this.aoeClient == null)
            {
                return false;
            }
            return this.aoeClient.Call<bool>("CopyClipboard", text);
        }

        /// <summary>
        /// Clears the flag before any Initialize call can run.
        /// </summary>
        private void Awake()
        {
            this.IsInitialized = false;
        }

        /// <summary>
        /// Destroy is sent only if Initialize created the Java object.
        /// </summary>
        private void OnDestroy()
        {
            if (this.aoeClient == null)
            {
                return;
            }
            this.aoeClient.Call("Destroy");
        }

        /// <summary>
        /// Null or empty input skips parsing; a missing objectId key also yields an empty string
        /// through the default.
        /// </summary>
        public string GetParseObjectId(string json)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(json))
            {
                AOEJsonReader reader = new AOEJsonReader(json);
                result = reader.GetString(this.parseObjectIdKey, string.Empty);
            }
            return result;
        }

        /// <summary>
        /// Same rules as GetParseObjectId, applied to the deviceToken key.
        /// </summary>
        public string GetParseDeviceToken(string json)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(json))
            {
                AOEJsonReader reader = new AOEJsonReader(json);
                result = reader.GetString(this.parseDeviceTokenKey, string.Empty);
            }
            return result;
        }
    }
}
