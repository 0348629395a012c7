/*
 * Snapshot of one login bonus built from the server's initial info: streak days, chance count, one
 * item per shuffled box in server order, and the bonus date.
 */
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class LoginBonus : ILoginBonus
    {
        public LoginBonus(LoginBonusInitialInfo loginInfo)
        {
            ConsecutiveDays = loginInfo.consecutive_days;
            ChanceCount = loginInfo.chance_count;
            Boxes = new System.Collections.Generic.List<ILoginBonusItem>();
            foreach (GameElement element in loginInfo.shuffled_boxes)
            {
                Boxes.Add(new LoginBonusItem(element));
            }
            // The date is nullable, and .Value throws on null, so this must only be built from
            // info whose bonus date is set.
            FetchedDate = loginInfo.last_bonus_aoe_date.Value;
        }

        #region ILoginBonus implementation

        public int ConsecutiveDays { get; private set; }

        public int ChanceCount { get; private set; }

        public System.Collections.Generic.IList<ILoginBonusItem> Boxes { get; private set; }

        public int FetchedDate { get; private set; }

        #endregion
    }
}
