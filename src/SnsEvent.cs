/*
 * Shows a dialog with text from an SNS post. When its positive button is pressed, the dialog saves
 * the event and runs the callback. Equality compares the text and the picture bytes.
 */
using System;
using DataModelImplements;

public class SnsEvent : CityEvent
{
    public readonly string Text;                ///< SNSから特定記事のみの本文
    public readonly byte[] Picture;     ///< SNSから特定記事のみの画像をバイト配列にしたもの

    public SnsEvent(string text, byte[] picture)
    {
        this.Text = text;
        this.Picture = picture;
    }

    
    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.Sns;
        }
    }
    
    public override void Execute(Action callback)
    {
        // The save goes through the player civilization service.
        UICommonDialog.Show(string.Format("sns event: {0} (sample)", this.Text), UICommonDialog.ButtonType.Positive, (t) => {
            G.playerCivilization.Save(this);
            callback();
        });

    }

    public override bool Equals(CityEvent cityEvent)
    {
        SnsEvent casted = cityEvent as SnsEvent;
        if (casted == null)
        {
            return false;
        }
        
        // The text is compared first, then the picture length, then each byte.
        if (casted.Text != this.Text)
        {
            return false;
        }
        
        if (casted.Picture.Length != this.Picture.Length)
        {
            return false;
        }
        
        // The arrays are compared by content, not by reference. For example, {1, 2} and {1, 3}
        // differ at index 1 and return false.
        for (int i = 0; i < casted.Picture.Length; i++)
        {
            if (casted.Picture[i] != this.Picture[i])
            {
                return false;
            }
        }
        return true;
    }
}
