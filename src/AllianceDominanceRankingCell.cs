/*
 * Fills the info area of a ranking row for an alliance: level, name, emblem thumbnail, country
 * flag and the point value, which shows either as a formatted time or as a plain number.
 */
using UnityEngine;
using Sisters;

public class AllianceDominanceRankingCell : RankingCellBase
{
    [SerializeField]
    private UILabel allianceLevel;
    [SerializeField]
    private UILabel allianceName;
    [SerializeField]
    private UISprite countryFlagSprite;
    [SerializeField]
    private UILabel pointTitleLabel;
    [SerializeField]
    private UILabel mainPointValueLabel;

    public override void Setup(RankingData rankInfo, string pointTitleDickey, bool isConvPointTime)
    {
        var allianceRankInfo = rankInfo as AllianceRankingData;
        // Any other RankingData subtype leaves the cell untouched, including the thumbnail
        // properties that the outer row reads afterwards.
        if (allianceRankInfo == null)
        {
            return;
        }

        var alliance = allianceRankInfo.Alliance;
        pointTitleLabel.text = DMUtility.GetDicMappedString(pointTitleDickey);
        mainPointValueLabel.text = isConvPointTime ? rankInfo.ConvPointTime() : rankInfo.Point.ToString();
        allianceLevel.text = alliance.Level.ToString();
        allianceName.text = alliance.Name;
        // The thumbnail goes into the base-class properties instead of a sprite here; RankingCell
        // copies them onto its own sprite after Setup.
        ThumnailAtlasName = LoadAtlasHelper.Get("Prefabs/Atlas/ui-EmblemAtlas", Daughters.CategoryEnum.PreBattle);
        ThumnailSpirteName = alliance.CurrentEmblem.graphic;
        countryFlagSprite.spriteName = alliance.Country.SymbolGraphic;
    }
}
