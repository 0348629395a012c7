/*
 * Head icon that scales with the home camera's zoom, forwards taps to a settable callback, plays a
 * one-shot alpha effect and stacks its sprites by depth.
 */
using System;
using UnityEngine;

public class WorkerHeadIcon : MonoBehaviour
{
	[SerializeField]
	public UISprite uiSprite;
	[SerializeField]
	public UISprite mark;
	[SerializeField]
	public UISprite light;
    [SerializeField]
	public GameObject effect;
    [SerializeField]
	public TweenAlpha tweenAlpha;
    [SerializeField]
	private UIWidget widget;
    private Action effectEndCallback;
    private Action onClickCallback;

	public Action OnClickCallback { set { onClickCallback = value; } }
	public UIWidget Widget { get { return widget; } }
	
	private void Update()
	{
		var homeCamera = Home.HomeCtrl.Instance.CameraCtrl;
		// distanceCenter is 0 at MaxDistance and 1 at MinDistance, which maps to a scale of 0.55
		// to 1. For example, min 10, max 30 and distance 20 give 0.5, so the scale is 0.775.
		var distanceCenter = (homeCamera.MaxDistance - homeCamera.CameraDistance) / (homeCamera.MaxDistance - homeCamera.MinDistance);
		var adjustScale = 0.55f + distanceCenter * 0.45f;
		this.transform.localScale = new Vector3(adjustScale, adjustScale, adjustScale);
	}
	
	public void OnSimpleTap()
	{
		if(Home.HomeCtrl.Instance.IsPickObjectEnable == false) return;	// シーン遷移中等は処理を何もしない

		if(onClickCallback != null)
		{
			this.onClickCallback();
		}
	}

    public void PlayEffect(Action callback)
    {
        effect.SetActive(true);
        tweenAlpha.enabled = true;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
        // Clearing onFinished first keeps a single finish handler. A new PlayEffect call also
        // replaces any pending callback.
        tweenAlpha.onFinished.Clear();
        tweenAlpha.onFinished.Add(new EventDelegate(OnTweenAlphaFinished));
        effectEndCallback = callback;
    }

    private void OnTweenAlphaFinished()
    {
        effect.SetActive(false);
        tweenAlpha.enabled = false;
        if (effectEndCallback != null)
        {
            effectEndCallback();
            effectEndCallback = null;
        }
    }

	public void SetDepth(int depth)
	{
		// Puts the light under the sprite and the mark above it: depth 10 gives 9, 10 and 11.
		light.depth = depth - 1;
		uiSprite.depth = depth;
		mark.depth = depth + 1;
	}
}
