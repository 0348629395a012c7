/*
 * Fills one soldier thumbnail. It looks up the soldier master, picks the backlight sprite from the
 * technology that soldier requires, takes the soldier's 2D graphic from the unit atlas, and shows
 * the count with a plus sign.
 */
using UnityEngine;
using Daughters;
using Sisters;

/// <summary>
/// 一括生産で生産する兵士のサムネイルのコントローラ
/// </summary>
public class BatchTrainingSoldierThumbnailCtrl : MonoBehaviour
{
    /// <summary>
    /// 兵士のサムネイル
    /// </summary>
    [SerializeField]
    private UISprite thumbnail;

    /// <summary>
    /// サムネイルの後ろに見える光
    /// </summary>
    [SerializeField]
    private UISprite backLight;

    /// <summary>
    /// 生産数量
    /// </summary>
    [SerializeField]
    private UILabel trainNumberLabel;

    /// <summary>
    /// UIをセットアップする
    /// </summary>
    /// <remarks>
    /// 兵士の種類を元に適切になるように、サムネイル画像やバックライト画像を切り替えます
    /// </remarks>
    /// <param name="soldierTypeId">兵士の種類ID</param>
    /// <param name="number">生産数量</param>
    /// <param name="categry">親種別</param>
    public void SetupThumbnail(int soldierTypeId, int number, CategoryEnum categry = CategoryEnum.Home)
    {
        var soldier = Model.Instance.D.DeckService.GetSoldierMaster(soldierTypeId);
        var tech = Model.Instance.D.City.TechnologyTree.GetTechnology(soldier.required_technology_m_id);
        // The backlight sprite is chosen by the required technology's category and level together.
        backLight.spriteName = EnumExtension.GetTechnologyBacklightName(tech.Category, tech.Level);

        // The atlas comes from the unit bundle under the given category; the batch dialog's
        // loading command reserves or loads this bundle before the dialog opens.
        var uiAtlas = ResourceManager.Get<GameObject>("ui-units.unity3d|units", categry);

        thumbnail.atlas = uiAtlas.GetComponent<UIAtlas>();
        thumbnail.spriteName = Model.Instance.D.DeckService.GetSoldierGraphicMaster(soldierTypeId).Graphic2D;
        // A count of zero is shown as "+0".
        trainNumberLabel.text = string.Format("+{0}", number);
    }
}
