/*
 * Sets fog, directional light and shadows for the device's chosen graphics quality, and shows a
 * one-time notice about the quality option. ApplyGraphicsQuality first turns the mode into two
 * static flags, then writes fog and light from them, so the flags reflect the last call.
 */
using UnityEngine;
using System;

public class GraphicsQualityController {
	
	// グラフィック品質
	public enum GraphicsQuality : int {
		Invalid = -1,
		Standard = 0,
		Premium,
		Simple,
	}
	
	private static bool enableFog;
	private static bool enableShadow;
	
	
	/// <summary>
	/// チュートリアル以前はクオリティ切り替え表示をしない
	/// </summary>
	/// <param name="onCloseDialog">Callback to call when closing this dialog</param>
	public static void ShowInitialDescription(Action onCloseDialog)
	{
		// The notice appears only after the tutorial has ended and while the device flag is set;
		// the flag is cleared right after showing, not when the dialog closes.
		if (Model.Instance.TutorialModel.IsEndTutorialProgress && DeviceInfo.Instance.NeedShowGraphicsFirstDialog) {
			UICommonDialog.Show(DMUtility.GetDicMappedString("OPTION_NOTIFICATION_QUALITY_CHANGE"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("OPTION_NOTIFICATION_QUALITY_CHANGE_OK"), buttonType => {
				if (onCloseDialog != null) onCloseDialog();
			});
			DeviceInfo.Instance.NeedShowGraphicsFirstDialog = false;
		} else {
			// When no dialog is shown, the callback runs at once.
			if (onCloseDialog != null) onCloseDialog();
		}
	}
	
	// グラフィック品質に基づいてクオリティの設定値を切り替える
	private static void SwitchQuality()
	{
		GraphicsQuality type = DeviceInfo.Instance.GraphicsQualityMode;
		switch(type) {
		case GraphicsQuality.Premium:
			// Premium keeps fog off in both battle scenes and on elsewhere, while shadows are on
			// in every scene.
			if (Application.loadedLevelName == SceneName.Battle.ToString() ||
				Application.loadedLevelName == SceneName.SyncBattle.ToString()) {
				enableFog = false;
			} else {
				enableFog = true;
			}
			enableShadow = true;
			break;
		case GraphicsQuality.Standard:
		case GraphicsQuality.Simple:
			enableFog = false;
			enableShadow =false;
			break;
		case GraphicsQuality.Invalid:
			Debug.LogError("GraphicsQualityMode is invalid, auto set it to Simple");
			// The stored mode is written back as Simple, so this error is logged only until the
			// setting is corrected.
			DeviceInfo.Instance.GraphicsQualityMode = GraphicsQuality.Simple;
			enableFog = false;
			enableShadow = false;
			break;
		default:
			enableFog = false;
			enableShadow = false;
			break;
		}
	}
	// フォグの設定
	private static void SetFogSettings() {
		RenderSettings.fog = enableFog;
	}
	// ライトの設定
	private static void SetLightSettings() {
		// The loaded scene must contain an active object with exactly this name, because
		// GameObject.Find does not see inactive objects.
		GameObject go = GameObject.Find("Directional light");
		go.transform.localRotation = Quaternion.Euler(35f, 330f, 0f);
		Light light = go.GetComponent<Light>();
		light.intensity = 0.4f;
		light.color = UnityEngine.Color.white;
		
		if (enableShadow)
		{
			light.shadows = LightShadows.Soft;
			light.shadowStrength = 0.6f;
			light.shadowBias = 0.6f;
			light.shadowSoftness = 4f;
			light.shadowSoftnessFade = 1f;
		}
		else
		{
			light.shadows = LightShadows.None;
		}

		RenderSettings.ambientLight = new UnityEngine.Color(0.54901963f, 0.5882353f, 0.5882353f, 0.2509804f);
	}
	
	/// <summary>
	/// 光源の設定を行います。
	/// </summary>
	public static void ApplyGraphicsQuality() {
		SwitchQuality();
		SetFogSettings();
		SetLightSettings();
	}
}
