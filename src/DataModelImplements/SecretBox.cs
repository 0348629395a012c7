using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;
using SecretBoxType = DataModel.SecretBoxType;

namespace DataModelImplements
{
    /// <summary>
    /// 秘宝の館。one box from its master row. A draw is paid with the box's currency (premium
    /// currency, or social points for a social point box) or with one of the box's tickets; a
    /// ticket may draw from its own drop table, filtered and at its own hero level.
    /// </summary>
    public class SecretBox : ISecretBox
    {
        /// <summary>
        /// Promotion heroes shown for a box, at most.
        /// </summary>
        private const int PROMOTION_HERO_MAX = 10;

        private readonly SecretBoxMaster master;
        private ISecretBoxDropHero[] promotionHeroes;
        private int? payItemMId;

        public SecretBox(SecretBoxMaster master)
        {
            this.master = master;
            SelectDefaultPayMethod();
        }

        public int ID
        {
            get { return master.secret_box_m_id; }
        }

        /// <summary>
        /// Social point boxes are the normal ones, event boxes the special (limited) ones; premium
        /// and tutorial boxes are premium.
        /// </summary>
        public SecretBoxType Type
        {
            get
            {
                switch (master.secret_box_type)
                {
                case Sisters.SecretBoxType.social_point:
                    return SecretBoxType.Normal;
                case Sisters.SecretBoxType.event_:
                    return SecretBoxType.Special;
                default:
                    return SecretBoxType.Premium;
                }
            }
        }

        public string Name
        {
            get { return master.Name; }
        }

        public string Description
        {
            get { return master.EventDescription; }
        }

        public SecretBoxPayType PayType
        {
            get
            {
                if (PayItem != null)
                {
                    return SecretBoxPayType.Ticket;
                }
                return master.secret_box_type == Sisters.SecretBoxType.social_point ? SecretBoxPayType.GachaPoint : SecretBoxPayType.Gem;
            }
        }

        /// <summary>
        /// The ticket paid with, or null when paying with the box's currency; taken again from the
        /// items held at each read, so its amount follows each draw.
        /// </summary>
        public IMyItem PayItem
        {
            get { return payItemMId.HasValue ? G.itemService.GetItemById(payItemMId.Value) : null; }
        }

        /// <summary>
        /// One ticket per draw, or the box's cost in its currency.
        /// </summary>
        public int PayValue
        {
            get { return PayItem != null ? 1 : master.cost_amount; }
        }

        /// <summary>
        /// The masters carry no discount for point payment, so none applies.
        /// </summary>
        public int DiscountRate
        {
            get { return 0; }
        }

        public int OwnValue
        {
            get
            {
                switch (PayType)
                {
                case SecretBoxPayType.Ticket:
                    return PayItem.Amount;
                case SecretBoxPayType.GachaPoint:
                    return G.playerService.SocialPoint;
                default:
                    return G.playerService.VirtualMoney;
                }
            }
        }

        public long TimeStartSeconds
        {
            get { return master.time_start; }
        }

        public long TimeEndSeconds
        {
            get { return master.time_end; }
        }

        public long RemainingSeconds
        {
            get { return Math.Max(0, TimeEndSeconds - G.Clock.Now); }
        }

        /// <summary>
        /// The box's heroes in their master sort order, from the box's own drop table.
        /// </summary>
        public ISecretBoxDropHero[] PromotionHeroes
        {
            get
            {
                if (promotionHeroes == null)
                {
                    var heroes = GetSecretBoxDrops(null).SelectMany(d => d.Heroes).ToList();
                    promotionHeroes = G.secretboxMRepos.GetSecretBoxDropMastersSort(ID)
                        .Select(m => heroes.FirstOrDefault(h => h.HeroMId == m.hero_m_id))
                        .Where(h => h != null)
                        .Take(PROMOTION_HERO_MAX)
                        .ToArray();
                }
                return promotionHeroes;
            }
        }

        public bool HasBonus
        {
            get { return master.bonus_item_id.HasValue && BonusQuantity > 0; }
        }

        public int BonusQuantity
        {
            get { return master.quantity ?? 0; }
        }

        public string BonusGraphic
        {
            get { return master.bonus_item_id.HasValue ? G.gameElementDictionary.GetGraphic(GameElementType.item, master.bonus_item_id.Value) : null; }
        }

        public string AssetGraphic
        {
            get { return master.asset; }
        }

        public int DefaultCost
        {
            get { return master.cost_amount; }
        }

        public bool EnoughValue
        {
            get { return OwnValue >= PayValue; }
        }

        /// <summary>
        /// The box's tickets that the player holds, in master order; empty when none.
        /// </summary>
        public IList<IMyItem> GetUsableSecretBoxTickets()
        {
            var tickets = new List<IMyItem>();
            foreach (SecretBoxTicketMaster ticket in G.secretboxMRepos.GetSecretBoxTicketMasters(ID))
            {
                IMyItem item = G.itemService.GetItemById(ticket.item_m_id);
                if (item != null && item.Amount > 0)
                {
                    tickets.Add(item);
                }
            }
            return tickets;
        }

        /// <summary>
        /// A held ticket is used first; without one the box's currency.
        /// </summary>
        public void SelectDefaultPayMethod()
        {
            IList<IMyItem> tickets = GetUsableSecretBoxTickets();
            payItemMId = tickets.Count > 0 ? tickets[0].ItemMID : (int?)null;
        }

        /// <summary>
        /// Null selects the box's currency; an item must be a ticket of this box.
        /// </summary>
        public void SelectPayMethod(int? itemMId)
        {
            if (itemMId == null)
            {
                payItemMId = null;
                return;
            }
            if (G.secretboxMRepos.GetSecretBoxTicketMaster(ID, itemMId.Value) == null)
            {
                throw new InvalidOperationException(string.Format("item {0} is no ticket of secret box {1}", itemMId, ID));
            }
            payItemMId = itemMId;
        }

        /// <summary>
        /// The drop table for a draw paid with the given ticket (null: the box's currency). The
        /// rarity chances are the group rates made into percentages; within a rarity each hero's
        /// share is its weight over the rarity's total weight. A ticket's filter keeps only the
        /// heroes that match one of its contents of each filter type.
        /// </summary>
        public IList<ISecretBoxDrop> GetSecretBoxDrops(int? itemMId)
        {
            int dropGroupId = master.drop_group_m_id;
            int level = master.initial_level;
            List<SecretBoxTicketDropFilterMaster> filters = new List<SecretBoxTicketDropFilterMaster>();
            if (itemMId != null)
            {
                SecretBoxTicketMaster ticket = G.secretboxMRepos.GetSecretBoxTicketMaster(ID, itemMId.Value);
                if (ticket == null)
                {
                    throw new InvalidOperationException(string.Format("item {0} is no ticket of secret box {1}", itemMId, ID));
                }
                dropGroupId = ticket.drop_group_m_id;
                level = ticket.initial_level;
                if (ticket.filter_group_m_id.HasValue)
                {
                    filters.AddRange(G.secretboxMRepos.GetSecretBoxTicketDropFilterMasters(ticket.filter_group_m_id.Value));
                }
            }

            var groups = G.secretboxMRepos.GetSecretBoxDropGroupMasters(dropGroupId).ToList();
            double totalRate = groups.Sum(g => (double)g.rate);
            var drops = new List<ISecretBoxDrop>();
            foreach (SecretBoxDropGroupMaster group in groups)
            {
                double rarityProbability = totalRate > 0 ? group.rate * 100d / totalRate : 0;
                var candidates = new List<KeyValuePair<SecretBoxDropMaster, Hero>>();
                foreach (SecretBoxDropMaster drop in G.secretboxMRepos.GetSecretBoxDropMasterByRarity(ID, group.rarity))
                {
                    var hero = new Hero(drop.hero_m_id);
                    if (MatchesFilters(hero, filters))
                    {
                        candidates.Add(new KeyValuePair<SecretBoxDropMaster, Hero>(drop, hero));
                    }
                }
                double totalWeight = candidates.Sum(c => (double)c.Key.weighting);
                ISecretBoxDropHero[] heroes = candidates.Select(c =>
                {
                    double share = totalWeight > 0 ? c.Key.weighting / totalWeight : 0;
                    return (ISecretBoxDropHero)new SecretBoxDropHero(c.Key.hero_m_id, level, c.Key.weighting, share * 100d, rarityProbability * share);
                }).ToArray();
                drops.Add(new SecretBoxDrop(group.rarity, rarityProbability, heroes));
            }
            return drops;
        }

        private static bool MatchesFilters(IHero hero, List<SecretBoxTicketDropFilterMaster> filters)
        {
            foreach (var byType in filters.GroupBy(f => f.filter_type))
            {
                bool matched = byType.Any(f => byType.Key == SecretBoxTicketDropFilterType.soldier_category
                    ? (int)hero.SoldierCategory == f.filter_content_id
                    : hero.CivilizationMId == f.filter_content_id);
                if (!matched)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
