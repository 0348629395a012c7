/*
 * Columns for push notification settings plus a language code, each with an explicit index from 0
 * to 6.
 */
namespace ClientObject
{
	/// <summary>
	/// プッシュ通知設定の項目
	/// </summary>
	public enum ParseColumn
	{
		isPushNotificationEnabled = 0,
		isPushApRefreshEnabled = 1,
		isPushNewsEnabled = 2,
		isPushEventStartEnabled = 3,
		isPushEventEndEnabled = 4,
		isPushMaintenanceEnabled = 5,
		languageCode = 6,
	}
}
