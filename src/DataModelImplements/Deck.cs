/*
 * Holds a deck as parallel per-slot arrays of heroes and soldier type ids and turns them into
 * troops, soldiers or hero-soldier pairings. GetHeroSoldiers reads the city's soldier stock and
 * caps each slot's soldier count by what remains after earlier slots. It returns null in the
 * positions of empty hero slots.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using DataModel;
using DataModel.TroopsClasses;

using Sisters;

namespace DataModelImplements
{
    /*
     * 主な使い道は、
     * 出陣デッキ配置
     * 編集中デッキ
     * が考えられる
     */
    public class Deck : IDeck
    {
        private Hero[] heroes;
        /// <summary>
        /// Indexed in step with heroes, and 0 marks a slot with no soldier type.
        /// </summary>
        private int[] soldierTypeIds;

        public Deck(long id, string name, Hero[] heroes, int[] soldierTypeIds)
        {
            this.ID = id;
            this.Name = name;
            this.heroes = heroes;
            this.soldierTypeIds = soldierTypeIds;
        }

        public long ID
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public IHero[] GetHeroes()
        {
            return this.heroes;
        }

        public Troop[] GetTroops()
        {
            Troop[] t = new Troop[soldierTypeIds.Length];
            for (int i = 0; i < soldierTypeIds.Length; i++)
            {
                // Every troop gets the same second argument of 10, whatever the deck holds.
                t[i] = new Troop(soldierTypeIds[i], 10);        
            }
            return t;
        }

        /// <summary>
        /// ないところにnullが挿入
        /// </summary>
        public IList<Soldier> GetSoldiers()
        {
            List<Soldier> s = new List<Soldier>();
            for(int i = 0; i < this.soldierTypeIds.Length; i++)
            {
                int soldierTypeId = soldierTypeIds[i];
                if(soldierTypeId == 0)
                {
                    s.Add(null);
                }
                else
                {
                    s.Add(new Soldier(soldierTypeIds[i]));
                }
            }
            return s;
        }


        /// <summary>
        /// 兵士編成が入っている分だけ返すように変更 → ない場合はnullが入る
        /// </summary>
        /// <returns></returns>
        public IList<IHeroSoldier> GetHeroSoldiers()
        {
            List<IHeroSoldier> l = new List<IHeroSoldier>();
            // Despite its name, this holds each slot's soldier type id, read back from GetTroops.
            int[] deckSoldierCount = GetTroops().Select(t => t.SoldierTypeId).ToArray();
            int[] availableCounts = new int[DataModel.Constants.DECK_MEMBER_COUNT];
            var soldierCounts = G.city.GetSoldierCounts();

            // とりあえずの対応策として、所持数以上出撃させないようにする

            for (var i = 0; i < DataModel.Constants.DECK_MEMBER_COUNT; i++)
            {
                // The loop runs over DECK_MEMBER_COUNT slots, so heroes and soldierTypeIds must
                // have at least that many entries; a null hero asks for 0 soldiers.
                var deckSoldierNum = 0;

                if (heroes[i] != null)
                {
                    deckSoldierNum = heroes[i].NumberOfSoldier;
                }

                var availableCount = 0;

                var id = deckSoldierCount[i];

                if(soldierCounts.ContainsKey(id))
                {
                    var possessionCount = soldierCounts[id];
                    availableCount = Math.Min(deckSoldierNum, possessionCount);
                    // Stock is consumed slot by slot, so earlier slots win: with 40 of one type
                    // and two slots each wanting 30, the first gets 30 and the second gets 10.
                    soldierCounts[id] = possessionCount - availableCount;
                }

                // Types missing from the stock, including 0, leave the slot's count at 0.
                availableCounts[i] = availableCount;
            }

            for (int i = 0; i < heroes.Length; i++)
            {
                Hero h = heroes[i];
                if (h == null)
                {
                    l.Add(null);
                }
                else if(soldierTypeIds[i] == 0)
                {
                    // A hero with no soldier type gets the one-argument HeroSoldier.
                    l.Add(new HeroSoldier(h));
                }
                else
                {
                    l.Add(new HeroSoldier(
                        h,
                        //編成してる兵種とまだあるなら数
                        soldierTypeIds[i],
                        availableCounts[i]
                        ));
                }
                
            }
            return l;
        }
    }
}
