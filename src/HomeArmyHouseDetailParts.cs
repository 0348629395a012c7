/*
 * Fills the army-house part of a building detail panel during each initialization phase of its
 * base class. Every phase except level-up check shows the normal info area through SetInfomation
 * and then defers to the base. The level-up check shows the level-up area with current against
 * next soldier capacity.
 */
using System;
using UnityEngine;
using DataModel;

public class HomeArmyHouseDetailParts : HomeBuildingDetailPartsBase {
	#region Member

	[SerializeField]
	private UISprite	civIconSprite;

	[SerializeField]
	private GameObject	normalInfoArea;

	[SerializeField]
	private UILabel	levelLabel;
	[SerializeField]
	private UILabel	maxLevelLabel;
	[SerializeField]
	private UILabel	descriptionLabel;
	[SerializeField]
	private UILabel	unitCapacityLabel;

	[SerializeField]
	private GameObject	levelUpInfoArea;
	[SerializeField]
	private	StatusChangeCtrl	levelUpUnitCapatityInfo;
	[SerializeField]
	private LevelUpInfo			levelUpInfo;

	#endregion

	#region Initialize
	/// <summary>
	/// Both areas start hidden so that only the one the chosen phase activates is visible.
	/// </summary>
	protected override void InitializeCommon() {
		base.InitializeCommon();
		normalInfoArea.SetActive( false );
		levelUpInfoArea.SetActive( false );
		SetCivlizationIcon( civIconSprite, false );
	}
	
	protected override void InitializeBuildingList () {
		SetInfomation();
		base.InitializeBuildingList();
	}

	protected override void InitializeBuilding () {
		SetInfomation();
		base.InitializeBuilding();
	}

	protected override void InitializeNormal () {
		SetInfomation();
		base.InitializeNormal();
	}

	/// レベルアップ情報
	protected override void InitializeLevelUpCheck () {
		int capacity = TargetObject.BuildData.SoldierCapacity;
		// With no next level, next equals current, so CompareTo yields 0; for example capacity 20
		// and next 30 yields -1.
		int nextCapacity = TargetObject.BuildData.NextLevelSoldierCapacity.HasValue ? TargetObject.BuildData.NextLevelSoldierCapacity.Value : capacity;
		levelUpUnitCapatityInfo.Setup( capacity.ToString(), nextCapacity.ToString(), capacity.CompareTo( nextCapacity  ), true );
		SetCommonLevelUpInfo( levelUpInfo );
		SetBuildingLevelLabel( levelLabel, maxLevelLabel );
		SetBuildingThumbLight();
		levelUpInfoArea.SetActive( true );
		base.InitializeLevelUpCheck();
	}

	/// 建築中
	protected override void InitializeRaisingLevel () {
		SetInfomation();
		base.InitializeRaisingLevel();
	}

	private void SetInfomation() {
		SetBuildingThumbLight();
		// The placed building's data is preferred, and the build target is used when no placed
		// building exists, for both description and capacity.
		descriptionLabel.text = (TargetObject != null) ? TargetObject.BuildData.Description : BuildTargetObject.Description;
		unitCapacityLabel.text = ((TargetObject != null) ? TargetObject.BuildData.SoldierCapacity : BuildTargetObject.SoldierCapacity).ToString();
		SetBuildingLevelLabel( levelLabel, maxLevelLabel );
		normalInfoArea.SetActive( true );
	}
	#endregion
}
