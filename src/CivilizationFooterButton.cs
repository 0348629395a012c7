/*
 * Footer button for the civilization screens that is set up by one call to SetButton. The call
 * takes a kind of action and a visual state. The kind picks the icon atlas, the sprite and the
 * localize key. The state picks the background sprite and whether EnableButton or DisableButton
 * runs. Both atlases are loaded in Awake and read later by SetButtonType, so SetButton has to run
 * after Awake.
 */
using System;
using UnityEngine;

public class CivilizationFooterButton : UIFooterButton
{
	/// <summary>
	/// Visual state: Default and DefaultDisable use the Default sprite, while Enable and Disable
	/// use the Positive sprite; the Disable variants also call DisableButton.
	/// </summary>
	public enum ButtonState
	{
		Default,
		Enable,
		Disable,
		DefaultDisable
	}

	/// <summary>
	/// Picks icon and label; Evolve and EvolveAvailable share a label and differ only in sprite.
	/// </summary>
	public enum ButtonType
	{
		History,
		BasicInfo,
		Evolve,
		EvolveAvailable,
		Change,
		Select,
		Boost
	}

	private const string HistoryIconSprite = "icon-footer-civ-explain";

	private const string BasicInfoIconSprite = "icon-footer-civ-info";

	private const string EvolveIconSprite = "icon-footer-evolve-age";

	private const string EvolveAvailableIconSprite = "icon-footer-evolve-age-available";

	private const string ChangeIconSprite = "icon-footer-change-civ";

	private const string SelectIconSprite = "icon-footer-decision";

	private const string BoostIconSprite = "icon-footer-expedite";

	private const string HistoryLocalizeKey = "CIVILIZATION_DETAIL_HISTORY";

	private const string BasicInfoLocalizeKey = "CIVILIZATION_DETAIL_STATUS";

	private const string EvolveLocalizeKey = "CIVILIZATION_DETAIL_AGE_EVO";

	private const string ChangeLocalizeKey = "CIVILIZATION_DETAIL_CHANGE_CIVILIZATION";

	private const string SelectLocalizeKey = "CIVILIZATION_SELECT_OK";

	private const string BoostLocalizeKey = "CIVILIZATION_DETAIL_AGE_EVO_BOOST";

	private UIAtlas commonAtlas;

	private UIAtlas civiAtlas;

	public CivilizationFooterButton.ButtonState Status
	{
		get;
		private set;
	}

	public CivilizationFooterButton.ButtonType Type
	{
		get;
		private set;
	}

	/// <summary>
	/// Type is applied first, then state, and Button.isEnabled is assigned last. The isEnable
	/// argument is therefore the final value of isEnabled. For example, Enable with isEnable false
	/// shows the Positive sprite on a button whose isEnabled is false.
	/// </summary>
	public void SetButton(CivilizationFooterButton.ButtonType type, CivilizationFooterButton.ButtonState state, bool isEnable = true)
	{
		this.SetButtonType(type);
		this.SetButtonState(state);
		this.Button.isEnabled = isEnable;
	}

	/// <summary>
	/// Both atlases are read by SetButtonType; if that runs before Awake, a null atlas is passed to
	/// SetIconAtlas.
	/// </summary>
	private void Awake()
	{
		this.commonAtlas = Resources.Load<UIAtlas>("Prefabs/Atlas/ui-CommonAtlas");
		this.civiAtlas = Resources.Load<UIAtlas>("Prefabs/Atlas/ui-CivilizationAtlas");
	}

	/// <summary>
	/// Every kind except Select takes its icon from the civilization atlas; Select uses the common
	/// atlas. A value outside the enum changes only Type.
	/// </summary>
	private void SetButtonType(CivilizationFooterButton.ButtonType type)
	{
		this.Type = type;
		switch (type)
		{
		case CivilizationFooterButton.ButtonType.History:
			this.SetIconAtlas(this.civiAtlas);
			this.SetIconSprite("icon-footer-civ-explain");
			this.SetLocalizeKey("CIVILIZATION_DETAIL_HISTORY");
			break;
		case CivilizationFooterButton.ButtonType.BasicInfo:
			this.SetIconAtlas(this.civiAtlas);
			this.SetIconSprite("icon-footer-civ-info");
			this.SetLocalizeKey("CIVILIZATION_DETAIL_STATUS");
			break;
		case CivilizationFooterButton.ButtonType.Evolve:
			this.SetIconAtlas(this.civiAtlas);
			this.SetIconSprite("icon-footer-evolve-age");
			this.SetLocalizeKey("CIVILIZATION_DETAIL_AGE_EVO");
			break;
		case CivilizationFooterButton.ButtonType.EvolveAvailable:
			this.SetIconAtlas(this.civiAtlas);
			this.SetIconSprite("icon-footer-evolve-age-available");
			this.SetLocalizeKey("CIVILIZATION_DETAIL_AGE_EVO");
			break;
		case CivilizationFooterButton.ButtonType.Change:
			this.SetIconAtlas(this.civiAtlas);
			this.SetIconSprite("icon-footer-change-civ");
			this.SetLocalizeKey("CIVILIZATION_DETAIL_CHANGE_CIVILIZATION");
			break;
		case CivilizationFooterButton.ButtonType.Select:
			this.SetIconAtlas(this.commonAtlas);
			this.SetIconSprite("icon-footer-decision");
			this.SetLocalizeKey("CIVILIZATION_SELECT_OK");
			break;
		case CivilizationFooterButton.ButtonType.Boost:
			this.SetIconAtlas(this.civiAtlas);
			this.SetIconSprite("icon-footer-expedite");
			this.SetLocalizeKey("CIVILIZATION_DETAIL_AGE_EVO_BOOST");
			break;
		}
	}

	/// <summary>
	/// The button is activated before any state is applied, so calling this on a hidden button
	/// makes it visible in every state, including the disabled ones.
	/// </summary>
	private void SetButtonState(CivilizationFooterButton.ButtonState state)
	{
		this.Status = state;
		base.gameObject.SetActive(true);
		switch (this.Status)
		{
		case CivilizationFooterButton.ButtonState.Default:
			this.ChangeButtonSprite(UIFooterButton.SpriteType.Default);
			this.EnableButton();
			break;
		case CivilizationFooterButton.ButtonState.Enable:
			this.ChangeButtonSprite(UIFooterButton.SpriteType.Positive);
			this.EnableButton();
			break;
		case CivilizationFooterButton.ButtonState.Disable:
			this.ChangeButtonSprite(UIFooterButton.SpriteType.Positive);
			this.DisableButton();
			break;
		case CivilizationFooterButton.ButtonState.DefaultDisable:
			this.ChangeButtonSprite(UIFooterButton.SpriteType.Default);
			this.DisableButton();
			break;
		}
	}
}
