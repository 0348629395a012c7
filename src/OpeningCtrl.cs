/*
 * Runs the opening screen and, when DeviceInfo has no PersonId above zero, the opening movie.
 * While isMovieCtrl is set, Update drives MovieCtrl, a per-frame check of the player state. It
 * times out, shows a loading indicator when playback stalls, and lets a tap or Escape skip.
 * Callers wait for readiness with MovieReadyCheck and start playback with MoviePlay. OnMovieFinish
 * is the single exit: it restores sound, reshows the story screen and releases any waiting
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OpeningCtrl : BaseCtrl
{
	[SerializeField]
	private GameObject loading;

	[SerializeField]
	private GameObject movieRoot;

	[SerializeField]
	private MediaPlayerCtrl mediaPlayer;

	private float notReadyTimeOut = 0f;
	private float loadingShowCount = 0f;
	private bool isMovieCtrl = false;
	private bool isMoviePlay = false;
	private GameObject loadingStoryScreen;
	private System.Action readyCompCallback;
	/// <summary>
	/// QueueCount is the number of recent seek positions kept for stall detection. TimeOut is the
	/// number of seconds allowed before the movie is abandoned.
	/// </summary>
	private const int QueueCount = 90;
	private const float TimeOut = 10f;

	public GameObject openingUI;
	private Queue<int> seekQueue = new Queue<int>();
	public bool IsMovieCtrl { get { return isMovieCtrl; } }
	public bool IsNeedMoviePlay { get { return DeviceInfo.Instance.PersonId <= 0; } }

	private void Awake()
	{
		ResourceManager.EnsureCreation();
    }

	// Use this for initialization
	void Start()
	{
		AwakeCtrl();
		loading.SetActive(false);
		openingUI.SetActive(true);

		if(IsNeedMoviePlay)
		{
			MovieInit();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isMovieCtrl)
		{
			MovieCtrl();
		}
	}

	private void MovieInit()
	{
		movieRoot.SetActive(true);
		mediaPlayer.m_strFileName = ApiEndPoint.MoviePath + "opening_movie.mp4";
		mediaPlayer.OnEnd += OnMovieFinish;
		isMovieCtrl = true;
	}

	public void MovieReadyCheck(System.Action readyCompCallback)
	{
		// With no movie under control, or with the player already READY, the callback runs at
		// once. Otherwise it is stored, and MovieCtrl or OnMovieFinish calls it later. A second
		// call before then replaces the stored callback.
		if(isMovieCtrl == false
		   || mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY)
		{
			if(readyCompCallback != null)
			{
				readyCompCallback();
			}
		}
		else
		{
			this.readyCompCallback = readyCompCallback;
		}
	}

	public void MoviePlay(GameObject loadingStoryScreen)
	{
		// Does nothing unless the player is READY. SE and voice are muted and BGM is stopped for
		// the movie; OnMovieFinish restores them.
		if(mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY)
		{
			SoundManager.Instance.SetSEVolume(0f);
			SoundManager.Instance.SetVoiceVolume(0f);
			SoundManager.Instance.StopBGM(false);
			this.loadingStoryScreen = loadingStoryScreen;
			this.loadingStoryScreen.SetActive(false);
			// An error dialog shown during playback also ends the movie through this callback.
			UICommonDialog.ErrorDialogCallback = OnMovieFinish;
			mediaPlayer.Play();
			isMoviePlay = true;
		}
	}

	/// <summary>
	/// ムービー制御.
	/// </summary>
	private void MovieCtrl()
	{
		//エラー
		if(mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
		{
			OnMovieFinish();
		}
		//ロード中
		else if(!isMoviePlay)
		{
			//NOTREADY
			if(mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY)
			{
				// notReadyTimeOut is not reset when the state changes, so it sums every NOT_READY
				// frame before playback. Ten seconds in total ends the movie.
				notReadyTimeOut += Time.deltaTime;

				if(notReadyTimeOut >= TimeOut)
				{
					OnMovieFinish();
				}
			}
			//READY
			else if(mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY)
			{
				if(readyCompCallback != null)
				{
					readyCompCallback();
					readyCompCallback = null;
				}
			}
		}
		//再生中
		else
		{
			//再生中ではない場合はローディング表示
			if(mediaPlayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
			{
				loadingShowCount += Time.deltaTime;

				// After 1 second outside PLAYING the loading indicator appears, and after 10
				// seconds the movie is abandoned. The counter resets on any PLAYING frame.
				if(loadingShowCount >= 1f && !loading.activeInHierarchy)
				{
					loading.SetActive(true);
				}

				if(loadingShowCount >= TimeOut)
				{
					OnMovieFinish();
				}
			}
			else
			{
				loadingShowCount = 0f;

				UpdateSeek ();

				CheckPlaying ();
			}

			if(isMoviePlay)
			{
				if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
				{
					OnMovieFinish();
				}
			}
		}
	}

	/// <summary>
	/// Seekを更新する.
	/// </summary>
	private void UpdateSeek()
	{
		seekQueue.Enqueue(mediaPlayer.GetSeekPosition());
		
		while(seekQueue.Count > QueueCount)
		{
			seekQueue.Dequeue();
		}
	}
	
	/// <summary>
	/// Seekに変化がある場合は再生中とする.
	/// </summary>
	private void CheckPlaying()
	{
		// The count reaches QueueCount only when the queue is full and every stored position
		// equals the current one. That means the position has not moved for 90 playing frames, so
		// the loading indicator shows; any movement hides it again.
		if(seekQueue.Count(x => x == mediaPlayer.GetSeekPosition()) >= QueueCount)
		{
			if(!loading.activeInHierarchy)
			{
				loading.SetActive(true);
			}
		}
		else
		{
			loading.SetActive(false);
		}
	}

	/// <summary>
	/// ムービー終了処理.
	/// </summary>
	private void OnMovieFinish()
	{
		mediaPlayer.Stop();
		movieRoot.SetActive(false);
		mediaPlayer.OnEnd -= OnMovieFinish;
		
		if(DeviceInfo.Instance.CanPlaySe)
		{
			SoundManager.Instance.SetSEVolume(100f);
		}
		
		if(DeviceInfo.Instance.CanPlayVoice)
		{
			SoundManager.Instance.SetVoiceVolume(100f);
		}
		
		if(!SoundManager.Instance.IsPlayBGM("Play_BGM_TITLE"))
		{
			SoundManager.Instance.PlayBGM("Play_BGM_TITLE");
		}
		
		loading.SetActive(false);
		
		if(loadingStoryScreen != null)
		{
			loadingStoryScreen.SetActive(true);
		}
		
		// Releases a caller still waiting in MovieReadyCheck, so an error or timeout does not
		// leave it waiting.
		if(readyCompCallback != null)
		{
			readyCompCallback();
			readyCompCallback = null;
		}
		
		UICommonDialog.ErrorDialogCallback = null;
		isMoviePlay = false;
		// Clearing isMovieCtrl stops Update from calling MovieCtrl again.
		isMovieCtrl = false;
	}
}
