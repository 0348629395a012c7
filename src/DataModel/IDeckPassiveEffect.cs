/*
 * One passive deck effect: its source, the ability and soldier category or type it touches, a
 * combined rate, and a soldier-type target flag.
 */
using Sisters;

namespace DataModel
{
    /// <summary>
    /// デッキパッシブ能力
    /// </summary>
    public interface IDeckPassiveEffect
    {
        DeckPassiveSource Source { get; }
        SoldierAbilityType AbilityType { get; }
        SoldierCategory SoldierCategory { get; }
        SoldierType SoldierType { get; }
        double TotalEffectRate { get; }
        bool IsEffectTargetSoldierType { get; }
    }
}
