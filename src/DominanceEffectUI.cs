/*
 * Plays the full-screen start effect for a dominance event and runs a callback when the overlay
 * closes. Preload must run first: it builds the shared static effectParameter from the dominance
 * data, loads the effect prefab and start graphic unless they are already held, and then calls
 * back. Show adds the prefab as an overlay screen, and Setup copies the title and graphic from
 * effectParameter. OnActive starts the animation and then clears effectParameter, so a later Show
 * needs a fresh Preload. The screen closes on a tap, on the back key or after 15 seconds.
 */
using System;
using UnityEngine;

public class DominanceEffectUI : UISceneNode
{
	[SerializeField]
	private UIButtonEvent tapButton;
	
	[SerializeField]
	private GameObject effectObject;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UISprite effectSprite;

	private Action callback;

	private AlreadyExistEffect effect;
	
	private static readonly string pvpEffectName = "bt015_anim";
	private static readonly string allianceEffectName = "bt019_01_anim";

	private static readonly string bundlePath = "ui-DominanceEffectAtlas";

	/// <summary>
	/// Static and nullable: set by Preload, read by Show, Setup and OnActive, and cleared in
	/// OnActive.
	/// </summary>
	private static EffectParameter? effectParameter;

	private struct EffectParameter
	{
		public string	Title;
		public string	PrefabName;
		public string	GraphicName;
		public string	EffectName;

		/// <summary>
		/// Picks the prefab and animation by event kind: one pair for PvP dominance and another for
		/// every other event. The title and graphic come straight from the dominance data.
		/// </summary>
		public EffectParameter(DataModel.IDominance dominance)
		{
			this.Title = dominance.Title;
			this.GraphicName = dominance.StartEffectGraphic;

			if (dominance.IsPvPDominance)
			{
				this.PrefabName = "Movies/NGUI_eff/BattleText/bt015/bt015_prefab";
				this.EffectName = pvpEffectName;
			}
			else
			{
				this.PrefabName = "Movies/NGUI_eff/BattleText/bt019/bt019_prefab";
				this.EffectName = allianceEffectName;
			}
		}
	}

	public static void Show(Action callback)
	{
		UISceneManager.Instance.AddScreen(
			effectParameter.Value.PrefabName, new TransitionOverlayFade(), Daughters.CategoryEnum.Dominance, delegate(GameObject go)
		{
			go.GetComponent<DominanceEffectUI>().Setup(callback);
		});
	}

	public static void Preload(DataModel.IDominance dominance, Action callback)
	{
		int required = 0;
		int done = 0;
		
		Action<Type, string> loadCallback = delegate(Type t, string n)
		{
			done++;
			// Calls back once the last requested load returns; the counters are shared by both
			// requests through the closure, and both are counted before either starts (a load
			// that completes at once would else call back after the first and again after the
			// second).
			if (required == done)
			{
				callback();
			}
		};

		effectParameter = new EffectParameter(dominance);
		// Both assets are checked before any load is requested. A true result from
		// ReserveIfContains means the asset is present, so that asset needs no load.
		bool prefab = !ResourceManager.ReserveIfContains(effectParameter.Value.PrefabName);
		bool graphic = !ResourceManager.ReserveIfContains(effectParameter.Value.GraphicName);
		required = (prefab ? 1 : 0) + (graphic ? 1 : 0);
		if (prefab)
		{
			ResourceManager.AddLoadRequest(
				effectParameter.Value.PrefabName,
				Daughters.PriorityEnum.Synchronous,
				Daughters.LifeTimeEnum.OnLevelChange,
				loadCallback);
		}

		if (graphic)
		{
			// Only the graphic is requested through a bundle name built from the atlas path; the
			// prefab is requested by its plain path.
			string path = Utility.ConvAssetBundleName(bundlePath, effectParameter.Value.GraphicName, true);

			ResourceManager.AddLoadRequest<Texture2D>(
				path,
				Daughters.PriorityEnum.Synchronous,
				Daughters.LifeTimeEnum.OnLevelChange,
				loadCallback);
		}
		
		// When both assets are already present, no load callback fires, so the caller is called
		// back here directly.
		if (required == 0)
		{
			callback();
		}
	}

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.Overlay; }
	}

	private float autoCloseRemainingTime;

	/// <summary>
	/// Guards against closing twice, since both the LateUpdate timeout and a tap or back key reach
	/// OnScreenTapped.
	/// </summary>
	private bool isTouchedScreen = false;
	public void OnScreenTapped()
	{
		// While the effect's loop count is zero, the overlay cannot be dismissed. The timeout path
		// passes through this same check.
		if (isTouchedScreen || this.effect.GetLoopCount() == 0) return;
		isTouchedScreen = true;

		UISceneManager.Instance.RemoveScreen(false);

		if(this.callback != null)
		{
			this.callback();
			// Cleared after the call, so the callback runs at most once per Setup.
			this.callback = null;
		}
	}

	public override void OnBackKey()
	{
		OnScreenTapped();
	}
	
	void Update()
	{
		// effect is created in OnActive; until then Update and LateUpdate do nothing.
		if (this.effect == null) return;
		
		this.effect.Update();
	}
	
	void LateUpdate()
	{
		if (this.effect == null) return;
		
		this.effect.LateUpdate();

		// Counts down from the 15 seconds set in Setup. Once it reaches zero without a tap, the
		// same close path as a tap is taken.
		this.autoCloseRemainingTime -= Time.deltaTime;
		if (this.isTouchedScreen || this.autoCloseRemainingTime > 0) return;
		this.OnScreenTapped();
	}

	protected override void OnActive()
	{
		base.OnActive();
		this.effect = new AlreadyExistEffect(this.effectObject);
		this.effect.Play(effectParameter.Value.EffectName);
		SoundManager.Instance.PlaySE("Play_UI_MAP_PVP_EVENT");
		effectParameter = null;
	}

	private void Setup(Action callback)
	{
		this.callback = callback;
		this.autoCloseRemainingTime = 15f;
		this.isTouchedScreen = false;
		
		titleLabel.text = effectParameter.Value.Title;
		effectSprite.spriteName = effectParameter.Value.GraphicName;
		tapButton.enabled = true;
	}
}
