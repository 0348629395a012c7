/*
 * Fills the building detail window for decoration-style buildings. InitializeCommon lays out the
 * header and description once. Each state initializer then sets the thumbnail light to the
 * constant 1 before handing off to the base class. Values come from TargetObject.BuildData when
 * TargetObject is set, and from BuildTargetObject otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 建物詳細ウィンドウのコンポーネントを制御する
/// </summary>
public class HomeDecorationDetailParts : HomeBuildingDetailPartsBase {
	[SerializeField]
	private UISprite civIconSprite;          //文明アイコンのぶら下がけ元
	[SerializeField]
	private UILabel descriptionLabel;
	[SerializeField]
	private UISprite topHeaderSprite;	//トップヘッダーのスプライト

	/// <summary>
	/// 共通パーツの初期化
	/// </summary>
	protected override void InitializeCommon() {
		base.InitializeCommon();
		
		// Runs after base.InitializeCommon, so these icon and anchor settings come last in common
		// setup.
		SetCivIcon();
		SetInfomation();
	}

	/// <summary>
	/// 建物のリストからの遷移時の初期化
	/// </summary>
	protected override void InitializeBuildingList() {
        // Unlike the other detail parts, which call SetBuildingThumbLight, this passes the fixed
        // value 1 in every state.
        SetThumbnailLight(1);
		base.InitializeBuildingList();
	}
	
	/// <summary>
	/// 建物の作成・強化リスト中の選択状態の初期化
	/// </summary>
	protected override void InitializeBuilding() {
        SetThumbnailLight(1);
		base.InitializeBuilding();
	}
	
	/// <summary>
	/// ノーマル状態での初期化
	/// </summary>
	protected override void InitializeNormal() {
        SetThumbnailLight(1);
		base.InitializeNormal();
        // The exterior button is set up only in the normal state, after the base initialization
        // has run.
        InitializeExteriorButton();
	}

	/// <summary>
	/// 情報の設定
	/// </summary>
	private void SetInfomation() {
		// When TargetObject is null, the text comes from BuildTargetObject. Every lookup in this
		// class makes the same choice.
		descriptionLabel.text = (null != TargetObject) ? TargetObject.BuildData.Description : BuildTargetObject.Description;
	}

	/// <summary>
	/// 文明アイコンの設定
	/// </summary>
	private void SetCivIcon() {
		var category = (null != TargetObject) ? TargetObject.BuildData.BuildingCategory : BuildTargetObject.BuildingCategory;
		var buildingClassId = (null != TargetObject) ? TargetObject.BuildData.BuildingClassId : BuildTargetObject.BuildingClassID;
    // Embassies, and decorations that DMUtility reports as common DECORATION buildings, hide the
    // civilization icon. Their name label fills the top header with an 8-pixel left inset and
    // flush right, bottom and top edges.
    if (category == Sisters.BuildingCategory.embassy || 
			(category == Sisters.BuildingCategory.decoration && DMUtility.IsCommonBuilding(buildingClassId, DMUtility.CommonBuildingCategory.DECORATION))) {
			civIconSprite.gameObject.SetActive(false);
			var ANCHORS = new List<NGUIToolsAOE.AnchorSetting> {
				new NGUIToolsAOE.AnchorSetting(topHeaderSprite.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 8),
				new NGUIToolsAOE.AnchorSetting(topHeaderSprite.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
				new NGUIToolsAOE.AnchorSetting(topHeaderSprite.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
				new NGUIToolsAOE.AnchorSetting(topHeaderSprite.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0),
			};
			NGUIToolsAOE.SetAnchors(buildingNameLabel, ANCHORS);
		} else {
			civIconSprite.gameObject.SetActive(true);
			// The label sits beside the visible icon. Its left edge is 8 past the icon's right
			// edge and its right edge is 278 past it, so the label is 270 pixels wide. It matches
			// the icon vertically.
			var ANCHORS = new List<NGUIToolsAOE.AnchorSetting> {
				new NGUIToolsAOE.AnchorSetting(civIconSprite.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Right, 8),
				new NGUIToolsAOE.AnchorSetting(civIconSprite.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 278),
				new NGUIToolsAOE.AnchorSetting(civIconSprite.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
				new NGUIToolsAOE.AnchorSetting(civIconSprite.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0),
			};
			NGUIToolsAOE.SetAnchors(buildingNameLabel, ANCHORS);
			// The civilization icon sprite is set only in this branch, where the icon is shown.
			SetCivlizationIcon(civIconSprite, false);
		}
	}
}
