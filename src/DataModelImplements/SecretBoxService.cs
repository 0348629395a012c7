/*
 * Lists the secret boxes currently offered to the player, works out how one can be paid for, and
 * runs a draw. Active boxes come from the master data valid at the clock's current time, sorted by
 * type and then sort order, and filtered by tutorial state. A draw has two stages. SecretBoxUse
 * picks a cost type through GetSecretBoxUseStatus and sends a remote request. When the response
 * arrives, SecretBoxUseFinish writes it into the player, deck, item and objective services and
 * then invokes the caller's callback. Before the tutorial is cleared no request is sent, and an
 * existing hero is handed back instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using DataModelRemote;
using Sisters;
using SecretBoxType = Sisters.SecretBoxType;
using ResourceSet = DataModel.ResourceSet;
using TroopsClasses = DataModel.TroopsClasses;

namespace DataModelImplements
{
    public class SecretBoxService : ISecretBoxService
    {
        /// <summary>
        /// Builds a new list on every call, wrapping each master in a SecretBox in the order
        /// GetSecretBoxMasters returns.
        /// </summary>
        public IList<ISecretBox> GetActiveSecretBoxes()
        {
            List<ISecretBox> list = new List<ISecretBox>();
            using (IEnumerator<SecretBoxMaster> enumerator = this.GetSecretBoxMasters().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SecretBoxMaster mst = enumerator.Current;
                    // Before the tutorial is cleared, only tutorial and social-point boxes are
                    // shown. After it is cleared, every type except tutorial is shown.
                    if (!G.playerService.IsTutorialClear)
                    {
                        if (mst.secret_box_type != SecretBoxType.tutorial && mst.secret_box_type != SecretBoxType.social_point)
                        {
                            continue;
                        }
                    }
                    else if (mst.secret_box_type == SecretBoxType.tutorial)
                    {
                        continue;
                    }
                    list.Add(new SecretBox(mst));
                }
            }
            return list;
        }

        /// <summary>
        /// Searches a freshly built active list, so it returns null both for unknown IDs and for
        /// boxes hidden by the tutorial filter.
        /// </summary>
        public ISecretBox GetActiveSecretBox(int secretBoxMId)
        {
            using (IEnumerator<ISecretBox> enumerator = this.GetActiveSecretBoxes().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ISecretBox secretBox = enumerator.Current;
                    if (secretBox.ID == secretBoxMId)
                    {
                        return secretBox;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the box for the first currently valid master that has a ticket entry for this
        /// item. The search stops at that match, so if the tutorial filter hides that box the
        /// result is null. It is also null when no master accepts the item.
        /// </summary>
        public ISecretBox GetMainSecretBoxByItem(int itemMId)
        {
            IEnumerable<SecretBoxMaster> enumerable = G.secretboxMRepos.GetSecretBoxMasters(G.Clock.Now);
            foreach (SecretBoxMaster master in enumerable)
            {
                SecretBoxTicketMaster secretBoxTicketMaster = G.secretboxMRepos.GetSecretBoxTicketMaster(master.secret_box_m_id, itemMId);
                if (secretBoxTicketMaster != null)
                {
                    return this.GetActiveSecretBox(secretBoxTicketMaster.secret_box_m_id);
                }
            }
            return null;
        }

        public bool ExistsSpecialSecretBox()
        {
            // Compares against DataModel.SecretBoxType, not the Sisters enum aliased as
            // SecretBoxType at the top of this file.
            return this.GetActiveSecretBoxes().Any((ISecretBox secretBox) => secretBox.Type == DataModel.SecretBoxType.Special);
        }

        public bool ExistsPlayableSecretBox()
        {
            // True when any active box is paid by ticket or gem and the player owns enough for at
            // least one draw. Other pay types never count.
            return this.GetActiveSecretBoxes().Any(delegate(ISecretBox secretBox)
            {
                if (secretBox.PayType != SecretBoxPayType.Ticket && secretBox.PayType != SecretBoxPayType.Gem)
                {
                    return false;
                }
                // Uses integer division. For example, OwnValue 250 and PayValue 100 give 2 draws,
                // while OwnValue 90 gives 0 and returns false. A PayValue of zero throws
                // DivideByZeroException.
                int num = secretBox.OwnValue / secretBox.PayValue;
                if (num < 1)
                {
                    return false;
                }
                return true;
            });
        }

        /// <summary>
        /// With an item ID, the status depends only on the ticket. Without one, it depends on the
        /// box master's type and the player's currency.
        /// </summary>
        public SecretBoxUseStatus GetSecretBoxUseStatus(int secretBoxMId, int? itemMId)
        {
            if (itemMId != null)
            {
                SecretBoxTicketMaster secretBoxTicketMaster = G.secretboxMRepos.GetSecretBoxTicketMaster(secretBoxMId, itemMId.Value);
                if (secretBoxTicketMaster == null)
                {
                    // An item that has no ticket entry for this box throws rather than returning a
                    // status.
                    throw new Exception(string.Format("invalid item used: {0}", itemMId));
                }
                IMyItem itemById = G.itemService.GetItemById(itemMId.Value);
                // One owned ticket is enough here, because the master's cost_amount is not
                // consulted on the ticket path.
                if (itemById.Amount > 0)
                {
                    return SecretBoxUseStatus.TICKET;
                }
                return SecretBoxUseStatus.NOT_ENOUGH_TICKET;
            }
            else
            {
                // Looks up the master valid at the current time. A master that is missing here
                // fails on the next line.
                SecretBoxMaster secretBoxMaster = G.secretboxMRepos.GetSecretBoxMaster(G.Clock.Now, secretBoxMId);
                SecretBoxType secretBoxType = secretBoxMaster.secret_box_type;
                // Premium and event_ boxes cost virtual money and social_point boxes cost social
                // points. Any other type, tutorial included, throws NotSupportedException.
                if (secretBoxType != SecretBoxType.premium && secretBoxType != SecretBoxType.event_)
                {
                    if (secretBoxType != SecretBoxType.social_point)
                    {
                        throw new NotSupportedException(secretBoxType.ToString());
                    }
                    // For example, SocialPoint 150 against cost_amount 200 gives
                    // NOT_ENOUGH_SOCIAL_POINT, and exactly 200 is enough.
                    if (G.playerService.SocialPoint < secretBoxMaster.cost_amount)
                    {
                        return SecretBoxUseStatus.NOT_ENOUGH_SOCIAL_POINT;
                    }
                    return SecretBoxUseStatus.SOCIAL_POINT;
                }
                else
                {
                    if (G.playerService.VirtualMoney < secretBoxMaster.cost_amount)
                    {
                        return SecretBoxUseStatus.NOT_ENOUGH_VIRTUAL_MONEY;
                    }
                    return SecretBoxUseStatus.VIRTUAL_MONEY;
                }
            }
        }

        public void SecretBoxUse(ISecretBox secretBox, Action<SecretBoxResult> callback, Action noLongerAvailableCallback)
        {
            // While the tutorial is not cleared, no server request is made and no cost is charged.
            if (!G.playerService.IsTutorialClear)
            {
                this.TutorialSecretBoxUse(secretBox, callback);
                return;
            }
            // Holds the ticket item ID only for ticket-paid boxes. Null means the box is paid with
            // a currency.
            int? num = null;
            if (secretBox.PayType == SecretBoxPayType.Ticket)
            {
                num = new int?(secretBox.PayItem.ItemMID);
            }
            // GetCostTypeUse throws on any NOT_ENOUGH status, so a draw the player cannot afford
            // never reaches the remote call.
            GameElementType costTypeUse = this.GetCostTypeUse(secretBox.ID, num);
            SecretBoxUseRequest param = new SecretBoxUseRequest(secretBox.ID, costTypeUse, num, G.objectiveService.PreAchievedIdsForServerCheck);
            Dictionary<ErrorCode, Action> dictionary = new Dictionary<ErrorCode, Action>();
            // Only this error code is mapped here, so the caller learns through
            // noLongerAvailableCallback that the box has gone.
            dictionary[ErrorCode.SECRET_BOX_NO_LONGER_AVAILABLE] = noLongerAvailableCallback;
            G.secretBoxServiceRemote.SecretBoxUse(param, delegate(SecretBoxUseResponse res)
            {
                // The cost type and ticket ID worked out before the request are passed on, so the
                // finish step charges what was requested.
                this.SecretBoxUseFinish(res, secretBox, costTypeUse, num, callback);
            }, dictionary);
        }

        /// <summary>
        /// Applies a draw response to local state and invokes the callback exactly once at the end.
        /// </summary>
        private void SecretBoxUseFinish(SecretBoxUseResponse res, ISecretBox secretBox, GameElementType costType, int? itemMId, Action<SecretBoxResult> callback)
        {
            IHero hero = null;
            HeroLimitBreak heroLevelUpResult = null;
            switch (res.limit_break_result.result_type)
            {
                // A new hero is added to the deck and then read back by ID, so the callback
                // receives the deck's own instance.
                case LimitBreakResultType.add_hero:
                    G.deckService.AddHero(res.person_hero);
                    hero = G.deckService.GetHeroByID(res.person_hero.id);
                    break;
                // A limit break or reward gain updates an existing hero. For any other result
                // type, hero and heroLevelUpResult stay null.
                case LimitBreakResultType.limit_break:
                case LimitBreakResultType.gain_rewards:
                    heroLevelUpResult = new HeroLimitBreak(res.limit_break_result);
                    G.deckService.UpdateHero(heroLevelUpResult.Hero);
                    hero = heroLevelUpResult.Hero;
                    break;
            }
            // Currency totals are replaced with the server's values rather than decremented
            // locally.
            G.playerService.VirtualMoney = res.virtual_money;
            G.playerService.SocialPoint = res.social_point;
            // Only ticket draws consume an item locally. itemMId is non-null here because the
            // ticket cost type is chosen only when an item ID was given.
            if (costType == GameElementType.item)
            {
                G.itemService.Consume(itemMId.Value);
            }
            // Both flags are always false on this path.
            bool isOver = false;
            bool isUpdatedItems = false;
            if (res.secret_box_bonus != null)
            {
                G.itemService.Add(res.secret_box_bonus.item_id, res.secret_box_bonus.quantity);
            }
            if (res.limit_break_result.rewards != null)
            {
                // Each resource takes the server's after value only when its delta is positive.
                // Otherwise the local value is kept. For example, a wood delta of 0 keeps the
                // current wood even if after differs.
                int food = (res.limit_break_result.rewards.food.delta <= 0) ? G.playerService.Resource.Food : res.limit_break_result.rewards.food.after;
                int wood = (res.limit_break_result.rewards.wood.delta <= 0) ? G.playerService.Resource.Wood : res.limit_break_result.rewards.wood.after;
                int stone = (res.limit_break_result.rewards.stone.delta <= 0) ? G.playerService.Resource.Stone : res.limit_break_result.rewards.stone.after;
                int gold = (res.limit_break_result.rewards.gold.delta <= 0) ? G.playerService.Resource.Gold : res.limit_break_result.rewards.gold.after;
                ResourceSet resource = new ResourceSet(food, wood, stone, gold);
                G.playerService.Resource = resource;
                // Proof points follow the same rule: they are updated only when the delta is
                // positive.
                if (res.limit_break_result.rewards.proof_point.delta > 0)
                {
                    G.playerService.ProofPoint = res.limit_break_result.rewards.proof_point.after;
                }
                // item_rewards must be non-null whenever rewards is, since its Count is read
                // without a check.
                int i = 0;
                int count = res.limit_break_result.rewards.item_rewards.Count;
                while (i < count)
                {
                    G.itemService.Add(res.limit_break_result.rewards.item_rewards[i].item_m_id, res.limit_break_result.rewards.item_rewards[i].amount);
                    i++;
                }
            }
            // Objective totals are overwritten with the server's totals for each group.
            foreach (PersonObjectiveStatistic current in res.objective_statistics)
            {
                G.objectiveService.UpdateObjectiveCriteriaTotal(current.ObjectiveGroup, current.TotalValue);
            }
            HeroMergeResult hero_merge_result = res.hero_merge_result;
            HeroResults heroResult;
            // No hero result is reported when neither level nor experience changed.
            if (hero_merge_result.hero_level_changes.delta == 0 && hero_merge_result.hero_exp_changes.delta == 0)
            {
                heroResult = null;
            }
            else
            {
                heroResult = new HeroResults(hero_merge_result.hero_exp_changes, hero_merge_result.hero_level_changes);
            }
            List<ISecretBoxHeroLvUpReward> list = new List<ISecretBoxHeroLvUpReward>();
            // Each experience item reward becomes a display entry built from its item master's
            // graphic, and is also added to the inventory.
            foreach (BattleRewardItem current2 in hero_merge_result.exp_item_rewards)
            {
                ItemMaster itemMaster = G.itemMRepos.GetItemMaster(current2.item_m_id);
                list.Add(new SecretBoxHeroLvUpReward(itemMaster.Graphic, current2.amount));
                G.itemService.Add(itemMaster.item_m_id, current2.amount);
            }
            callback.Invoke(new SecretBoxResult(secretBox, hero, heroLevelUpResult, isOver, isUpdatedItems, heroResult, list));
        }

        private IEnumerable<SecretBoxMaster> GetSecretBoxMasters()
        {
            // Sorts by type and then by sort value. ToArray fixes the result, so later enumeration
            // does not query the repository again.
            return (from s in G.secretboxMRepos.GetSecretBoxMasters(G.Clock.Now)
                orderby s.secret_box_type, s.sort
                select s).ToArray();
        }

        /// <summary>
        /// Maps an affordable status to the cost type sent to the server. Any other status throws
        /// with its name.
        /// </summary>
        private GameElementType GetCostTypeUse(int secretBoxMId, int? itemMId)
        {
            SecretBoxUseStatus secretBoxUseStatus = this.GetSecretBoxUseStatus(secretBoxMId, itemMId);
            switch (secretBoxUseStatus)
            {
                case SecretBoxUseStatus.SOCIAL_POINT:
                    return GameElementType.social_point;

                case SecretBoxUseStatus.VIRTUAL_MONEY:
                    return GameElementType.money;

                case SecretBoxUseStatus.TICKET:
                    return GameElementType.item;

                default:
                    throw new Exception(secretBoxUseStatus.ToString());
            }
        }

        /// <summary>
        /// Picks the first owned hero that is not in the deck, following the IDDesc sort order. It
        /// returns a null hero when every hero is in the deck.
        /// </summary>
        private void TutorialSecretBoxUse(ISecretBox secretBox, Action<SecretBoxResult> callback)
        {
            IHero hero = null;
            using (IEnumerator<IHero> enumerator = G.deckService.GetOwnHeroes(TroopsClasses.HeroSortType.IDDesc, null, null, null).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IHero current = enumerator.Current;
                    if (!current.IsInDeck)
                    {
                        hero = current;
                        break;
                    }
                }
            }
            // The tutorial result carries no level-up data and an empty reward list, and no
            // currency or item is changed.
            callback.Invoke(new SecretBoxResult(secretBox, hero, null, false, false, null, new List<ISecretBoxHeroLvUpReward>()));
        }
    }
}
