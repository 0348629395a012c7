/*
 * Plays a floating gain number with fade and move tweens, and when the fade finishes it returns
 * the given object to the resource pool.
 */
using UnityEngine;

public class ResourceHarvestEffect : MonoBehaviour
{
    [SerializeField]
    private UILabel gainNum;

    [SerializeField]
    private TweenAlpha tweenAlpha;
    [SerializeField]
    private TweenPosition tweenPos;

    private GameObject stashObj;

    public void Show(GameObject go, int gain)
    {
        gainNum.text = gain.ToString();

        tweenAlpha.enabled = true;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        tweenPos.enabled = true;
		tweenPos.ResetToBeginning();
        tweenPos.PlayForward();

        // Cleared before adding so a pooled instance shown again does not run the finish handler
        // twice.
        tweenAlpha.onFinished.Clear();
        tweenAlpha.onFinished.Add(new EventDelegate(OnTweenAlphaFinished));

        stashObj = go;
    }

    private void OnTweenAlphaFinished()
    {
        tweenAlpha.enabled = false;
        tweenPos.enabled = false;

        ResourceManager.Unspawn(stashObj);
    }
}
