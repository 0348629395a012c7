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
	// Two heroes of the Britons (levels 1-3 at 0, 100, 250 exp, cap 3), item 501 that gives 150
	// exp in a merge, a level 1 merge costing 100 food and 200 wood an item, and the merge
	// parameters: great 10 %, ultimate 5 %, all rates 1.
	const string Rows = @"
INSERT INTO hero_m (hero_m_id, name, description, rarity, civilization_m_id, skill_m_id, graphic, hero_animation, horse_model_type, horse_texture_type, voice_se) VALUES
  (1, '', '', 1, 1, NULL, '', '', 0, 0, '1'), (2, '', '', 1, 1, NULL, '', '', 0, 0, '2');
INSERT INTO initial_heroes_m (civilization_m_id, sort_id, hero_m_id) VALUES (1, 1, 1), (1, 2, 2);
INSERT INTO hero_level_m (hero_m_id, level, level_exp, next_level_exp, max_number_of_soldier, sortie_time, soldier_category, soldier_type, bonus_parameter1, parameter1_rate, bonus_parameter2, parameter2_rate, bonus_parameter3, parameter3_rate) VALUES
  (1, 1, 0, 100, 10, 0, 10, 10, 0, 0, 0, 0, 0, 0), (1, 2, 100, 250, 10, 0, 10, 10, 0, 0, 0, 0, 0, 0), (1, 3, 250, 500, 10, 0, 10, 10, 0, 0, 0, 0, 0, 0),
  (2, 1, 0, 100, 10, 0, 10, 10, 0, 0, 0, 0, 0, 0);
INSERT INTO hero_level_cap_m (rarity, level_cap_up_count, level_cap) VALUES (1, 0, 3);
INSERT INTO item_m (item_m_id, sort_id, name, description, use_message, effect_type, effect_value, effect_value2, graphic, thumbnail_graphic, atlas) VALUES (501, 1, '', '', '', 2, 150, 0, '', '', 0);
INSERT INTO merge_cost_enchant_m (hero_level, food, wood, stone, gold) VALUES (1, 100, 200, 0, 0);
UPDATE aoe_parameter SET parameter_value = 100000 WHERE parameter_key = 'MERGE_BONUS_PROBABILITY_GREAT';
UPDATE aoe_parameter SET parameter_value = 50000 WHERE parameter_key = 'MERGE_BONUS_PROBABILITY_ULTIMATE';
UPDATE aoe_parameter SET parameter_value = 1000000 WHERE parameter_key IN ('MERGE_BONUS_PROBABILITY_RATE', 'MERGE_COST_RATE', 'MERGE_EXP_RATE');
";

	static string NewDir() { return Path.Combine(Path.GetTempPath(), "DeckTests-" + Guid.NewGuid().ToString("N")); }

	static void Login()
	{
		bool done = false;
		Model.Instance.Login(() => done = true, false);
		Assert.True(LoginFixture.RunUntil(() => done), "logged in again");
	}

	// The soldier set in a slot is saved through /deck/set; the next login brings the deck back.
	[Fact]
	public void DeckChangeReachesDeckSet()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir, Rows);
			LoginFixture.PastTutorial();
			Assert.Equal(new long[] { 1, 2 }, G.deckService.ActiveDeck.GetHeroes().Where(h => h != null).Select(h => h.person_hero_id));
			G.deckService.SetSoldier(0, 1, 20);
			Assert.True(G.deckService.IsChanged);
			bool saved = false;
			G.deckService.SaveDeck(() => saved = true);
			Assert.True(LoginFixture.RunUntil(() => saved), "deck saved");
			Assert.False(G.deckService.IsChanged);
			Login();
			Assert.Equal(20, G.deckService.ActiveDeck.GetTroops()[1].SoldierTypeId);
			Assert.Equal(2, G.deckService.ActiveDeck.GetHeroes()[1].person_hero_id);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// Cost and odds follow the masters, halved and doubled while the events run; /merge/enchant
	// takes that cost, uses the items and levels the hero up with their exp.
	[Theory]
	[InlineData("", 200, 400, 0.15)]
	[InlineData("INSERT INTO aoe_parameter_override (id, parameter_key, parameter_value, start, end) VALUES (1, 'MERGE_COST_RATE', 500000, 0, 2000000000), (2, 'MERGE_BONUS_PROBABILITY_RATE', 2000000, 0, 2000000000);", 100, 200, 0.30)]
	public void MergeEnchantFollowsTheMasters(string events, int food, int wood, double rate)
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir, Rows + events);
			server.Give(DeviceInfo.Instance.PersonId, 0, ResourceSet.Empty, new PersonItem(501, 2));
			LoginFixture.PastTutorial();
			IHero hero = G.deckService.GetHeroByID(1);
			var items = new List<int> { 501, 501 };
			Assert.Equal(new ResourceSet(food, wood, 0, 0), G.deckService.GetMergeEnchantCost(hero, items));
#pragma warning disable 618
			Assert.Equal(rate, G.deckService.GetMergeEnchantSuccessRate(1, 2, null), 6);
#pragma warning restore 618
			MergeEnchantResponse reply = null;
			G.deckService.MergeEnchant(1, items, r => reply = r, null);
			Assert.True(LoginFixture.RunUntil(() => reply != null), "merged");
			Assert.Equal(new ResourceSet(1000 - food, 1000 - wood, 1000, 1000), G.city.Resource);
			Assert.Equal(new[] { 3, 300 }, new[] { G.deckService.GetHeroByID(1).Level, G.deckService.GetHeroByID(1).TotalExp });
			Assert.Equal(0, G.itemService.GetItemById(501).Amount);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// A page is bought only below the most pages and with the gems it costs (100).
	[Theory]
	[InlineData(1, 100, BuyDeckStatus.MAX_DECK_OWNING)]
	[InlineData(2, 99, BuyDeckStatus.NOT_ENOUGH_MONEY)]
	[InlineData(2, 100, BuyDeckStatus.OK)]
	public void DeckPageIsBoughtWithinTheLimit(int maxPages, int money, BuyDeckStatus status)
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir, "UPDATE aoe_constant SET constant_value = 100 WHERE constant_key = 'COST_DECK_ENABLE_PAGE';\n"
				+ "UPDATE aoe_constant SET constant_value = " + maxPages + " WHERE constant_key = 'MAX_DECK_ENABLE_PAGE';\n");
			server.Give(DeviceInfo.Instance.PersonId, money, ResourceSet.Empty);
			LoginFixture.PastTutorial();
			Assert.Equal(status, G.deckService.GetBuyDeckStatus());
			if (status != BuyDeckStatus.OK) Assert.ThrowsAny<Exception>(() => G.deckService.BuyDeck(null));
			if (status != BuyDeckStatus.OK) return;
			bool bought = false;
			G.deckService.BuyDeck(() => bought = true);
			Assert.True(LoginFixture.RunUntil(() => bought), "page bought");
			Login();
			Assert.Equal(new[] { 2, 2, 0 }, new[] { G.deckService.DeckEnablePage, G.deckService.GetDecks().Length, G.playerService.VirtualMoney });
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// A hero taken out of the deck is sold through /hero/sell at its price (HERO_SELL_CALC_C 100 for
	// rarity 1 at level 1): the game and the next login hold it no more, and the social points.
	[Fact]
	public void SoldHeroIsPaidInSocialPoints()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir, Rows + "UPDATE aoe_constant SET constant_value = 100000000 WHERE constant_key = 'HERO_SELL_CALC_C';\n");
			LoginFixture.PastTutorial();
			Assert.True(G.deckService.SetHero(0, 1, null));
			bool done = false;
			G.deckService.SaveDeck(() => done = true);
			Assert.True(LoginFixture.RunUntil(() => done), "deck saved");
			Assert.Equal(SellHeroStatus.OK, G.deckService.GetSellHeroStatus(2));
			done = false;
			G.deckService.SellHero(2, () => done = true);
			Assert.True(LoginFixture.RunUntil(() => done), "sold");
			Assert.Null(G.deckService.GetHeroByID(2));
			Assert.Equal(100, G.playerService.SocialPoint);
			Login();
			Assert.Equal(new long[] { 1 }, G.deckService.GetOwnHeroes().Select(h => h.person_hero_id));
			Assert.Equal(100, G.playerService.SocialPoint);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
