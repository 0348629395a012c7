/*
 * Shows a startup screen that downloads a list of asset bundles while cycling through civilization
 * backgrounds with their names and descriptions. Show first runs a loading-indicator command, then
 * adds the screen, calls Setup and starts the download; the download's progress callback only
 * writes fields, and Update reads them each frame to draw progress and, once byte counts match,
 * either shows a completion dialog or force-closes with a reboot dialog. The carousel moves by
 * timer, slider clicks or swipes through UpdateIndex and UpdateCivilization, and isChanging blocks
 * any new move until the two-phase slide tween finishes.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Daughters;

using UnityEngine;

public class LoadingStoryScreen : UISceneNode
{
	/// <summary>
	/// Joined with a civilization's background name to form the texture key; Setup,
	/// LoadCompleteTexture and SetCivilizationInfo each build the same key, so they must stay in
	/// step.
	/// </summary>
	public const string AssetBundlePrefix = "ui-background.unity3d|";
	[SerializeField] private UITexture background;
	[SerializeField] private GameObject bgObj;
	[SerializeField] private UILabel civiName;
	[SerializeField] private UILabel civiDescription;
	
	[SerializeField] private UIProgressBar pbTotal;
	[SerializeField] private UILabel labelStatus;
	[SerializeField] private UILabel speedLabel;
	[SerializeField] private LoadingStoryBackground loadingStoryBackground;

	[SerializeField] private UILabel pageNum;
	[SerializeField] private UIButtonAOE leftSlider;
	[SerializeField] private UIButtonAOE rightSlider;

	[SerializeField]
	private bool playSwipeSE = true;

	[SerializeField]
	private string pageSwipeEventName = "Play_UI_SWIPE";

	private Vector3 moveTo = Vector3.zero;
	private Vector3 moveFrom = Vector3.zero;
	/// <summary>
	/// Tint of a fully shown background; transitions lerp between this and black.
	/// </summary>
	private Color bgBaseColor = new Color(0.39f, 0.39f, 0.39f);

	private List<ICivilization> civilizations;
	/// <summary>
	/// Time.time when the current civilization finished appearing; Update advances once
	/// civiDuration seconds have passed since then.
	/// </summary>
	private float timeCivi;
	private float civiDuration;
	/// <summary>
	/// UpdateIndex may push this one past either end, and UpdateCivilization wraps it back: with 5
	/// civilizations, 5 becomes 0 and -1 becomes 4.
	/// </summary>
	private int civiIndex;
	private int bgWidth;
	/// <summary>
	/// Set while a transition runs; UpdateIndex and UpdateCivilization refuse to act while it is
	/// set, so clicks and swipes during a slide are dropped.
	/// </summary>
	private bool isChanging;
	/// <summary>
	/// Selects the tween phase: true while the old image darkens and slides out, false while the
	/// new one slides in.
	/// </summary>
	private bool isFadeOut;
	private bool isReadingImage;
	/// <summary>
	/// Direction of the last index move, which decides which side the image leaves and enters from.
	/// </summary>
	private bool isIncrement;

	private Transform bgTransform;

	private Vector2 swipeStartPosition;

	// for download
	private bool isDownloading;
	private long speed;
	private long totalFileNum;
	private long currentFileNum;
	private long failedFileNum;
	private long currentBytes;
	private long totalBytes;

	/// <summary>
	/// Set by the progress callback when all bytes have arrived; Update clears it on first use so
	/// the completion or failure branch runs only once.
	/// </summary>
	private bool isMoving;
	/// <summary>
	/// Run once when the screen is unspawned; the failure branch in Update clears it so a failed
	/// download never reports completion.
	/// </summary>
	private Action closeCallback;


	// debug
	private List<string> debugStr = new List<string>();
	
	public override string Name { get { return "LoadingStoryScreen"; } }
	public override UISceneAttributes Attributes { get { return UISceneAttributes.None; } }
	private string downloadText;

	public static void Show(ICollection<string> fileList, Action completeDownloadCallback)
	{
		const bool waitEndLoading = true; 
		var command = new DownloadBackgroundTextureCommand(); 
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
		{
			UISceneManager.Instance.AddScreen("Prefabs/Startup/LoadingStoryScreen", new TransitionFade(), CategoryEnum.Loading, (go) =>
			{
				var instance = go.GetComponent<LoadingStoryScreen>();
				instance.Setup();
				instance.closeCallback = completeDownloadCallback;
				instance.isDownloading = true;
				instance.isMoving = false;
				instance.totalFileNum = fileList.Count;

				ResourceManager.DownloadAssetBundles(fileList, (speed, currentBytes, totalBytes, currentFileNum, FailedFileNum) =>
				{
					instance.speed = speed;
					instance.currentBytes = currentBytes;
					instance.totalBytes = totalBytes;
					instance.currentFileNum = currentFileNum;
					instance.failedFileNum = FailedFileNum;
					// Equal byte counts end the progress display and flag Update to handle the
					// finish.
					instance.isDownloading = (currentBytes != totalBytes);
					instance.isMoving = (currentBytes == totalBytes);
				});
			});
		}, waitEndLoading);
	}

	public float ProgressMain
	{
		set
		{
			// A check that doesn't affect performance is attached here because there is a possibility that it will increase 
			// significantly if it is implemented on the assumption that progress is often done by the caller.
			if (Mathf.Approximately(value, pbTotal.value) == false)
			{
				pbTotal.value = value;
			}
		}

		get { return pbTotal.value; }
	}

	public bool IsInitialized { get; private set; }

	/// <summary>
	/// Resets display state, reads the auto-advance interval, shows the first page number and
	/// requests every civilization background asynchronously; the first texture to arrive marks the
	/// screen initialized.
	/// </summary>
	public void Setup()
	{
		IsInitialized = false;
		isFadeOut = false;
		timeCivi = Time.time;
		civiDuration = Model.Instance.D.Constant.CIVILIZATION_DISPLAY_TIME;

		bgWidth = background.width;
		bgTransform = background.transform;
		background.color = bgBaseColor;

		civiName.alpha = 1f;
		civiDescription.alpha = 1f;

		civiName.text = string.Empty;
		civiDescription.text = string.Empty;

		civilizations = Model.Instance.PreDataModel.GetInitCivilizationList(true) as List<ICivilization>;
		civiIndex = 0;
		// The page label is one-based: index 0 of 7 reads "- 1 / 7 -".
		pageNum.text = string.Format("- {0} / {1} -", (civiIndex + 1), civilizations.Count);

		downloadText = DMUtility.GetDicMappedString("DATA_DOWNLOAD_FILES") + " {0} / {1}";

		IList<string> path = new List<string>();
		civilizations.ForEach((c) => { path.Add(AssetBundlePrefix + DMUtility.CivilizationToBackgroundName(c)); });
		
		ResourceManager.AddLoadRequest<Texture2D>(path, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, OnSetupComplete);

		leftSlider.EnsureInit();
		// The sliders' own click sound is muted; UpdateCivilization plays the swipe sound instead
		// when playSwipeSE is set.
		if (leftSlider.buttonEvent != null)
		{
			leftSlider.buttonEvent.isEnabledSound = false;
		}

		rightSlider.EnsureInit();
		if (rightSlider.buttonEvent != null)
		{
			rightSlider.buttonEvent.isEnabledSound = false;
		}
	}

	public void OnLeftSliderClick()
	{
		if (UpdateIndex(false) == false)	// Decrement
			return;

		UpdateCivilization();
	}

	public void OnRightSliderClick()
	{
		if (UpdateIndex(true) == false)	// Increment
			return;

		UpdateCivilization();
	}

	public void OnSwipe(Vector2 delta)
	{
		// A leftward drag (negative x) shows the next civilization and a rightward drag the
		// previous; zero movement does nothing.
		if (delta.x < 0)
		{
			OnRightSliderClick();
		}
		else if (delta.x > 0)
		{
			OnLeftSliderClick();
		}
	}

	public override void OnUnspawn()
	{
		base.OnUnspawn();

		// Cleared after the call so the callback fires at most once.
		if (closeCallback != null)
		{
			closeCallback();
			closeCallback = null;
		}
	}

	private void Start()
	{
		OpeningCtrl com = Game.ActiveCtrl as OpeningCtrl;
		if (com != null && com.IsNeedMoviePlay)
		{
			com.MoviePlay(bgObj);
		}
	}

	private void Update()
	{
		OpeningCtrl com = Game.ActiveCtrl as OpeningCtrl;
		// While the movie controls the screen, the whole update is skipped, including download
		// progress.
		if (com !=null && com.IsMovieCtrl)
		{
			return;
		}

		if (!isChanging && Time.time - timeCivi > civiDuration)
		{
			if (UpdateIndex(true) == true)	// Increment
				UpdateCivilization();
		}

		if (IsInitialized && isDownloading)
		{
			// Fraction of bytes downloaded, e.g. 30 of 120 bytes gives 0.25.
			var progress = (float)currentBytes / (float)totalBytes;
			ProgressMain = progress;

			labelStatus.text = string.Format(downloadText, currentFileNum, totalFileNum);
			speedLabel.text = Utility.ReadableSuffixes(speed);
		}

		// Success: fill the bar, then show a dialog whose OK button removes screens down to the
		// root.
		if (IsInitialized && isMoving && failedFileNum == 0)
		{
			isMoving = false;
			ProgressMain = 1;
			labelStatus.text = string.Format(downloadText, totalFileNum, totalFileNum);

			Model.Instance.ResetSoundBankNameCache();
			
			UICommonDialog.Show(DMUtility.GetDicMappedString("START_UP_DOWNLOAD_COMPLETE"), UICommonDialog.ButtonStyle.Positive,
			                    DMUtility.GetDicMappedString("START_UP_DOWNLOAD_COMPLETE_OK"),
			                    _ => UISceneManager.Instance.RemoveUntilRoot(false, false));
		}

		// Failure: drop the close callback, force-close the loading indicator, then show an error
		// dialog whose button reboots.
		if (IsInitialized && isMoving && failedFileNum > 0)
		{
			isMoving = false;
			closeCallback = null;
			Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(
				() =>
					UICommonDialog.Show(DMUtility.GetDicMappedString("UI_ERROR_DIALOG_DATA_DOWNLOAD_DES"), UICommonDialog.ButtonType.Positive,
					                    _ => RebootController.Execute(true))));
		}
	}

	private void OnSetupComplete(Type type, string name)
	{
		// Progress drawing in Update waits for this flag.
		IsInitialized = true;
		LoadCompleteTexture(type, name);
	}

	private void LoadCompleteTexture(Type type, string name)
	{
		var firstName = AssetBundlePrefix + DMUtility.CivilizationToBackgroundName(civilizations[civiIndex]);
		// Only fills the empty background once, and only with the texture for the current
		// civilization; later loads are ignored here.
		if (background.mainTexture == null && firstName == name)
		{
			isChanging = true;
			SetCivilizationInfo(civilizations[civiIndex], true, () =>
			{
				isFadeOut = false;
				timeCivi = Time.time;
				isChanging = false;
				pageNum.text = string.Format("- {0} / {1} -", (civiIndex + 1), civilizations.Count);
			});
		}
	}

	/// <summary>
	/// Runs one 0.8 second tween phase. In the fade-out phase the image slides a full width out and
	/// darkens; on completion the new texture is set, the image is placed on the opposite side and
	/// this method calls itself for the fade-in phase back to the start position. With bgWidth 1000
	/// and an increment, it goes to x -1000, reappears at x 1000 and slides back.
	/// </summary>
	private void StartUpdateBackground()
	{
		isChanging = true;

		var easeFunc = GoTweenUtils.easeFunctionForType(GoEaseType.QuintOut);
		GoTweenConfig goTweenConfig = new GoTweenConfig()
			.onUpdate((twn) =>
			{
				// Maps elapsed time over the 0.8 second duration to an eased 0 to 1 ratio.
				var timeRatio = easeFunc(twn.totalElapsedTime, 0f, 1f, 0.8f);
				UpdateObject(timeRatio);
			})
			.onComplete((twn) =>
			{
				if (isFadeOut)
				{
					SetCivilizationInfo(civilizations[civiIndex], true, () =>
					{
						Vector3 pos = bgTransform.localPosition;
						pos.x = (isIncrement) ? bgWidth : -(bgWidth);
						bgTransform.localPosition = pos;
						moveTo.x = pos.x;
						isFadeOut = false;
						StartUpdateBackground();
					});
				}
				else
				{
					timeCivi = Time.time;
					isChanging = false;
					pageNum.text = string.Format("- {0} / {1} -", (civiIndex + 1), civilizations.Count);
				}
			});

		// Only the fade-out phase sets the targets; the fade-in phase reuses moveFrom as its
		// destination and the moveTo set in onComplete as its start.
		if (isFadeOut)
		{
			moveFrom = bgTransform.localPosition;
			moveTo.x = (isIncrement) ? -(bgWidth) : bgWidth;
			moveTo.y = moveFrom.y;
		}
		Go.to(bgTransform, 0.8f, goTweenConfig);
	}
	
	/// <summary>
	/// One ratio drives colour, position and label alpha together, with isFadeOut reversing the
	/// direction of all three.
	/// </summary>
	private void UpdateObject(float timeRatio)
	{
		var from = isFadeOut ? bgBaseColor : Color.black;
		var to = isFadeOut ? Color.black : bgBaseColor;
		background.color = Color.Lerp(from, to, timeRatio);
		
		var pos = isFadeOut ? moveFrom : moveTo;
		// unclampedVector3Lerp takes a start and a delta rather than an end point, so the delta is
		// end minus start.
		var delta = (isFadeOut ? moveTo : moveFrom) - pos;
		bgTransform.localPosition = GoTweenUtils.unclampedVector3Lerp(pos, delta, timeRatio);
		
		var from2 = isFadeOut ? 1 : 0;
		var to2 = isFadeOut ? 0 : 1;
		var numV = Mathf.Lerp(from2, to2, timeRatio);
		civiName.alpha = numV;
		civiDescription.alpha = numV;
	}

	private void UpdateCivilization()
	{
		if (isChanging)
			return;

		isFadeOut = true;
		isChanging = true;
		isReadingImage = false;
		// Wraps an index that UpdateIndex pushed past either end.
		if (civiIndex > civilizations.Count - 1)
		{
			civiIndex = 0;
		}
		else if (civiIndex < 0)
		{
			civiIndex = civilizations.Count - 1;
		}

        StartUpdateBackground();

		if (playSwipeSE)
		{
			SoundManager.Instance.PlaySE(pageSwipeEventName);
		}
	}

	/// <summary>
	/// The callback runs after the texture is set but before the name is written; the description
	/// is written even when isUpdateBg is false.
	/// </summary>
	private void SetCivilizationInfo(ICivilization civ, bool isUpdateBg = false, Action callback = null)
	{
		if (isUpdateBg)
		{
			background.mainTexture = ResourceManager.Get<Texture2D>(AssetBundlePrefix + DMUtility.CivilizationToBackgroundName(civ), CategoryEnum.Default);
			if (callback != null)
				callback();
			civiName.text = civ.CivilizationMaster.Name;
		}
		civiDescription.text = civ.CivilizationMaster.StartupDescription;
	}

	private bool UpdateIndex(bool isIncrement)
	{
		// Returns false without moving the index when there is nothing to show or a transition is
		// running.
		if (civilizations == null || civilizations.Count <= 0)
			return false;

		if (isChanging)
			return false;

		this.isIncrement = isIncrement;

		if (isIncrement)
		{
			++civiIndex;
		}
		else
		{
			--civiIndex;
		}

		return true;
	}
}
