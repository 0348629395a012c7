using System;
using System.IO;
using System.Linq;
using DataModel;
using DataModelImplements;
using Xunit;
using static LoginFixture;

public class DeckTests
{
	static string NewDir() { return Path.Combine(Path.GetTempPath(), "DeckTests-" + Guid.NewGuid().ToString("N")); }

	// The Home scene (loaded again when a screen of its own goes back to it) is ready for touches.
	static bool AtHome() { return Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home && UISceneManager.Instance.Current is UIHomeScene; }

	static bool Current<T>() { return UISceneManager.Instance.Current is T; }

	static string Label(string name) { return UISceneManager.Instance.Current.GetComponentsInChildren<UILabel>().First(l => l.name == name).text; }

	static long[] Deck(int i) { return G.deckService.GetDecks()[i].GetHeroes().Select(h => h == null ? 0 : h.person_hero_id).ToArray(); }

	static void Menu(string item, Func<bool> shown)
	{
		TapUntil("menuButton", Current<HomeMenuDialog>);
		TapUntil(item, shown);
	}

	// A new Briton (heroes 1, 2, 3 in deck 1, 50 gems, 1000 of each resource) edits the deck (its
	// easy tutorial closed, on the first visit, as the enchant's later): the third and second heroes out, the second into the fourth slot, and the leader refused; buys a
	// second page for 50 gems, then finds no gems for a third; the deck is saved on leaving.
	// The third hero, out of every deck, sells for 100 social points (rarity 1 at level 1), the
	// leader, in a deck, does not; the two heroes left go into the second page (the one that shows;
	// its empty slots show no hero's button, as the first page's hero buttons are out of view).
	// The points buy two training scrolls (50 each) in the point shop, which enchant the second hero
	// from the home's composition button (its list slides up over the top bar, out of reach under
	// it) once confirmed (50 food and wood each
	// at level 1; 200 exp: level 2). The next login brings it all back.
	[Fact]
	public void HeroesAreDeckedSoldAndEnchanted()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			Game.Instance.ChangeScene(SceneName.Home, true);
			Assert.True(LoginFixture.RunUntil(AtHome), "home shown");
			Player.Scenes.Run(60);
			if (Current<UICommonDialog>()) Tap("OnButton0Click");	// the first graphics notice
			TapUntil("OnClickDeck", Current<EasyTutorialUI>);
			TapUntil("OnClickNext", Current<DeckScreen>);
			foreach (string slot in new[] { "heroButton2", "heroButton1" }) {
				TapUntil(slot, Current<HeroListScreen>);
				TapUntil("OnHeroSelectClick", Current<DeckScreen>);
			}
			TapUntil("emptyHeroButton3", Current<HeroListScreen>);
			TapUntil("btnArrowRight", () => Label("rotateCountLabel") == "- 2 / 3 -");
			TapUntil("OnHeroSelectClick", Current<DeckScreen>);
			Assert.Equal(new long[] { 1, 0, 0, 2, 0 }, Deck(0));
			TapUntil("OnAddButtonClick", Current<UICommonDialog>);
			TapUntil("OnButton1Click", () => G.deckService.DeckEnablePage == 2 && Current<DeckScreen>());
			Assert.Equal(0, G.playerService.VirtualMoney);
			TapUntil("OnAddButtonClick", Current<UICommonDialog>);
			TapUntil("OnButton0Click", Current<DeckScreen>);
			TapUntil("heroButton0", Current<HeroListScreen>);
			TapUntil("OnHeroSelectClick", Current<UICommonDialog>);
			TapUntil("OnButton0Click", Current<HeroListScreen>);
			TapUntil("OnButtonBackClicked", () => AtHome() && !G.deckService.IsChanged);

			Menu("OnHeroListClick", Current<HeroListScreen>);
			TapUntil("OnHeroSelectClick", Current<HeroDetailScreen>);
			TapUntil("OnSellClick", Current<UICommonDialog>);
			TapUntil("OnButton1Click", () => G.deckService.GetHeroByID(3) == null);
			Assert.Equal(100, G.playerService.SocialPoint);
			TapUntil("OnButtonBackClicked", AtHome);
			Menu("OnHeroListClick", Current<HeroListScreen>);
			TapUntil("btnArrowRight", () => Label("rotateCountLabel") == "- 2 / 2 -");
			TapUntil("OnHeroSelectClick", Current<HeroDetailScreen>);
			TapUntil("OnSellClick", Current<UICommonDialog>);
			TapUntil("OnButton0Click", Current<HeroDetailScreen>);
			Assert.NotNull(G.deckService.GetHeroByID(1));
			TapUntil("OnButtonBackClicked", AtHome);
			TapUntil("OnClickDeck", Current<DeckScreen>);
			TapUntil("rightArrowButton", () => Label("pageLabel") == "- 2 / 3 -");
			Player.Scenes.Run(30);	// the pages stand still
			Assert.False(Player.Scenes.Tap("heroButton0"), "no hero's button in an empty slot, none of the first page's");
			TapUntil("emptyHeroButton0", Current<HeroListScreen>);
			TapUntil("OnHeroSelectClick", Current<DeckScreen>);
			TapUntil("emptyHeroButton1", Current<HeroListScreen>);
			TapUntil("btnArrowRight", () => Label("rotateCountLabel") == "- 2 / 2 -");
			TapUntil("OnHeroSelectClick", Current<DeckScreen>);
			TapUntil("OnButtonBackClicked", () => AtHome() && !G.deckService.IsChanged);
			Assert.Equal(new long[] { 1, 0, 0, 2, 0 }, Deck(0));
			Assert.Equal(new long[] { 0, 0, 0, 1, 2 }, Deck(1).OrderBy(id => id));

			Menu("OnShopClick", Current<ShopBase>);
			Tap("OnPointClick");
			for (int i = 1; i <= 2; i++) {
				TapUntil("OnCellClick", Current<ShopPurchaseDialog>);
				TapUntil("OnBuyClick", () => G.itemService.GetItemById(20).Amount == i && Current<ShopBase>());
			}
			TapUntil("OnButtonBackClicked", AtHome);
			TapUntil("OnClickComposition", Current<EasyTutorialUI>);
			TapUntil("OnClickNext", Current<HeroListScreen>);
			Until(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle && UISceneManager.Instance.Current.Status == BasicUIState.Active, "screens still");
			Assert.False(Player.Scenes.Tap("OnClickComposition"), "the top bar out of reach under the list");
			TapUntil("OnHeroSelectClick", Current<HeroEnchantViewCtrl>);
			Tap("OnCellClick 2");
			Tap("OnCellClick 1");
			TapUntil("goEnchantButton", Current<HeroEnchantConfirm>);
			TapUntil("okButton", () => G.deckService.GetHeroByID(2).Level == 2);
			Assert.Equal(new[] { 200, 0 }, new[] { G.deckService.GetHeroByID(2).TotalExp, G.itemService.GetItemById(20).Amount });
			Assert.Equal(new ResourceSet(900, 900, 1000, 1000), G.city.Resource);

			bool done = false;
			Model.Instance.Login(() => done = true, false);
			Assert.True(LoginFixture.RunUntil(() => done), "logged in again");
			Assert.Equal(new long[] { 1, 0, 0, 2, 0 }, Deck(0));
			Assert.Equal(new long[] { 0, 0, 0, 1, 2 }, Deck(1).OrderBy(id => id));
			Assert.Equal(new[] { 2, 2, 0 }, new[] { G.deckService.DeckEnablePage, G.deckService.GetDecks().Length, G.playerService.VirtualMoney });
			Assert.Equal(new long[] { 1, 2 }, G.deckService.GetOwnHeroes().Select(h => h.person_hero_id).OrderBy(id => id));
			Assert.Equal(2, G.deckService.GetHeroByID(2).Level);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
