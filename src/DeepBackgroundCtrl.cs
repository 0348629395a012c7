using UnityEngine;

/// <summary>
/// Controls deep background screen.<para />
/// </summary>
public class DeepBackgroundCtrl : MonoBehaviour
{
    [SerializeField] private UICamera bgCamera;
    [SerializeField] private UIWidget bgContainer;
    [SerializeField] private UITextureBackground background;
    [SerializeField] private UISprite grayout;
    
    /// <summary> Load texture and show deep background. </summary>
    public void ShowBackground(Texture2D texture, bool hasResourceUI, bool enableGrayout = false)
    {
        transform.localPosition = Vector3.zero;
        bgCamera.transform.localPosition = Vector3.zero;
        // The container stays hidden until the SetActive(true) below, so the new texture, anchors
        // and grayout appear together.
        bgContainer.gameObject.SetActive(false); // for event batch load
        background.mainTexture = texture;
        // Without resource UI, the container is anchored to this transform with all offsets at
        // zero.
        if (!hasResourceUI)
        {
            NGUIToolsAOE.SetUnifiedAnchorsToZero(bgContainer.GetComponent<UIWidget>(), transform);
        }
        grayout.enabled = enableGrayout;
        bgContainer.gameObject.SetActive(true);
    }
}
