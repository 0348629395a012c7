/*
 * Base for footer buttons that wraps a serialized UIButtonAOE and icon sprite, letting subclasses
 * switch the background sprite, icon, label and click handlers. Handlers live in the button's
 * onClick list, and the background sprite is looked up lazily on this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFooterButton : MonoBehaviour
{
	protected UIButtonAOE Button
	{
		get
		{
			return this.button;
		}
	}

	public void SetEventDelegate(EventDelegate del)
	{
		// Clear runs first, so del ends up as the only handler.
		this.ClearEventDelegate();
		this.AddEventDelegate(del);
	}

	public void AddEventDelegate(EventDelegate del)
	{
		this.button.buttonEvent.onClick.Add(del);
	}

	public void ClearEventDelegate()
	{
		// A new list replaces the old one instead of emptying it, so code holding the old list
		// keeps its handlers.
		this.button.buttonEvent.onClick = new List<EventDelegate>();
	}

	protected virtual void EnableButton()
	{
		this.button.SetBrightnessImmediate(true);
	}

	protected virtual void DisableButton()
	{
		this.button.SetBrightnessImmediate(false);
	}

	protected void ChangeButtonSprite(UIFooterButton.SpriteType type)
	{
		// An enum value outside these three cases leaves the sprite unchanged.
		switch (type)
		{
		case UIFooterButton.SpriteType.Positive:
			this.SetButtonSprite("btn-footer-posi");
			break;
		case UIFooterButton.SpriteType.Negative:
			this.SetButtonSprite("btn-footer-nega");
			break;
		case UIFooterButton.SpriteType.Default:
			this.SetButtonSprite("btn-footer");
			break;
		}
	}

	protected void SetIconAtlas(UIAtlas atlas)
	{
		this.iconSprite.atlas = atlas;
	}

	protected void SetIconSprite(string spriteName)
	{
		this.iconSprite.spriteName = spriteName;
	}

	protected void SetLocalizeKey(string key)
	{
		this.button.localize.Key = key;
	}

	protected void SetLabelText(string text)
	{
		this.button.mainLabel.text = text;
	}

	private void SetButtonSprite(string spriteName)
	{
		// This is fetched once on first use and then cached; it is the sprite on this GameObject,
		// not the serialized icon sprite.
		this.buttonSprite = this.buttonSprite ?? base.GetComponent<UISprite>();
		this.buttonSprite.spriteName = spriteName;
	}

	private void SetLabelColor(UILabelAOE.FontColorType colorType)
	{
		this.button.mainLabelAOE.FontColor = colorType;
		// Setting a colour also turns the outline off.
		this.button.mainLabelAOE.Outline = false;
	}

	[SerializeField]
	private UISprite iconSprite;

	[SerializeField]
	private UIButtonAOE button;

	private const string DefaultButtonSprite = "btn-footer";

	private const string PositiveButtonSprite = "btn-footer-posi";

	private const string NegativeButtonSprite = "btn-footer-nega";

	private UISprite buttonSprite;

	private static readonly Color DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public enum SpriteType
	{
		Positive,
		Negative,
		Default
	}
}
