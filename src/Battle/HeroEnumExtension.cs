/*
 * Maps a hero AI group value to its display label. Each label is fetched once through
 * DMUtility.GetDicMappedString and kept in a static cache until Clear is called. Clear empties
 * every cache, so the next AIItemLabel call for each group fetches its string again.
 */
namespace Battle
{
    public static class HeroEnumExtension
    {
        /// <summary>
        /// These are per-group label caches, where an empty value means not yet fetched. A lookup
        /// that yields an empty string is therefore repeated on every call.
        /// </summary>
        private static string aiAtkLabel = string.Empty;
        private static string aiDefLabel = string.Empty;
        private static string aiScoutLabel = string.Empty;
        private static string aiOffLabel = string.Empty;

        public static void Clear()
        {
            aiAtkLabel = string.Empty;
            aiDefLabel = string.Empty;
            aiScoutLabel = string.Empty;
            aiOffLabel = string.Empty;
        }
    
        public static string AIItemLabel(this Hero.HeroAIGroupID aiGroup)
        {
            switch (aiGroup)
            {
                case Hero.HeroAIGroupID.ATKMode: 
                    if (string.IsNullOrEmpty(aiAtkLabel))
                    {
                        aiAtkLabel = DMUtility.GetDicMappedString("BATTLE_AI_STATUS_ATTACK");
                    }
                    return aiAtkLabel;
                case Hero.HeroAIGroupID.DEFMode: 
                    if (string.IsNullOrEmpty(aiDefLabel))
                    {
                        aiDefLabel = DMUtility.GetDicMappedString("BATTLE_AI_STATUS_DEFENSE");
                    }
                    return aiDefLabel;
                case Hero.HeroAIGroupID.SearchMode: 
                    if (string.IsNullOrEmpty(aiScoutLabel))
                    {
                        aiScoutLabel = DMUtility.GetDicMappedString("BATTLE_AI_STATUS_SEARCH");
                    }
                    return aiScoutLabel;
                case Hero.HeroAIGroupID.FreeMode: 
                    if (string.IsNullOrEmpty(aiOffLabel))
                    {
                        aiOffLabel = DMUtility.GetDicMappedString("BATTLE_AI_STATUS_OFF");
                    }
                    return aiOffLabel;
            }
            // Any group other than the four handled cases gets an empty label.
            return string.Empty;
        }
    }
}
