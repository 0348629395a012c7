/*
 * Tints the bar sprite with the full color once the progress value reaches 1, and with the normal
 * color below that.
 */
using UnityEngine;

public class HeaderProgBarColor : MonoBehaviour
{
    #region Serialize Field
    [SerializeField] UIProgressBar pgBar  = null;   // Progress bar
    [SerializeField] UISprite      bar    = null;   // Bar Sprite
    [SerializeField] Color         normal;
    [SerializeField] Color         full;  //Color when bar is filled
    #endregion

    #region Public Method
    public void OnValueChanged()
    {
        Color c = 1f <= pgBar.value ? full : normal;
        // Only the RGB channels are replaced, so the sprite's current alpha is kept.
        bar.color = new Color(c.r, c.g, c.b, bar.alpha);
    }
    #endregion
}
