/*
 * Records what was spent to reset a technology: which game element type was used and how much
 * money. The element type travels as Int32 in the dictionary and is cast back to GameElementType
 * when read.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>技術のレベルを戻した結果</summary>
    [System.Serializable]
    public class ResetTechnologyResult : IDLiteBase {

        public GameElementType used_element_type;
        public System.Int32 used_money;

        public ResetTechnologyResult(GameElementType used_element_type, System.Int32 used_money)
        {
            this.used_element_type = used_element_type;
            this.used_money = used_money;
        }

        public ResetTechnologyResult(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            // Plain cast with no range check; an unknown int becomes an unnamed GameElementType
            // value.
            used_element_type = (GameElementType) ParseInt(GetItem(dict, "used_element_type"));
            used_money = ParseInt(GetItem(dict, "used_money"));
        }

        public override System.String ToString()
        {
            return "ResetTechnologyResult(used_element_type=" + this.used_element_type + ", used_money=" + this.used_money + ")";
        }

        /// <summary>
        /// Writes the enum as Int32 so the dictionary constructor's ParseInt can read it back.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "used_element_type", (System.Int32) this.used_element_type },
                { "used_money", this.used_money },
            };
        }
    }
}
