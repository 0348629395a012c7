/*
 * Shows a temporary banner message that opens out, stays for a set time, fades away and then runs
 * an optional callback once. Show loads the prefab through the scene manager and calls Setup on
 * the loaded object. Setup picks how the label fits its text, anchors the content and collapses
 * the table's vertical scale to zero. Each Unity frame, Update sends work to a handler for the
 * current Status. Each handler measures its progress from mTimeOfStateChange, which every state
 * hook resets, and a click during Showing or Active skips straight to Hiding.
 */
using System;
using System.Text;
using UnityEngine;


public class NotificationBanner : UISceneNode {
	/// <summary>
	/// Widest label allowed, in pixels; it is also used to estimate how many bytes fit on one line.
	/// </summary>
	const int MaxWidth = 520;

	[SerializeField] private UILabel label;
	[SerializeField] private UITable table;
	[SerializeField] private UISprite background;
	[SerializeField] private UISprite icon;
	[SerializeField] private UIWidget content;

	[HideInInspector] public float AppearDuration = 0.5f;
	public float ActiveLifetime = 1f;
	[HideInInspector] public float DisappearDuration = 0.5f;

	public float finalBgAlpha = 0.7f;

	/// <summary>
	/// Size of the table's widgets, found by Reposition; UpdateShowing compares it with the growing
	/// content height.
	/// </summary>
	private Bounds contentBounds;
	private float timeSinceStateChange { get { return Time.time - mTimeOfStateChange; } }
	private float mTimeOfStateChange;
	private Action OnBannerHidden;
	private Encoding enc = null;

	/// <summary>
	/// Stays -1 until the first Setup works out the limit from the label's font size, so later
	/// calls reuse that value.
	/// </summary>
	private int maxBytes = -1;

	private bool isSceneManaged = true;


	public override string Name { get { return "NotificationBanner"; } }

	public override UISceneAttributes Attributes { get { return UISceneAttributes.StrongDialog; } }


	public void OnPanelClick()
	{
		if(Status == BasicUIState.Showing || Status == BasicUIState.Active)
		{
			Status = BasicUIState.Hiding;
		}
	}

	/// <summary>
	/// Timings set here replace the inspector defaults, and the background starts fully transparent
	/// so the opening animation fades it in.
	/// </summary>
	public void Setup(string text, Action OnBannerHidden, bool showIcon, bool isSceneManaged = true)
	{
		this.isSceneManaged = isSceneManaged;
		AppearDuration = 0.2f;
		DisappearDuration = 0.25f;

		background.alpha = 0f;

		icon.gameObject.SetActive(showIcon);
		NGUIToolsAOE.SetUnifiedAnchorsToZero(GetComponent<UIRect>(), transform.root);
		var anchorSettingList = new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting> {
			new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Left,   NGUIToolsAOE.AnchorValue.Left, 0),
			new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Right,  NGUIToolsAOE.AnchorValue.Right, 0),
			new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Center, -1),
			new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Top,    NGUIToolsAOE.AnchorValue.Center, 1),
		};
		NGUIToolsAOE.SetAnchors(content, anchorSettingList);

		var panel = GetComponent<UIPanel>();
		var collider = base.collider as BoxCollider;
		// Makes the collider as big as the panel, so clicks anywhere on the panel hit it.
		collider.size = new Vector3(panel.width, panel.height, 0);

		this.OnBannerHidden = OnBannerHidden;

		if (enc == null) {
			enc = Encoding.UTF8;
		}
		string modifiedText = text;
		if (!string.IsNullOrEmpty(text)) {
			var targetString = DMUtility.GetDicMappedString(text);
			modifiedText = (string.IsNullOrEmpty(targetString)) ? text : targetString;
		}

		int currentVolume  = enc.GetByteCount(modifiedText);
		if (maxBytes == -1) {
			// Uses integer division, so with fontSize 26 this is 520 / 26 = 20 characters, times 3
			// bytes, giving 60.
			maxBytes = MaxWidth / label.fontSize * 3;  // 520pxの最大ラベルに入る全角以下の文字列はそのサイズのバイト数以下
		}
		// A byte count equal to the character count means every character took one UTF-8 byte.
		// Such text is weighted by 1.5, so "Hello" counts as 7, not 5.
		currentVolume = currentVolume == modifiedText.Length ? (int)(currentVolume * 1.5f) : currentVolume;

		// Text is single-line only when its weighted size is strictly below the limit. With a
		// limit of 60, 20 kana at 3 bytes each (60 bytes) shrink to fit instead.
		bool displaysInSingleLine = maxBytes > currentVolume;
		if (displaysInSingleLine) {
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
		} else {
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.width = MaxWidth;
			label.height = background.height;
		}
		label.text = modifiedText;

		Reposition();

		var scale = Vector3.one;
		scale.y = 0f;
		// Flattening the table hides the label and icon until UpdateShowing restores the scale.
		table.transform.localScale = scale;
	}

	public static void Show(string text, Action callback = null, bool showIcon = true)
	{
		var transition = new TransitionDialog(0f, new Color(0f, 0f, 0f, 0f));
		UISceneManager.Instance.AddScreen("Prefabs/Common/UI/NotificationBanner", transition, Daughters.CategoryEnum.Common, (go) => {
			var banner = go.GetComponent<NotificationBanner>();
			banner.Setup(text, callback, showIcon);
		}, false, false);
	}
	

	protected override void OnShowing()
	{
		mTimeOfStateChange = Time.time;
		gameObject.SetActive (true);
		// Removes content from the anchors set in Setup, so UpdateShowing can change its height by
		// hand.
		NGUIToolsAOE.RemoveAnchor(content);

		icon.alpha = 0f;
		label.alpha = 0f;

		SoundManager.Instance.PlaySE("Play_UI_FINISH", null);
	}

	protected override void OnActive()
	{
		base.OnActive();
		mTimeOfStateChange = Time.time;
	}

	protected override void OnHiding()
	{
		mTimeOfStateChange = Time.time;
		if (isSceneManaged) {
			UISceneManager.Instance.RemoveScreen (false);	
		}
	}

	protected override void OnHidden()
	{
		mTimeOfStateChange = Time.time;
		base.OnHidden();
		if (OnBannerHidden != null) {
			OnBannerHidden();
			// Clearing the callback after calling it means it runs only once, even if OnHidden
			// happens again.
			OnBannerHidden = null;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		mTimeOfStateChange = Time.time;
		Reposition();
	}

	private void Update()
	{
		switch(Status)
		{
		case BasicUIState.Showing:
			UpdateShowing();
			break;
		case BasicUIState.Active:
			UpdateActive();
			break;
		case BasicUIState.Hiding:
			UpdateHiding();
			break;
		}
	}

	private void UpdateShowing()
	{
		var progressRatio = Mathf.Clamp01(timeSinceStateChange / AppearDuration);
		// Grows the content from 0 to 120 pixels over AppearDuration.
		content.height = Mathf.RoundToInt(120f * progressRatio);
		background.alpha = finalBgAlpha * progressRatio;

		var contentHeight = contentBounds.extents.y * 2f;
		if (content.height > contentHeight) {
			if (table.transform.localScale.y < 1f) {
				table.transform.localScale = Vector3.one;
			}

			// Label and icon fade in only across the height left above the table's own height.
			// With contentHeight 40 and content height 80, alpha is (80 - 40) / (120 - 40) = 0.5.
			var contentProgressRatio = (content.height - contentHeight)/(120f-contentHeight);
			label.alpha = contentProgressRatio;
			icon.alpha = contentProgressRatio;
		} else {
			Reposition();
		}

		// Clamp01 returns exactly 1 once the duration has passed, so this exact comparison does
		// not miss the state change.
		if (progressRatio == 1f) {
			Status = BasicUIState.Active;
		}
	}

	private void UpdateActive()
	{
		if (ActiveLifetime < timeSinceStateChange)
		{
			Status = BasicUIState.Hiding;
		}
	}

	private void UpdateHiding()
	{
		// Counts down from 1 to 0, so the fade-out mirrors the fade-in.
		var progressRatio = 1f - Mathf.Clamp01(timeSinceStateChange / DisappearDuration);
		label.alpha = progressRatio;
		icon.alpha = progressRatio;
		background.alpha = finalBgAlpha * progressRatio;

		if(progressRatio == 0f)
		{
			Status = BasicUIState.Hidden;
		}
	}

	[ContextMenu("Reposition")]
	private void Reposition()
	{
		table.Reposition();
		// Bounds are measured relative to the table after repositioning; moving the table back to
		// the origin afterwards does not change them.
		contentBounds = NGUIMath.CalculateRelativeWidgetBounds(table.transform, true);
		table.transform.localPosition = Vector3.zero;
	}
}
