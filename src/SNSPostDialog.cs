/*
 * A strong dialog that shows a captured screenshot and lets the player post it to one of three
 * social networks. When it is shown, it clears the label and hides the texture. A coroutine then
 * waits for the capture file and passes its bytes to HandleTexture, which displays them and keeps
 * them for posting. Posting or closing clears the held bytes and removes the screen.
 */
using UnityEngine;

public class SNSPostDialog : UISceneNode
{
	[SerializeField] UILabel topLabel;
	[SerializeField] UITexture tex;

	byte[] screenShot;

	public override string Name { get { return "SNSPostDialog"; } }
	public override UISceneAttributes Attributes { get {
			return 	 UISceneAttributes.StrongDialog;
		}}

	protected override void Awake()
	{
		base.Awake();
		// Matches the texture's width to the screen aspect ratio, e.g. height 300 on a 1920x1080
		// screen gives width 533.
		tex.width = (int)((float)tex.height * (float)Screen.width / Screen.height);
	}
	protected override void OnShowing()
	{
		base.OnShowing();
		topLabel.text = string.Empty;
		tex.enabled = false;
		StartCoroutine(SNSScreenCapture.WaitAndReadImage(HandleTexture));
	}

	protected override void OnActive()
	{
		base.OnActive();
		topLabel.text = Model.Instance.D.SnsPostService.GetDefaultText();
	}

	protected override void OnHidden()
	{
		base.OnHidden();
		tex.mainTexture = null;
	}

	void HandleTexture(byte[] img)
	{
		if(null == img)
		{
			return;
		}
		// LoadImage replaces the initial 512x512 size with the image's own dimensions.
		Texture2D t = new Texture2D(512, 512);
		t.LoadImage(img);
		tex.enabled = true;
		tex.mainTexture = t;
		screenShot = img;
		// The bytes are now held in memory, so the file on disk is no longer needed.
		SNSScreenCapture.DeleteImageFileIfAny();
	}

	public void OnFacebookTapped()
	{
		Dispatch(DataModel.PostSnsType.facebook, screenShot, null);
	}
	public void OnTwitterTapped()
	{
		Dispatch(DataModel.PostSnsType.twitter, screenShot, null);
	}
	public void OnGooglePlusTapped()
	{
		Dispatch(DataModel.PostSnsType.google_plus, screenShot, null);
	}

	void Dispatch(DataModel.PostSnsType sns, byte[] dat, System.Action onFinish)
	{
		// A tap before the image has loaded, or after it was cleared, does nothing.
		if(null == dat)
		{
			return;
		}
		Model.Instance.D.SnsPostService.PostContent(sns, dat, onFinish);
		screenShot = null;
		UISceneManager.Instance.RemoveScreen(false);
	}

	public void OnCloseButtonTapped()
	{
		Model.Instance.D.SnsPostService.DidPromptPosting();
		screenShot = null;
		UISceneManager.Instance.RemoveScreen(false);
	}

	public override void OnBackKey()
	{
		OnCloseButtonTapped();
	}
}
