/*
 * Full-screen unlock effect for one civilization, of which only one may exist at a time through
 * the static Instance. Setup fills the icon and text, then requests the background texture. When
 * the texture arrives it plays the unlock sound and starts every tween. Taps are ignored until the
 * finish tweener fires. After that, OnClick closes the effect, and OnClickDetail also opens the
 * civilization detail screen.
 */
using Daughters;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CivilizationUnlockEffect : MonoBehaviour
{
	/// <summary>
	/// Guard against a second effect; cleared when the effect is closed by a click or destroyed.
	/// </summary>
	public static CivilizationUnlockEffect Instance;

	private const string DescriptionKey = "CIVILIZATION_UNLOCK_EXPLANATION_TEXT";

	private const int LergeIconSize = 1;

	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UILabel description;

	[SerializeField]
	private UITexture background;

	[SerializeField]
	private UILabel tapText;

	[SerializeField]
	private List<TweenAlpha> tweenAlphas;

	[SerializeField]
	private List<TweenScale> tweenScales;

	[SerializeField]
	private List<TweenRotation> tweenRotations;

	[SerializeField]
	private TweenColor tweenColor;

	[SerializeField]
	private UITweener tweenFinishTrigger;

	private DataModel.ICivilization civilization;

	private bool effectFinished;

	public event Action HandleUnspawn;

	public void Setup()
	{
		this.Setup(Model.Instance.D.City.PlayerCivilization.CurrentCivilization);
	}

	public void Setup(DataModel.ICivilization civilization)
	{
		// A second Setup while an effect exists throws, and so does calling Setup twice on the
		// same instance.
		if (CivilizationUnlockEffect.Instance != null)
		{
			throw new UnityException("Already exist CivilizationUnlockEffect.");
		}
		CivilizationUnlockEffect.Instance = this;
		this.civilization = civilization;
		string iconName = DMUtility.CivilizationToIconName(civilization.CivilizationID, 1);
		this.icon.spriteName = iconName;
		string explanationFormat = DMUtility.GetDicMappedString("CIVILIZATION_UNLOCK_EXPLANATION_TEXT");
		this.description.text = string.Format(explanationFormat, civilization.CivilizationMaster.Name);
		// The tap hint stays hidden and clicks stay ignored until the finish tweener completes.
		this.tapText.gameObject.SetActive(false);
		this.effectFinished = false;
		string placeholder = "ui-background.unity3d";
		string backgroundName = DMUtility.CivilizationToBackgroundName(civilization);
		string bundlePath = DMUtility.AssetBundlePathOf(placeholder, backgroundName);
		// Tweens and sound start only after the background texture has loaded, so a load that
		// never completes leaves the effect unclickable.
		ResourceManager.AddLoadRequest<Texture2D>(bundlePath, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate(Type type, string name)
		{
			Texture2D texture = ResourceManager.Get<Texture2D>(name, CategoryEnum.Default);
			this.background.mainTexture = texture;
			SoundManager.Instance.PlaySE("Play_SE_UNLOCK", null);
			this.PlayForward();
		}
		);
	}

	/// <summary>
	/// Before closing, civilization is captured for the detail screen, and the helper is
	/// initialized with the InGame trigger in the spawn callback.
	/// </summary>
	public void OnClickDetail()
	{
		if (!this.effectFinished)
		{
			return;
		}
		CivilizationUnlockEffect.Instance = null;
		ResourceManager.Unspawn(base.gameObject);
		if (this.HandleUnspawn != null)
		{
			// The handlers are invoked once and then cleared, so a later close does not run them
			// again.
			this.HandleUnspawn();
			this.HandleUnspawn = null;
		}
		UISceneManager.Instance.AddScreen("Prefabs/Civilization/CiviDetail", new TransitionFade(), CategoryEnum.Civilization, delegate(GameObject go)
		{
			CivilizationUIHelper.Init(CivilizationUIHelper.Trigger.InGame);
			CivilizationDetail detail = go.GetComponent<CivilizationDetail>();
			detail.Init(this.civilization);
		}
		, false, false);
	}

	public void OnClick()
	{
		if (!this.effectFinished)
		{
			return;
		}
		CivilizationUnlockEffect.Instance = null;
		ResourceManager.Unspawn(base.gameObject);
		if (this.HandleUnspawn != null)
		{
			this.HandleUnspawn();
			this.HandleUnspawn = null;
		}
	}

	private void PlayForward()
	{
		this.tweenColor.ResetToBeginning();
		this.tweenColor.PlayForward();
		foreach (TweenScale current in this.tweenScales)
		{
			current.ResetToBeginning();
			current.PlayForward();
		}
		foreach (TweenRotation current2 in this.tweenRotations)
		{
			current2.ResetToBeginning();
			current2.PlayForward();
		}
		foreach (TweenAlpha current3 in this.tweenAlphas)
		{
			current3.ResetToBeginning();
			// Each faded widget is forced to alpha 0 before playing so it starts hidden.
			current3.GetComponent<UIWidget>().alpha = 0f;
			current3.PlayForward();
		}
		// Clearing first keeps a replayed effect from registering OnTweenAlphaFinished more than
		// once.
		this.tweenFinishTrigger.onFinished.Clear();
		this.tweenFinishTrigger.onFinished.Add(new EventDelegate(new EventDelegate.Callback(this.OnTweenAlphaFinished)));
	}

	private void OnTweenAlphaFinished()
	{
		this.effectFinished = true;
		this.tapText.gameObject.SetActive(true);
	}

	private void OnDestroy()
	{
		CivilizationUnlockEffect.Instance = null;
	}
}
