/*
 * Shows the player's arena standing from the arena battle service: emblem, class name, points, a
 * gauge of points against the upper bound, and either the points still needed or the grand-master
 * rank. Setup fills the widgets once and stores one of two countdown closures in updateDisplay,
 * chosen by whether the summary period is running. Update calls that closure every frame, and it
 * rewrites its label only when the service's remaining time differs from the cached displayTime.
 * OnEnable works apart from Setup: it picks the gauge sprite and plays or disposes the full-gauge
 * effect depending on whether the points have reached the upper bound.
 */
using System;
using System.Collections.Generic;
using DataModel;
using UnityEngine;

public class ArenaInfo : MonoBehaviour
{
    [SerializeField]
    private UISprite emblem;
    [SerializeField]
    private UISprite grandMasterImage;
    [SerializeField]
    private UILabel currentArena;
    [SerializeField]
    private UILabel currentPoint;
    [SerializeField]
    private UILabel maxGauge;
    [SerializeField]
    private UIProgressBar gauge;
    [SerializeField]
    private UISprite gaugeSprite;
    [SerializeField]
    private UIWidget gaugeEffectRoot;
    [SerializeField]
    private GameObject requiredPoint;
    [SerializeField]
    private UILabel requiredPointLabel;
    [SerializeField]
    private GameObject gmRanking;
    [SerializeField]
    private UILabel gmRankingLabel;
    [SerializeField]
    private GameObject timeLeft;
    [SerializeField]
    private UILabel timeLeftLabel;
    [SerializeField]
    private GameObject counting;
    [SerializeField]
    private UILabel countingLabel;
    /// <summary>
    /// Created the first time an enable finds the gauge full, reused on later full enables, and
    /// disposed and cleared by an enable that finds it not full.
    /// </summary>
    private Effect fullGuageEffect;

    /// <summary>
    /// Last remaining time written to the countdown label, compared with the service each frame so
    /// the label is rebuilt only on change.
    /// </summary>
    long displayTime;
    /// <summary>
    /// Stays null until Setup runs with arena info; until then Update does nothing.
    /// </summary>
    Action updateDisplay;

    public void Setup()
    {
        IArenaBattleService service = Model.Instance.D.ArenaBattleService;
        IArenaPersonInfo info = service.ArenaInfo;

        // Without info, no widget or countdown is touched, so earlier contents and any earlier
        // closure remain.
        if (info == null)
        {
            return;
        }

        emblem.spriteName = DMUtility.GetArenaSymbolName(info.ArenaClassType);
        currentArena.text = info.ClassName;
        currentPoint.text = info.ArenaPoint.ToString();
        maxGauge.text = info.UpperPoint.ToString();
        // The zero check avoids dividing by zero; for example 300 points of 1200 gives 0.25.
        gauge.value = info.UpperPoint == 0 ? 0f : (float)info.ArenaPoint / (float)info.UpperPoint;

        requiredPoint.SetActive(!info.IsGrandMaster);
        gmRanking.SetActive(info.IsGrandMaster);

        grandMasterImage.gameObject.SetActive(info.IsGrandMaster);
        if (info.IsGrandMaster)
        {
            gmRankingLabel.text = info.ArenaRank.ToString();
        }
        else
        {
            requiredPointLabel.text = info.RemainingArenaPoint.ToString();
        }

        // During the summary period the counting row shows time until the next term; otherwise the
        // timeLeft row shows time until the summary.
        if (service.IsArenaSummaryTime)
        {
            timeLeft.SetActive(false);
            counting.SetActive(true);
            displayTime = service.RemainingTimeNextTerm;
            // The first text is not clamped, while later updates clamp a negative time to zero
            // with Math.Max.
            countingLabel.text = TimeFormat.RemainTime(displayTime);
            updateDisplay = () =>
            {
                // Unchanged time returns early so the text is not formatted again every frame.
                if (displayTime == service.RemainingTimeNextTerm)
                {
                    return;
                }
                displayTime = service.RemainingTimeNextTerm;
                countingLabel.text = TimeFormat.RemainTime(Math.Max(displayTime, 0));
            };
        }
        else
        {
            timeLeft.SetActive(true);
            counting.SetActive(false);
            displayTime = service.RemainingTimeSummary;
            timeLeftLabel.text = TimeFormat.RemainTime(service.RemainingTimeSummary);
            updateDisplay = () =>
            {
                if (displayTime == service.RemainingTimeSummary)
                {
                    return;
                }
                displayTime = service.RemainingTimeSummary;
                timeLeftLabel.text = TimeFormat.RemainTime(Math.Max(displayTime, 0));
            };
        }
    }

    void Update()
    {
        if (updateDisplay != null)
        {
            updateDisplay();
        }
    }

    void OnEnable()
    {
        IArenaPersonInfo info = Model.Instance.D.ArenaBattleService.ArenaInfo;
        // The normal sprite is set first so that an enable after the gauge drops below full does
        // not keep the max sprite.
        gaugeSprite.spriteName = "gauge-arena-core";
        // Full means ArenaPoint is at least UpperPoint, so 1200 of 1200 counts; an UpperPoint of 0
        // counts as full for any non-negative ArenaPoint.
        if (info != null && info.UpperPoint <= info.ArenaPoint)
        {
            if (fullGuageEffect == null)
            {
                fullGuageEffect = new Effect("Effects/Online/online006/online006_prefab", Daughters.CategoryEnum.Arena);
                // Parented under gaugeEffectRoot and anchored to all four edges of the gauge so
                // the effect covers the gauge's rectangle.
                fullGuageEffect.Spawn(
                    gaugeEffectRoot.transform,
                    new List<NGUIToolsAOE.AnchorSetting>
                    {
                        new NGUIToolsAOE.AnchorSetting(gauge.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right),
                        new NGUIToolsAOE.AnchorSetting(gauge.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left),
                        new NGUIToolsAOE.AnchorSetting(gauge.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top),
                        new NGUIToolsAOE.AnchorSetting(gauge.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom)
                    }
                );
                fullGuageEffect.SetDepth(gaugeEffectRoot.depth);
            }
            // Played on every full enable, whether the effect was just created or reused.
            fullGuageEffect.Play("online006_anim");
            gaugeSprite.spriteName = "gauge-arena-core-max";
        }
        else if (fullGuageEffect != null)
        {
            // Reached when info is null or the gauge is not full while an effect exists.
            fullGuageEffect.Dispose();
            fullGuageEffect = null;
        }
    }
}
