/*
 * Picks a random loading-screen hint or a random lose-text advice from their master repositories
 * and wraps its graphic and dictionary key as TipsInfo.
 */
using System;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class MiscServices : IMiscServices
    {
        private System.Random rnd;

        public MiscServices()
        {
            rnd = new System.Random();
        }

        #region IMiscServices implementation

        public TipsInfo GetNextLoadingHint()
        {
            int hintCount = G.messageLoadingScreen.getAllCount();
            // rnd.Next(hintCount) yields 0 to hintCount-1, e.g. 0 to 4 for five hints; a count of
            // zero yields 0.
            MessageLoadingScreenMaster hint = G.messageLoadingScreen.Get(rnd.Next(hintCount));
            return new TipsInfo(hint.graphic, hint.DicKey);
        }

        public TipsInfo GetBattleResultAdvice()
        {
            int adviceCount = G.loseTextMRepos.getAllCount();
            LoseTextMaster advice = G.loseTextMRepos.Get(rnd.Next(adviceCount));
            return new TipsInfo(advice.graphic, advice.DicKey);
        }

        #endregion
    }
}
