/*
 * Represents one reward granted to the player, converts it to and from a string-keyed dictionary,
 * and exposes it through DataModel.IRewardElement. Display properties combine the stored fields
 * with shared services reached through DataModelImplements.G: the clock gives the remaining time,
 * the item master gives a fallback description, and the game element dictionary gives the name and
 * graphic. IsPossibleToClaime checks whether receiving the reward keeps the player within the free
 * capacity or the ownership cap for its element type.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonReward : IDLiteBase, DataModel.IRewardElement {
		public long id;
		public GameElementType game_element_type;
		public int element_m_id;
		public int amount;
		public int reward_reason;
		public string title;
		public long show_start;
		/// <summary>
		/// A null show_end means the reward has no display end. IsIndefinitePeriod reports this
		/// case, and Period then treats the end as 0.
		/// </summary>
		public long? show_end;
		/// <summary>
		/// A null opened_at is reported as 0 by ReceivedTime.
		/// </summary>
		public long? opened_at;
		public PersonReward(long id, GameElementType game_element_type, int element_m_id, int amount, int reward_reason, string title, long show_start, long? show_end, long? opened_at) {
			this.id = id;
			this.game_element_type = game_element_type;
			this.element_m_id = element_m_id;
			this.amount = amount;
			this.reward_reason = reward_reason;
			this.title = title;
			this.show_start = show_start;
			this.show_end = show_end;
			this.opened_at = opened_at;
		}
		public PersonReward(Dictionary<string, object> dict) {
			this.id = ParseLong(GetItem(dict, "id"));
			this.game_element_type = (GameElementType)ParseInt(GetItem(dict, "game_element_type"));
			this.element_m_id = ParseInt(GetItem(dict, "element_m_id"));
			this.amount = ParseInt(GetItem(dict, "amount"));
			this.reward_reason = ParseInt(GetItem(dict, "reward_reason"));
			// title, show_end and opened_at are read with the nullable parsers to match their
			// nullable field types, and Serialize writes their values back as they are, null
			// included.
			this.title = ParseNullableString(GetItem(dict, "title"));
			this.show_start = ParseLong(GetItem(dict, "show_start"));
			this.show_end = ParseNullableLong(GetItem(dict, "show_end"));
			this.opened_at = ParseNullableLong(GetItem(dict, "opened_at"));
		}
		public override string ToString() {
			return "PersonReward(id=" + id + ", game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", amount=" + amount + ", reward_reason=" + reward_reason + ", title=" + title + ", show_start=" + show_start + ", show_end=" + show_end + ", opened_at=" + opened_at + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "id", id },
				{ "game_element_type", (int)game_element_type },
				{ "element_m_id", element_m_id },
				{ "amount", amount },
				{ "reward_reason", reward_reason },
				{ "title", title },
				{ "show_start", show_start },
				{ "show_end", show_end },
				{ "opened_at", opened_at },
			};
		}

		public long ID {
			get { return id; }
		}

		public GameElementType GameElementType {
			get { return game_element_type; }
		}

		public int ElementId {
			get { return element_m_id; }
		}

		public int Amount {
			get { return amount; }
		}

		/// <summary>
		/// Gives the time left until show_end in the clock's units, floored at 0. With show_end
		/// 1000 and Now 940 it returns 60; with Now 1200 it returns 0. A null show_end also gives
		/// 0.
		/// </summary>
		public long Period {
			get {
				var period = (show_end ?? 0) - DataModelImplements.G.Clock.Now;
				return (period < 0) ? 0 : period;
			}
		}

		public long ReceivedTime {
			get {
				return (opened_at ?? 0);
			}
		}

		public string Description {
			get {
				// An explicit title is used whenever it is non-null; only a null title falls back
				// to the master description of reward_reason.
				return (this.title == null)
					? DataModelImplements.G.itemMRepos.GetRewardReasonMaster(this.reward_reason).Description
					: this.title;
			}
		}

		public string Graphic {
			get {
				return DataModelImplements.G.gameElementDictionary.GetGraphic(this.game_element_type, this.element_m_id);
			}
		}

		public string Name {
			get {
				return DataModelImplements.G.gameElementDictionary.GetName(this.game_element_type, this.element_m_id);
			}
		}

		public bool IsIndefinitePeriod {
			get {
				return show_end == null;
			}
		}

		public bool IsPossibleToClaime {
			get {
				// frame is the free room for each resource, capacity minus current stock. A food
				// reward of 300 is claimable with capacity 1000 and stock 700, but not with stock
				// 800.
				var frame = DataModelImplements.G.city.Capacity - DataModelImplements.G.city.Resource;
				
				// Civilization points, buildings, heroes and person titles are claimable without a
				// check, and any element type not listed here throws.
				switch (this.GameElementType) {
				case GameElementType.civilization_point:
				case GameElementType.building:
				case GameElementType.hero:
				case GameElementType.person_title:
					return true;
				case GameElementType.food:
					return frame.Food >= this.Amount;
				case GameElementType.wood:
					return frame.Wood >= this.Amount;
				case GameElementType.gold:
					return frame.Gold >= this.Amount;
				case GameElementType.stone:
					return frame.Stone >= this.Amount;
				case GameElementType.money:
					// Money, social point and proof point count what the player owns plus the
					// reward against the cap, as items do.
					return DataModel.Constants.OWING_MONEY_CAP >= (DataModelImplements.G.playerService.VirtualMoney + this.Amount);
				case GameElementType.social_point:
					return DataModel.Constants.OWING_SOCIAL_POINT_CAP >= (DataModelImplements.G.playerService.SocialPoint + this.Amount);
				case GameElementType.proof_point:
					return DataModel.Constants.OWING_PROOF_POINT_CAP >= (DataModelImplements.G.playerService.ProofPoint + this.Amount);
				// Compares the owned count of this item plus the reward with ITEM_COUNT_CAP, so 95
				// owned plus 10 against a cap of 100 is not claimable.
				case GameElementType.item:
					var item = DataModelImplements.G.itemService.GetItemById(this.element_m_id);
					return DataModel.Constants.ITEM_COUNT_CAP >= (item.Amount + this.Amount);
				default:
					throw new Exception("invalid element type");
				}
			}
		}

	}
}
