/*
 * Tutorial step that resumes the battle and highlights the sprite named "Sprite_BR" with an
 * animated effect and a tap area. Once the base class reports that its wait time has run out, the
 * step pauses the battle and fires the callback once.
 */
using BattleModel;
using System;
using UnityEngine;

public class TutorialBattleWaitBR : AbstractTutorialCommand
{
	private readonly Action callback;

	private bool isEnd;

	public TutorialBattleWaitBR(int waitTime, Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot, waitTime)
	{
		this.callback = callback;
	}

	public override bool NeedPreventDefault
	{
		get
		{
			return true;
		}
	}

	public override bool IsComplete
	{
		get
		{
			return true;
		}
	}

	public override bool IsChangeSceen
	{
		get
		{
			return false;
		}
	}

	public override void SetUp()
	{
		base.SetUp();
		BattleMainModel.Instance.BattleResume();
		GameObject brSprite = GameObject.Find("Sprite_BR");
		// If the sprite is not found, no effect or tap area is set, but the timed wait still runs.
		if (brSprite != null)
		{
			Vector3 localPosition = brSprite.transform.localPosition;
			Vector3 effectOffset = new Vector3(-50f, 0f, 0f);
			for (Transform node = brSprite.transform; node != UISceneManager.Instance.Root.transform; node = node.parent)
			{
				localPosition += node.parent.localPosition;
			}
			// The -50 x offset shifts the effect to the left of the sprite in root space.
			localPosition += effectOffset;
			ShowEffect(localPosition, Quaternion.Euler(0f, 180f, 0f), "tuto004_anim", null);
			SetTapArea(localPosition, Vector3.zero);
		}
	}

	public override void Update()
	{
		base.Update();
		if (isEnd)
		{
			return;
		}
		if (IsWaitEnd)
		{
			BattleMainModel.Instance.BattlePause();
			// isEnd is set before the callback runs, so the pause and callback happen only once.
			isEnd = true;
			if (callback != null)
			{
				callback();
			}
		}
		WaitTimeUpdate();
	}
}
