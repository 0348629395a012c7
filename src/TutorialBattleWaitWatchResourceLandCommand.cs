/*
 * Moves and zooms the battle camera onto the first resource land, then points an effect at it for
 * a fixed wait and calls the callback once. SetUp starts the camera move and places the effect
 * inside the move's completion delegate, which also sets isWait. Update does nothing until isWait
 * is set, so the wait only starts counting after the camera has arrived.
 */
using System;
using BattleModel;
using Battle;
using DataModel;
using UnityEngine;

/// <summary>
/// 資源地エフェクトを見せるだけ
/// </summary>
public sealed class TutorialBattleWaitWatchResourceLandCommand : AbstractTutorialCommand
{
    readonly BattleResourceLandModel TargetResourceLand;
    readonly Action callback;
    bool isEnd;
    bool isWait;

	public TutorialBattleWaitWatchResourceLandCommand(int waitTime, Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
        : base(node, button, effectRoot, waitTime)
	{
        this.callback = callback;
        // Takes the first element of ResourceLands; when the collection is empty, the field stays
        // null.
        foreach (var resAreaModel in BattleResourceLandModel.ResourceLands)
        {
            if (this.TargetResourceLand == null)
            {
                this.TargetResourceLand = resAreaModel;
                break; // とりあえず始めに見つかったものを対象にしよう
            }
        }
    }

    public override bool NeedPreventDefault { get { return true; } }

    public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();

        Camera cam = Camera.main;
        BattleCamera cameraCtrl = cam.GetComponent<BattleCamera>();
        // The UIRoot is read from the top of the effect root's transform hierarchy.
        UIRoot root = effectRoot.transform.root.GetComponent<UIRoot>();
        var resourceLandObject = Battle.DisplayObject.GetDisplayObject(TargetResourceLand);

        // The tap area is set to zero size at the origin before the camera starts moving.
        this.SetTapArea(Vector3.zero, Vector3.zero);

        Vector3 cameraPos = TargetResourceLand.CenterPosition;
        cameraCtrl.MoveAndZoomForTarget(cameraPos, cameraCtrl.MinDistance, 350, false, delegate
        {
            float screenHeightToWorldHeightScale = 2 * cameraCtrl.MaxDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.PI / 180f) / Screen.height;
            BoxCollider col = resourceLandObject.GetComponentInChildren<BoxCollider>();
            float relativeScale = root.pixelSizeAdjustment / screenHeightToWorldHeightScale;
            float groundSize = Mathf.Sqrt(
                    (Mathf.Pow(col.size.x, 2) +
                    Mathf.Pow(col.size.z, 2))) * relativeScale;
            float heightSize = col.size.y * relativeScale;
            float rad = cam.transform.eulerAngles.x * Mathf.Deg2Rad;
            float distanceOffset = (
                heightSize * Mathf.Cos(rad) +
                groundSize * Mathf.Sin(rad));
            // とりあえずオフセットとかは無しで
            ShowEffect(
                Vector3.zero,
                Quaternion.Euler(0, 0, 0));

            // Projects the land's centre into NGUI screen coordinates after the camera has settled
            // and drops z so the point lies on the UI plane. It then moves the tap effect's target
            // there, replacing the zero position given to ShowEffect.
            Vector3 targetWorldPos = cameraCtrl.WorldToNGUIScreen(TargetResourceLand.CenterPosition);
            targetWorldPos.z = 0;
            tapEffect.Target.transform.localPosition = targetWorldPos;

            this.isWait = true;
        });
    }

    /// <summary>
    /// Update
    /// </summary>
    public override void Update()
	{
		base.Update();
        // Both flags gate the wait: isWait stays false until the camera move finishes, and isEnd
        // becomes true after the callback has fired.
        if (isEnd || !isWait)
        {
            return;
        }
        
        if (IsWaitEnd)
        {
            isEnd = true;
            if (null != callback)
            {
                callback();
            }
        }

        this.WaitTimeUpdate();
	}
}
