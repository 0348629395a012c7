/*
 * Holds amounts of four resources as Int32 fields and converts them to and from a string-keyed
 * dictionary; the training result types nest it as their cost or returned resources.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>リソースセット（リソース不足の場合はマイナス値で表現されます）</summary>
    [System.Serializable]
    public class ResourceSet : IDLiteBase {

        /// <summary>
        /// Signed Int32, so the negative values fit without any special case.
        /// </summary>
        public System.Int32 food;
        public System.Int32 wood;
        public System.Int32 stone;
        public System.Int32 gold;

        public ResourceSet(System.Int32 food, System.Int32 wood, System.Int32 stone, System.Int32 gold)
        {
            this.food = food;
            this.wood = wood;
            this.stone = stone;
            this.gold = gold;
        }

        public ResourceSet(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            food = ParseInt(GetItem(dict, "food"));
            wood = ParseInt(GetItem(dict, "wood"));
            stone = ParseInt(GetItem(dict, "stone"));
            gold = ParseInt(GetItem(dict, "gold"));
        }

        public override System.String ToString()
        {
            return "ResourceSet(food=" + this.food + ", wood=" + this.wood + ", stone=" + this.stone + ", gold=" + this.gold + ")";
        }

        /// <summary>
        /// Writes the four values as they are, negatives included, under the keys the dictionary
        /// constructor reads.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "food", this.food },
                { "wood", this.wood },
                { "stone", this.stone },
                { "gold", this.gold },
            };
        }
    }
}
