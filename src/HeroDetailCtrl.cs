/*
 * Controller behind the regular hero detail screen. It supplies the screen's visibility settings
 * and handles the sell and enchant buttons. A sale only confirms, calls the deck service and shows
 * a banner. After the banner it raises the shouldClose and sellOut flags from HeroDetailCtrlBase.
 * HeroDetailScreen.OnActive reads those flags to fire its onSell callback and remove itself.
 */
using DataModel;

public class HeroDetailCtrl : HeroDetailCtrlBase
{
    private bool hasFooter;

    public HeroDetailCtrl(IHero hero, bool hasFooter)
    {
        this.hero = hero;
        this.hasFooter = hasFooter;
    }

    public override UISceneAttributes Attributes { get { return UISceneAttributes.ButtonClose; } }
    public override bool VisibleExp { get { return true; } }
    public override bool VisibleFooter { get { return hasFooter; } }

    public override void OnSellClick()
    {
        // A hero in a deck cannot be sold: this branch only shows a one-button notice and never
        // reaches SellHero.
        if (hero.IsInDeck)
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("HERO_LIST_DIALOG_SELL_IN_DECK_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CANNOT_SELL_OK"));
        }
        else
        {
            var description = string.Empty;
            var ok = string.Empty;
            var no = string.Empty;
            // High-rarity heroes get a separate set of confirmation strings. Both description
            // formats receive the hero name as {0} and the price as {1}.
            if (DMUtility.IsHighRarityHero(hero.Rarity))
            {
                description = string.Format(DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_DESCRIPTION_HIGH_RARE"), hero.Name, hero.Price);
                ok = DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_OK_HIGH_RARE");
                no = DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_NO_HIGH_RARE");
            }
            else
            {
                description = string.Format(DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_DESCRIPTION"), hero.Name, hero.Price);
                ok = DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_OK");
                no = DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CONFIRM_SELL_SINGLE_NO");
            }

            UICommonDialog.Show(description, UICommonDialog.ButtonStyle.Negative, no, UICommonDialog.ButtonStyle.Positive, ok, (int index) =>
            {
                // The "no" label is the first button passed, and index 0 returns without selling.
                // Any other index goes on to the sale.
                if (index == 0)
                {
                    return;
                }

                SellHero();
            }, true);
        }
    }

    /// <summary>
    /// The indicator started here is stopped in the service callback. The close flags are set only
    /// after the completion banner's callback, so the screen closes after the banner.
    /// </summary>
    private void SellHero()
    {
        UISceneManager.StartIndicator();

        Model.Instance.D.DeckService.SellHero(hero.person_hero_id, () =>
        {
            UISceneManager.StopIndicator();

            NotificationBanner.Show(DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CONFIRM_SELL_COMPLETE_DESCRIPTION"), () =>
            {
                shouldClose = true;
                sellOut = true;
            });
        });
    }

    public override void OnEnchantClick()
    {
        // HeroDetailScreen sets its own IsEnchant flag before calling this. When the enchant view
        // returns, that flag makes the screen reload the hero.
        HeroEnchantViewCtrl.Show(hero, HeroEnchantViewCtrl.PrevScreen.HeroDetail);
    }
}
