/*
 * Holds the response to a treasure receive request: visitor info, newly granted rewards, the
 * target player and a success flag, and it also presents these through IReceiveTreasureResult. The
 * dictionary constructor wraps nested dictionaries in PersonVisitorsInfo, PersonReward and
 * OtherPerson. Serialize reverses that, with the reward list handled by IDLiteBase.SerializeList.
 */
using System;
using System.Collections.Generic;
using DataModel;
namespace Sisters
{
    /// <summary>アタック宝箱受け取りリクエスト結果</summary>
    [System.Serializable]
    public class ReceiveTreasureRequestResponse : IDLiteBase,DataModel.IReceiveTreasureResult
    {
        public PersonVisitorsInfo person_visitors_info;
        public System.Collections.Generic.List<PersonReward> new_rewards;
        public OtherPerson target_person;
        public System.Boolean is_success;

        public ReceiveTreasureRequestResponse(PersonVisitorsInfo person_visitors_info, System.Collections.Generic.List<PersonReward> new_rewards, OtherPerson target_person, System.Boolean is_success)
        {
            this.person_visitors_info = person_visitors_info;
            this.new_rewards = new_rewards;
            this.target_person = target_person;
            this.is_success = is_success;
        }

        public ReceiveTreasureRequestResponse(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            person_visitors_info = new PersonVisitorsInfo((System.Collections.Generic.Dictionary<string, System.Object>) GetItem(dict, "person_visitors_info"));
            // Each element of new_rewards is cast to a string-to-object dictionary and wrapped in
            // its own PersonReward.
            new_rewards = GetList<PersonReward>(dict, "new_rewards", o => new PersonReward((System.Collections.Generic.Dictionary<string, System.Object>) o));
            target_person = new OtherPerson((System.Collections.Generic.Dictionary<string, System.Object>) GetItem(dict, "target_person"));
            is_success = ParseBool(GetItem(dict, "is_success"));
        }

        public override System.String ToString()
        {
            return "ReceiveTreasureRequestResponse(person_visitors_info=" + this.person_visitors_info + ", new_rewards=" + this.new_rewards + ", target_person=" + this.target_person + ", is_success=" + this.is_success + ")";
        }

        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "person_visitors_info", this.person_visitors_info.Serialize() },
                { "new_rewards", IDLiteBase.SerializeList(this.new_rewards) },
                { "target_person", this.target_person.Serialize() },
                { "is_success", this.is_success },
            };
        }
        #region IReceiveTreasureResult
        /// <summary>
        /// Interface view of target_person under the name Person.
        /// </summary>
        public OtherPerson Person { get { return target_person; } }

        public bool IsSuccess { get { return is_success; } }

        public System.Collections.Generic.IList<IRewardElement> NewRewards
        {
            get
            {
                // Copies new_rewards into a new IRewardElement array on each read, so the list is
                // seen under the interface type. Being an array, it has a fixed size, and Add or
                // Remove through IList throw NotSupportedException.
                var rewards = new IRewardElement[new_rewards.Count];
                // Indexes run from 0 to Count - 1 of new_rewards, so an empty reward list yields
                // an empty array.
                for (int i = 0; i < new_rewards.Count; i++)
                {
                    rewards[i] = new_rewards[i];
                }
                return rewards;
            }
        }
        #endregion
    }
}
