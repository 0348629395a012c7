/// <summary>
/// Groups BattlePreparationDisplayType values into categories through extension methods, so callers
/// test a category instead of listing enum members. Each method is a plain equality check that
/// returns true only for the values it lists.
/// </summary>
public static class BattlePreparationDisplayTypeExtension {
    public static bool IsDominancePlayer(this BattlePreparationDisplayType type) {
        return type == BattlePreparationDisplayType.DominancePlayer ||
               type == BattlePreparationDisplayType.AllianceDominancePlayer;
    }

    public static bool IsAsync(this BattlePreparationDisplayType type) {
        return type == BattlePreparationDisplayType.AsyncEnemy ||
               type == BattlePreparationDisplayType.AsyncPlayer;
    }

    /// <summary>
    /// Campaign and chronicle types, on both the enemy and player sides, form one group.
    /// BattlePreparationMainHeroItem hides its whole status panel for every type in it.
    /// </summary>
    public static bool IsCampaignType(this BattlePreparationDisplayType type) {
        return type == BattlePreparationDisplayType.CampaignEnemy ||
               type == BattlePreparationDisplayType.CampaignPlayer ||
               type == BattlePreparationDisplayType.ChronicleEnemy ||
               type == BattlePreparationDisplayType.ChroniclePlayer;
    }
}
