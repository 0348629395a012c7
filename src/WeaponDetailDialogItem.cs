/*
 * Shows the stats of one siege weapon in the detail dialog. SetupBase passes its views to the base
 * class and then sets the thumbnail atlas to the units atlas. Setup stores the weapon and an
 * optional lower-level weapon, then fills the header title, name, stat labels, skill icon, level
 * light, age and category icon. When a lower-level weapon is given, each stat label is colored by
 * the difference; otherwise all colors are reset.
 */
using DataModel;
using Sisters;
using UnityEngine;

/// <summary>
/// 兵器の詳細ダイアログの表示の共通項目です。
/// </summary>
public class WeaponDetailDialogItem : DetailDialogItem
{

	/// <summary>
	/// ヘッダーのラベル（名前が表示されます）
	/// </summary>
	[SerializeField]
	protected UILabel topHeaderLabel;

	/// <summary>
	/// HPのテキストを表示するラベル
	/// </summary>
	[SerializeField]
	protected UILabel healthLabel;

	/// <summary>
	/// 攻撃力表示ラベル
	/// </summary>
	[SerializeField]
	protected UILabel attackLabel;

	/// <summary>
	/// 物理防御値表示ラベル
	/// </summary>
	[SerializeField]
	protected UILabel defLabel;

	/// <summary>
	/// 遠距離防御値表示ラベル
	/// </summary>
	[SerializeField]
	protected UILabel rangeDefLabel;


	/// <summary>
	/// コストを表示します。
	/// </summary>
	[SerializeField]
	protected UILabel productionCostLabel;

    /// <summary>
    /// 移動速度表示ラベル
    /// </summary>
    [SerializeField]
    protected UILabel mobilityLabel;

    /// <summary>
    /// 最大攻撃範囲表示ラベル
    /// </summary>
    [SerializeField]
    protected UILabel atkRangeLabel;

    /// <summary>
    /// 攻撃ディレイ表示ラベル
    /// </summary>
    [SerializeField]
    protected UILabel atkDerayLabel;

	/// <summary>
	/// 兵器説明ラベル
	/// </summary>
	[SerializeField]
	protected UILabel descriptionLabel;

	/// <summary>
	/// スキル表示オブジェクトです。
	/// </summary>
	[SerializeField]
	protected StatusUpIcon statusUpIcon;

	/// <summary>
	/// 表示対象兵器です
	/// </summary>
	private WeaponSiegeBasic model;
	/// <summary>
	/// 基準兵器です
	/// </summary>
	private WeaponSiegeBasic weapon1LVDown;

	// Launch information each GameObject
	public override void SetupBase(DetailDialog parent,
		GameObject headArea, UISprite headCivIcon, UILabel headBuildNameLabel,
		GameObject headLevelArea, UILabel headLevelLabel,
		UISprite thumbnailSprite, UISprite thumbnailBgSprite, UISprite thumbnailLightSprite,
		GameObject infoBarArea, UILabel infoBarLabel, UILabel infoBarValueLabel,
		GameObject countInfoArea, UISprite countIcon, UILabel countLabel, UILabel maxCountLabel,
		UISprite siteAreaIcon, bool showResourceUI)
	{
		base.SetupBase(parent, headArea, headCivIcon,
		               headBuildNameLabel, headLevelArea, headLevelLabel,
		               thumbnailSprite, thumbnailBgSprite, thumbnailLightSprite,
		               infoBarArea, infoBarLabel, infoBarValueLabel,
		               countInfoArea, countIcon, countLabel, maxCountLabel, siteAreaIcon, showResourceUI);
        // Set after the base setup, so the thumbnail draws from the units atlas in the ui-units
        // bundle; Setup then only sets the sprite name.
        this.thumbnailSprite.atlas = ResourceManager.Get<GameObject>(Utility.ConvAssetBundleName("ui-units", "units", true), Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
	}


	/// <summary>
	/// 兵器のデータを詳細表示させたいとき用。
	/// </summary>
	/// <param name="model">Model.</param>
	/// <param name="weapon1LVDown">一つ前の表示  </param>
	public void Setup(WeaponSiegeBasic model, WeaponSiegeBasic weapon1LVDown)
	{
		this.model = model;
		// A null weapon1LVDown means no comparison, and SetTextColor then resets the colors
		// instead.
		this.weapon1LVDown = weapon1LVDown;
		this.headArea.SetActive(false);
		this.HeadTitle = "CITY_BUILDING_DETAIL_WEAPON_TITLE";

		topHeaderLabel.text = model.Name;
		// The info bar texts are cleared, so the bar shows nothing for weapons.
		infoBarLabel.text = string.Empty;
		infoBarValueLabel.text = string.Empty;
		// A weapon without a required technology is treated as level 1 and, below, age 1.
		int level = model.RequiredTechnology == null ? 1 : model.RequiredTechnology.Level;
		thumbnailSprite.spriteName = model.Graphic2D;

		// Values are written before colors are set, and the label text does not depend on whether
		// a comparison target exists.
		this.setNormalText();
		this.SetTextColor();
		this.statusUpIcon.Setup(this.model);

		descriptionLabel.text = model.Description;
		this.SetThumbnailLight(level);
		int age = model.RequiredTechnology == null ? 1 : model.RequiredTechnology.Age;
		this.DisplayTechnologyAge(age);

		this.SetCategoryIconSpriteName(DMUtility.WeaponSiegeCategoryToSpriteName(model.WeaponSiegeCategory, true));
	}

	/// <summary>
	/// 各ステータスの値を表示します
	/// </summary>
	private void setNormalText()
	{
		// コストを表示する。
		this.productionCostLabel.text = this.model.Cost.ToString();

		// HP表示ラベル
		this.healthLabel.text = DMUtility.UINumberFormatter(this.model.Hp, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// 攻撃力のラベル
		this.attackLabel.text = DMUtility.UINumberFormatter(this.model.AttackPower, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// 守備力表示ラベル
		this.defLabel.text = DMUtility.UINumberFormatter(this.model.DefencePower, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// 遠距離防御力表示ラベル
		this.rangeDefLabel.text = DMUtility.UINumberFormatter(this.model.RangeDefencePower, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);

		// 移動速度表示ラベル
		this.mobilityLabel.text = DMUtility.UINumberFormatter(this.model.MoveSpeed, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// リーチ。
		this.atkRangeLabel.text = DMUtility.UINumberFormatter(this.model.MaxAttackRange, false, 0, true, DMUtility.UINFSignPlusMinus.normal, false);
		// 攻撃速度表示ラベル
		this.atkDerayLabel.text = DMUtility.UINumberFormatter(this.model.AttackSpeed, false, 2, true, DMUtility.UINFSignPlusMinus.normal, false);
	}

	/// <summary>
	/// 色を変化させる
	/// </summary>
	private void SetTextColor()
	{
		// Every difference here is the new value minus the lower-level value, including attack
		// delay and cost, e.g. Cost 300 vs 250 passes +50.
		if (this.weapon1LVDown != null)
		{
			this.healthLabel.GetComponent<StatusColor>().SetColorAdd(this.model.Hp - this.weapon1LVDown.Hp);
			this.attackLabel.GetComponent<StatusColor>().SetColorAdd(this.model.AttackPower - this.weapon1LVDown.AttackPower);
			this.defLabel.GetComponent<StatusColor>().SetColorAdd(this.model.DefencePower - this.weapon1LVDown.DefencePower);
			this.rangeDefLabel.GetComponent<StatusColor>().SetColorAdd(this.model.RangeDefencePower - this.weapon1LVDown.RangeDefencePower);

			this.mobilityLabel.GetComponent<StatusColor>().SetColorAdd(this.model.MoveSpeed - this.weapon1LVDown.MoveSpeed);
			this.atkRangeLabel.GetComponent<StatusColor>().SetColorAdd(this.model.MaxAttackRange - this.weapon1LVDown.MaxAttackRange);
			this.atkDerayLabel.GetComponent<StatusColor>().SetColorAdd(this.model.AttackSpeed - this.weapon1LVDown.AttackSpeed);
			this.productionCostLabel.GetComponent<StatusColor>().SetColorAdd(this.model.Cost - this.weapon1LVDown.Cost);
		}
		else
		{
			// With no comparison target, all eight labels return to the default color, so a reused
			// instance loses colors left by an earlier Setup.
			this.productionCostLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.healthLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.attackLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.defLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.rangeDefLabel.GetComponent<StatusColor>().SetDefaultColor();

			this.mobilityLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.atkRangeLabel.GetComponent<StatusColor>().SetDefaultColor();
			this.atkDerayLabel.GetComponent<StatusColor>().SetDefaultColor();
		}
	}
}
