// Stand-in for Easy Movie Texture's MediaPlayerCtrl. There is no movie file and nothing is
// shown: the player turns READY a frame after a file name is set, plays for PlayLength seconds
// of engine Time, then ENDs and raises OnEnd. Written from the calls in src/.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

	public delegate void VideoEnd();

	const float PlayLength = 2f;

	public string m_strFileName;
	public event VideoEnd OnEnd;
	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	float position;

	public MEDIAPLAYER_STATE GetCurrentState() { return state; }

	// Milliseconds played.
	public int GetSeekPosition() { return (int)(position * 1000f); }

	public void Play()
	{
		if (state == MEDIAPLAYER_STATE.READY || state == MEDIAPLAYER_STATE.PAUSED || state == MEDIAPLAYER_STATE.STOPPED || state == MEDIAPLAYER_STATE.END) {
			if (state != MEDIAPLAYER_STATE.PAUSED) position = 0f;
			state = MEDIAPLAYER_STATE.PLAYING;
		}
	}

	public void Stop()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING || state == MEDIAPLAYER_STATE.PAUSED) state = MEDIAPLAYER_STATE.STOPPED;
	}

	void Update()
	{
		if (state == MEDIAPLAYER_STATE.NOT_READY && !string.IsNullOrEmpty(m_strFileName)) {
			state = MEDIAPLAYER_STATE.READY;
		} else if (state == MEDIAPLAYER_STATE.PLAYING) {
			position += Time.deltaTime;
			if (position < PlayLength) return;
			position = PlayLength;
			state = MEDIAPLAYER_STATE.END;
			if (OnEnd != null) OnEnd();
		}
	}
}
