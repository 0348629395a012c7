using ExitGames.Client.Photon;
using Sisters;

namespace Battle.SyncBattle
{
    /// <summary>
    /// Photonルームのカスタムプロパティ
    /// </summary>
    public static class PhotonRoomExt
    {
        /// <summary>Viewキー</summary>
        public const string ViewIDKey = "vid";
        /// <summary>マップIDキー</summary>
        public const string MapIDKey = "mid";
        /// <summary>霧有りフラグキー</summary>
        public const string ExistsFogKey = "f";
        /// <summary>アリーナ属性キー</summary>
        public const string ArenaClassTypeKey = "C0";
        /// <summary>アリーナポイントキー</summary>
        public const string ArenaPointKey = "C1";
        /// <summary>RTTキー</summary>
        public const string LatencyKey = "C2";
        /// <summary>プラットフォームキー</summary>
        public const string PlatformKey = "C3";

        /// <summary>
        /// Viewを取得します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <returns>Viewステータス</returns>
        public static int GetViewID(this Room room)
        {
            object value;
            // A missing view key reads as -1 rather than throwing, so callers can tell "not set
            // yet" from a real view ID. Any other stored type makes the unboxing cast throw.
            return (room.customProperties.TryGetValue(ViewIDKey, out value)) ? (int)value : -1;
        }

        /// <summary>
        /// Viewステータスを設定します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="viewID">Viewステータス</param>
        public static void SetViewID(this Room room, int viewID)
        {
            // This sends only this one key, so other room properties already set are kept.
            room.UpdateProperty(ViewIDKey, viewID);
        }

        /// <summary>
        /// マップIDを取得します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <returns>マップID</returns>
        public static int GetMapID(this Room room)
        {
            // This throws if the map ID was never set. The value must be stored as a boxed int,
            // which SetMapID does, or the unboxing cast fails.
            return ((int)room.customProperties[MapIDKey]);
        }

        /// <summary>
        /// マップIDを設定します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="mapID">マップID</param>
        public static void SetMapID(this Room room, int mapID)
        {
            room.UpdateProperty(MapIDKey, mapID);
        }

        /// <summary>
        /// 霧の有無を取得します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <returns>霧の有無を表すbool値</returns>
        public static bool IsExistsFog(this Room room)
        {
            // This throws if the flag was never set on the room. Only a boxed bool unboxes here.
            return ((bool)room.customProperties[ExistsFogKey]);
        }

        /// <summary>
        /// 霧の有無を設定します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="existsFog">霧の有無を表すbool値</param>
        public static void SetExistsFog(this Room room, bool existsFog)
        {
            room.UpdateProperty(ExistsFogKey, existsFog);
        }

        /// <summary>
        /// アリーナ属性を取得します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <returns>アリーナ属性</returns>
        public static ArenaClassType GetArenaClassType(this Room room)
        {
            // The value is stored as an int, not as the enum, so it must be unboxed to int first
            // and then cast. A direct enum unbox of the stored value would throw.
            return ((ArenaClassType)(int)room.customProperties[ArenaClassTypeKey]);
        }

        /// <summary>
        /// アリーナ属性を設定します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="classType">アリーナ属性</param>
        public static void SetArenaClassType(this Room room, ArenaClassType classType)
        {
            // The enum is stored as its int value so it matches the two-step cast in
            // GetArenaClassType.
            room.UpdateProperty(ArenaClassTypeKey, (int)classType);
        }

        /// <summary>
        /// アリーナポイントを取得します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <returns>アリーナポイント</returns>
        public static int GetArenaPoint(this Room room)
        {
            // This throws if the arena point was never set on the room.
            return ((int)room.customProperties[ArenaPointKey]);
        }

        /// <summary>
        /// アリーナポイントを設定します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="point">アリーナポイント</param>
        public static void SetArenaPoint(this Room room, int point)
        {
            room.UpdateProperty(ArenaPointKey, point);
        }

        /// <summary>
        /// RTTを取得します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <returns>ルームRTT</returns>
        public static int GetLatency(this Room room)
        {
            // This throws if the round-trip time was never set on the room.
            return ((int)room.customProperties[LatencyKey]);
        }

        /// <summary>
        /// RTTを設定します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="rtt">ルームRTT</param>
        public static void SetLatency(this Room room, int rtt)
        {
            room.UpdateProperty(LatencyKey, rtt);
        }

        /// <summary>
        /// プラットフォームを取得します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <returns>プラットフォーム</returns>
        public static int GetPlatform(this Room room)
        {
            // This throws if the platform was never set on the room.
            return ((int)room.customProperties[PlatformKey]);
        }

        /// <summary>
        /// プラットフォームを設定します
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="platform">プラットフォーム</param>
        public static void SetPlatform(this Room room, int platform)
        {
            room.UpdateProperty(PlatformKey, platform);
        }

        /// <summary>
        /// プロパティ情報を更新する
        /// </summary>
        /// <typeparam name="T">プロパティの値の型</typeparam>
        /// <param name="room">ルーム</param>
        /// <param name="key">プロパティのキー</param>
        /// <param name="value">プロパティの値</param>
        private static void UpdateProperty<T>(this Room room, string key, T value)
        {
            // A fresh one-entry table is built on each call, so only this key is sent in the
            // update.
            var property = new ExitGames.Client.Photon.Hashtable();
            property.Add(key, value);
            // Photon merges this table into the room's existing properties instead of replacing
            // them.
            room.SetCustomProperties(property);
        }
    }
}
