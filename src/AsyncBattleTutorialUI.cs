/*
 * Shows an overlay screen that plays a title effect over a background texture and closes on a tap
 * or the back key. Show first runs PreloadCommand behind the loading indicator, so the background
 * texture is reserved or loaded before the screen is added, and then calls Setup with the
 * callback. Setup spawns the effect prefab, re-localizes its labels and leaves it hidden. OnActive
 * wraps the prefab in an effect object and starts playback, and from then on Update and LateUpdate
 * drive it every frame. A tap skips the effect, removes the screen and fires the callback once,
 * and OnUnspawn returns the spawned effect and clears the tutorial display state.
 */
using System;
using UnityEngine;
using Daughters;

public class AsyncBattleTutorialUI : UISceneNode
{
	[SerializeField]
	UIButtonAOE tapButton;

	[SerializeField]
	UILabel tapButtonLabel;

	[SerializeField]
	UITexture unlockBackground;

	[SerializeField]
	UILabel textAreaLabel;

	[SerializeField]
	Transform windowTitleParent;

	GameObject titleEffectGO;
	EffectBase titleEffect;
	Action endCallback;

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.Overlay; }
	}

	void Update()
	{
		// The effect object is only created in OnActive, so frames before activation skip driving
		// it.
		if (this.titleEffect == null)
		{
			return;
		}
		this.titleEffect.Update();
	}
	
	void LateUpdate()
	{
		if (this.titleEffect == null)
		{
			return;
		}
		this.titleEffect.LateUpdate();
	}

	public static void Show(Action callback)
	{
		var command = new PreloadCommand();
		
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () => {
			UISceneManager.Instance.AddScreen(
				"Prefabs/WorldMap/AsyncBattleTutorialUI",
				new TransitionOverlayFade(),
				CategoryEnum.PreBattle,
				(go) => go.GetComponent<AsyncBattleTutorialUI>().Setup(callback));
		});
	}

	public void OnScreenTapped()
	{
		// Relies on OnActive having already created titleEffect.
		titleEffect.Skip();
		UISceneManager.Instance.RemoveScreen(false);

		if (endCallback != null)
		{
			endCallback();
			// Clearing the reference makes the callback run at most once, even if both a tap and
			// the back key arrive.
			endCallback = null;
		}
	}

	public override void OnBackKey()
	{
		OnScreenTapped();
	}

    public override void OnUnspawn()
    {
		ResourceManager.Unspawn(titleEffectGO);
		// Tutorialに関わらずエフェクトや画像をアンロードしたい
		Model.Instance.D.BattleService.ClearAsyncBattleTutorialDisplay();
		base.OnUnspawn();
    }

	protected override void OnActive()
	{
		base.OnActive();
		titleEffect = new AlreadyExistEffect(titleEffectGO);
		titleEffect.Play("bt009_anim");
	}

	void Setup(Action callback)
	{
		endCallback = callback;

		titleEffectGO = null;
		{
			titleEffectGO = ResourceManager.Spawn("Movies/NGUI_eff/BattleText/bt009/bt009_prefab", windowTitleParent, CategoryEnum.PreBattle);
			// プロパティを再設定する
			foreach (var label in this.titleEffectGO.GetComponentsInChildren<UILabel>(true))
			{
				// Existing components are reused and missing ones are added, so labels get the
				// large battle font and the localized key either way.
				var aoe = label.GetComponent<UILabelAOE>() ?? label.gameObject.AddComponent<UILabelAOE>();
				aoe.useDLFont = true;
				aoe.FontSize = UILabelAOE.FontSizeType.BattleLarge;

				var localize = label.GetComponent<UILocalizeAOE>() ?? label.gameObject.AddComponent<UILocalizeAOE>();
				localize.Key = "CONQUEST_UNLOCK_TITLE";
			}

			foreach (var sprite in this.titleEffectGO.GetComponentsInChildren<UISprite>(true))
			{
				sprite.ResetAnchors();
			}

			// Spawned hidden and centred under windowTitleParent; playback starts later in
			// OnActive.
			titleEffectGO.SetActive(false);
			titleEffectGO.transform.localPosition = Vector3.zero;
		}

		tapButton.isEnabled = true;
		tapButton.enabled = true;

		// Reads the texture that PreloadCommand reserved or loaded before this screen was added.
		var background = ResourceManager.Get<Texture2D>("ui-bg-conquest-unlock.unity3d|ui-bg-conquest-unlock", CategoryEnum.PreBattle);
		unlockBackground.mainTexture = background;
		
		SoundManager.Instance.PlaySE("Play_UI_OPEN_ASYNCHRONOUS");
	}

	class PreloadCommand : ILoadingIndicatorCommand
	{
		int required;
		int done;

		/// <summary>
		/// Finished once every queued load callback has incremented done; if the texture was
		/// already held, required stays 0 and the command completes at once.
		/// </summary>
		public bool isDone { get { return required == done; } }

		public void Process()
		{
			if (!ResourceManager.ReserveIfContains("ui-bg-conquest-unlock.unity3d|ui-bg-conquest-unlock"))
			{
				required++;
				ResourceManager.AddLoadRequest<Texture2D>("ui-bg-conquest-unlock.unity3d|ui-bg-conquest-unlock", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (type, name) => done++);
			}
		}
	}
}
