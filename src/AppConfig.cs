using DataModelImplements;

/// <summary>
/// Build settings of the application.
/// </summary>
public static class AppConfig
{
	/// <summary>
	/// Sent as X-APP-VERSION with every request.
	/// </summary>
	public const string version = "1.0.0";

	/// <summary>
	/// False for this build: the Production end point refuses it, and the ad and tracking SDKs are
	/// never started.
	/// </summary>
	public static bool IsReleaseBuild { get { return false; } }

	/// <summary>
	/// Store page the review request and the update notice open; served beside the static files of
	/// the selected end point.
	/// </summary>
	public static string StoreUrl { get { return ApiEndPoint.StaticPath + "store/"; } }

	/// <summary>
	/// Messaging (chat) server of the selected end point.
	/// </summary>
	public static string KmsWebSocketUri { get { return ApiEndPoint.BaseUrl.Replace("http://", "ws://") + "kms"; } }
	public const string KmsAppCode = "aoe";

	/// <summary>
	/// Ad tracking; only used by release builds.
	/// </summary>
	public const int PartytrackAppId = 0;
	public const string PartytrackAppKey = "";

	/// <summary>
	/// Premium on the devices the high quality device master lists, Standard elsewhere and before
	/// the master data is read.
	/// </summary>
	public static GraphicsQualityController.GraphicsQuality GetDefaultGraphicsQuality()
	{
		if (G.playerMRepos != null && G.playerMRepos.GetHighQualityModeDeviceMaster(DeviceConfig.DeviceModel) != null)
		{
			return GraphicsQualityController.GraphicsQuality.Premium;
		}
		return GraphicsQualityController.GraphicsQuality.Standard;
	}
}
