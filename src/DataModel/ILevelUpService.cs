namespace DataModel
{
    /// <summary>
    /// Level and experience tables for the player, civilization, alliance and heroes.
    /// </summary>
    public interface ILevelUpService
    {
        /// <summary>
        /// How many buildings can be built at once at the given level.
        /// </summary>
        int GetMultiBuildLimit(int level);
        /// <summary>
        /// How many buildings of one class the given level allows.
        /// </summary>
        int GetBuildLimit(int classId, int level);

        /// <summary>
        /// 使用中の文明
        /// </summary>
        ICivilization CurrentCivilization { get; }

        /// <summary>
        /// 指定の文明を取得
        /// </summary>
        ICivilization GetCivilization(int civilizationId);

        /// <summary>
        /// Display name of the current civilization.
        /// </summary>
        string CivilizationName { get; } 

        /// <summary>
        /// Civilization points the player holds now.
        /// </summary>
        int CurrentCivilizationPoint { get; }

        /// <summary>
        /// 次レベルまでに要求される文明Ptの獲得量を取得する
        /// </summary>
        int GetGainedCivilizationPoint(int level);

        /// <summary>
        /// 指定のレベルに上がるまでに要求される文明Ptの獲得量を取得する
        /// </summary>
        int GetGainedCivilizationPoint(int civilizationID, int level);

        /// <summary>
        /// Returns a hero model as it would be at the given level, for previewing stats before a
        /// level-up.
        /// </summary>
        IHero GetHeroModelWithLevel(IHero iHero, int level);

        /// <summary>
        /// 領主の次のレベルまでに必要な経験値を返す
        /// </summary>
        int NeedPersonExp(int level);

        /// <summary>
        /// 領主のレベルにあがるまでに必要な経験値を取得する
        /// </summary>
        int AccumPersonExp(int level);

        /// <summary>
        /// 文明の次のレベルまでに必要な経験値を返す
        /// </summary>
        int NeedCivilExp(int level);

        /// <summary>
        /// 文明のレベルにあがるまでに必要な経験値を取得する
        /// 文明はレベル33が最大
        /// </summary>
        int AccumCivilExp(int level);

        /// <summary>
        /// 文明のレベルにあがるまでに必要な経験値を取得する
        /// 文明はレベル33が最大
        /// </summary>
        int AccumCivilExp(int civilizationID, int level);

        /// <summary>
        /// 同盟の次のレベルまでに必要な経験値を返す
        /// </summary>
        int NeedAllianceExp(int level);

        /// <summary>
        /// 同盟のレベルにあがるまでに必要な経験値を取得する
        /// </summary>
        int AccumAllianceExp(int level);

        /// <summary>
        /// 武将のレベルにあがるまでに必要な累積経験値を取得する
        /// </summary>
        int NeedHeroExp(IHero hero, int level);

        /// <summary>
        /// 武将のレベルにあがるまでに必要な累積経験値を取得する
        /// </summary>
        int AccumHeroExp(IHero hero, int level);
    }
}
