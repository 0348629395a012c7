/*
 * Describes a related player by id, display name and level. It has a dictionary constructor and a
 * Serialize that share the keys id, name and level.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 関連人間
    /// </summary>
    [Serializable]
    public class LinkedPerson : IDLiteBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        /// <summary>
        /// 表示名
        /// </summary>
        public string name;
        /// <summary>
        /// 領主レベル
        /// </summary>
        public int level;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="name">表示名</param>
        /// <param name="level">領主レベル</param>
        public LinkedPerson(
            int id,
            string name,
            int level)
        {
            this.id = id;
            this.name = name;
            this.level = level;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public LinkedPerson(Dictionary<string, object> dict)
        {
            // name goes through ParseString, whereas OperationNews reads its text through
            // ParseNullableString. Whatever ParseString does with a null value applies to this
            // field.
            this.id = ParseInt(GetItem(dict, "id"));
            this.name = ParseString(GetItem(dict, "name"));
            this.level = ParseInt(GetItem(dict, "level"));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // A null name prints as empty text.
            return "LinkedPerson(" +
                "id=" + this.id + ", " +
                "name=" + this.name + ", " +
                "level=" + this.level + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // The name string is written as is, so a null name becomes a null entry.
            return new Dictionary<string, object>
            {
                { "id", this.id },
                { "name", this.name },
                { "level", this.level }
            };
        }
    }
}
