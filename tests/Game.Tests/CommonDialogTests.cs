using UnityEngine;
using Xunit;

public class CommonDialogTests
{
	static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(0.02f); }

	// The Opening scene as ApiServer lays it out: the dialog's prefab holds UICommonDialog and its
	// buttons' onClick calls OnButtonNClick, as the prefab files would.
	[Fact]
	public void CommonDialogButtonCallsBackWithItsType()
	{
		using (new ApiServer(r => ApiServer.Ok(""))) {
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
}
