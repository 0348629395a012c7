/*
 * Holds the shared PlatformGameServiceCommand and publishes it to the data model as the
 * achievement service, creating it lazily or replacing it on demand.
 */
using UnityEngine;

public class SocialServiceManager
{
    public static PlatformGameServiceCommand PlatformGameService;

    private static int? editorDebugModeValue;
    /// <summary>
    /// エディタ上で動作確認する場合のモード
    /// </summary>
    public static PlatformGameServiceDebugMode EditorDebugMode
    {
        get
        {
            // The mode is read from PlayerPrefs once and cached; the default is Fail.
            if (!editorDebugModeValue.HasValue)
            {
                editorDebugModeValue = PlayerPrefs.GetInt("PlatformGameServiceDebugMode", (int)PlatformGameServiceDebugMode.Fail);
            }
            return (PlatformGameServiceDebugMode)editorDebugModeValue.Value;
        }
        set
        {
            editorDebugModeValue = (int)value;
            // Reinitializing before saving means a mode change immediately gets a fresh command
            // with newly registered callbacks.
            Initialize(true);

            PlayerPrefs.SetInt("PlatformGameServiceDebugMode", editorDebugModeValue.Value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="isForce">強制初期化の場合は<c>true</c></param>
    public static void Initialize(bool isForce = false)
    {
        // Without isForce an existing instance is kept; a forced call replaces it and rewires the
        // data-model reference.
        if (isForce || PlatformGameService == null)
        {
            PlatformGameService = new PlatformGameServiceCommand();
            DataModelImplements.G.platformAchievementService = PlatformGameService;
        }    
    }
}
