/*
 * Points an effect at the battle log's current entry for a fixed wait, then calls the callback
 * once. SetUp takes the current log object from the log manager, converts its position into
 * UI-root space with an offset, and places the effect and the tap area there. Update lets the base
 * class count the wait and fires the callback when the wait ends.
 */
using System;
using BattleModel;
using Battle;
using DataModel;
using UnityEngine;

/// <summary>
/// log完成を見せるだけ
/// </summary>
public class TutorialBattleWaitWatchLog : AbstractTutorialCommand
{
    readonly Action callback;
    bool isEnd;

    public TutorialBattleWaitWatchLog(int waitTime, Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
        : base(node, button, effectRoot, waitTime)
    {
        this.callback = callback;
    }

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get { return true; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();

        GameObject logObject = Battle.BattleLogManager.Instance.GetCurrentLogObject();
        // When there is no current log object, no effect or tap area is set. Update still counts
        // the wait and calls the callback.
        if (null != logObject)
        {
            Vector3 pos = logObject.transform.localPosition;
            Vector3 posOffset = new Vector3(100f, -50f, 0f);

            // Adds every ancestor's localPosition up to and including the root. Example: log at
            // (0, 40) under a parent at (-200, -300) under the root at (0, 0) gives (-200, -260),
            // and the offset then makes (-100, -310).
            for (Transform objTrans = logObject.transform; objTrans != UISceneManager.Instance.Root.transform; objTrans = objTrans.parent)
            {
                pos += objTrans.parent.localPosition;
            }
            pos += posOffset;

            ShowEffect(
                pos,
                Quaternion.Euler(0, 0, 0));

            SetTapArea(pos, Vector3.zero);
        }
    }

    public override void Update()
    {
        base.Update();
        if (isEnd)
        {
            return;
        }

        // isEnd keeps the callback to one call; the wait check comes before this frame's
        // WaitTimeUpdate.
        if (IsWaitEnd)
        {
            isEnd = true;
            if (null != callback)
            {
                callback();
            }
        }

        WaitTimeUpdate();
    }
}
