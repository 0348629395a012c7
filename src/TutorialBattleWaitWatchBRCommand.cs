/*
 * Points an effect at the BR sprite for a fixed wait, then calls the callback once. SetUp finds
 * the sprite by the name "Sprite_BR", converts its position into UI-root space, and places the
 * effect and the tap area there. Update lets the base class count the wait and fires the callback
 * when the wait ends.
 */
using System;
using BattleModel;
using Battle;
using DataModel;
using UnityEngine;

/// <summary>
/// BR完成を見せるだけ
/// </summary>
public class TutorialBattleWaitWatchBRCommand : AbstractTutorialCommand
{
    readonly Action callback;

    bool isEnd;

    public TutorialBattleWaitWatchBRCommand(int waitTime, Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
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

        GameObject brSprite = GameObject.Find("Sprite_BR");
        if (null != brSprite)
        {
            Vector3 pos = brSprite.transform.localPosition;
            Vector3 posOffset = new Vector3(-50f, 0f, 0f);

            // Adds the localPosition of every ancestor up to and including the UI root. Example:
            // sprite at (20, 0) under a parent at (300, 100) whose parent is the root at (0, 0)
            // gives (320, 100), and the offset then makes (270, 100). Only translations are
            // summed; ancestor scale and rotation are not applied.
            for (Transform objTrans = brSprite.transform; objTrans != UISceneManager.Instance.Root.transform; objTrans = objTrans.parent)
            {
                pos += objTrans.parent.localPosition;
            }
            pos += posOffset;

            ShowEffect(
                pos,
                Quaternion.Euler(0, 180f, 0));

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

        // The wait is checked before WaitTimeUpdate advances it, and isEnd limits the callback to
        // a single call.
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
