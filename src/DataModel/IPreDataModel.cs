/*
 * Pre-account setup: pick a civilization and a name from the candidates, then create the account
 * with a completion callback.
 */
using Sisters;
using System.Collections.Generic;

namespace DataModel
{
    public interface IPreDataModel
    {
        // 文明候補リストを取得する(登場済み+今のとこ使えないアミなし)
        IList<ICivilization> GetInitCivilizationList(bool getAll);
  
        // 武将候補リストを取得する
        IList<IHero> HeroList{ get; }
  
        // 選択した文明によってデータをロードする
        void SelectCivilization(CivilizationType type);

        // アカウントを作る
        void CreateAccount(System.Action callback);

        /// <summary>
        /// SetName returns nothing and takes no callback, unlike CreateAccount.
        /// </summary>
        void SetName(string name);
    } // IPreDataModel
}
