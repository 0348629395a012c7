/*
 * Pairs a string id with an optional OtherPerson, built from a dictionary or written to one, and
 * exposes both through read-only properties.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class SnsPerson : IDLiteBase {
        public string sns_id;
        public OtherPerson person;

        public SnsPerson(string sns_id, OtherPerson person) {
            this.sns_id = sns_id;
            this.person = person;
        }

        public SnsPerson(Dictionary<string, object> dict) {
            // sns_id goes through ParseString rather than the ParseNullableString used for
            // SpecialNews text, and only person is checked for null.
            sns_id = ParseString(GetItem(dict, "sns_id"));
            person = (GetItem(dict, "person") == null)? null : new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
        }

        public override string ToString() {
            return "SnsPerson(sns_id=" + sns_id + ", person=" + person + ")";
        }

        public override Dictionary<string, object> Serialize() {
            var serialized = new Dictionary<string, object> {
                {"sns_id", sns_id},
                {"person", person == null? null : person.Serialize()},
			};
            return serialized;
        }

        /// <summary>
        /// Returns the field as is; there is no setter, though the public field can still be
        /// assigned directly.
        /// </summary>
        public string SnsID
        {
            get
            {
                return sns_id;
            }
        }

        public OtherPerson Person
        {
            get
            {
                return person;
            }
        }
    }
}
