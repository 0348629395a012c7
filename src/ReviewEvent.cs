/*
 * Asks the player for a store review. Index 1 on the first dialog marks the player as reviewed,
 * opens the store URL and finishes. Index 0, or the back key, leads to a second dialog offering an
 * inquiry. Every path that finishes calls the callback once. The event is saved before the
 * branches run.
 */
using System;
using DataModelImplements;

public class ReviewEvent : CityEvent
{
    public ReviewEvent()
    {
    }
    
    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.Review;
        }
    }
    
    public override void Execute(Action callback)
    {
        //レビューイベントの中で確認ダイアログの通知とコールバック処理を終わらせる
        UICommonDialog.Show(DMUtility.GetDicMappedString("REVIEW_DIALOG_NOTIFICATION_DES"),
            UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("REVIEW_DIALOG_NOTIFICATION_DES_NO"),
            UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("REVIEW_DIALOG_NOTIFICATION_DES_OK"),
            (int index) => {
                // The save comes first, so the prompt is recorded whichever choice follows.
                G.playerService.Save(this);
                if (index == 0)
                {
                    ShowInquiryDialogConfirm(callback);
                }
                else if (index == 1)
                {
                    // The player is marked as reviewed before the store page opens.
                    G.playerService.Reviewed();
                    UnityEngine.Application.OpenURL(AppConfig.StoreUrl);
                    callback();
                }
            },
            onBackKeyAction: () =>
            {
                // The back key also saves, then goes to the inquiry prompt.
                G.playerService.Save(this);
                ShowInquiryDialogConfirm(callback);
            }
            );
    }
    
    public override bool Equals(CityEvent cityEvent)
    {
        return (cityEvent as ReviewEvent) != null;
    }

    /// <summary>
    /// Second prompt. Index 1 opens the inquiry screen and then calls back; any other index calls
    /// back without opening it.
    /// </summary>
    private void ShowInquiryDialogConfirm(Action callback)
    {
        UICommonDialog.Show(DMUtility.GetDicMappedString("REVIEW_DIALOG_INQUIRY_DES"),
            UICommonDialog.ButtonStyle.Neutral, DMUtility.GetDicMappedString("REVIEW_DIALOG_INQUIRY_DES_NO"),
            UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("REVIEW_DIALOG_INQUIRY_DES_OK"),
            (int index) => {
                if (index == 1)
                {
                    // The inquiry screen is opened with -1 and two nulls, and the callback follows
                    // straight after.
                    InquiryScreen.Show(-1, null, null);
                }
                callback();
            },
            onBackKeyAction: () =>
            {
                // The back key removes the current screen before calling back.
                UISceneManager.Instance.RemoveScreen();
                callback();
            });
    }
}
