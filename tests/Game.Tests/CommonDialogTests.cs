using UnityEngine;
using Xunit;

public class CommonDialogTests
{
	static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(0.02f); }

	// The Opening scene's UI root (OpeningTop is UISceneManager's root, it shows Joga) and the Game
	// object; screen prefabs hold a UIPanel, the dialog's holds UICommonDialog and its buttons'
	// onClick calls OnButtonNClick, as the prefab files would.
	[Fact]
	public void CommonDialogButtonCallsBackWithItsType()
	{
		EngineHost.Reset();
		UISceneManager.Destroy();
		Resources.Load<GameObject>("Prefabs/Startup/Joga").AddComponent<UIPanel>();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Dialogs/Common/CommonDialog");
		prefab.AddComponent<UIPanel>();
		UICommonDialog template = prefab.AddComponent<UICommonDialog>();
		for (int i = 0; i < 3; i++)
			prefab.transform.Find("button" + i).GetComponent<UIButtonEvent>().onClick.Add(new EventDelegate(template, "OnButton" + i + "Click"));
		EngineHost.RegisterScene("Opening", () => {
			var game = new GameObject("Game");
			game.SetActive(false);
			foreach (var t in new[] { typeof(LocalizationFont), typeof(CoroutineLauncher), typeof(Game), typeof(Model), typeof(LoadDB) }) game.AddComponent(t);
			var root = new GameObject("UI Root");
			root.SetActive(false);
			root.AddComponent<UIRoot>();
			var camera = new GameObject("Camera");
			camera.transform.SetParent(root.transform, false);
			camera.AddComponent<Camera>();
			camera.AddComponent<UICamera>();
			var top = new GameObject("OpeningTop");
			top.transform.SetParent(root.transform, false);
			top.AddComponent<OpeningTop>();
			game.SetActive(true);
			root.SetActive(true);
		});
		EngineHost.LoadScene("Opening");
		Frames(10);

		UICommonDialog.ButtonType? got = null;
		UICommonDialog.Show("Quit?", UICommonDialog.ButtonType.Negative | UICommonDialog.ButtonType.Positive, t => got = t);
		Frames(50);
		UICommonDialog dialog = UISceneManager.Instance.Current as UICommonDialog;
		Assert.NotNull(dialog);
		Assert.False(dialog.transform.Find("button1").gameObject.activeSelf);

		UICamera.Click(dialog.transform.Find("button2").gameObject);
		Assert.Equal(UICommonDialog.ButtonType.Positive, got);
		Frames(50);
		Assert.False(UISceneManager.Instance.Current is UICommonDialog);
	}
}
