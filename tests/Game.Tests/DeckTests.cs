using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataModel;
using DataModel.TroopsClasses;
using DataModelImplements;
using Sisters;
using Xunit;
using ResourceSet = DataModel.ResourceSet;
using MergeEnchantResponse = DataModel.TroopsClasses.MergeEnchantResponse;

public class DeckTests
{
	static string NewDir() { return Path.Combine(Path.GetTempPath(), "DeckTests-" + Guid.NewGuid().ToString("N")); }

	static void Login()
	{
		bool done = false;
		Model.Instance.Login(() => done = true, false);
		Assert.True(LoginFixture.RunUntil(() => done), "logged in again");
	}

	// Takes the third hero out of the deck and saves it, so that it may be sold.
	static void ThirdHeroOutOfTheDeck()
	{
		Assert.True(G.deckService.SetHero(0, 2, null));
		bool done = false;
		G.deckService.SaveDeck(() => done = true);
		Assert.True(LoginFixture.RunUntil(() => done), "deck saved");
	}

	// A new Briton's deck holds its three heroes (1, 20, 21), each with the militia (INITIAL_SOLDIER_ID); the
	// soldier set in a slot is saved through /deck/set, and the next login brings the deck back.
	[Fact]
	public void DeckChangeReachesDeckSet()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			IHero[] heroes = G.deckService.ActiveDeck.GetHeroes().Where(h => h != null).ToArray();
			Assert.Equal(new[] { 1, 20, 21 }, heroes.Select(h => h.HeroMId));
			Assert.All(G.deckService.ActiveDeck.GetTroops().Take(3), t => Assert.Equal(21, t.SoldierTypeId));
			G.deckService.SetSoldier(0, 1, 20);
			Assert.True(G.deckService.IsChanged);
			bool saved = false;
			G.deckService.SaveDeck(() => saved = true);
			Assert.True(LoginFixture.RunUntil(() => saved), "deck saved");
			Assert.False(G.deckService.IsChanged);
			Login();
			Assert.Equal(20, G.deckService.ActiveDeck.GetTroops()[1].SoldierTypeId);
			Assert.Equal(heroes[1].person_hero_id, G.deckService.ActiveDeck.GetHeroes()[1].person_hero_id);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// A new player (1000 of each resource): the social points of a sold hero buy two training scrolls (item 20, 50 points each, 100 exp);
	// a merge of both into hero 1 at level 1 costs 50 food and 50 wood each (merge_cost_enchant_m
	// at MERGE_COST_RATE 1), and their 200 exp take it to level 2 (from 100 exp); /merge/enchant
	// takes the cost and uses the items.
	[Fact]
	public void MergeEnchantFollowsTheMasters()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			ThirdHeroOutOfTheDeck();
			bool done = false;
			G.deckService.SellHero(3, () => done = true);
			Assert.True(LoginFixture.RunUntil(() => done), "sold");
			done = false;
			G.shopService.Buy(21, 50, 2, r => done = true, null, null, null, null, null, null, null, null);
			Assert.True(LoginFixture.RunUntil(() => done), "bought");
			Assert.Equal(2, G.itemService.GetItemById(20).Amount);
			IHero hero = G.deckService.GetHeroByID(1);
			var items = new List<int> { 20, 20 };
			Assert.Equal(new ResourceSet(100, 100, 0, 0), G.deckService.GetMergeEnchantCost(hero, items));
			Assert.Equal(2, G.deckService.getMergeNextHeroLevel(hero, G.deckService.getMergeResultExp(items)));
			MergeEnchantResponse reply = null;
			G.deckService.MergeEnchant(1, items, r => reply = r, null);
			Assert.True(LoginFixture.RunUntil(() => reply != null), "merged");
			Assert.Equal(new ResourceSet(900, 900, 1000, 1000), G.city.Resource);
			Assert.Equal(new[] { 2, 200 }, new[] { G.deckService.GetHeroByID(1).Level, G.deckService.GetHeroByID(1).TotalExp });
			Assert.Equal(0, G.itemService.GetItemById(20).Amount);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// A page is bought only below the most pages (MAX_DECK_ENABLE_PAGE 3) and with the gems it
	// costs (COST_DECK_ENABLE_PAGE 50); a new player holds 50, the test takes or gives the rest.
	[Theory]
	[InlineData(49, 0, BuyDeckStatus.NOT_ENOUGH_MONEY)]
	[InlineData(100, 2, BuyDeckStatus.MAX_DECK_OWNING)]
	public void DeckPageIsBoughtWithinTheLimit(int money, int bought, BuyDeckStatus status)
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			server.Give(DeviceInfo.Instance.PersonId, money - 50, ResourceSet.Empty);
			LoginFixture.PastTutorial();
			for (int i = 0; i < bought; i++) {
				Assert.Equal(BuyDeckStatus.OK, G.deckService.GetBuyDeckStatus());
				bool done = false;
				G.deckService.BuyDeck(() => done = true);
				Assert.True(LoginFixture.RunUntil(() => done), "page bought");
			}
			Assert.Equal(status, G.deckService.GetBuyDeckStatus());
			Assert.ThrowsAny<Exception>(() => G.deckService.BuyDeck(null));
			Login();
			Assert.Equal(new[] { 1 + bought, 1 + bought, money - 50 * bought }, new[] { G.deckService.DeckEnablePage, G.deckService.GetDecks().Length, G.playerService.VirtualMoney });
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// A hero taken out of the deck is sold through /hero/sell at its price (rarity 1 at level 1:
	// 1^B * C = 100): the game and the next login hold it no more, and the social points.
	[Fact]
	public void SoldHeroIsPaidInSocialPoints()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			Assert.Equal(SellHeroStatus.HERO_IS_IN_DECK, G.deckService.GetSellHeroStatus(3));
			ThirdHeroOutOfTheDeck();
			Assert.Equal(SellHeroStatus.OK, G.deckService.GetSellHeroStatus(3));
			bool done = false;
			G.deckService.SellHero(3, () => done = true);
			Assert.True(LoginFixture.RunUntil(() => done), "sold");
			Assert.Null(G.deckService.GetHeroByID(3));
			Assert.Equal(100, G.playerService.SocialPoint);
			Login();
			Assert.Equal(new long[] { 1, 2 }, G.deckService.GetOwnHeroes().Select(h => h.person_hero_id).OrderBy(id => id));
			Assert.Equal(100, G.playerService.SocialPoint);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
