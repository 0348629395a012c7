/*
 * Controls one scenario pin on the world map. Setup shows the pin's number, stars and lock from
 * the scenario's Easy, Normal and Hard statuses. A click either shakes a locked pin, refocuses the
 * list and map, or opens the scenario detail screen. The current, not-current and reset state
 * methods switch a highlight sprite that rotates without end when Hard is cleared, and pulses its
 * alpha when only Easy is cleared. Looping tweens are kept in tweens, and ResetTween finishes and
 * destroys them before a state adds a new one.
 */
using UnityEngine;
using DataModel;

public class WorldMapScenarioPinCtrl : WorldMapOverlayPartBaseCtrl
{
    private const float FadeDuration = 0.25f;
    private const float PopupDistance = 16f;
    /// <summary>
    /// Alpha range of the highlight pulse: it fades from 0.8 down to 0.15 and back.
    /// </summary>
    private const float BgStartAlpha = 0.8f;
    private const float BgEndAlpah = 0.15f;
    private static readonly Vector3 BgStartScale = Vector3.one;
    private static readonly Vector3 BgEndScale = new Vector3(1.2f, 1.2f, 1.0f);

    [SerializeField]
    private UIWidget worldMapScenarioPin;

    [SerializeField]
    private UIButtonAOE scenarioButton;

    [SerializeField]
    private GameObject scenarioLock;

    [SerializeField]
    private GameObject starArea;

    [SerializeField]
    private GameObject starEasy;

    [SerializeField]
    private GameObject starNormal;

    [SerializeField]
    private GameObject starHard;

    [SerializeField]
    private UISprite bgPerfect;

    /// <summary>
    /// Highlight tweens owned by this pin, created lazily by AddTween and emptied by ResetTween.
    /// </summary>
    private System.Collections.Generic.IList<AbstractGoTween> tweens;

    /// <summary>
    /// This is null if the pin's Data is not a scenario, and the methods below read it without a
    /// check.
    /// </summary>
    public ICampaignScenario ScenarioData { get { return Data as ICampaignScenario; } }

    public override void Setup(IWorldMapPin info, WorldMapPinCtrl pinCtrl, WorldMapCtrl mapCtrl, WorldMapListCtrl listCtrl, bool isFirstAnim = true)
    {
        base.Setup(info, pinCtrl, mapCtrl, listCtrl, isFirstAnim);

        // A pin counts as unlocked when its Easy level is not LOCKED; Normal and Hard only drive
        // their own stars.
        bool status = (ScenarioData.Easy.Status != CampaignLevelStatus.LOCKED);

        worldMapScenarioPin.alpha = 1;
        Label.gameObject.SetActive(status);
        Label.text = ScenarioData.CampaignScenarioID.ToString();
        scenarioButton.SetBrightnessImmediate(status);
        starArea.SetActive(status);
        starEasy.SetActive(ScenarioData.Easy.Status == CampaignLevelStatus.CLEARED);
        starNormal.SetActive(ScenarioData.Normal.Status == CampaignLevelStatus.CLEARED);
        starHard.SetActive(ScenarioData.Hard.Status == CampaignLevelStatus.CLEARED);
        scenarioLock.SetActive(!status);
    }


    public void OnClickPin()
    {
        // Clicks are ignored unless this pin's map is the current one.
        if (!IsCurrentWorldMap)
        {
            return;
        }

        OnPress();

        // During the async battle tutorial, only a message dialog is shown, and its button
        // callback does nothing.
        if (Model.Instance.D.BattleService.IsAsyncBattleTutorial)
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_ASYNC_BATTLE_OK"), (_) =>
            {
            });
            return;
        }

        // A locked pin plays the alert sound and shakes, and the list is closed and then pointed
        // at this scenario.
        if (ScenarioData.Easy.Status == CampaignLevelStatus.LOCKED)
        {
            SoundManager.Instance.PlaySE("Play_UI_ALERT_TOUCH");
            Shake();
            listCtrl.Close();
            listCtrl.SetCurrentCell(ScenarioData);
        }
        else
        {
            SoundManager.Instance.PlaySE("Play_UI_DECIDE");
            // Focus goes to this scenario when its Easy level is cleared, and otherwise to the
            // newest scenario.
            if (ScenarioData.Easy.Status == CampaignLevelStatus.CLEARED)
            {
                Model.Instance.D.CampaignService.SetFocusClearedCampaignScenario(ScenarioData);
            }
            else
            {
                Model.Instance.D.CampaignService.SetFocusNewestCampaignScenario();
            }

            // If the list is open on a different scenario, the click closes it and moves the map
            // to this pin with zero duration. If the list is closed, or the click is on the same
            // scenario, the detail screen opens instead.
            if (listCtrl.IsShow && pinCtrl.CurrentScenario != null && pinCtrl.CurrentScenario.CampaignScenarioID != ScenarioData.CampaignScenarioID)
            {
                listCtrl.Close();
                listCtrl.SetCurrentCell(ScenarioData);
                mapCtrl.Move(ScenarioData, 0f);
            }
            else
            {
                WorldMapScenarioDetailScreen.Show(ScenarioData);
            }
        }
    }

    public override void SetCurrentState()
    {
        // Returning early when already current keeps a running highlight from being restarted.
        if (state == State.Current)
            return;

        base.SetCurrentState();
        // Old tweens are finished and destroyed before a new highlight is added.
        ResetTween();

        if (ScenarioData.Easy.Status == CampaignLevelStatus.CLEARED)
        {
            bgPerfect.gameObject.SetActive(true);

            if (ScenarioData.Hard.Status == CampaignLevelStatus.CLEARED)
            {
                AddTween(SetRotateAnimation());
            }
            else
            {
                AddTween(SetRefrectionAnimation(BgStartAlpha, BgEndAlpah));
            }
        }
        else
        {
            bgPerfect.gameObject.SetActive(false);
        }
    }

    public override void SetNotCurrentState()
    {
        base.SetNotCurrentState();
        // The blink started by the base class is not affected by ResetTween, which only clears
        // this class's private list.
        SetNotCurrentStateAnim();
        ResetTween();
        bgPerfect.gameObject.SetActive(false);
    }

    public override void ResetState()
    {
        // Uses the same highlight choice as SetCurrentState, but without the already-current
        // check, so the highlight is always rebuilt.
        base.ResetState();
        SetNotCurrentStateAnim();
        ResetTween();

        if (ScenarioData.Easy.Status == CampaignLevelStatus.CLEARED)
        {
            bgPerfect.gameObject.SetActive(true);

            if (ScenarioData.Hard.Status == CampaignLevelStatus.CLEARED)
            {
                AddTween(SetRotateAnimation());
            }
            else
            {
                AddTween(SetRefrectionAnimation(BgStartAlpha, BgEndAlpah));
            }
        }
        else
        {
            bgPerfect.gameObject.SetActive(false);
        }
    }

    public override void ResetAnim()
    {
        base.ResetAnim();
        // Puts the highlight sprite back to no rotation and full alpha before its tweens are
        // finished and destroyed.
        bgPerfect.transform.localRotation = Quaternion.Euler(Vector3.zero);
        bgPerfect.alpha = 1;
        ResetTween();
    }

    private void SetNotCurrentStateAnim()
    {
        // Blinks only when the scenario asks for it and the async battle tutorial is not running.
        if (ScenarioData.IsBlinking && !Model.Instance.D.BattleService.IsAsyncBattleTutorial)
        {
            StartBlinkAnim();
        }
    }

    private AbstractGoTween SetRotateAnimation()
    {
        // Timing is counted in frames at the target rate. At 60, one frame is about 0.0167 s, so a
        // full turn of 400 frames takes about 6.67 s.
        float oneFrame = 1f / Application.targetFrameRate;

        // An iteration count of -1 with Restart loops the flow without end, until ResetTween
        // destroys it.
        GoTweenFlow flow = new GoTweenFlow(new GoTweenCollectionConfig()
            .setIterations(-1, GoLoopType.Restart)
            .setId(UIAnimationUtil.AnimationId));
        flow.autoRemoveOnComplete = true;

        // Starts one frame in and turns the sprite a full -360 degrees on z; each loop begins the
        // turn again.
        flow.insert(oneFrame, 
            UIAnimationUtil.RotationTo
            (
                bgPerfect, 
                new Vector3(0f, 0f, -360), 
                oneFrame * 400f
            ));

        flow.play();

        return flow;
    }

    private AbstractGoTween SetRefrectionAnimation(float startAlpha, float endAlpha)
    {
        float oneFrame = 1f / Application.targetFrameRate;

        GoTweenFlow flow = new GoTweenFlow(new GoTweenCollectionConfig()
            .setIterations(-1, GoLoopType.Restart)
            .setId(UIAnimationUtil.AnimationId));
        flow.autoRemoveOnComplete = true;

        // The alpha falls from start to end over 50 frames, starting one frame in. The second
        // tween, inserted at frame 50, brings it back over another 50 frames; at 60 fps each half
        // takes about 0.83 s.
        flow.insert(oneFrame,
            UIAnimationUtil.AlphaFromTo
            (
                bgPerfect, 
                startAlpha, 
                endAlpha,
                oneFrame * 50f
            ));

        flow.insert(oneFrame * 50f,
            UIAnimationUtil.AlphaFromTo
            (
                bgPerfect, 
                endAlpha, 
                startAlpha,
                oneFrame * 50f
            ));

        flow.play();

        return flow;
    }

    private void AddTween(AbstractGoTween tween)
    {
        // Null tweens are ignored, so callers need not check.
        if (tween == null)
        {
            return;
        }

        if (tweens == null)
        {
            tweens = new System.Collections.Generic.List<AbstractGoTween>();
        }

        tweens.Add(tween);
    }

    private void ResetTween()
    {
        if (tweens == null || tweens.Count == 0)
        {
            return;
        }

        for (int i = 0, size = tweens.Count; i < size; i++)
        {
            // Each tween is completed and then destroyed, and the list is emptied so the next
            // state starts with none.
            tweens[i].complete();
            tweens[i].destroy();
        }

        tweens.Clear();
    }
}
