/*
 * Fills a dominance ranking row for one player. Person entries show level, name, icon and a point
 * value. Alliance-member entries also replace the point with a computed value, and for sub members
 * they show the raw point and its multiplier on a second line. The main value is then re-anchored
 * so it makes room for that line when it is shown.
 */
using UnityEngine;
using Sisters;
using System.Collections.Generic;

public class PersonDominanceRankingCell : RankingCellBase
{
    [SerializeField]
    private UILabel playerLevel;
    [SerializeField]
    private UILabel playerName;
    [SerializeField]
    private UILabel pointTitleLabel;
    [SerializeField]
    private UILabel mainPointValueLabel;
    [SerializeField]
    private UILabel subPointValueLabel;

    public override void Setup(RankingData rankInfo, string pointTitleDickey, bool isConvPointTime)
    {
        // Hidden by default; only the sub-member branch turns it back on.
        subPointValueLabel.gameObject.SetActive(false);

        pointTitleLabel.text = DMUtility.GetDicMappedString(pointTitleDickey);
        mainPointValueLabel.text = isConvPointTime ? rankInfo.ConvPointTime() : rankInfo.Point.ToString();

        // Checked before PersonRankingData, because an alliance-member entry also goes through
        // PersonSetup and needs the extra member step.
        var allianceRankInfo = rankInfo as AllianceMemberRankingData;
        if (allianceRankInfo != null)
        {
            PersonSetup(allianceRankInfo);
            AllianceDominanceMemberSetup(allianceRankInfo);
        }
        else
        {
            var personRankInfo = rankInfo as PersonRankingData;
            if (personRankInfo != null)
            {
                PersonSetup(personRankInfo);
            }
        }

        AdjustPositionPoint();
    }

    private void AdjustPositionPoint()
    {
        var transform = base.transform;
        var pointTitleTransform = pointTitleLabel.transform;
        // Read after the setup branches, so it reflects whether the sub-member line was turned on.
        var isActiveSubPoint = subPointValueLabel.gameObject.activeInHierarchy;

        // The main value is anchored with its left edge at the title's right edge, its right edge
        // 30 units inside the cell, and its top and bottom at the title's. The top is lowered 32
        // when the sub line is shown.
        var settingList = new List<NGUIToolsAOE.AnchorSetting>()
        {
            new NGUIToolsAOE.AnchorSetting(pointTitleTransform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Right, 0),
            new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, -30),
            new NGUIToolsAOE.AnchorSetting(pointTitleTransform, NGUIToolsAOE.AnchorSlot.Bottom,NGUIToolsAOE.AnchorValue.Bottom, 0),
            new NGUIToolsAOE.AnchorSetting(pointTitleTransform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top,
                        isActiveSubPoint ? -32 : 0)
        };
        NGUIToolsAOE.SetAnchors(mainPointValueLabel.GetComponent<UILabel>(), settingList);
    }

    private void PersonSetup(PersonRankingData rankInfo)
    {
        playerLevel.text = rankInfo.Person.Level.ToString();
        playerName.text = rankInfo.Person.Name;

        var iconImage = rankInfo.Person.IconGraphic;
        ThumnailAtlasName = LoadThumbnailHelper.Get(iconImage, Daughters.CategoryEnum.PreBattle);
        ThumnailSpirteName = iconImage;
    }

    private void AllianceDominanceMemberSetup(AllianceMemberRankingData rankInfo)
    {
        // Overwrites the raw point text set earlier in Setup.
        mainPointValueLabel.text = rankInfo.CalcPoint.ToString();

        if (!rankInfo.IsMainMember)
        {
            subPointValueLabel.gameObject.SetActive(true);
            // The multiplier is shown as a reciprocal: point 120 with coefficient 0.5 displays
            // "120 x 2".
            var invertSubPointCoefficient = 1.0f / rankInfo.SubPointCoefficient;
            subPointValueLabel.text = rankInfo.Point.ToString() + " x " + invertSubPointCoefficient;
        }
    }
}
