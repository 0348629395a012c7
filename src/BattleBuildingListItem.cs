/*
 * Fills one row of a battle building list from a BattleBuildingDeployable and reports taps on its
 * thumbnail. Setup writes the name, the thumbnail from the given atlas, the formatted stats, the
 * cost, the age label and the icons. It then chooses which stat rows are visible from the building
 * type and re-anchors the defence row under whichever row sits above it. The model passed to Setup
 * is kept so that OnThumbnailClick can hand it to any OnDetailCallback subscriber.
 */
using UnityEngine;
using DataModel;
using Sisters;

public class BattleBuildingListItem : MonoBehaviour
{
	[SerializeField]
	private UISprite thumb;
	[SerializeField]
	private UILabel name;
	[SerializeField]
	private UILabel hp;
	[SerializeField]
	private UILabel atk;
	[SerializeField]
	private UILabel def;
	[SerializeField]
	private UILabel rngeDef;
	[SerializeField]
	private UILabel atkRnge;
	[SerializeField]
	private UILabel interval;

	[SerializeField]
	private GameObject hpObj;
	[SerializeField]
	private GameObject atkObj;
	[SerializeField]
	private GameObject defObj;
	[SerializeField]
	private GameObject rngeDefObj;
	[SerializeField]
	private GameObject atkRngeObj;
	[SerializeField]
	private GameObject intervalObj;

	[SerializeField]
	private UILabel requireResource;
	[SerializeField]
	private UISprite lvLight;
	[SerializeField]
	private UILabel ageLabel;
	[SerializeField]
	private UISprite civIcon;
	[SerializeField]
	private UISprite militaryIcon;

	[SerializeField]
	private StatusUpIcon statusUpIcon;

	/// <summary>
	/// Stays null until Setup runs; a thumbnail tap before that passes null to subscribers.
	/// </summary>
	private BattleBuildingDeployable model = null;

	/// <summary>
	/// Signature for the detail event, which receives the model bound to this row.
	/// </summary>
	public delegate void CallbackEventHandler(BattleBuildingDeployable model);
	public event CallbackEventHandler OnDetailCallback;

	public void Setup(BattleBuildingDeployable model, UIAtlas atlas)
	{
		this.model = model;
		this.thumb.atlas = atlas;
		this.thumb.spriteName = model.Graphic;
		this.name.text = model.Name;

		// Hit points, defence and range defence are shown for every building type, so they are
		// formatted before the type check.
		this.hp.text = DMUtility.UINumberFormatter(model.Hp, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		this.def.text = DMUtility.UINumberFormatter(model.DefencePower, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		this.rngeDef.text = DMUtility.UINumberFormatter(model.RangeDefencePower, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);

		// Resource buildings do not attack, so the attack, attack range and interval rows are
		// hidden and their labels are left unchanged.
		if ( model.BuildingType == BattleBuildingType.resource_building )
		{
			hpObj.SetActive(true);

			defObj.SetActive(true);
			rngeDefObj.SetActive(true);

			atkObj.SetActive(false);
			atkRngeObj.SetActive(false);
			intervalObj.SetActive(false);


			// The defence row is pinned to the hit point row: left and right edges matched, with
			// its top offset by -8 and its bottom by -32 from the hit point row's bottom edge,
			// which makes it 24 units tall.
			var anchorSettings = new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>()
			{
				new NGUIToolsAOE.AnchorSetting(hpObj.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
				new NGUIToolsAOE.AnchorSetting(hpObj.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
				new NGUIToolsAOE.AnchorSetting(hpObj.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, -32),
				new NGUIToolsAOE.AnchorSetting(hpObj.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Bottom, -8)
			};

			// Anchoring is reapplied on every Setup, because a recycled row may have been anchored
			// under the other reference row before.
			NGUIToolsAOE.SetAnchors(defObj.GetComponent<UIWidget>(), anchorSettings);
		}
		else
		{
			this.atk.text = DMUtility.UINumberFormatter(model.AttackPower, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
			this.atkRnge.text = DMUtility.UINumberFormatter(model.MaxAttackRange, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
			// Attack speed is formatted with 2 decimal places; every other stat on this row uses
			// 0.
			this.interval.text = DMUtility.UINumberFormatter(model.AttackSpeed, false, 2, true, DMUtility.UINFSignPlusMinus.normal, false);
			
			hpObj.SetActive(true);
			
			atkObj.SetActive(true);
			defObj.SetActive(true);

			rngeDefObj.SetActive(true);
			atkRngeObj.SetActive(true);
			intervalObj.SetActive(true);

			
			// Same offsets as the resource case, but measured from the attack row, so the defence
			// row sits under attack instead of under hit points.
			var anchorSettings = new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>()
			{
				new NGUIToolsAOE.AnchorSetting(atkObj.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
				new NGUIToolsAOE.AnchorSetting(atkObj.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
				new NGUIToolsAOE.AnchorSetting(atkObj.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, -32),
				new NGUIToolsAOE.AnchorSetting(atkObj.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Bottom, -8)
			};
			
			NGUIToolsAOE.SetAnchors(defObj.GetComponent<UIWidget>(), anchorSettings);
		}

		// A cost of 0 is shown as "--" rather than as a number.
		this.requireResource.text = (model.BattleBuildCost == 0) ? "--" : model.BattleBuildCost.ToString();
		this.requireResource.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.DarkBrown;
		// The label text is the localized age word followed by the building level converted by
		// AgeToRomanNum.
		this.ageLabel.text = DMUtility.GetDicMappedString("COMMON_AGE") + " " + DMUtility.AgeToRomanNum(model.Level);
		this.civIcon.spriteName = DMUtility.CivilizationToIconName(model.CivilizationID, 0);
		// The light sprite is picked by level, so each level needs a sprite whose name ends in
		// that level number.
		this.lvLight.spriteName = string.Format("bg-tech-thumb-light-lv{0}", model.Level);
		this.militaryIcon.spriteName = model.BuildingType.ToSpriteIconName(true);

		// The status-up icon takes the model itself and works out its own state.
		statusUpIcon.Setup(model);
	}

	public void OnThumbnailClick()
	{
		
		// Without subscribers a tap does nothing.
		if (this.OnDetailCallback != null)
		{
			this.OnDetailCallback(this.model);
		}
		
	}


}
