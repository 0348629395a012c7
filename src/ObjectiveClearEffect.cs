/*
 * Plays a full-screen cleared banner for a list of objectives, one at a time, then tears itself
 * down and runs a callback. Show spawns the effect prefab, and Initialize queues the list and sets
 * up the first entry. SetUp starts the effect and a WAIT_NEXT_ACTION countdown, which Update runs
 * down before moving on through EffectEnd and Next. Taps shorten this: the first skips the
 * animation and the second ends the entry early. When the queue empties, Dispose releases the
 * effect and, at the end of the frame, refreshes the objective badge and invokes the callback
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveClearEffect : MonoBehaviour
{
	/// <summary>
	/// Seconds each cleared objective stays on screen before the next one is shown, unless a tap
	/// ends it sooner.
	/// </summary>
	private const float WAIT_NEXT_ACTION = 4;

	[SerializeField]
	private UIPanel rootPanel;
	[SerializeField]
	private UILabel labelObjectiveTitle;
	[SerializeField]
	private UISmartGrid rewardGrid;
	[SerializeField]
	private GameObject[] goRewards;
	[SerializeField]
	private UISprite[] spRewards;
	[SerializeField]
	private UILabel[] labelRewardNums;

	private AlreadyExistEffect effect = null;
	private Queue<DataModel.IPersonObjective> objectives = null;
	private System.Action endCallback = null;
	private float elapsedTime = 0;
	private GoTween currentTween = null;
	private bool isSkip = false;
	private bool isPlay = false;

	private static UIAtlas itemAtlas = null;
	private static UIAtlas emblemAtlas = null;

	private void Update()
	{
		if (effect != null) {
			effect.Update();
		}

		if (isPlay == false) {
			return;
		}
		// A negative value means the countdown for this entry has already expired. EffectStart
		// resets it to WAIT_NEXT_ACTION for the next entry.
		if (elapsedTime < 0) {
			return;
		}

		elapsedTime -= Time.deltaTime;
		if (0 <= elapsedTime) {
			return;
		}

		EffectEnd(() => Next());
	}

	private void LateUpdate()
	{
		if (effect != null) {
			effect.LateUpdate();
		}
	}

	public static void Show(IList<DataModel.IPersonObjective> list, System.Action callback)
	{
		GuideObjectiveUI.Hide();

		var instance = Spawn();
		instance.Initialize(list, callback);
	}

	public void Initialize(IList<DataModel.IPersonObjective> list, System.Action callback)
	{
		objectives = new Queue<DataModel.IPersonObjective>(list);

		endCallback = callback;
		// An empty list still goes through Dispose, so the callback is invoked at the end of the
		// frame even though nothing is shown.
		if (objectives == null || objectives.Count == 0) {
			Dispose();
			return;
		}

		effect = new AlreadyExistEffect(gameObject);
		effect.SetActive(false);
		// Auto-dispose and auto-disable are turned off, so the same effect object is played again
		// for each queued objective and is released only by Dispose.
		effect.IsAutoDispose = false;
		effect.IsAutoDisable = false;

		var current = objectives.Dequeue();
		SetUp(current);
	}

	public void SetUp(DataModel.IPersonObjective objective)
	{
		var rewardList = objective.Reward;
		for (int i = 0, count = spRewards.Length; i < count; i++) {
			if (rewardList.Count > i) {
				SetThumbnail(rewardList[i], spRewards[i], labelRewardNums[i]);
				goRewards[i].SetActive(true);
			} else {
				goRewards[i].SetActive(false);
			}
		}
		rewardGrid.Reposition();

		labelObjectiveTitle.text = objective.Name;
		EffectStart();
	}

	public void OnClick()
	{
		if (effect == null) {
			return;
		}

		// EffectStart resets isSkip, so each objective takes two taps. The first tap skips its
		// animation, and the second, while the entry is still playing, ends it and shows the next.
		if (isSkip) {
			if (isPlay) {
				EffectEnd(() => Next());
			} else {
				ClearTween();
			}
		} else {
			effect.Skip();
			isSkip = true;
		}
	}

	private void Next()
	{
		if (objectives != null) {
			if (objectives.Count > 0) {
				var current = objectives.Dequeue();
				SetUp(current);
			} else {
				GuideObjectiveEffect.IsAnim = true;

				Dispose();
			}
		}
	}

	private void EffectStart()
	{
		if (isPlay) {
			return;
		}

		isPlay = true;
		isSkip = false;
		elapsedTime = WAIT_NEXT_ACTION;
		ClearTween();

		effect.Play("missonCleared");
	}

	private void EffectEnd(System.Action callback)
	{
		if (isPlay == false) {
			return;
		}

		// isPlay must be cleared before the callback runs, because the callback's Next calls
		// EffectStart, which returns early while isPlay is true.
		isPlay = false;
		effect.Stop();

		if (callback != null) {
			callback.Invoke();
		}
	}

	private void Dispose()
	{
		ClearTween();

		if (objectives != null) {
			objectives.Clear();
			objectives = null;
		}

		if (effect != null) {
			effect.Dispose();
			effect = null;
		}

		Game.Instance.Launcher.Launch(WaitNextFrame());
	}

	private IEnumerator WaitNextFrame()
	{
		yield return new WaitForEndOfFrame();

		// The objective badge is refreshed with the new-objective count only when the objective
		// easy-tutorial list comes back null.
		if(Model.Instance.D.TutorialService.GetEasyTutorialList (DataModel.EasyTutorialType.OBJECTIVE) == null) {
			if(LeftBadgesUpdate.Instance != null && Model.Instance != null) {
				LeftBadgesUpdate.Instance.objectiveBadge.Value = Model.Instance.D.ObjectiveService.GetNewCount();
			}
		}

		if (endCallback != null) {
			endCallback.Invoke();
		}
		// Cleared after invoking, so the callback runs at most once per Initialize.
		endCallback = null;
	}

	private void ClearTween()
	{
		if (currentTween == null) {
			return;
		}

		currentTween.complete();
		if (currentTween != null) {
			currentTween.destroy();
		}
		currentTween = null;
	}

	private static void SetThumbnail(DataModel.IObjectiveRewardPack reward, UISprite sprite, UILabel label)
	{
		// Resource and item rewards share one atlas and emblems share another, each cached in a
		// static field once its asynchronous load completes. Until then each call starts its own
		// load, and the sprite gets its atlas in the load callback. Building and hero rewards load
		// per reward, and any other type throws.
		switch (reward.GameElementType) {
		case Sisters.GameElementType.food:
		case Sisters.GameElementType.gold:
		case Sisters.GameElementType.wood:
		case Sisters.GameElementType.stone:
		case Sisters.GameElementType.social_point:
		case Sisters.GameElementType.money:
		case Sisters.GameElementType.civilization_point:
		case Sisters.GameElementType.item:
		case Sisters.GameElementType.alliance_point:
		case Sisters.GameElementType.shop_pack:
		case Sisters.GameElementType.person_title:
			// 아이템은 리스트로 출력하기 떄문에 동일한 atlas사용
			if (itemAtlas == null) {
				SetItemThumbnail(sprite);
			} else {
				sprite.atlas = itemAtlas;
			}
			break;

		case Sisters.GameElementType.building:
			SetBuildingThumbnail(reward, sprite);
			break;

		case Sisters.GameElementType.hero:
			SetHeroThumbnail(reward, sprite);
			break;

		case Sisters.GameElementType.alliance_emblem:
			if (emblemAtlas == null) {
				SetEmblemThumbnail(sprite);
			} else {
				sprite.atlas = emblemAtlas;
			}
			break;

		default:
			throw new UnityException("unhandled game element type in objective rewards: " + reward.GameElementType);
		}

		// The sprite name and the amount are set right away, while an atlas that is still loading
		// is assigned later.
		sprite.spriteName = reward.Graphic;

		label.text = reward.Amount.ToString();
		label.gameObject.SetActive(true);
	}

	private static void SetItemThumbnail(UISprite sprite)
	{
		LoadAtlasHelper.Load("Prefabs/Atlas/ui-ItemAtlas", () => {
			itemAtlas = LoadAtlasHelper.Get("Prefabs/Atlas/ui-ItemAtlas", Daughters.CategoryEnum.Home);
			sprite.atlas = itemAtlas;
		});
	}

	private static void SetBuildingThumbnail(DataModel.IObjectiveRewardPack reward, UISprite sprite)
	{
		var atlasPath = DMUtility.GetRewardBuildingBundlePath(reward.ElementMId);
		LoadAtlasHelper.Load(atlasPath, () => {
			sprite.atlas = LoadAtlasHelper.Get(atlasPath, Daughters.CategoryEnum.Reward);
		});
	}

	private static void SetHeroThumbnail(DataModel.IObjectiveRewardPack reward, UISprite sprite)
	{
		// 홈 씬 에서 쓰이므로 Home으로
		LoadThumbnailHelper.Load(() => {
			sprite.atlas = LoadThumbnailHelper.Get(reward.Graphic, Daughters.CategoryEnum.Home);
		});
	}

	private static void SetEmblemThumbnail(UISprite sprite)
	{
		LoadAtlasHelper.Load("Prefabs/Atlas/ui-EmblemAtlas", () => {
			emblemAtlas = LoadAtlasHelper.Get("Prefabs/Atlas/ui-EmblemAtlas", Daughters.CategoryEnum.Home);
			sprite.atlas = emblemAtlas;
		});
	}

	private static ObjectiveClearEffect Spawn()
	{
		// Requested with synchronous priority before spawning, and its lifetime is tied to level
		// change.
		ResourceManager.AddLoadRequest("Effects/Objective/obj002/obj002_prefab", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);

		Transform parent = NGUIToolsAOE.GetUIRoot().transform;
		var go = ResourceManager.Spawn("Effects/Objective/obj002/obj002_prefab", parent, Daughters.CategoryEnum.Home, true);

		// 크기 조절
		var renderPanel = go.GetComponent<UIPanel>();
		// All four panel edges are anchored to the matching edges of the UI root with zero offset,
		// so the effect panel is stretched over the whole UI root.
		NGUIToolsAOE.SetAnchors(renderPanel, new List<NGUIToolsAOE.AnchorSetting>() {
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0),
		});

		return go.GetComponent<ObjectiveClearEffect>();
	}
}
