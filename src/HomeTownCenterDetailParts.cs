/*
 * Shows town center details taken from city-wide model data rather than the building's own stats.
 * These are the current civilization age as a roman numeral, the soldier capacity and the capacity
 * of each resource. Only InitializeNormal is overridden, so the other states keep the base
 * behaviour. The three public handlers each open a list through a static HomeHorizontalListUI
 * call.
 */
using UnityEngine;

/// <summary>
/// 建物詳細ウィンドウのコンポーネントを制御する
/// </summary>
public class HomeTownCenterDetailParts : HomeBuildingDetailPartsBase {
	[SerializeField]
	private UISprite civIconSprite;                                 //文明アイコンのぶら下がけ元
	[SerializeField]
	private UILabel ageNumLabel;
	[SerializeField]
	private UILabel descriptionLabel;                   //説明文
	[SerializeField]
	private UILabel soldierCountLabel;
	[SerializeField]
	private UILabel woodCountLabel;
	[SerializeField]
	private UILabel foodCountLabel;
	[SerializeField]
	private UILabel goldCountLabel;
	[SerializeField]
	private UILabel stoneCountLabel;
	
	public void OnWeaponClick()
	{
		HomeHorizontalListUI.ShowWeaponList();
	}

	public void OnBattleBuildingClick()
	{
		HomeHorizontalListUI.ShowMilitaryList();
	}

	public void OnSoldierClick()
	{
		HomeHorizontalListUI.ShowAllSoldierList();
	}

	/// <summary>
	/// ノーマル状態での初期化
	/// </summary>
	protected override void InitializeNormal() {
		// The thumbnail light follows the player's current civilization age instead of the
		// building level.
		SetThumbnailLight(Model.Instance.D.City.PlayerCivilization.CurrentCivilization.Age);
		SetInfomation();
		base.InitializeNormal();
	}
	
	/// <summary>
	/// 情報の設定
	/// </summary>
	private void SetInfomation() {
        var city = Model.Instance.D.City;
        var civilization = city.PlayerCivilization.CurrentCivilization;

        // This is the only detail part that passes true here; the others pass false.
        SetCivlizationIcon(civIconSprite, true);
        ageNumLabel.text = DMUtility.AgeToRomanNum(civilization.Age);
        // TargetObject is read without a null check, so the normal state requires an existing
        // building.
        descriptionLabel.text = TargetObject.BuildData.Description;

        soldierCountLabel.text = city.SoldierCapacity.ToString();

        // リソースのキャパ表示
        DataModel.ResourceSet capacity = city.Capacity;
        // "D1" formats an integer with at least one digit, for example 0 gives "0" and 1234 gives
        // "1234", with no group separators.
        woodCountLabel.text = string.Format("{0:D1}", capacity.Wood);
        foodCountLabel.text = string.Format("{0:D1}", capacity.Food);
        goldCountLabel.text = string.Format("{0:D1}", capacity.Gold);
        stoneCountLabel.text = string.Format("{0:D1}", capacity.Stone);
	}
}
