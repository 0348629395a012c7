/*
 * Keeps the player's heroes in a map keyed by person hero id, and the decks as editable entries
 * whose slots point into that map. Deck edits only change those entries and raise IsChanged;
 * ToSister turns them back into the server's form for SaveDeck, and CreateDeckFromSister rebuilds
 * them from a server list. Because that rebuild looks hero ids up in the map, the constructor
 * loads heroes before decks. Hero changes go through UpdateHero so that every deck slot holding
 * the hero follows. Merge costs, exp and chances are read from the masters on each call and scaled
 * by CurrentRate, which checks for a running event at the current clock time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using DataModel.MergeValidation;
using DataModel.TroopsClasses;
using DataModelRemote;
using Sisters;
using MergeEnchantResponse = DataModel.TroopsClasses.MergeEnchantResponse;
using ResourceSet = DataModel.ResourceSet;

namespace DataModelImplements
{
	/// <summary>
	/// The player's heroes and decks. Deck edits stay local (IsChanged) until SaveDeck sends them
	/// to /deck/set; buying a deck page, merge enchant and hero sale go to the server at once.
	/// Merge costs come from merge_cost_enchant_m / merge_cost_m, the merge rates from the
	/// parameter masters, overridden while a merge event runs.
	/// </summary>
	public class DeckService : IDeckService
	{
		/// <summary>
		/// Override keys looked up in G.parameterOverride; each one pairs with the G.parameter
		/// field of the same name that CurrentRate falls back to.
		/// </summary>
		private const string MERGE_PROBABILITY_KEY = "MERGE_BONUS_PROBABILITY_RATE";
		private const string MERGE_EXP_KEY = "MERGE_EXP_RATE";
		private const string MERGE_COST_KEY = "MERGE_COST_RATE";

		/// <summary>
		/// One deck as edited locally. Slot 0 is the leader, and slot i's hero leads Soldiers[i]. A
		/// soldier id of 0 means the slot has no soldier. Both arrays always hold DECK_MEMBER_COUNT
		/// entries.
		/// </summary>
		private class DeckEntry
		{
			public long Id;
			public string Name;
			public int PageId;
			public Hero[] Heroes = new Hero[Constants.DECK_MEMBER_COUNT];
			public int[] Soldiers = new int[Constants.DECK_MEMBER_COUNT];
			/// <summary>
			/// Builds a new Deck on every call, so callers get a value made at that moment rather
			/// than the entry itself.
			/// </summary>
			public Deck ToDeck() { return new Deck(Id, Name, Heroes, Soldiers); }
		}

		/// <summary>
		/// Owned heroes keyed by person_hero_id. Deck slots reference these same Hero objects,
		/// which is why UpdateHero also walks the decks.
		/// </summary>
		private readonly Dictionary<long, Hero> heroes = new Dictionary<long, Hero>();
		/// <summary>
		/// Ordered by page_id as CreateDeckFromSister sorts them; favoriteIndex and every deckIndex
		/// argument are positions in this list.
		/// </summary>
		private List<DeckEntry> decks = new List<DeckEntry>();
		/// <summary>
		/// The last list taken as the server's state (from the constructor, a successful save or
		/// BuyDeck); ResetQueue rebuilds from it.
		/// </summary>
		private List<PersonBattleDeck> saved;
		private int favoriteIndex;
		/// <summary>
		/// The stored merge bonus from the constructor. GetMergeEnchantSuccessRate adds it to the
		/// chance, and the gauge shows it capped at 1.
		/// </summary>
		private int mergeSuccessBonus;

		public DeckService(List<PersonBattleDeck> decks, List<PersonHero> heroes, int deckEnablePage, int mergeSuccessBonus)
		{
			// A null hero or deck list counts as empty.
			foreach (PersonHero h in heroes ?? new List<PersonHero>())
			{
				this.heroes[h.id] = new Hero(h);
			}
			DeckEnablePage = deckEnablePage;
			this.mergeSuccessBonus = mergeSuccessBonus;
			// Must run after the heroes are loaded, since deck slots are resolved against the
			// heroes map.
			CreateDeckFromSister(decks ?? new List<PersonBattleDeck>());
		}

		#region static helpers
		public static Dictionary<SoldierType, SoldierCategory> BattleSoldierCategory
		{
			get { return G.technologyMRepos.getBattleSoldierCategory(); }
		}

		/// <summary>
		/// A hero's bonus works on the soldiers of its category, or on all with category all.
		/// </summary>
		public static bool IsEffectHeroSoldier(IHero hero, BattleSoldierMaster master)
		{
			// Soldier types missing from BattleSoldierCategory never match a hero of a specific
			// category; they match only heroes of category all.
			if (hero == null || master == null) return false;
			if (hero.SoldierCategory == SoldierCategory.all) return true;
			SoldierCategory category;
			return BattleSoldierCategory.TryGetValue(master.soldier_type, out category) && category == hero.SoldierCategory;
		}

		/// <summary>
		/// A soldier whose type differs from its category and whose technology belongs to one
		/// civilization only is a unique soldier; the others go by their category.
		/// </summary>
		public static SoldierGroupType? GetSoldierGroup(ISoldier soldier)
		{
			ITechnology tech = soldier.Technology;
			// The category and type enums are compared by their numeric values. A soldier whose
			// type number equals its category number is never unique, whatever its technology.
			if ((int)soldier.SoldierCategory != (int)soldier.SoldierType && tech != null && tech.BelongsToCivilizations.Count() == 1)
			{
				return SoldierGroupType.unique;
			}
			return ToGroup(soldier.SoldierCategory);
		}

		private static SoldierGroupType? ToGroup(SoldierCategory category)
		{
			// Categories without a case here, such as one that is neither militia, spear_man,
			// cavalry nor archer, give no group (null). GetSoldierGroup then matches no group
			// filter.
			switch (category)
			{
				case SoldierCategory.militia: return SoldierGroupType.swordsman;
				case SoldierCategory.spear_man: return SoldierGroupType.spear_man;
				case SoldierCategory.cavalry: return SoldierGroupType.cavalry;
				case SoldierCategory.archer: return SoldierGroupType.archer;
				default: return null;
			}
		}

		/// <summary>
		/// The recommendation coefficients are stored as integers in G.constant; Permillion.ToRate
		/// turns them into rate multipliers.
		/// </summary>
		private static double Coef(int permillion) { return Permillion.ToRate(permillion); }

		/// <summary>
		/// Weighted sum of six soldier stats. For example, with an HP weight of 1 and an attack
		/// weight of 2, and the other weights at zero, a soldier with 100 HP and 30 attack scores
		/// 160.
		/// </summary>
		private static double SoldierScore(ISoldier s)
		{
			var c = G.constant;
			return Coef(c.RECOMMEND_DECK_COEFFICIENT_SOLDIER_HP) * s.Health + Coef(c.RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK) * s.Attack
				+ Coef(c.RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_MELEE) * s.Defense + Coef(c.RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_RANGED) * s.RangeDefense
				+ Coef(c.RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK_RANGE) * s.MaxAttackRange + Coef(c.RECOMMEND_DECK_COEFFICIENT_SOLDIER_SPEED) * s.MoveSpeed;
		}

		/// <summary>
		/// The stat part is scaled by the number of soldiers the hero leads. For example, weights
		/// of 1 on HP and attack, 50 HP, 10 attack and 4 soldiers give 240. A hero with a main
		/// skill adds the skill weight times its level; one without adds nothing.
		/// </summary>
		private static double HeroScore(IHero h)
		{
			var c = G.constant;
			return h.NumberOfSoldier * (Coef(c.RECOMMEND_DECK_COEFFICIENT_HERO_HP) * h.EffectHpValue + Coef(c.RECOMMEND_DECK_COEFFICIENT_HERO_ATK) * h.EffectAttackPowerValue
				+ Coef(c.RECOMMEND_DECK_COEFFICIENT_HERO_DEF_MELEE) * h.EffectDefensePowerValue + Coef(c.RECOMMEND_DECK_COEFFICIENT_HERO_DEF_RANGED) * h.EffectRangeDefensePowerValue)
				+ (h.MainSkillId.HasValue ? Coef(c.RECOMMEND_DECK_COEFFICIENT_HERO_SKILL) * h.Level : 0);
		}

		/// <summary>
		/// Orders soldiers by the chosen column; equal ones by id, descending.
		/// </summary>
		public static IEnumerable<ISoldier> SortSoldiers(IEnumerable<ISoldier> soldiers, SoldierSortType sortType)
		{
			Func<ISoldier, double> key;
			bool desc = true;
			switch (sortType)
			{
				// SortAsc orders by id ascending, but the tie-break below still runs by id
				// descending; with unique ids it never comes into play.
				case SoldierSortType.SortAsc: key = s => s.ID; desc = false; break;
				case SoldierSortType.HPAsc: desc = false; key = s => s.Health; break;
				case SoldierSortType.HPDesc: key = s => s.Health; break;
				case SoldierSortType.AttackAsc: desc = false; key = s => s.Attack; break;
				case SoldierSortType.AttackDesc: key = s => s.Attack; break;
				case SoldierSortType.DefenceAsc: desc = false; key = s => s.Defense; break;
				case SoldierSortType.DefenceDesc: key = s => s.Defense; break;
				case SoldierSortType.RangeDefenceAsc: desc = false; key = s => s.RangeDefense; break;
				case SoldierSortType.RangeDefenceDesc: key = s => s.RangeDefense; break;
				case SoldierSortType.MoveSpeedAsc: desc = false; key = s => s.MoveSpeed; break;
				case SoldierSortType.MoveSpeedDesc: key = s => s.MoveSpeed; break;
				case SoldierSortType.MaxAttackRangeAsc: desc = false; key = s => s.MaxAttackRange; break;
				case SoldierSortType.MaxAttackRangeDesc: key = s => s.MaxAttackRange; break;
				case SoldierSortType.AttackSpeedAsc: desc = false; key = s => s.AttackSpeed; break;
				case SoldierSortType.AttackSpeedDesc: key = s => s.AttackSpeed; break;
				case SoldierSortType.PreparationTimeAsc: desc = false; key = s => s.SoldierMaster.period_produce_sec; break;
				case SoldierSortType.PreparationTimeDesc: key = s => s.SoldierMaster.period_produce_sec; break;
				case SoldierSortType.Recommendation: key = SoldierScore; break;
				// Any other sort type, such as IDDesc, falls back to id descending.
				default: key = s => s.ID; break;
			}
			var ordered = desc ? soldiers.OrderByDescending(key) : soldiers.OrderBy(key);
			// Materialized with ToList so the lambdas and the source are evaluated once, not on
			// every enumeration by the caller.
			return ordered.ThenByDescending(s => s.ID).ToList();
		}
		#endregion

		#region decks
		public int DeckEnablePage { get; private set; }
		public int FavoriteIndex { get { return favoriteIndex; } }
		public bool IsChanged { get; private set; }
		public int DisplayStatus { get; set; }
		public int SoldierListDisplayStatus { get; set; }

		/// <summary>
		/// Requires at least one deck; with an empty list the index throws.
		/// </summary>
		public Deck ActiveDeckInternal { get { return decks[favoriteIndex].ToDeck(); } }
		public IDeck ActiveDeck { get { return ActiveDeckInternal; } }

		public IDeck[] GetDecks()
		{
			// A new array of fresh Deck values on each call, in page order.
			return decks.Select(d => (IDeck)d.ToDeck()).ToArray();
		}

		/// <summary>
		/// Takes the decks as the server holds them; pending edits are dropped.
		/// </summary>
		public void CreateDeckFromSister(List<PersonBattleDeck> sisters)
		{
			// Kept by reference as the server state for ResetQueue.
			saved = sisters;
			decks = new List<DeckEntry>();
			// Reset before the loop, so with no deck flagged is_favorite the first deck by page
			// becomes the favorite. With several flagged, the last one in page order wins.
			favoriteIndex = 0;
			foreach (PersonBattleDeck d in sisters.OrderBy(d => d.page_id))
			{
				DeckEntry e = new DeckEntry { Id = d.id, Name = d.name, PageId = d.page_id };
				foreach (PersonBattleDeckDetail detail in d.hero_list ?? new List<PersonBattleDeckDetail>())
				{
					// Slots outside 0..DECK_MEMBER_COUNT-1 are skipped rather than failing the
					// whole list.
					if (detail.order_id < 0 || detail.order_id >= Constants.DECK_MEMBER_COUNT) continue;
					Hero h;
					// A hero id that is not owned leaves the slot empty, but its soldier id is
					// still copied below.
					e.Heroes[detail.order_id] = heroes.TryGetValue(detail.hero_id, out h) ? h : null;
					e.Soldiers[detail.order_id] = detail.soldier_id;
				}
				if (d.is_favorite) favoriteIndex = decks.Count;
				decks.Add(e);
			}
			// A rebuild always matches the given list, so nothing is pending afterwards.
			IsChanged = false;
		}

		public List<PersonBattleDeck> ToSister()
		{
			var list = new List<PersonBattleDeck>();
			for (int i = 0; i < decks.Count; i++)
			{
				DeckEntry e = decks[i];
				var details = new List<PersonBattleDeckDetail>();
				for (int m = 0; m < Constants.DECK_MEMBER_COUNT; m++)
				{
					// Every slot is sent, including empty ones, which carry hero id 0 and their
					// order index m, so the server gets a full DECK_MEMBER_COUNT entries per deck.
					details.Add(new PersonBattleDeckDetail(e.Heroes[m] != null ? e.Heroes[m].person_hero_id : 0, e.Soldiers[m], m));
				}
				// Exactly one deck is flagged favorite, the one at favoriteIndex.
				list.Add(new PersonBattleDeck(e.Id, e.Name, e.PageId, i == favoriteIndex, details));
			}
			return list;
		}

		public void SetFavoriteIndex(int favoriteIndex)
		{
			// Only decks on enabled pages can be chosen. For example, with 3 decks but
			// DeckEnablePage 2, indexes 0 and 1 are accepted and 2 is ignored. Choosing the
			// current favorite again leaves IsChanged untouched.
			if (favoriteIndex < 0 || favoriteIndex >= Math.Min(DeckEnablePage, decks.Count) || favoriteIndex == this.favoriteIndex) return;
			this.favoriteIndex = favoriteIndex;
			IsChanged = true;
		}

		public DeckNameStatus GetStatusDeckName(string name)
		{
			// A name of only whitespace counts as empty, just like null or "".
			if (string.IsNullOrEmpty(name) || name.Trim().Length == 0) return DeckNameStatus.Empty;
			if (G.textService.GetTextingStatus(name, TextType.DEFAULT).Status == TextStatus.LONG) return DeckNameStatus.TooLong;
			return DeckNameStatus.Available;
		}

		public void ChangeActiveDeckName(string name)
		{
			DeckNameStatus status = GetStatusDeckName(name);
			// Callers are expected to check GetStatusDeckName first; an invalid name throws, with
			// the status name as the message.
			if (status != DeckNameStatus.Available) throw new Exception(status.ToString());
			// Renames the favorite deck, not one chosen by index.
			decks[favoriteIndex].Name = name;
			IsChanged = true;
		}

		/// <summary>
		/// Puts the hero in the slot (moving it from another slot of the deck) or empties the slot
		/// with null; the leader slot cannot be emptied. A hero new to a slot without soldiers gets
		/// the best soldier for it.
		/// </summary>
		public bool SetHero(int deckIndex, int memberIndex, IHero hero)
		{
			// Out-of-range indexes return false here, while SetSoldier throws for the same input.
			if (deckIndex < 0 || deckIndex >= decks.Count || memberIndex < 0 || memberIndex >= Constants.DECK_MEMBER_COUNT) return false;
			DeckEntry e = decks[deckIndex];
			if (hero == null)
			{
				// Refused so that the leader slot is never emptied directly.
				if (memberIndex == 0) return false;
				e.Heroes[memberIndex] = null;
				e.Soldiers[memberIndex] = 0;
				IsChanged = true;
				return true;
			}
			Hero h;
			// Only owned heroes can be placed. The map's own Hero instance is stored, not the
			// object passed in.
			if (!heroes.TryGetValue(hero.person_hero_id, out h)) return false;
			for (int i = 0; i < e.Heroes.Length; i++)
			{
				// If the hero already sits in another slot of this deck, it swaps with whatever
				// occupies the target slot. Example: deck [A, B, C], SetHero(d, 1, A) gives [B, A,
				// C]. Soldiers stay with their slots, not with the heroes.
				if (i != memberIndex && e.Heroes[i] != null && e.Heroes[i].person_hero_id == h.person_hero_id)
				{
					// Moving the leader to an empty slot would leave slot 0 empty, so it is
					// refused. Example: [A, B, null], SetHero(d, 2, A) returns false and nothing
					// changes.
					if (i == 0 && e.Heroes[memberIndex] == null) return false;
					e.Heroes[i] = e.Heroes[memberIndex];
				}
			}
			e.Heroes[memberIndex] = h;
			// A slot keeps its soldier when a hero replaces another; only a slot with no soldier
			// gets the recommended one.
			if (e.Soldiers[memberIndex] == 0) e.Soldiers[memberIndex] = GetRecommendedSoldier(h);
			IsChanged = true;
			return true;
		}

		public void SetSoldier(int deckIndex, int memberIndex, int soldierTypeId, SoldierSortType sortType = SoldierSortType.IDDesc)
		{
			// The soldier id is stored as given, with no check that the hero or the city can use
			// it.
			if (deckIndex < 0 || deckIndex >= decks.Count || memberIndex < 0 || memberIndex >= Constants.DECK_MEMBER_COUNT) throw new ArgumentOutOfRangeException();
			decks[deckIndex].Soldiers[memberIndex] = soldierTypeId;
			IsChanged = true;
		}

		/// <summary>
		/// Technology reset takes the soldiers away, so every hero falls back to the first soldier.
		/// </summary>
		public void ResetDecksSoldier()
		{
			foreach (DeckEntry e in decks)
			{
				for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
				{
					// Slots with a hero get INITIAL_SOLDIER_ID; empty slots get 0, so the rule
					// that an empty slot has no soldier still holds.
					e.Soldiers[i] = e.Heroes[i] != null ? G.constant.INITIAL_SOLDIER_ID : 0;
				}
			}
			IsChanged = true;
		}

		/// <summary>
		/// The best heroes by the recommendation coefficients, each with the best soldier it leads.
		/// </summary>
		public void SetRecommendedDeck()
		{
			// Rewrites the favorite deck only, replacing all of its slots.
			DeckEntry e = decks[favoriteIndex];
			// Highest HeroScore first; equal scores go to the larger person_hero_id. With fewer
			// heroes than slots, the remaining slots are left empty with soldier 0.
			List<Hero> best = heroes.Values.OrderByDescending(HeroScore).ThenByDescending(h => h.person_hero_id).Take(Constants.DECK_MEMBER_COUNT).ToList();
			for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
			{
				e.Heroes[i] = i < best.Count ? best[i] : null;
				e.Soldiers[i] = i < best.Count ? GetRecommendedSoldier(best[i]) : 0;
			}
			IsChanged = true;
		}

		private int GetRecommendedSoldier(Hero hero)
		{
			// The list comes back sorted by SoldierScore, best first, so FirstOrDefault picks the
			// best candidate.
			IList<ISoldier> soldiers = GetSelectableSoldiers(SoldierSortType.Recommendation);
			// Prefers the best soldier the hero's bonus applies to, then the best of any kind. If
			// the city has no selectable soldier at all, INITIAL_SOLDIER_ID is used.
			ISoldier s = soldiers.FirstOrDefault(x => IsEffectHeroSoldier(hero, x.SoldierMaster)) ?? soldiers.FirstOrDefault();
			return s != null ? s.ID : G.constant.INITIAL_SOLDIER_ID;
		}

		public SoldierGroupType? GetSoldierGroupType(SoldierCategory soldierCategory)
		{
			return ToGroup(soldierCategory);
		}

		public void SaveDeck(Action callback, bool isInteriorSave = true)
		{
			// The snapshot is taken when the call is made. On success, saved becomes exactly what
			// was sent.
			List<PersonBattleDeck> sisters = ToSister();
			// Nothing happens locally until the server answers; on failure, IsChanged and saved
			// keep their values.
			Action send = () => G.deckServiceRemote.DeckSet(new DeckSetRequest(sisters), G.objectiveService.PreAchievedIdsForServerCheck, res =>
			{
				saved = sisters;
				IsChanged = false;
				UpdateStatistics(res.objective_statistics);
				if (callback != null) callback();
			});
			// With isInteriorSave the send is passed to the interior save instead of being run
			// directly here.
			if (isInteriorSave) G.interiorServiceRemote.Save(send);
			else send();
		}

		private static void UpdateStatistics(List<PersonObjectiveStatistic> statistics)
		{
			// A null statistics list is treated as empty.
			foreach (PersonObjectiveStatistic s in statistics ?? new List<PersonObjectiveStatistic>())
			{
				G.objectiveService.UpdateObjectiveCriteriaTotal(s.ObjectiveGroup, s.TotalValue);
			}
		}

		/// <summary>
		/// Drops the edits not yet saved.
		/// </summary>
		public void ResetQueue()
		{
			// Restores the decks, names and favorite from saved, so every edit since the last
			// confirmed state is lost, and IsChanged becomes false.
			CreateDeckFromSister(saved);
		}

		public int ReleaseCost { get { return G.constant.COST_DECK_ENABLE_PAGE; } }

		public BuyDeckStatus GetBuyDeckStatus()
		{
			// The page limit is checked before money, so a player at the limit gets
			// MAX_DECK_OWNING even without enough money.
			if (DeckEnablePage >= G.constant.MAX_DECK_ENABLE_PAGE) return BuyDeckStatus.MAX_DECK_OWNING;
			if (G.playerService.VirtualMoney < ReleaseCost) return BuyDeckStatus.NOT_ENOUGH_MONEY;
			return BuyDeckStatus.OK;
		}

		/// <summary>
		/// Opens one more deck page; decks the server adds join those held, whose edits stay.
		/// </summary>
		public void BuyDeck(Action callback)
		{
			BuyDeckStatus status = GetBuyDeckStatus();
			// The status goes out as the exception message; callers are expected to check
			// GetBuyDeckStatus first.
			if (status != BuyDeckStatus.OK) throw new Exception(status.ToString());
			G.deckServiceRemote.DeckBuyEnablePage(new DeckBuyEnablePageRequest(), res =>
			{
				DeckEnablePage = res.person.deck_enable_page;
				G.playerService.UpdatePossession(res.possession);
				// CreateDeckFromSister clears IsChanged and resets the favorite, so both are saved
				// here and put back afterwards.
				bool changed = IsChanged;
				List<PersonBattleDeck> mine = ToSister();
				foreach (PersonBattleDeck d in res.decks ?? new List<PersonBattleDeck>())
				{
					// Only decks whose id is not held yet are added, and their favorite flag is
					// cleared so the current favorite stays the only one.
					if (mine.All(m => m.id != d.id)) { d.is_favorite = false; mine.Add(d); }
				}
				int favorite = favoriteIndex;
				CreateDeckFromSister(mine);
				favoriteIndex = favorite;
				IsChanged = changed;
				if (callback != null) callback();
			});
		}

		public IList<IDeckPassiveEffect> GetDeckPassiveEffectList()
		{
			ICivilization civ = G.playerCivilization.CurrentCivilization;
			var list = new List<IDeckPassiveEffect>();
			var civEffects = new List<DeckCivPassiveEffect>();
			// Civilization effects for the current civilization and age that are rate values are
			// merged per (soldier category, ability). Their values are summed, and each group
			// takes the smallest effect_id. For example, two attack effects for cavalry become one
			// entry holding the sum.
			foreach (var g in G.technologyMRepos.GetAllCivilizationBattleSoldierStrengthenMaster(civ.CivilizationID, civ.Age).Where(m => m.IsRateValue)
				.GroupBy(m => new { m.soldier_category, m.ability_type }))
			{
				civEffects.Add(new DeckCivPassiveEffect(g.Min(m => m.effect_id), DeckPassiveSource.Civilization, g.Key.ability_type, g.Key.soldier_category, Permillion.ToRate(g.Sum(m => m.EffectValue))));
			}
			civEffects.Sort();
			// Civilization entries come first in the result, sorted among themselves; technology
			// entries follow.
			list.AddRange(civEffects.Cast<IDeckPassiveEffect>());

			List<int> techs = G.technologyTree.UnlockedTechnologies;
			var techEffects = new List<DeckTechPassiveEffect>();
			// Technology effects are grouped the same way, once by soldier category and once by
			// soldier type. Both kinds go into one list, which is sorted together.
			foreach (var g in G.technologyMRepos.GetUnlockedTechnologyBattleSoldierStrengthenMaster(techs).Where(m => m.IsRateValue).GroupBy(m => new { m.soldier_category, m.ability_type }))
			{
				techEffects.Add(new DeckTechPassiveEffect(DeckPassiveSource.Technology, g.Key.ability_type, g.Key.soldier_category, Permillion.ToRate(g.Sum(m => m.EffectValue))));
			}
			foreach (var g in G.technologyMRepos.GetUnlockedTechnologyBattleSoldierTypeStrengthenMaster(techs).Where(m => m.IsRateValue).GroupBy(m => new { m.soldier_type, m.ability_type }))
			{
				techEffects.Add(new DeckTechPassiveEffect(DeckPassiveSource.Technology, g.Key.ability_type, g.Key.soldier_type, Permillion.ToRate(g.Sum(m => m.EffectValue))));
			}
			techEffects.Sort();
			list.AddRange(techEffects.Cast<IDeckPassiveEffect>());
			return list;
		}
		#endregion

		#region heroes
		[Obsolete("FIXME: omit")]
		public int MaxOwningHeroLimit
		{
			get { throw new NotSupportedException("no master limits the heroes owned"); }
		}

		/// <summary>
		/// Returns null for an id that is not owned.
		/// </summary>
		public IHero GetHeroByID(long id)
		{
			Hero h;
			return heroes.TryGetValue(id, out h) ? h : null;
		}

		public void AddHero(PersonHero hero)
		{
			// An existing entry with the same id is replaced. Deck slots still point to the old
			// object; UpdateHero is the path that updates them.
			heroes[hero.id] = new Hero(hero);
			List<long> fresh = G.personDataService.NewHeroes ?? new List<long>();
			// The id is added only once. The list is written back so that a list created here,
			// when NewHeroes was null, is stored.
			if (!fresh.Contains(hero.id))
			{
				fresh.Add(hero.id);
				G.personDataService.NewHeroes = fresh;
			}
		}

		/// <summary>
		/// Replaces the held hero (and its place in the decks) by the new state.
		/// </summary>
		public void UpdateHero(IHero hero)
		{
			// An IHero that is not a Hero is rebuilt from its id, master id, level, exp, cap count
			// and creation time; anything else it carries is not copied.
			Hero h = hero as Hero ?? new Hero(hero.person_hero_id, hero.HeroMId, hero.Level, hero.TotalExp, hero.LevelCapUpCount, hero.CreatedAt);
			heroes[h.person_hero_id] = h;
			// Deck slots hold Hero references, so each slot with the same person_hero_id is
			// pointed at the new object. IsChanged is not raised because the deck's hero ids stay
			// the same.
			foreach (DeckEntry e in decks)
			{
				for (int i = 0; i < e.Heroes.Length; i++)
				{
					if (e.Heroes[i] != null && e.Heroes[i].person_hero_id == h.person_hero_id) e.Heroes[i] = h;
				}
			}
		}

		/// <summary>
		/// A hero won twice breaks its limit (or arrives new); one beyond that turns into social
		/// points.
		/// </summary>
		public void UpdateMergeHeroAndSocialPoint(LimitBreakResult limitBreakResult)
		{
			if (limitBreakResult.person_hero != null)
			{
				// A known id updates the hero in place and in the decks; an unknown id is added
				// and marked as new.
				if (heroes.ContainsKey(limitBreakResult.person_hero.id)) UpdateHero(new Hero(limitBreakResult.person_hero));
				else AddHero(limitBreakResult.person_hero);
			}
			if (limitBreakResult.rewards != null && limitBreakResult.rewards.social_point != null)
			{
				// The social point total is set to the reward's after value, not added to.
				G.playerService.SocialPoint = limitBreakResult.rewards.social_point.after;
			}
		}

		public bool HasNewHero()
		{
			List<long> fresh = G.personDataService.NewHeroes;
			// Ids of heroes no longer owned, for example sold ones, do not count, so they leave no
			// mark.
			return fresh != null && fresh.Any(id => heroes.ContainsKey(id));
		}

		public void ReadNewHeroes()
		{
			List<long> fresh = G.personDataService.NewHeroes;
			// Writes an empty list only when there was something to clear.
			if (fresh != null && fresh.Count > 0) G.personDataService.NewHeroes = new List<long>();
		}

		public IList<HeroListSkillFilteringMaster> GetHeroListSkillFilters()
		{
			return G.unitMRepos.GetHeroListSkillFilteringMasters().OrderBy(m => m.sort).ThenBy(m => m.id).ToList();
		}

		public IList<IHero> GetOwnHeroes(HeroSortType heroSortType = default(HeroSortType), SoldierCategory? soldierCategory = null, HeroListSkillFilteringMaster skillFilter = null, IHero ignoreFilteringHero = null)
		{
			IEnumerable<Hero> list = heroes.Values;
			// The ignored hero passes both filters, but only if it is owned, since the list starts
			// from the heroes map.
			if (soldierCategory.HasValue) list = list.Where(h => h.SoldierCategory == soldierCategory.Value || IsSame(h, ignoreFilteringHero));
			if (skillFilter != null)
			{
				var skills = new HashSet<int>(G.unitMRepos.GetHeroListSkillFilteringSettingMasters(skillFilter.id).Select(s => s.skill_m_id));
				// Heroes without a main skill never pass the skill filter, apart from the ignored
				// hero.
				list = list.Where(h => (h.MainSkillId.HasValue && skills.Contains(h.MainSkillId.Value)) || IsSame(h, ignoreFilteringHero));
			}
			return SortHeroes(list, heroSortType).Cast<IHero>().ToList();
		}

		private static bool IsSame(IHero a, IHero b)
		{
			return b != null && a.person_hero_id == b.person_hero_id;
		}

		private static IEnumerable<Hero> SortHeroes(IEnumerable<Hero> list, HeroSortType sortType)
		{
			Func<Hero, double> key;
			bool desc = true;
			switch (sortType)
			{
				case HeroSortType.LevelAsc: desc = false; key = h => h.Level; break;
				case HeroSortType.LevelDesc: key = h => h.Level; break;
				case HeroSortType.HPDesc: key = h => h.EffectHpValue; break;
				case HeroSortType.AttackDesc: key = h => h.EffectAttackPowerValue; break;
				case HeroSortType.DefenceDesc: key = h => h.EffectDefensePowerValue; break;
				case HeroSortType.RangeDefenceDesc: key = h => h.EffectRangeDefensePowerValue; break;
				case HeroSortType.NumberOfSoldierAsc: desc = false; key = h => h.NumberOfSoldier; break;
				case HeroSortType.NumberOfSoldierDesc: key = h => h.NumberOfSoldier; break;
				case HeroSortType.RarityAsc: desc = false; key = h => h.Rarity; break;
				case HeroSortType.RarityDesc: key = h => h.Rarity; break;
				case HeroSortType.StatusUpRateDesc: key = h => h.StatusUpRate; break;
				case HeroSortType.Recommendation: key = HeroScore; break;
				case HeroSortType.TotalBonusParameterRateAsc: desc = false; key = h => h.TotalBonusParameterRate; break;
				case HeroSortType.TotalBonusParameterRateDesc: key = h => h.TotalBonusParameterRate; break;
				case HeroSortType.CreatedAtAsc: desc = false; key = h => h.CreatedAt; break;
				case HeroSortType.CreatedAtDesc: key = h => h.CreatedAt; break;
				// Any other sort type orders by person_hero_id descending.
				default: key = h => h.person_hero_id; break;
			}
			var ordered = desc ? list.OrderByDescending(key) : list.OrderBy(key);
			// Equal keys are ordered by person_hero_id descending, so the order is stable between
			// calls.
			return ordered.ThenByDescending(h => h.person_hero_id);
		}

		public IList<IHero> GetSelectableHeroesForDeck(HeroSortType sortType = default(HeroSortType))
		{
			return GetOwnHeroes(sortType);
		}

		/// <summary>
		/// Soldiers the city can train or holds; one type only when soldierType is given, which
		/// isGetForced adds even when it is neither.
		/// </summary>
		public IList<ISoldier> GetSelectableSoldiers(SoldierSortType sortType = SoldierSortType.IDDesc, SoldierGroupType? group = null, SoldierType soldierType = SoldierType.none, bool isGetForced = false)
		{
			// Soldier types the city can train, joined with types it holds a count for. The set
			// keeps each id once.
			var ids = new HashSet<int>(G.city.GetAvailableSoldierTypeData().Select(s => s.SoldierTypeId));
			ids.UnionWith(G.city.GetSoldierCounts().Keys);
			// Ids without a soldier master are dropped.
			IEnumerable<ISoldier> soldiers = ids.Select(id => (ISoldier)new Soldier(id)).Where(s => s.SoldierMaster != null);
			if (soldierType != SoldierType.none)
			{
				soldiers = soldiers.Where(s => s.SoldierType == soldierType).ToList();
				// When isGetForced is set and the city has nothing of that type, soldiers of that
				// type are taken from the unlocked technologies instead.
				if (isGetForced && !soldiers.Any())
				{
					soldiers = G.technologyTree.UnlockedTechnologies.Select(t => G.unitMRepos.GetBattleSoldierMasterByTechnology(t))
						.Where(x => x != null && x.soldier_type == soldierType).Select(x => (ISoldier)new Soldier(x.id)).ToList();
				}
			}
			// The group filter runs after the type filter, so both can narrow the list.
			if (group.HasValue) soldiers = soldiers.Where(s => GetSoldierGroup(s) == group.Value);
			return SortSoldiers(soldiers, sortType).ToList();
		}

		public SellHeroStatus GetSellHeroStatus(long heroId)
		{
			IHero hero = GetHeroByID(heroId);
			// An unknown id throws instead of returning a status.
			if (hero == null) throw new Exception("no hero " + heroId);
			// Deck members cannot be sold; IsInDeck decides this.
			return hero.IsInDeck ? SellHeroStatus.HERO_IS_IN_DECK : SellHeroStatus.OK;
		}

		public void SellHero(long heroId, Action callback)
		{
			SellHeroes(new List<long> { heroId }, callback);
		}

		public void SellHeroes(IList<long> heroIds, Action callback)
		{
			// Every id is checked before the request goes out, so one hero in a deck stops the
			// whole sale and nothing is sent.
			foreach (long id in heroIds)
			{
				SellHeroStatus status = GetSellHeroStatus(id);
				if (status != SellHeroStatus.OK) throw new Exception(status.ToString());
			}
			G.deckServiceRemote.SellHero(new SellHeroRequest(heroIds), res =>
			{
				// Heroes are removed and the possession updated only after the server answers.
				foreach (long id in heroIds) heroes.Remove(id);
				G.playerService.UpdatePossession(res.possession);
				if (callback != null) callback();
			});
		}
		#endregion

		#region soldiers
		public BattleSoldierMaster GetSoldierMaster(int m_id)
		{
			return G.unitMRepos.GetBattleSoldierMaster(m_id);
		}

		public BattleSoldierGraphicMaster GetSoldierGraphicMaster(int m_id)
		{
			// The graphic depends on the current civilization as well as the soldier id.
			return G.unitMRepos.GetBattleSoldierGraphicMaster(m_id, G.playerCivilization.CurrentCivilization.CivilizationID);
		}

		/// <summary>
		/// The soldier as the master gives it, without technology or civilization effects.
		/// </summary>
		public ISoldier GetSoldierBasic(int soldierMId)
		{
			return new Soldier(soldierMId, false);
		}

		public ISoldier GetSoldier(int soldierMId)
		{
			// Unlike GetSoldierBasic, this uses the Soldier constructor's default for the second
			// argument.
			return new Soldier(soldierMId);
		}
		#endregion

		#region merge events
		private static AoeParameterOverride GetEvent(string key)
		{
			// Checked against G.Clock.Now on every call, so event state changes when an event
			// window opens or closes, without any refresh.
			return G.parameterOverride.GetAoeParameterOverride(key, G.Clock.Now);
		}

		/// <summary>
		/// The parameter's value now: the event's while one runs, otherwise the master's.
		/// </summary>
		private static double CurrentRate(string key, int masterValue)
		{
			AoeParameterOverride e = GetEvent(key);
			// Example: a master cost rate that makes 1.0 and an event override that makes 0.5
			// halve every merge cost while the event runs.
			return Permillion.ToRate(e != null ? e.parameter_value : masterValue);
		}

		public bool IsMergeBonusEventNow { get { return GetEvent(MERGE_PROBABILITY_KEY) != null; } }
		public bool IsMergeExpEventNow { get { return GetEvent(MERGE_EXP_KEY) != null; } }
		public bool IsMergeCostEventNow { get { return GetEvent(MERGE_COST_KEY) != null; } }
		/// <summary>
		/// True while any of the three merge events runs; MergeEnchant sends this flag with its
		/// request.
		/// </summary>
		public bool IsEventOpen { get { return IsMergeBonusEventNow || IsMergeExpEventNow || IsMergeCostEventNow; } }

		public MergeEvent GetMergeProbabilityRate() { return ToEvent(GetEvent(MERGE_PROBABILITY_KEY)); }
		public MergeEvent GetMergeExpEventRate() { return ToEvent(GetEvent(MERGE_EXP_KEY)); }
		public MergeEvent GetMergeCostEventParameter() { return ToEvent(GetEvent(MERGE_COST_KEY)); }

		private static MergeEvent ToEvent(AoeParameterOverride e)
		{
			return e != null ? new MergeEvent(e) : null;
		}

		[Obsolete("FIXME: omit")]
		public bool ExistsMergeEvent()
		{
			return IsEventOpen;
		}
		#endregion

		#region merge enchant
		[Obsolete("FIXME: omit")]
		public int MergeSuccessBonus { get { return mergeSuccessBonus; } }

		[Obsolete("FIXME: omit")]
		public float MergeSuccessBonusGauge { get { return (float)Math.Min(1.0, Permillion.ToRate(mergeSuccessBonus)); } }

		public List<IMyItem> TempSelectedItems { get; set; }

		/// <summary>
		/// Each item costs the base hero's level row of merge_cost_enchant_m, at the merge cost
		/// rate (lower while the cost event runs).
		/// </summary>
		public ResourceSet GetMergeEnchantCost(IHero baseHero, List<int> item_ids)
		{
			MergeCostEnchantMaster m = G.deckMRepos.GetMergeCostEnchantMaster(baseHero.Level);
			// No level row, a null item list or an empty item list all cost nothing.
			if (m == null || item_ids == null || item_ids.Count == 0) return ResourceSet.Empty;
			// The row is per item, so three items cost three times the row before the rate is
			// applied. Duplicate ids count once each.
			return new ResourceSet(m.food, m.wood, m.stone, m.gold) * item_ids.Count * CurrentRate(MERGE_COST_KEY, G.parameter.MERGE_COST_RATE);
		}

		/// <summary>
		/// Merging two heroes costs the rows of merge_cost_m for both rarities, once more for each
		/// enchant the base already has.
		/// </summary>
		[Obsolete("FIXME: omit")]
		public ResourceSet GetMergeEnchantCost(int baseRarity, int boosterRarity, int baseEnchantCount)
		{
			// Example: a base with 2 enchants pays its rarity row 3 times, plus the booster's row
			// once, and then the cost rate is applied.
			ResourceSet cost = RarityCost(baseRarity) * (baseEnchantCount + 1) + RarityCost(boosterRarity);
			return cost * CurrentRate(MERGE_COST_KEY, G.parameter.MERGE_COST_RATE);
		}

		private static ResourceSet RarityCost(int rarity)
		{
			MergeCostMaster m = G.deckMRepos.GetMergeCostMaster(rarity);
			// A rarity without a row costs nothing.
			return m != null ? new ResourceSet(m.food, m.wood, m.stone, m.gold) : ResourceSet.Empty;
		}

		private static Cost ValidateCost(ResourceSet cost)
		{
			ResourceSet have = G.playerService.Resource;
			// The shortage flags combine. For example, too little food and gold gives ShortOfFood
			// | ShortOfGold; OKay means all four resources are enough.
			Cost result = Cost.OKay;
			if (have.Food < cost.Food) result |= Cost.ShortOfFood;
			if (have.Wood < cost.Wood) result |= Cost.ShortOfWood;
			if (have.Stone < cost.Stone) result |= Cost.ShortOfStone;
			if (have.Gold < cost.Gold) result |= Cost.ShortOfGold;
			return result;
		}

		public Cost ValidateMergeEnchantCost(IHero baseHero, List<int> item_ids)
		{
			return ValidateCost(GetMergeEnchantCost(baseHero, item_ids));
		}

		[Obsolete("FIXME: omit")]
		public Cost ValidateMergeEnchantCost(IHero baseHero, IHero boosterHero)
		{
			return ValidateCost(GetMergeEnchantCost(baseHero.Rarity, boosterHero.Rarity, baseHero.EnchantCount));
		}

		[Obsolete("FIXME: omit")]
		public Base ValidateAsMergeEnchantBase(IHero baseHero)
		{
			Base result = Base.OKay;
			if (baseHero.EnchantCount >= baseHero.MaxEnchantCount) result |= Base.EnchantCountMax;
			if (baseHero.Level >= baseHero.CurrentLevelCap && baseHero.LevelCapUpCount >= baseHero.MaxLevelCap) result |= Base.NoMoreCapUp;
			return result;
		}

		[Obsolete("FIXME: omit")]
		public Booster ValidateAsMergeEnchantBooster(IHero boosterHero, IHero baseHero)
		{
			Booster result = Booster.OKay;
			if (boosterHero.IsInDeck) result |= Booster.DeckMember;
			if (boosterHero.person_hero_id == baseHero.person_hero_id) result |= Booster.HeroDiscrepancy;
			return result;
		}

		/// <summary>
		/// Exp the items give (item_m.effect_value each), at the merge exp rate.
		/// </summary>
		public int getMergeResultExp(List<int> item_ids)
		{
			if (item_ids == null) return 0;
			// Item ids without a master add nothing, and repeated ids add their value each time.
			int sum = item_ids.Select(id => G.itemMRepos.GetItemMaster(id)).Where(m => m != null).Sum(m => m.effect_value);
			// Truncated toward zero. Example: items giving 30, 30 and 50 exp sum to 110; at rate
			// 1.5 that is 165.
			return (int)(sum * CurrentRate(MERGE_EXP_KEY, G.parameter.MERGE_EXP_RATE));
		}

		/// <summary>
		/// Climbs the hero's level rows while the exp reaches the next level, up to its level cap.
		/// </summary>
		public int getMergeNextHeroLevel(IHero baseHero, int addExp)
		{
			int total = baseHero.TotalExp + addExp;
			int level = baseHero.Level;
			HeroLevelMaster m = G.unitMRepos.GetHeroLevelMaster(baseHero.HeroMId, level);
			// NextLevelExp is compared with the hero's total exp, not the exp within the level.
			// Example: level 5, total 900 plus 200 added makes 1100; if row 5 needs 1000 and row 6
			// needs 1500, the result is 6. The loop stops at CurrentLevelCap or at the last row
			// there is.
			while (m != null && level < baseHero.CurrentLevelCap && total >= m.NextLevelExp)
			{
				HeroLevelMaster next = G.unitMRepos.GetHeroLevelMaster(baseHero.HeroMId, level + 1);
				if (next == null) break;
				level++;
				m = next;
			}
			return level;
		}

		public HeroExpLevelData GetEnchantHeroExpAndLevel(IHero baseHero, int addExp)
		{
			// Current level, exp and next-level exp go with the predicted level, so a screen can
			// show both before and after.
			return new HeroExpLevelData(baseHero.Level, baseHero.Exp, baseHero.NextLevelExp, getMergeNextHeroLevel(baseHero, addExp), addExp);
		}

		public IMyItem GetEnchantItemData(int itemId)
		{
			return G.itemService.GetItemById(itemId);
		}

		/// <summary>
		/// Chance of a great or ultimate result: the masters' probabilities at the bonus rate (higher
		/// during the bonus event), plus the rate-up item and the stored bonus; at most 1.
		/// </summary>
		[Obsolete("FIXME: omit")]
		public double GetMergeEnchantSuccessRate(long baseHeroId, long boosterHeroId, int? itemId)
		{
			// Example: great plus ultimate making 0.1, at a bonus rate of 1.5, gives 0.15. A
			// rate-up item adding 0.05 and a stored bonus of 0.02 bring it to 0.22, and the result
			// is capped at 1.
			double rate = Permillion.ToRate(G.parameter.MERGE_BONUS_PROBABILITY_GREAT + G.parameter.MERGE_BONUS_PROBABILITY_ULTIMATE)
				* CurrentRate(MERGE_PROBABILITY_KEY, G.parameter.MERGE_BONUS_PROBABILITY_RATE);
			if (itemId.HasValue)
			{
				ItemMaster item = G.itemMRepos.GetItemMaster(itemId.Value);
				// Only an item of type hero_merge_rate_up adds to the chance; a missing
				// effect_value2 adds nothing.
				if (item != null && item.Type == ItemEffectType.hero_merge_rate_up) rate += Permillion.ToRate(item.effect_value2 ?? 0);
			}
			rate += Permillion.ToRate(mergeSuccessBonus);
			return Math.Min(1.0, rate);
		}

		[Obsolete("FIXME: omit")]
		public MergeEnchantStatus GetStatusMergeEnchant(long baseHeroId, long boosterHeroId, int? itemId)
		{
			// The checks run in this order, and the first failure is the status returned.
			IHero baseHero = GetHeroByID(baseHeroId);
			if (baseHero == null) return MergeEnchantStatus.NO_BASE_HERO;
			IHero booster = GetHeroByID(boosterHeroId);
			if (booster == null) return MergeEnchantStatus.NO_BOOSTER_HERO;
			if (booster.IsInDeck) return MergeEnchantStatus.BOOSTER_HERO_IN_DECK;
			if (itemId.HasValue)
			{
				IMyItem item = G.itemService.GetItemById(itemId.Value);
				if (item.Amount <= 0) return MergeEnchantStatus.NO_ITEM;
				if (item.Type != ItemEffectType.hero_merge_rate_up) return MergeEnchantStatus.ITEM_IS_NOT_MERGE_RATE_UP;
			}
			if (ValidateMergeEnchantCost(baseHero, booster) != Cost.OKay) return MergeEnchantStatus.RESOURCE_NOT_ENOUGH;
			return MergeEnchantStatus.OK;
		}

		/// <summary>
		/// Sends the merge to /merge/enchant; the answer brings the grown hero and the resources
		/// left, and the items are used up. A merge event that ended meanwhile is reported through
		/// onMergeEventFinished.
		/// </summary>
		public void MergeEnchant(long baseHeroId, IList<int> itemIds, Action<MergeEnchantResponse> callback, Action onMergeEventFinished)
		{
			IHero baseHero = GetHeroByID(baseHeroId);
			if (baseHero == null) throw new Exception(MergeEnchantStatus.NO_BASE_HERO.ToString());
			// Ids are grouped so a repeated id is checked against its count. Example: [7, 7, 9]
			// needs at least two of item 7 and one of item 9.
			foreach (var g in itemIds.GroupBy(id => id))
			{
				if (G.itemService.GetItemById(g.Key).Amount < g.Count()) throw new Exception(MergeEnchantStatus.NO_ITEM.ToString());
			}
			// All checks run before the request, so a failure throws and nothing reaches the
			// server.
			if (ValidateMergeEnchantCost(baseHero, itemIds.ToList()) != Cost.OKay) throw new Exception(MergeEnchantStatus.RESOURCE_NOT_ENOUGH.ToString());

			var request = new MergeEnchantRequest(baseHeroId, itemIds, IsEventOpen, G.objectiveService.PreAchievedIdsForServerCheck);
			G.deckServiceRemote.MergeEnchant(request, res =>
			{
				UpdateHero(res.Hero);
				// The resources are replaced as the server reports them, not reduced locally.
				G.playerService.Resource = res.Resource;
				// Consume runs once per id, so repeated ids use up one item each time, matching
				// the check above.
				foreach (int id in itemIds) G.itemService.Consume(id);
				G.itemService.UpdateItems(G.itemService.GetItemsOwned().OfType<PersonItem>().ToList());
				UpdateStatistics(res.ObjectiveStatistics);
				if (callback != null) callback(res);
			}, new Dictionary<ErrorCode, Action> { { ErrorCode.MERGE_EVENT_FINISHED, onMergeEventFinished } });
		}

		public MergeEnchantItemSelectScreenData GetInitialMergeEnchanetItemSelectScreenData(IHero baseHero)
		{
			// Items are refreshed before the merge items are read, so the first screen shows
			// current amounts.
			G.itemService.UpdateItems(G.itemService.GetItemsOwned().OfType<PersonItem>().ToList());
			return ToScreenData(baseHero, G.itemService.GetMergeEnchantItems());
		}

		public MergeEnchantItemSelectScreenData GetAddMergeEnchanetItemSelectScreenData(IHero baseHero, int item_m_id)
		{
			return ToScreenData(baseHero, G.itemService.AddMergeEnchantSelectedItems(G.itemService.GetItemById(item_m_id)));
		}

		public MergeEnchantItemSelectScreenData GetDeleteMergeEnchanetItemSelectScreenData(IHero baseHero, int item_m_id)
		{
			return ToScreenData(baseHero, G.itemService.DeleteMergeEnchantSelectedItems(G.itemService.GetItemById(item_m_id)));
		}

		private MergeEnchantItemSelectScreenData ToScreenData(IHero baseHero, MergeEnchantItems items)
		{
			var data = new MergeEnchantItemSelectScreenData(baseHero, items);
			foreach (IMyItem item in items.SelectedItems)
			{
				// Each selected item adds its master id once per unit of amount. For example, an
				// amount of 3 gives three ids, so cost and exp are counted per unit.
				for (int i = 0; i < item.Amount; i++) data.AddItemMID(item.ItemMID);
			}
			List<int> ids = data.GetItemIDs();
			int exp = getMergeResultExp(ids);
			data.SetCosts(GetMergeEnchantCost(baseHero, ids));
			data.SetExp(exp);
			// The predicted level uses the exp after the merge exp rate, the same value shown as
			// exp.
			data.SetLevel(getMergeNextHeroLevel(baseHero, exp));
			return data;
		}
		#endregion

		#region level cap up and transcendence
		[Obsolete("FIXME: omit")]
		public IHero[] GetHeroesForLevelCapUp()
		{
			// Heroes that still have level cap raises left.
			return heroes.Values.Where(h => h.LevelCapUpCount < h.MaxLevelCap).Cast<IHero>().ToArray();
		}

		[Obsolete("FIXME: omit")]
		public Base ValidateAsLevelCapUpBase(IHero baseHero)
		{
			Base result = Base.OKay;
			if (baseHero.LevelCapUpCount >= baseHero.MaxLevelCap) result |= Base.NoMoreCapUp;
			if (baseHero.Level < baseHero.CurrentLevelCap) result |= Base.InsufficientLevel;
			return result;
		}

		[Obsolete("FIXME: omit")]
		public Booster ValidateAsLevelCapUpBooster(IHero boosterHero, IHero baseHero)
		{
			Booster result = Booster.OKay;
			if (boosterHero.IsInDeck) result |= Booster.DeckMember;
			// The booster must be another copy of the same hero master, not the base itself.
			if (boosterHero.HeroMId != baseHero.HeroMId || boosterHero.person_hero_id == baseHero.person_hero_id) result |= Booster.HeroDiscrepancy;
			return result;
		}

		[Obsolete("FIXME: omit")]
		public ResourceSet GetLevelCapUpCost(IHero boosterHero, IHero baseHero)
		{
			// The base's rarity row is paid once more for each cap raise already done. Example:
			// after 2 raises the row counts 3 times, and then the cost rate is applied.
			return RarityCost(baseHero.Rarity) * (baseHero.LevelCapUpCount + 1) * CurrentRate(MERGE_COST_KEY, G.parameter.MERGE_COST_RATE);
		}

		[Obsolete("FIXME: omit")]
		public Cost ValidateLevelCapUpCost(IHero baseHero, IHero boosterHero)
		{
			return ValidateCost(GetLevelCapUpCost(boosterHero, baseHero));
		}

		[Obsolete("FIXME: omit")]
		public MergeLevelCapUpStatus GetStatusMergeLevelCapUp(long baseHeroId, long boosterHeroId)
		{
			IHero baseHero = GetHeroByID(baseHeroId);
			if (baseHero == null) return MergeLevelCapUpStatus.NO_BASE_HERO;
			IHero booster = GetHeroByID(boosterHeroId);
			if (booster == null) return MergeLevelCapUpStatus.NO_BOOSTER_HERO;
			if (booster.IsInDeck) return MergeLevelCapUpStatus.BOOSTER_HERO_IN_DECK;
			if (booster.HeroMId != baseHero.HeroMId) return MergeLevelCapUpStatus.NOT_SAME_HEROES;
			if (baseHero.LevelCapUpCount >= baseHero.MaxLevelCap) return MergeLevelCapUpStatus.BASE_HERO_IS_ALREADY_MAX;
			if (ValidateLevelCapUpCost(baseHero, booster) != Cost.OKay) return MergeLevelCapUpStatus.RESOURCE_NOT_ENOUGH;
			return MergeLevelCapUpStatus.OK;
		}

		/// <summary>
		/// The server offers no call for it (IDeckServiceRemote), so it is refused.
		/// </summary>
		[Obsolete("FIXME: omit")]
		public void MergeLevelCapUp(long baseHeroId, long boosterHeroId)
		{
			throw new NotSupportedException("level cap up has no server call");
		}

		private static int MaxLevelOf(IHero hero)
		{
			// The level a hero must reach for transcendence comes from its rarity, through
			// GetHeroMaxLevelCap.
			return G.unitMRepos.GetHeroMaxLevelCap(hero.Rarity);
		}

		[Obsolete("FIXME: omit")]
		public IHero[] GetHeroesForTranscendence()
		{
			return heroes.Values.Where(h => h.Level >= h.MaxLevel && h.Rarity < G.unitMRepos.MaxRarityDefined).Cast<IHero>().ToArray();
		}

		[Obsolete("FIXME: omit")]
		public Base ValidateAsTranscendenceBase(IHero baseHero)
		{
			Base result = Base.OKay;
			if (baseHero.Rarity >= G.unitMRepos.MaxRarityDefined) result |= Base.MaxRarity;
			if (baseHero.Level < MaxLevelOf(baseHero)) result |= Base.InsufficientLevel;
			return result;
		}

		[Obsolete("FIXME: omit")]
		public Booster ValidateAsTranscendenceBooster(IHero boosterHero, IHero baseHero)
		{
			Booster result = Booster.OKay;
			if (boosterHero.IsInDeck) result |= Booster.DeckMember;
			if (boosterHero.person_hero_id == baseHero.person_hero_id) result |= Booster.HeroDiscrepancy;
			if (boosterHero.Level < MaxLevelOf(boosterHero)) result |= Booster.InsufficientLevel;
			if (boosterHero.Rarity != baseHero.Rarity) result |= Booster.RarityMismatch;
			return result;
		}

		[Obsolete("FIXME: omit")]
		public ResourceSet GetTranscendenceCost(IHero boosterHero, IHero baseHero)
		{
			// Transcendence pays both heroes' rarity rows once each, then the cost rate.
			return (RarityCost(baseHero.Rarity) + RarityCost(boosterHero.Rarity)) * CurrentRate(MERGE_COST_KEY, G.parameter.MERGE_COST_RATE);
		}

		[Obsolete("FIXME: omit")]
		public Cost ValidateTranscendenceCost(IHero baseHero, IHero boosterHero)
		{
			return ValidateCost(GetTranscendenceCost(boosterHero, baseHero));
		}

		[Obsolete("FIXME: omit")]
		public MergeTranscendenceStatus GetStatusMergeTranscendence(long baseHeroId, long boosterHeroId)
		{
			IHero baseHero = GetHeroByID(baseHeroId);
			if (baseHero == null) return MergeTranscendenceStatus.NO_BASE_HERO;
			IHero booster = GetHeroByID(boosterHeroId);
			if (booster == null) return MergeTranscendenceStatus.NO_BOOSTER_HERO;
			if (booster.IsInDeck) return MergeTranscendenceStatus.BOOSTER_HERO_IN_DECK;
			// The checks run in this order, and the first failure is the status returned.
			if (baseHero.Rarity >= G.unitMRepos.MaxRarityDefined) return MergeTranscendenceStatus.BASE_HERO_IS_ALREADY_MAX_RARITY;
			if (baseHero.Level < MaxLevelOf(baseHero)) return MergeTranscendenceStatus.BASE_HERO_IS_NOT_MAX_LEVEL;
			if (booster.Level < MaxLevelOf(booster)) return MergeTranscendenceStatus.BOOSTER_HERO_IS_NOT_MAX_LEVEL;
			if (baseHero.Rarity != booster.Rarity) return MergeTranscendenceStatus.NOT_SAME_RARITY;
			if (ValidateTranscendenceCost(baseHero, booster) != Cost.OKay) return MergeTranscendenceStatus.RESOURCE_NOT_ENOUGH;
			return MergeTranscendenceStatus.OK;
		}

		/// <summary>
		/// The server offers no call for it (IDeckServiceRemote), so it is refused.
		/// </summary>
		[Obsolete("FIXME: omit")]
		public void MergeTranscendence(long baseHeroId, long boosterHeroId, Action<MergeTranscendenceResponse> callback)
		{
			throw new NotSupportedException("transcendence has no server call");
		}
		#endregion
	}
}
