/*
 * Turns a hero key and a usage name into a crop rectangle, written as comma-separated x, y, width
 * and height. For the "DeckHero" and "BeforeBattle" purposes, the values come from the hero's own
 * trimming master record. For "LevelUp", "HeroDetail" and "CutIn", they come from fixed constants
 * and are the same for every hero.
 */
using UnityEngine;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class HeroTrimmingService : IHeroTrimmingService
    {
        /*
         * 使い方
         * 英雄のキーと用途を渡すと
         * "x,y,width,height"
         * の文字列を返却する
         * */
        public HeroTrimmingService()
        {
        }
        
        /// <summary>
        /// The master record is fetched before the switch whatever the purpose, even for purposes
        /// that only use constants.
        /// </summary>
        public string GetHeroTrimmingMaster(string key, string purpose)
        {
            var heroTrimmingMaster = G.heroTrimmingMRepos.GetHeroTrimmingMaster(key);
            // The match is exact and case-sensitive; a null or unknown purpose matches no case and
            // reaches the fallback at the end.
            switch (purpose)
            {
                case "LevelUp":
                    return string.Format("{0},{1},{2},{3}",
                        G.constant.HERO_TRIMMING_LEVEL_UP_X, G.constant.HERO_TRIMMING_LEVEL_UP_Y,
                        G.constant.HERO_TRIMMING_LEVEL_UP_W, G.constant.HERO_TRIMMING_LEVEL_UP_H);
                case "HeroDetail":
                    return string.Format("{0},{1},{2},{3}",
                        G.constant.HERO_TRIMMING_HERO_DETAIL_X, G.constant.HERO_TRIMMING_HERO_DETAIL_Y,
                        G.constant.HERO_TRIMMING_HERO_DETAIL_W, G.constant.HERO_TRIMMING_HERO_DETAIL_H);
                case "DeckHero":
                    return string.Format("{0},{1},{2},{3}",
                        heroTrimmingMaster.deck_hero_x, heroTrimmingMaster.deck_hero_y,
                        heroTrimmingMaster.deck_hero_w, heroTrimmingMaster.deck_hero_h);
                case "BeforeBattle":
                    return string.Format("{0},{1},{2},{3}",
                        heroTrimmingMaster.before_battle_x, heroTrimmingMaster.before_battle_y,
                        heroTrimmingMaster.before_battle_w, heroTrimmingMaster.before_battle_h);

                case "CutIn":
                    return string.Format("{0},{1},{2},{3}",
                        G.constant.HERO_TRIMMING_CUT_IN_X, G.constant.HERO_TRIMMING_CUT_IN_Y,
                        G.constant.HERO_TRIMMING_CUT_IN_W, G.constant.HERO_TRIMMING_CUT_IN_H);
            }
			// Any purpose not listed above gets the same HeroDetail rectangle.
			return string.Format("{0},{1},{2},{3}",
				G.constant.HERO_TRIMMING_HERO_DETAIL_X, G.constant.HERO_TRIMMING_HERO_DETAIL_Y,
				G.constant.HERO_TRIMMING_HERO_DETAIL_W, G.constant.HERO_TRIMMING_HERO_DETAIL_H);
        }
    }
}
