using DataModel;
using Sisters;
using UnityEngine;

/// <summary>
/// 兵士の詳細ダイアログの表示周りの共通項目です。
///
/// </summary>
public abstract class SoldierDetailDialogItem : DetailDialogItem
{
	/// <summary>
	/// UI の起動モード（兵士うごかすか、兵士つくるか）
	/// </summary>
	public enum Mode
	{
		/// <summary>
		/// なにもなくていい時用
		/// </summary>
		None,
		/// <summary>
		/// 動かしたいとき用
		/// </summary>
		Train,
        /// <summary>
        /// 造兵をストップさせる
        /// </summary>
        Discontinue,
        /// <summary>
        /// 兵士を解雇するとき用
        /// </summary>
        Dismiss,
	}

	/// <summary>
	/// ヘッダーのラベル（名前が表示されます）
	/// </summary>
	[SerializeField]
	protected UILabel topHeaderLabel;


	/// <summary>
	/// The train button.
	/// </summary>
	[SerializeField]
	protected UIButtonAOE trainButton;

    /// <summary>
    /// 訓練中断ボタン
    /// </summary>
    [SerializeField]
    protected UIButtonAOE discontinueButton;

	/// <summary>
	/// The dismiss button.
	/// </summary>
	[SerializeField]
	protected UIButtonAOE dismissButton;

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
	/// 訓練時間を表示します。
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
	/// 兵士説明ラベル
	/// </summary>
	[SerializeField]
	protected UILabel descriptionLabel;

	/// <summary>
	/// スキル表示オブジェクトです。
	/// </summary>
	[SerializeField]
	protected StatusUpIcon statusUpIcon;

	/// <summary>
	/// maxCountLabel is not passed to the base setup; null is passed in its place, unlike the
	/// weapon dialog.
	/// </summary>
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
			countInfoArea, countIcon, countLabel, null, siteAreaIcon, showResourceUI);
        // The thumbnail atlas is set after the base setup, which may assign thumbnailSprite.
        this.thumbnailSprite.atlas = ResourceManager.Get<GameObject>(Utility.ConvAssetBundleName("ui-units", "units", true), Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
	}
}
