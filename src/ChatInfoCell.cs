using UnityEngine;
using Chat;

/// <summary>
/// Cell for local system messages; it shows only the message text.
/// </summary>
public class ChatInfoCell : JITContentCell
{
    [SerializeField]
    UILabel messageLabel;

    public override int Index { get; set; }

    public void Setup(LocalSystemMessage message)
    {
        messageLabel.text = message.Message;
    }
}
