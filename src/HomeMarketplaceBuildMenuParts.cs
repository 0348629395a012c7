/*
 * Marketplace menu parts: trading removes this screen before opening the marketplace, and shorten
 * and detail reuse the shared building and decoration flows.
 */
using Home;
using DataModel;

public class HomeMarketplaceBuildMenuParts : HomeBuildMenuPartsBase
{
    public void OnTradeClick()
    {
        UISceneManager.Instance.RemoveScreen();
        MarketplaceScreen.Show();
    }

    public void OnShortenClick()
    {
        ExecShorten(ShortenType.Building);
    }

    public override void OnDetailClick()
    {
        OpenDetailWindow<HomeDecorationDetailParts>();
    }
}
