/*
 * Collects per-civilization data keyed by civilization ID and turns it into a list. The
 * constructor seeds ID 1, later calls to SetCivilizationData add or replace entries, and Create
 * returns a snapshot of the current entries.
 */
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    /// <summary>
    /// 文明のデータをつくりだすクラス
    /// </summary>
    public class CivilizationDataFactory
    {
        /// <summary>
        /// 文明のデータを作成する前の文明ごとのデータ
        /// </summary>
        private Dictionary<int, PersonCivilization> civilizationData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CivilizationDataFactory()
        {
            //文明のデータを作成する前の文明ごとのデータ
            this.civilizationData = new Dictionary<int, PersonCivilization>();
            // The constructor argument order is (id, age, increaseAgeTime, level, exp), so this
            // seed is ID 1, age 1, time 0, level 1, exp 0.
            this.civilizationData.Add(1, new PersonCivilization(1, 1, 0, 1, 0));
            
        }

        /// <summary>
        /// 文明ごとのデータをセットします
        /// </summary>
        /// <param name="id">文明ID</param>
        /// <param name="level">文明レベル</param> 
        /// <param name="exp">文明経験値</param>
        /// <param name="age">文明世代</param>
        /// <param name="increaseAgeTime">文明世代変化時刻</param>
        public void SetCivilizationData(int id, int level, int exp, int age, long increaseAgeTime)
        {
            // The parameters arrive as (id, level, exp, age, time), but the constructor takes (id,
            // age, time, level, exp), so they are reordered here. For example,
            // SetCivilizationData(1, 2, 1000, 5, 200) gives age 5, time 200, level 2, exp 1000,
            // and it replaces the seed for ID 1.
            PersonCivilization targetCivilization = new PersonCivilization(id, age, increaseAgeTime, level, exp);

            //対象文明のデータを上書きするか、新しく登録するか
            if (this.civilizationData.ContainsKey(id))
            {
                // A repeated ID overwrites the earlier entry, so the last call for an ID wins.
                this.civilizationData[id] = targetCivilization;
            }
            else
            {
                this.civilizationData.Add(id, targetCivilization);
            }
        }

        /// <summary>
        /// 文明のデータを作成します
        /// </summary>
        /// <return>文明のデータ</return>
        public List<PersonCivilization> Create()
        {
            // Each call builds a new list holding the same PersonCivilization objects. The list
            // order follows Dictionary value enumeration, which is not a documented order.
            List<PersonCivilization> civilization = new List<PersonCivilization>();
            foreach (PersonCivilization personCivilization in this.civilizationData.Values)
            {
                civilization.Add(personCivilization);
            }
            return civilization;
        }
    }
}
