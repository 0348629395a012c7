/*
 * Reads and writes the local Photon player's custom properties under five short string keys. Each
 * setter sends a new one-entry Hashtable through PhotonNetwork.SetPlayerCustomProperties. Each
 * getter reads PhotonNetwork.player.customProperties and unboxes the value with a direct cast. The
 * status is stored as an int, the starting point as a double, and the two flags as shorts.
 * Initialize should run before any getter so that every key holds a value of the type its getter
 * casts to.
 */
using UnityEngine;
using System;

namespace Battle.SyncBattle
{
    /// <summary>
    /// Photonクラスのカスタムプロパティを更新
    /// </summary>
    public static class PhotonCustomProperty
    {
        /// <summary>プレイヤー番号</summary>
        public const string PlayerIDKey = "pid";
        /// <summary>ステータスキー</summary>
        public const string StatusKey = "s";
        /// <summary>開始地点キー</summary>
        public const string StartingPointKey = "sp";
        /// <summary>全員同期準備完了キー</summary>
        public const string AllSyncReadyKey = "asr";
        /// <summary>すべての情報の読み込みが完了しているかキー</summary>
        public const string IsReadyKey = "r";

        /// <summary>
        /// プライベートプロパティ：自機のカスタムプロパティ
        /// </summary>
        private static ExitGames.Client.Photon.Hashtable MyProperty
        {
            get
            {
                return PhotonNetwork.player.customProperties;
            }
        }

        /// <summary>
        /// プライベートプロパティ：デフォルトカスタムプロパティ
        /// </summary>
        private static ExitGames.Client.Photon.Hashtable DefaultProperty
        {
            get
            {
                // A new table is built on each access, so a caller that edits the returned
                // defaults cannot change what later calls to Initialize send.
                var property = new ExitGames.Client.Photon.Hashtable();
                property.Add(PlayerIDKey, 0);
                property.Add(StatusKey, 0);
                // The literal is 0d, not 0, so the boxed value is a double. StartingPoint's
                // (double) unbox needs that; a boxed int 0 would throw InvalidCastException.
                property.Add(StartingPointKey, 0d);
                // The literal is (short)0 to match the short that the AllSyncReady and IsReady
                // setters store through Convert.ToInt16 and that their getters unbox.
                property.Add(AllSyncReadyKey, (short)0);
                property.Add(IsReadyKey, (short)0);
                return property;
            }
        }

        /// <summary>
        /// プライベートメソッド：オブジェクトの更新
        /// </summary>
        /// <param name="key">キー</param>
        private static void UpdateProperty<T>(string key, T value)
        {
            // A new one-entry table is built for each call, so the update carries only this key.
            var updateProperty = new ExitGames.Client.Photon.Hashtable();
            updateProperty.Add(key, value);
            PhotonNetwork.SetPlayerCustomProperties(updateProperty);
        }

        /// <summary>
        /// プライベートメソッド：プロパティハッシュによる更新
        /// </summary>
        /// <param name="hashTable">プロパティのハッシュテーブル</param>
        private static void UpdateProperties(ExitGames.Client.Photon.Hashtable hashTable)
        {
            PhotonNetwork.SetPlayerCustomProperties(hashTable);
        }

        /// <summary>
        /// プレイヤーIDを取得・設定する
        /// </summary>
        public static int PlayerID
        {
            get
            {
                return ((int)MyProperty[PlayerIDKey]);
            }
            set
            {
                UpdateProperty(PlayerIDKey, value);
            }
        }

        /// <summary>
        /// ステータスを取得・設定する
        /// </summary>
        public static BattleBaseCtrl.Status Status
        {
            get
            {
                // The setter and Initialize store an int, so the value is unboxed as int first and
                // then cast to the enum.
                return ((BattleBaseCtrl.Status)(int)MyProperty[StatusKey]);
            }
            set
            {
                UpdateProperty(StatusKey, Convert.ToInt32(value));
            }
        }

        /// <summary>
        /// 開始地点を取得・設定する
        /// </summary>
        public static double StartingPoint
        {
            get
            {
                return ((double)MyProperty[StartingPointKey]);
            }
            set
            {
                UpdateProperty(StartingPointKey, value);
            }
        }

        /// <summary>
        /// 全プレイヤーが同期準備の完了状態かどうかを取得・設定する
        /// </summary>
        public static bool AllSyncReady
        {
            get
            {
                // Flags are carried as shorts. true is stored as 1, and any non-zero short reads
                // back as true.
                return (Convert.ToBoolean((short)MyProperty[AllSyncReadyKey]));
            }
            set
            {
                UpdateProperty(AllSyncReadyKey, Convert.ToInt16(value));
            }
        }

        /// <summary>
        /// 1プレイヤーが情報を読み込んだかどうかを取得・設定する
        /// </summary>
        public static bool IsReady
        {
            get
            {
                return (Convert.ToBoolean((short)MyProperty[IsReadyKey]));
            }
            set
            {
                UpdateProperty(IsReadyKey, Convert.ToInt16(value));
            }
        }

        /// <summary>
        /// カスタムプロパティの初期化
        /// </summary>
        public static void Clear()
        {
            PhotonNetwork.SetPlayerCustomProperties(null);
        }

        /// <summary>
        /// カスタムプロパティの初期化
        /// </summary>
        public static void Initialize()
        {
            // Clear runs first. Then all five defaults go out in a single update, each with the
            // exact type that its getter unboxes.
            Clear();
            UpdateProperties(DefaultProperty);
        }
    }
}
