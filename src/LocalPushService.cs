/*
 * Schedules and cancels local push notifications for building growth, age advance, soldier
 * production and full resources, and keeps a comma-separated record of the scheduled IDs in
 * DeviceInfo.PostingNotificationId. Each public Post checks the matching device setting, builds a
 * localized message and hands it to the private Post. That method combines the category and an
 * item ID into one notification ID, registers it with the AoeClientObject and records it. The
 * private Post and Cancel do nothing until the tutorial has ended and throw if the client object
 * is not initialized, so InitializeIfNeeded must run before them.
 */
using DataModel;
using System;
using System.Collections.Generic;

/// <summary>
/// ローカルプッシュ通知のサービス
/// </summary>
public class LocalPushService
{
    /// <summary>
    /// プッシュ通知のカテゴリを定義。この数字はプッシュ通知IDの1000の位以上を指す。
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// アイコンバッチのみを削除する際のid
        /// </summary>
        Cancel = 0,

        /// <summary>
        /// 施設の成長
        /// </summary>
        CityBuilding = 1,

        /// <summary>
        /// 時代変化
        /// </summary>
        CityAge = 2,

        /// <summary>
        /// 兵士生産都終了
        /// </summary>
        Solder = 3,

        /// <summary>
        /// リソース満タン
        /// </summary>
        Resource = 4,
    }

    /// <summary>
    /// Initializes the client object only after the tutorial has ended and only if it is not yet
    /// initialized; the callback runs synchronously in both branches, after Initialize when that is
    /// called.
    /// </summary>
    public static void InitializeIfNeeded(Action callback = null)
    {
        if (Model.Instance.TutorialModel.IsEndTutorialProgress && !Game.Instance.AoeClientObject.IsInitialized)
        {
            Game.Instance.AoeClientObject.Initialize();
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// 建物をポストする 
    /// </summary>
    public static bool Post(IBuilding building)
    {
        // Returns false only when the device setting blocks the notice; a true result does not
        // mean a notification was scheduled, since the private Post may still skip it.
        if (!DeviceInfo.Instance.CanNotificationCityGrowth)
        {
            return false;
        }

        string title = string.Empty;
        string message = string.Format(DMUtility.GetDicMappedString("PUSH_TYPE_LOCAL_MSG_1"), building.Name);

        // The building ID becomes the low part of the notification ID, so each building gets its
        // own notice; for example, ID 25 gives 1025.
        Post(LocalPushService.Category.CityBuilding, building.BuildingId, title, message, building.PeriodRaiseLevel.Value);

        return true;
    }

    /// <summary>
    /// 時代変化をポストする。
    /// </summary>
    public static bool Post(ICivilization civ)
    {
        if (!DeviceInfo.Instance.CanNotificationCityGrowth)
        {
            return false;
        }

        string title = string.Empty;
        // Age + 1 is the age the civilization is advancing into.
        string age = DMUtility.AgeToRomanNum(civ.Age + 1);
        string message = string.Format(DMUtility.GetDicMappedString("PUSH_TYPE_LOCAL_MSG_2"), civ.Name, age);

        Post(LocalPushService.Category.CityAge, civ.CivilizationID, title, message, (int)civ.RemainingTimeIncreaseAge);

        return true;
    }

    /// <summary>
    /// 兵士生産終了をポストする。
    /// </summary>
    public static bool Post(IProduceSoldierBuilding building)
    {
        if (!DeviceInfo.Instance.CanNotificationProduce)
        {
            return false;
        }

        string title = string.Empty;
        string message = string.Format(DMUtility.GetDicMappedString("PUSH_TYPE_LOCAL_MSG_3"));

        // Item ID 0 gives one shared notification ID, 3000, for soldier production, whichever
        // building posts it.
        Post(LocalPushService.Category.Solder, 0, title, message, (int)building.RemainingTimeTotal);

        return true;
    }

    /// <summary>
    /// 資源溢れをポストする。
    /// </summary>
    public static bool PostResource(IBuilding building)
    {
        if (!DeviceInfo.Instance.CanNotificationProduce)
        {
            return false;
        }

        string title = string.Empty;
        string message = string.Format(DMUtility.GetDicMappedString("PUSH_TYPE_LOCAL_MSG_4"));

        // This ID is also fixed, at 4000, so reposting keeps a single 4000 entry in the stored
        // list.
        Post(LocalPushService.Category.Resource, 0, title, message, building.PeriodStorage);

        return true;
    }

    /// <summary>
    /// アプリアイコンのバッジを削除する。ローカルプッシュ通知を全て削除する。
    /// </summary>
    public static void RemoveIconBadge()
    {
        // Guarded here because the private Cancel throws when the client object is not
        // initialized; category Cancel with ID 0 gives notification ID 0.
        if (Game.Instance.AoeClientObject.IsInitialized)
        {
            // 引数で何故か使われるIDはCancelを渡している。
            Cancel(Category.Cancel, 0);
        }
    }

    /// <summary>
    /// プッシュ通知のキャンセルを行う。
    /// </summary>
    public static void Cancel(Category category)
    {
        // 予め登録している通知ID一覧を取得する。
        List<string> noticeIDs = GetNoticeIDList();

        // Iterates a separate list built from the stored string, so the rewrites that
        // RemoveNoticeID makes inside the loop do not disturb this enumeration.
        foreach (string noticeID in noticeIDs)
        {
            // Splitting an empty stored string yields one empty entry, which this check skips.
            if (noticeID.Length > 0)
            {
                int id = int.Parse(noticeID);

                // 指定したカテゴリーの通知IDであれば通知を削除する。
                if (category == GetCategory(id))
                {
                    // The full ID is passed with Category.Cancel (0), so GetNoticeID returns it
                    // unchanged: 0 * 1000 + id = id.
                    Cancel(LocalPushService.Category.Cancel, id);
                }
            }
        }
    }

    /// <summary>
    /// 建物情報を渡してプッシュ通知のキャンセルを行う。
    /// </summary>
    public static void Cancel(IBuilding building)
    {
        Cancel(Category.CityBuilding, building.BuildingId);
    }

    /// <summary>
    /// 文明情報を渡してプッシュ通知のキャンセルを行う。
    /// </summary>
    public static void Cancel(ICivilization civ)
    {
        Cancel(Category.CityAge, civ.CivilizationID);
    }

    /// <summary>
    /// ソルジャーのプッシュ通知キャンセルを行う。
    /// </summary>
    public static void CancelSoldier()
    {
        Cancel(Category.Solder, 0);
    }

    /// <summary>
    /// リソースのプッシュ通知キャンセルを行う。
    /// </summary>
    public static void CancelResource()
    {
        Cancel(Category.Resource, 0);
    }

    /// <summary>
    /// ローカルプッシュ通知を行う。
    /// </summary>
    private static void Post(Category category, int id, string title, string message, int interval)
    {
        // An interval of zero is silently skipped rather than posted.
        if (!Model.Instance.TutorialModel.IsEndTutorialProgress || interval == 0)
        {
            return;
        }

        if (!Game.Instance.AoeClientObject.IsInitialized)
        {
            throw new InvalidOperationException("Not initialized : AoeClientObject");
        }

        int noticeId = GetNoticeID(category, id);

        // プッシュ通知を登録する。
        Game.Instance.AoeClientObject.SetLocalNotificationInterval(noticeId, title, message, interval);

        // 登録した通知IDを予め保存しておく。
        AddNoticeID(noticeId);
    }

    /// <summary>
    /// ローカルプッシュ通知キャンセルを行う。
    /// </summary>
    private static void Cancel(Category category, int id)
    {
        if (!Model.Instance.TutorialModel.IsEndTutorialProgress)
        {
            return;
        }

        if (!Game.Instance.AoeClientObject.IsInitialized)
        {
            throw new InvalidOperationException("Not initialized : AoeClientObject");
        }

        int noticeId = GetNoticeID(category, id);

        // 指定の通知IDをキャンセルする。
        Game.Instance.AoeClientObject.CancelLocalNotification(noticeId);

        // 登録されている通知IDを削除する。
        RemoveNoticeID(noticeId);
    }

    /// <summary>
    /// ID指定で指定したプッシュ通知IDを取得する。
    /// </summary>
    private static int GetNoticeID(Category category, int id)
    {
        // カテゴリを1000倍した値にidを加えてIDを付与する
        return (int)category * 1000 + id;
    }

    /// <summary>
    /// キャンセル予約している通知IDを渡してカテゴリを取得する。
    /// </summary>
    private static Category GetCategory(int noticeId)
    {
        // Takes the integer part of noticeId / 1000: 1025 gives 1, CityBuilding, and 3000 gives 3,
        // Solder. Recovering the category this way holds only while item IDs stay below 1000.
        return (Category)Enum.ToObject(typeof(Category), (int)Math.Floor((float)noticeId / 1000));
    }

    /// <summary>
    /// 予約している通知IDリストを取得する。
    /// </summary>
    private static List<string> GetNoticeIDList()
    {
        return new List<string>(DeviceInfo.Instance.PostingNotificationId.Split(','));
    }

    /// <summary>
    /// 予約している通知IDリストに指定した通知IDを登録する。
    /// </summary>
    private static void AddNoticeID(int id)
    {
        // 予約している通知IDリストを取得する。
        List<string> noticeIDs = GetNoticeIDList();

        // 予約している通知リストに指定したIDを追加する。
        noticeIDs.RemoveAll(s => s == id.ToString());
        // Removing any earlier copy first moves a reposted ID to the end, so it counts as the
        // newest entry.
        noticeIDs.Add(id.ToString());

        // 4つを越える通知が予約されている場合先頭から削除する。
        if (noticeIDs.Count > 4)
        {
            // Drops the oldest record: with 1025,2003,3000,4000 stored, adding 1030 leaves
            // 2003,3000,4000,1030. Only the record is removed; no cancel is sent for the dropped
            // ID.
            noticeIDs.RemoveAt(0);
        }

        // 予約している通知リストを通知ID一覧をカンマ区切りにして保存する。
        DeviceInfo.Instance.PostingNotificationId = string.Join(",", noticeIDs.ToArray());
    }

    /// <summary>
    /// 予約している通知IDリストから指定した通知IDを削除する。
    /// </summary>
    private static void RemoveNoticeID(int id)
    {
        // 予約している通知IDリストを取得する。
        List<string> noticeIDs = GetNoticeIDList();

        // 指定の通知IDを予約リストから除外する。
        noticeIDs.Remove(id.ToString());

        // List.Remove drops only the first match, which is enough because AddNoticeID keeps each
        // ID once.
        DeviceInfo.Instance.PostingNotificationId = string.Join(",", noticeIDs.ToArray());
    }
}
