/*
 * Download states numbered 0 to 3; Pending is 0, so it is the default value.
 */
namespace Daughters.PluginAssetBundle
{
	public enum DownloadStatus
	{
		Pending
	,	Started
	,	Finished
	,	Failed
	}
}
