/*
 * Fills an arena ranking row with the player's level, name, score, icon thumbnail and title
 * ribbon; entries that are not PersonRankingData are ignored.
 */
using UnityEngine;
using Sisters;

public class ArenaRankingCell : RankingCellBase
{
    [SerializeField]
    private UILabel playerLevel;
    [SerializeField]
    private UILabel playerName;
    [SerializeField]
    private UILabel pointValueLabel;
    [SerializeField]
    private TitleRibbon titleRibbon;

    public override void Setup(RankingData rankInfo, string pointTitleDickey, bool isConvPointTime)
    {
        var personRankInfo = rankInfo as PersonRankingData;
        if (personRankInfo == null)
        {
            return;
        }

        var person = personRankInfo.Person;
        playerLevel.text = person.Level.ToString();
        playerName.text = person.Name;
        // For entries built from ArenaRanking, Point holds the arena score.
        pointValueLabel.text = isConvPointTime ? rankInfo.ConvPointTime() : rankInfo.Point.ToString();

        // The same graphic name selects both the atlas and the sprite within it.
        var iconImage = person.IconGraphic;
        ThumnailAtlasName = LoadThumbnailHelper.Get(iconImage, Daughters.CategoryEnum.PreBattle);
        ThumnailSpirteName = iconImage;

        titleRibbon.Setup(person.Title, true);
    }
}
