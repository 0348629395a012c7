/*
 * Contract for a row's info area: Setup fills the widgets and sets the thumbnail atlas and sprite
 * name that RankingCell reads afterwards.
 */
using UnityEngine;

public abstract class RankingCellBase : MonoBehaviour
{
    public virtual UIAtlas ThumnailAtlasName { get; protected set; }
    public virtual string ThumnailSpirteName { get; protected set; }
    public abstract void Setup(RankingData rankInfo, string pointTitleDickey, bool isConvPointTime);
}
