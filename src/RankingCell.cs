/*
 * One row of a ranking list. Setup spawns the info-area prefab at the given path inside
 * infoAreaRoot, anchors it to fill the root, lets its RankingCellBase fill itself, and then copies
 * the thumbnail atlas and sprite that it chose. Ranks 1 to 3 show a medal sprite and other ranks
 * show a number; Cleanup unspawns the info area.
 */
using System;
using UnityEngine;

public class RankingCell : MonoBehaviour
{
    [SerializeField]
    private UISprite topThreeSprite;
    [SerializeField]
    private UILabel rankLevelLabel;
    [SerializeField]
    private UILabel rankLevelValue;
    [SerializeField]
    private UISprite myRankBg;
    [SerializeField]
    private UISprite thumnailSprite;

    [SerializeField]
    private UIWidget infoAreaRoot;

    private Action onClickCallback;
    private RankingCellBase infoAreaCtrl;
    private GameObject infoAreaObj;

    public void Setup(RankingData rankInfo, string infoAreaPrefabPath, bool isMy, string pointTitleDickey, bool isConvPointTime, Action onClickCallback)
    {
        this.onClickCallback = onClickCallback;

        // Each Setup spawns one info area; Cleanup returns it to ResourceManager.
        infoAreaObj = ResourceManager.Spawn(infoAreaPrefabPath, infoAreaRoot.transform);
        infoAreaObj.GetComponent<UIWidget>().SetAnchor(infoAreaRoot.gameObject, 0, 0, 0, 0);

        infoAreaCtrl = infoAreaObj.GetComponent<RankingCellBase>();
        // Must come before the thumbnail copy below, because the info area sets those properties
        // in its Setup.
        infoAreaCtrl.Setup(rankInfo, pointTitleDickey, isConvPointTime);

        myRankBg.gameObject.SetActive(isMy);
        CommonSetup(rankInfo.Rank);
        thumnailSprite.atlas = infoAreaCtrl.ThumnailAtlasName;
        thumnailSprite.spriteName = infoAreaCtrl.ThumnailSpirteName;
    }

    public void OnCellClick()
    {
        if (onClickCallback != null)
        {
            onClickCallback();
        }
    }

    public void Cleanup()
    {
        if (infoAreaObj != null)
        {
            ResourceManager.Unspawn(infoAreaObj);
            infoAreaObj = null;
        }
    }

    private void CommonSetup(int rank)
    {
        // Ranks 1 to 3 hide the numeric label and show a medal sprite instead.
        if (rank <= 3)
        {
            rankLevelLabel.gameObject.SetActive(false);
            rankLevelValue.gameObject.SetActive(false);

            topThreeSprite.gameObject.SetActive(true);
            switch (rank)
            {
                case 1: topThreeSprite.spriteName = "img-1st"; break;
                case 2: topThreeSprite.spriteName = "img-2nd"; break;
                case 3: topThreeSprite.spriteName = "img-3rd"; break;
            }
        }
        else
        {
            topThreeSprite.gameObject.SetActive(false);
            rankLevelLabel.gameObject.SetActive(true);
            rankLevelValue.gameObject.SetActive(true);
            rankLevelValue.text = rank.ToString();
        }
    }
}
