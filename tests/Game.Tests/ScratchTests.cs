using System;
using System.IO;
using System.Linq;
using DataModelImplements;
using UnityEngine;
using Xunit;

public class ScratchTests
{
	static void Dump(Transform t, string indent, StringWriter w)
	{
		w.WriteLine(indent + t.name + " [" + string.Join(",", t.GetComponents<Component>().Select(c => c.GetType().Name)) + "] active=" + t.gameObject.activeSelf + " pos=" + t.localPosition);
		for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), indent + "  ", w);
	}

	[Fact]
	public void Scratch()
	{
		string dir = Path.Combine(Path.GetTempPath(), "Scratch-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			Game.Instance.ChangeScene(SceneName.Home, true);
			Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "home shown");
			Player.Scenes.Run(30);
			if (UISceneManager.Instance.Current is UICommonDialog) Player.Scenes.Tap("OnButton0Click");
			Player.Scenes.Run(30);
			Player.Scenes.Tap("OnClickBuild");
			Player.Scenes.Run(60);
			var w = new StringWriter();
			var jit = UnityEngine.Object.FindObjectsOfType<UIJITContent>().First();
			Dump(jit.transform.parent, "", w);
			w.WriteLine("panel " + jit.GetComponentInParent<UIPanel>().GetViewSize() + " len " + jit.proto.Len);
			File.WriteAllText("/tmp/misc/scratch.txt", w.ToString());
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
