using System.IO;
using Daughters;
using UnityEngine;

/// <summary>
/// The title screen that Joga opens. It connects to the server, and a tap on it sets up the
/// master data, brings the downloadable data up to date, then logs in and goes home, or on the
/// first run (no account on this device) goes through the terms of use to the battle tutorial.
/// The cache, graphics and inquiry buttons work with the built-in texts, before any download.
/// </summary>
public class Title : UISceneNode
{
	public const string TitleSceneName = "Title";

	[SerializeField] private UILabel copyrightLabel;
	[SerializeField] private UILabel versionLabel;

	/// <summary>
	/// Set by the first tap, so a start runs once even when the player taps again while it runs.
	/// </summary>
	private bool isStarting;

	public override string Name { get { return TitleSceneName; } }

	public override UISceneAttributes Attributes { get { return UISceneAttributes.None; } }

	/// <summary>
	/// Set from the request until the title leaves, as Joga may ask again while it is on top.
	/// </summary>
	private static bool isShown;

	public static void Show()
	{
		if (isShown) { return; }
		isShown = true;
		UISceneManager.Instance.AddScreen("Prefabs/Startup/Title", new TransitionFade(), CategoryEnum.Opening,
			go => go.GetComponent<Title>().Setup(), true, false);
	}

	private void Setup()
	{
		isStarting = false;
		copyrightLabel.text = DMUtility.GetDicMappedString("START_UP_COPYRIGHT");
		versionLabel.text = "Ver. " + AppConfig.version;
		Model.Instance.InitConnection();
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		if (!SoundManager.Instance.IsPlayBGM("Play_BGM_TITLE"))
		{
			SoundManager.Instance.PlayBGM("Play_BGM_TITLE");
		}
	}

	public override void OnBackKey()
	{
		ShowQuitApplicationDialog();
	}

	public override void OnUnspawn()
	{
		base.OnUnspawn();
		isShown = false;
	}

	private void OnDestroy()
	{
		isShown = false;
	}

	/// <summary>
	/// The tap on the title: master data first, then the data download.
	/// </summary>
	public void OnClickStart()
	{
		if (isStarting) { return; }
		isStarting = true;
		SoundManager.Instance.PlaySE("Play_UI_DECIDE");
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(new MasterSetupCommand(), DownloadData);
	}

	/// <summary>
	/// A first run downloads under the story screen, which also plays the opening movie; a player
	/// with an account downloads behind the loading indicator.
	/// </summary>
	private void DownloadData()
	{
		if (!HasAccount)
		{
			BundleUrlManager.SetFileList();
			LoadingStoryScreen.Show(ResourceManager.CleanupDownloadList(BundleUrlManager.GetFileList()), StartGame);
			return;
		}
		UISceneManager.StartIndicator();
		Model.Instance.PreDownloadAssetBundles(() =>
		{
			UISceneManager.StopIndicator();
			StartGame();
		});
	}

	private static bool HasAccount { get { return DeviceInfo.Instance.PersonId > 0; } }

	private void StartGame()
	{
		if (HasAccount)
		{
			Login();
		}
		else if (Model.Instance.TutorialModel.Progress >= TutorialModel.ProgressEnum.BattleTutorialEnd)
		{
			// The battle tutorial is done but the account was never made: name entry again.
			Model.Instance.TutorialModel.Progress = TutorialModel.ProgressEnum.InputPlayerInfo;
			RegisterUI.Show();
		}
		else
		{
			// Agreeing leads to the battle tutorial; a player whose data was taken over from
			// another device logs in instead.
			TermsCtrl.Show(TermsCtrl.Mode.Startup, new TransitionFade(), Login);
		}
	}

	private void Login()
	{
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(new LoginCommand(), () =>
		{
			// A battle that the game left unfinished is offered back (BattleRestartCtrl) before the city.
			if (Model.Instance.D.BattleService.IsExistRestartBattle())
			{
				Model.Instance.D.BattleService.CallRestoreBattle(restored => BattleRestartCtrl.ShowConfirmDialog());
				return;
			}
			Game.Instance.ChangeScene(SceneName.Home, true);
		});
	}

	private class LoginCommand : ILoadingIndicatorCommand
	{
		private bool done;

		public bool isDone { get { return done; } }

		public void Process()
		{
			Model.Instance.Login(() =>
			{
				Chat.ChatManager.Instance.Initialize();
				done = true;
			}, true);
		}
	}

	/// <summary>
	/// Deletes the downloaded data (bundles and master data, not the player's progress) and starts
	/// the game again.
	/// </summary>
	public void OnClickCacheClear()
	{
		UICommonDialog.Show(DMUtility.GetDicMappedString("START_UP_CACHE_CONFIRM"),
			UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("START_UP_CACHE_CONFIRM_NO"),
			UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("START_UP_CACHE_CONFIRM_OK"),
			button =>
			{
				if (button == 0) { return; }
				if (Directory.Exists(ResourceManagerImpl.CacheDirectory)) { Directory.Delete(ResourceManagerImpl.CacheDirectory, true); }
				if (File.Exists(LoadDB.FilePath)) { File.Delete(LoadDB.FilePath); }
				DeviceInfo.Instance.MasterVersion = -1;
				UICommonDialog.Show(DMUtility.GetDicMappedString("START_UP_CACHE_COMPLETE"),
					UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("START_UP_CACHE_COMPLETE_OK"),
					_ => RebootController.Execute(true));
			});
	}

	public void OnClickGraphic()
	{
		GraphicsQualitySettingDialog.Show(true);
	}

	public void OnClickInquiry()
	{
		InquiryScreen.Show(-1, null, null);
	}
}
