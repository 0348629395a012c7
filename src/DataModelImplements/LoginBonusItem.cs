/*
 * Turns one server game element into a login bonus display entry: heroes get the hero type and
 * every other element type gets item, with a sprite looked up by type and id and the amount as
 * text.
 */
using System;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class LoginBonusItem : ILoginBonusItem
    {
        public LoginBonusItem(GameElement element)
        {
            if (element.game_element_type == GameElementType.hero)
            {
                Type = LoginBonusType.hero;
            }
            else
            {
                Type = LoginBonusType.item;
            }
            SpriteName = G.gameElementDictionary.GetGraphic(element.game_element_type, element.element_m_id);
            // The amount is shown as plain decimal text, e.g. 5 becomes "5".
            Amount = element.amount > 0 ? string.Format("{0}", element.amount) : element.amount.ToString();
        }


        #region ILoginBonusItem implementation

        public LoginBonusType Type { get; private set; }

        public string SpriteName{ get; private set; }

        public string Amount{ get; private set; }

        #endregion
    }
}
