/*
 * Shows a message in a label. A null color keeps the current font color.
 */
using UnityEngine;

public class UILogDisplay : MonoBehaviour {
    [SerializeField]
    private UILabelAOE logMessage;

    public void Clear() {
        logMessage.Label.text = string.Empty;
    }

    public void SetText(string text, UILabelAOE.FontColorType? color = null) {
        logMessage.Label.text = text;
        if (color != null) {
            logMessage.FontColor = color.Value;
        }
    }
}
