/*
 * Keeps a chronicle banner button in step with its chronicle's phase by polling every frame. Setup
 * stores the chronicle, lock flag, texture and click callback, and resets the cached phase and
 * seconds so the next refresh redraws everything. UpdateComponents hides the object when the
 * chronicle is missing or closed. Otherwise it maps the announce, event and result phases to
 * button brightness, badge, remaining-time display and status text, and it applies each phase's
 * visuals only when the phase changes. During the event, the countdown label is rewritten only
 * when the seconds value changes.
 */
using DataModel;
using Sisters;
using System;
using UnityEngine;

public class ChronicleButtonCtrl : MonoBehaviour {

    [SerializeField]
    UIButtonAOE button;

    [SerializeField]
    UITexture texture;
    
    [SerializeField]
    GameObject eventBadge;

    [SerializeField]
    UILabel statusLabel;

    [SerializeField]
    GameObject remainingObject;

    IChronicle chronicle;
    bool isLocked;
    Action onClickCallback;
    long remainingSeconds;

    /// <summary>
    /// Cached phase; a phase's visuals are reapplied only when the computed phase differs from this
    /// value.
    /// </summary>
    ChronicleProgress progress = ChronicleProgress.None;
    
    enum ChronicleProgress
    {
        None, IsBeforeEvent, IsDuringEvent, IsAfterEvent, IsClose
    }

    public void Setup(IChronicle chronicle, bool isLocked, Texture2D texture, Action onClickCallback)
    {
        this.chronicle = chronicle;
        this.isLocked = isLocked;
        this.texture.mainTexture = texture;
        this.onClickCallback = onClickCallback;
        // long.MinValue acts as a sentinel that forces the first UpdateRemainingSeconds call to
        // write the label.
        this.remainingSeconds = long.MinValue;
        this.progress = ChronicleProgress.None;

        this.UpdateComponents();
    }
    
    public void OnButtonClick()
    {
        if (this.onClickCallback != null)
        {
            this.onClickCallback();
        }
    }

    void Update()
    {
        this.UpdateComponents();
    }

    void UpdateComponents()
    {
        if (this.chronicle == null || chronicle.IsClose)
        {
            //とりあえず非アクティブに
            this.gameObject.SetActive(false);
            return;
        }

        if (chronicle.IsDuringAnnounceBanner)
        {
            if (this.progress != ChronicleProgress.IsBeforeEvent)
            {
                this.progress = ChronicleProgress.IsBeforeEvent;
                this.button.SetBrightnessImmediate(false);
                this.eventBadge.SetActive(false);
                this.remainingObject.SetActive(false);
                this.statusLabel.text = DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_BANNER_COMING_SOON");
            }
        }
        else if (chronicle.IsDuringEvent)
        {
            if (this.progress != ChronicleProgress.IsDuringEvent)
            {
                this.progress = ChronicleProgress.IsDuringEvent;
                // A locked chronicle stays dimmed and shows no badge even while its event is
                // running.
                this.button.SetBrightnessImmediate(true && !this.isLocked);
                this.eventBadge.SetActive(true && !this.isLocked);
                this.remainingObject.SetActive(true);
            }
            // Called on every frame of the event, outside the phase check, so the countdown keeps
            // moving.
            this.UpdateRemainingSeconds();
        }
        else if (chronicle.IsDuringResultBanner)
        {
            // The result-banner phase is stored as IsClose. When no phase flag is set, nothing
            // here changes.
            if (this.progress != ChronicleProgress.IsClose)
            {
                this.progress = ChronicleProgress.IsClose;
                this.button.SetBrightnessImmediate(false);
                this.eventBadge.SetActive(false);
                this.remainingObject.SetActive(false);
                this.statusLabel.text = DMUtility.GetDicMappedString("CHRONICLE_SCENARIO_BANNER_END");
            }
        }
        
    }

    void UpdateRemainingSeconds()
    {
        var remainingSeconds = chronicle.EventRemainingSeconds;
        if (this.remainingSeconds != remainingSeconds)
        {
            this.remainingSeconds = remainingSeconds;
            this.statusLabel.text = TimeFormat.RemainTime(remainingSeconds);
        }
    }
}
