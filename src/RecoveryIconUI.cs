/*
 * Shows a tappable icon with a balloon and optional shine in the home scene, resized every frame
 * from the camera zoom. The Set overloads fill in icon, balloon, shine and tap handler together.
 * The icon's atlas is loaded on demand, with the sprite hidden until the load finishes. Taps reach
 * the handler only outside the tutorial and while home picking is allowed, and the pop tween can
 * either be played or jumped to its end.
 */
using UnityEngine;
using System;

public class RecoveryIconUI : MonoBehaviour
{
    #region Member

    [SerializeField]
    private UISprite iconSprite;
    [SerializeField]
    private UISprite balloonSprite;
    [SerializeField]
    private UISprite shineSprite;
    [SerializeField]
    private UIWidget widget;

    [SerializeField]
    private Transform tweenRoot;
    [SerializeField]
    private TweenPosition tweenPos;
    [SerializeField]
    private TweenScale tweenScale;

    private Action onClickCallback;

    #endregion

    #region Property

    public UIWidget Widget     { get { return widget; } }

    #endregion

    #region MonoBehaviour event

    private void Update()
    {
        var homeCamera = Home.HomeCtrl.Instance.CameraCtrl;
        // Zoom fraction runs from 0 at MaxDistance to 1 at MinDistance and maps to a scale of 0.55
        // to 1.0; halfway gives 0.5 and a scale of 0.775.
        float rate = (homeCamera.MaxDistance - homeCamera.CameraDistance) / (homeCamera.MaxDistance - homeCamera.MinDistance);
        float scale = 0.55f + rate * 0.45f;
        transform.localScale = new Vector3(scale, scale, scale);
    }

    #endregion

    #region Callback

    public void OnSimpleTap()
    {
        if (!Model.Instance.TutorialModel.IsEndTutorialProgress || TutorialUI.IsShow || !Home.HomeCtrl.Instance.IsPickObjectEnable)
        {
            return;
        }

        if (onClickCallback != null)
        {
            onClickCallback();
        }
    }

    #endregion

    #region Public methods

    public void Set(string iconName, string bolloonName, bool isShine, Action tapHandler)
    {
        SetIcon(iconName);
        SetBalloon(bolloonName);
        SetShineVisible(isShine);
        SetTapAction(tapHandler);
    }

    public void Set(int civId, string bolloonName, bool isShine, Action tapHandler)
    {
        SetIcon(civId);
        SetBalloon(bolloonName);
        SetShineVisible(isShine);
        SetTapAction(tapHandler);
    }

    public void SetIcon(string spriteName)
    {
        SetupMainSprite("Prefabs/Atlas/ui-CityAtlas", spriteName);
    }

    public void SetIcon(int civId)
    {
        SetupMainSprite("Prefabs/Atlas/ui-CommonAtlas", DMUtility.CivilizationToIconName(civId));
    }

    public void SetBalloon(string spriteName)
    {
        balloonSprite.spriteName = spriteName;
    }

    public void SetShineVisible(bool isVisble)
    {
        shineSprite.gameObject.SetActive(isVisble);
    }

    /// <summary>
    /// Stacks the balloon lowest, the shine one above it and the icon on top.
    /// </summary>
    public void SetDepth(int depth)
    {
        balloonSprite.depth = depth;
        shineSprite.depth = depth + 1;
		iconSprite.depth = depth + 2;
    }

    public void SetTapAction(Action tapHandler)
    {
        onClickCallback = tapHandler;
    }

    public void PlayPopAnim()
    {
        tweenPos.enabled = true;
        tweenScale.enabled = true;
        
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
    }

    public void SkipPopAnim()
    {
        tweenPos.enabled = false;
        tweenScale.enabled = false;
        // Snaps the root to the tweens' end values so the icon looks as if the pop had already
        // finished.
        tweenRoot.localPosition = tweenPos.to;
        tweenRoot.localScale = tweenScale.to;
    }

    #endregion
    
    #region Private method
    
    private void SetupMainSprite(string bundlePath, string spriteName)
    {
	// If the atlas is not available yet, the icon is hidden and a load is queued; its completion
	// calls this method again, which then takes the first branch.
	if (ResourceManager.ReserveIfContains(bundlePath))
        {
            iconSprite.cachedGameObject.SetActive(true);
            iconSprite.atlas = ResourceManager.Get<GameObject>(bundlePath, Daughters.CategoryEnum.Home).GetComponent<UIAtlas>();
            iconSprite.spriteName = spriteName;
        }
        else
        {
            iconSprite.cachedGameObject.SetActive(false);
            ResourceManager.AddLoadRequest<GameObject>(bundlePath, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
            {
                SetupMainSprite(bundlePath, spriteName);
            });
        }
    }
  
    #endregion
}
