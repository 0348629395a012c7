/*
 * Fills one detail-dialog item with a battle building's name, thumbnail, stats and description.
 * Setup is the only entry point, and it must run before the private helpers because they all read
 * the model and building1LVDown fields it stores. Stat texts come from the model. Their colours
 * come from the difference against the second building when one is given. The layout then switches
 * between a three-stat layout for resource buildings and a full combat layout, and it re-anchors
 * the widgets to match.
 */
using UnityEngine;
using DataModel;
using System.Collections.Generic;


public class BattleBuildingDetailDialogItem : DetailDialogItem {
    /// <summary>
    /// The building whose stats are shown; set by Setup and read by every helper.
    /// </summary>
    private BattleBuildingBasic model;
    /// <summary>
    /// Optional building to compare against; when null, the labels fall back to their default
    /// colours instead of showing a change.
    /// </summary>
    private BattleBuildingBasic building1LVDown;

    [SerializeField]
    private UILabel topHeaderLabel;
    [SerializeField]
    private UILabel healthLabel;
    [SerializeField]
    private UILabel attackLabel;
    [SerializeField]
    private UILabel defLabel;
    [SerializeField]
    private UILabel rangeDefLabel;
    [SerializeField]
    private UILabel productionCostLabel;
    [SerializeField]
    private UILabel atkRangeLabel;
    [SerializeField]
    private UILabel atkDerayLabel;
    [SerializeField]
    private GameObject gridObj;
    [SerializeField]
    private GameObject healthObj;
    [SerializeField]
    private GameObject attackObj;
    [SerializeField]
    private GameObject defObj;
    [SerializeField]
    private GameObject rangeDefObj;
    [SerializeField]
    private GameObject atkRangeObj;
    [SerializeField]
    private GameObject atkDerayObj;
    [SerializeField]
    private GameObject vLineObj;
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UISprite civIcon;
    [SerializeField]
    private StatusUpIcon statusUpIcon;

    /// <summary>
    /// Order matters: both fields are stored first because setNormalText, SetTextColor and
    /// SettingDispParamAndAnchor read them rather than taking parameters.
    /// </summary>
    public void Setup(BattleBuildingBasic model, BattleBuildingBasic building1LVDown) {
        this.model = model;
        this.building1LVDown = building1LVDown;
        HeadTitle = "CITY_BUILDING_DETAIL_BATTLE_BUILDING_TITLE";
        topHeaderLabel.text = model.Name;

        // The atlas is assigned only in the load callback, so the sprite name set just below may
        // be applied before its atlas is ready.
        LoadBuildingAtlasHelper.Load(model.CommonBundle, delegate() {
            thumbnailSprite.atlas = LoadBuildingAtlasHelper.Get(model.CommonBundle, Daughters.CategoryEnum.Home);
        });

        thumbnailSprite.spriteName = model.Graphic;

        /// 共通
        headArea.SetActive(false);
        headLevelArea.SetActive(false);
        infoBarArea.SetActive(false);

        // 通常
        setNormalText();
        SetTextColor();
        statusUpIcon.Setup(model);


        // Resource buildings show only health, defence and range defence. Every other building
        // type gets all six stats plus the divider line.
        SettingDispParamAndAnchor(model.BuildingType == Sisters.BattleBuildingType.resource_building);
        descriptionLabel.text = model.Description;

        // A building with no required technology is treated as level 1 and age 1, for both the
        // thumbnail light and the displayed age.
        int lightTechLv = model.RequiredTechnology == null ? 1 : model.RequiredTechnology.Level;
        SetThumbnailLight( lightTechLv );

        int techAge = model.RequiredTechnology == null ? 1 : model.RequiredTechnology.Age;
        DisplayTechnologyAge( techAge );
        SetCategoryIconSpriteName( DMUtility.BattleBuildingTypeToSpriteName(model.BuildingType, false) );
        civIcon.spriteName = DMUtility.CivilizationToIconName( model.CivilizationID, 0 );
    }

    private void setNormalText() {
        // A zero build cost shows as "--" rather than "0"; for example 0 gives "--" and 150 gives
        // "150".
        productionCostLabel.text = model.BattleBuildCost == 0 ? "--" : model.BattleBuildCost.ToString();
        healthLabel.text = DMUtility.UINumberFormatter(model.Hp, false, 0, true);
        attackLabel.text = DMUtility.UINumberFormatter(model.AttackPower, false, 0, true);
        defLabel.text = DMUtility.UINumberFormatter(model.DefencePower, false, 0, true);
        rangeDefLabel.text = DMUtility.UINumberFormatter(model.RangeDefencePower, false, 0, true);
        atkRangeLabel.text = DMUtility.UINumberFormatter(model.MaxAttackRange, false, 0, true);
        // Attack speed is the only stat passed 2 instead of 0 as the formatter's third argument.
        atkDerayLabel.text = DMUtility.UINumberFormatter(model.AttackSpeed, false, 2, true);
    }

    /// <summary>
    /// Each stat label's StatusColor gets the model value minus the compared building's value; for
    /// example Hp 1200 against 1000 passes 200.
    /// </summary>
    private void SetTextColor() {
        // ステータス変動表示
        if( building1LVDown != null ){
            healthLabel.GetComponent<StatusColor>().SetColorAdd( model.Hp - building1LVDown.Hp );
            attackLabel.GetComponent<StatusColor>().SetColorAdd( model.AttackPower - building1LVDown.AttackPower );
            defLabel.GetComponent<StatusColor>().SetColorAdd( model.DefencePower - building1LVDown.DefencePower );
            rangeDefLabel.GetComponent<StatusColor>().SetColorAdd( model.RangeDefencePower - building1LVDown.RangeDefencePower );
            atkRangeLabel.GetComponent<StatusColor>().SetColorAdd( model.MaxAttackRange - building1LVDown.MaxAttackRange );
            atkDerayLabel.GetComponent<StatusColor>().SetColorAdd( model.AttackSpeed - building1LVDown.AttackSpeed );
            productionCostLabel.GetComponent<StatusColor>().SetColorAdd( model.BattleBuildCost - building1LVDown.BattleBuildCost );
        }else{
            productionCostLabel.GetComponent<StatusColor>().SetDefaultColor();
            healthLabel.GetComponent<StatusColor>().SetDefaultColor();
            attackLabel.GetComponent<StatusColor>().SetDefaultColor();
            defLabel.GetComponent<StatusColor>().SetDefaultColor();
            rangeDefLabel.GetComponent<StatusColor>().SetDefaultColor();
            atkRangeLabel.GetComponent<StatusColor>().SetDefaultColor();
            atkDerayLabel.GetComponent<StatusColor>().SetDefaultColor();
        }
    }

    /// <summary>
    /// Both branches set all seven stat objects and every anchor, so calling Setup again with a
    /// different building type fully replaces the previous layout.
    /// </summary>
    private void SettingDispParamAndAnchor( bool isResourceBuilding ) {
        // With attack hidden, the defence row is anchored under health instead. The value labels
        // are pushed far right (offset 263) to fill the space freed by the missing right-hand
        // column.
        if( isResourceBuilding ) {
            healthObj.SetActive( true );
            defObj.SetActive( true );
            rangeDefObj.SetActive( true );
            attackObj.SetActive( false );
            atkRangeObj.SetActive( false );
            atkDerayObj.SetActive( false );
            vLineObj.SetActive( false );

            // defObj spans from 16 past gridObj's left edge to its centre. Vertically it sits in a
            // band from 32 below the reference row's bottom up to that bottom, which places it
            // directly under that row.
            List<NGUIToolsAOE.AnchorSetting> gridAnchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting( gridObj.transform,
                    NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 16 ),
                new NGUIToolsAOE.AnchorSetting( gridObj.transform,
                    NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Center, 0 ),
                new NGUIToolsAOE.AnchorSetting( healthObj.transform,
                    NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, -32 ),
                new NGUIToolsAOE.AnchorSetting( healthObj.transform,
                    NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Bottom, 0 ),
            };
            NGUIToolsAOE.SetAnchors( defObj.GetComponent<UIWidget>(), gridAnchors );

            List<NGUIToolsAOE.AnchorSetting> healthAnchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting( healthObj.transform,
                    NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 263 )
            };
            NGUIToolsAOE.SetAnchors( healthLabel.GetComponent<UILabel>(), healthAnchors );

            List<NGUIToolsAOE.AnchorSetting> defAnchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting( defObj.transform,
                    NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 263 )
            };
            NGUIToolsAOE.SetAnchors( defLabel.GetComponent<UILabel>(), defAnchors );

            List<NGUIToolsAOE.AnchorSetting> rangeDefAnchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting( rangeDefObj.transform,
                    NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 263 )
            };
            NGUIToolsAOE.SetAnchors( rangeDefLabel.GetComponent<UILabel>(), rangeDefAnchors );
        }else{
            healthObj.SetActive( true );
            attackObj.SetActive( true );
            defObj.SetActive( true );
            rangeDefObj.SetActive( true );
            atkRangeObj.SetActive( true );
            atkDerayObj.SetActive( true );
            vLineObj.SetActive( true );

            List<NGUIToolsAOE.AnchorSetting> gridAnchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting( gridObj.transform,
                    NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 16 ),
                new NGUIToolsAOE.AnchorSetting( gridObj.transform,
                    NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Center, 0 ),
                new NGUIToolsAOE.AnchorSetting( attackObj.transform,
                    NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, -32 ),
                new NGUIToolsAOE.AnchorSetting( attackObj.transform,
                    NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Bottom, 0 ),
            };
            NGUIToolsAOE.SetAnchors( defObj.GetComponent<UIWidget>(), gridAnchors );

            List<NGUIToolsAOE.AnchorSetting> healthAnchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting( healthObj.transform,
                    NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, -12 )
            };
            NGUIToolsAOE.SetAnchors( healthLabel.GetComponent<UILabel>(), healthAnchors );

            List<NGUIToolsAOE.AnchorSetting> defAnchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting( defObj.transform,
                    NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, -12 )
            };
            NGUIToolsAOE.SetAnchors( defLabel.GetComponent<UILabel>(), defAnchors );

            List<NGUIToolsAOE.AnchorSetting> rangeDefAnchors = new List<NGUIToolsAOE.AnchorSetting>() {
                new NGUIToolsAOE.AnchorSetting( rangeDefObj.transform,
                    NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, -12 )
            };
            NGUIToolsAOE.SetAnchors( rangeDefLabel.GetComponent<UILabel>(), rangeDefAnchors );
        }
    }
}
