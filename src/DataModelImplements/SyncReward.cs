/*
 * Describes one reward entry from either a daily pack or an arena pack, copying the same four
 * fields from each. Name and sprite come from the game element dictionary. The typed getters look
 * up the matching master only when the element type fits and return null otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace DataModelImplements
{
	public class SyncReward : ISyncReward
	{
		//保持データ
		private int reward_pack_id;
		private GameElementType game_element_type;
		private int amount;
		private int element_m_id;
		//解析データ
		private IHero hero;

		/// <summary>
		/// Both constructors copy the same fields, so a reward behaves the same whichever pack it
		/// came from.
		/// </summary>
		public SyncReward(SyncDailyRewardPackMaster syncDailyRewardPackMaster)
		{
			reward_pack_id = syncDailyRewardPackMaster.reward_pack_id;
			game_element_type = syncDailyRewardPackMaster.game_element_type;
			amount = syncDailyRewardPackMaster.amount;
			element_m_id = syncDailyRewardPackMaster.element_m_id;
		}

		public SyncReward(ArenaRewardPackMaster arenaRewardPackMaster)
		{
			reward_pack_id = arenaRewardPackMaster.reward_pack_id;
			game_element_type = arenaRewardPackMaster.game_element_type;
			amount = arenaRewardPackMaster.amount;
			element_m_id = arenaRewardPackMaster.element_m_id;
		}

		//ID
		public int ID { get { return reward_pack_id; } }
		//報酬の種類
		public GameElementType ElementType { get { return game_element_type; } }
		//報酬の数
		public int Amount { get { return amount; } }
		//报酬的名字
		public string Name { get { return G.gameElementDictionary.GetName(game_element_type, element_m_id); } }
		//报酬的图片
		public string SpriteName { get { return G.gameElementDictionary.GetGraphic(game_element_type, element_m_id); } }
		//紋章
		public AllianceEmblemMaster EmblemMaster
		{
			get
			{
				// Each typed getter below follows this pattern: a lookup for the matching element
				// type, null for any other.
				if(game_element_type == GameElementType.alliance_emblem)
					return G.allianceMRepos.GetAllianceEmblemMaster(element_m_id);
				return null;
			}
		}

		public ItemMaster ItemMaster
		{
			get
			{
				if(ElementType == GameElementType.item)
					return G.itemMRepos.GetItemMaster(element_m_id);
				return null;
			}
		}

		//英雄
		public DataModel.IHero Hero
		{
			get
			{
				// The hero is built on first access and reused after that; non-hero rewards return
				// null and build nothing.
				if(hero == null)
				{
					if(game_element_type != GameElementType.hero)
						return null;

					// Built from the element master id alone, with the other arguments zero or
					// null.
					hero = new Hero(element_m_id, 0, null, null);
				}
				return hero;
			}
		}

		//称號
		public PersonTitleMaster TitleMaster
		{
			get
			{
				if(ElementType == GameElementType.person_title)
					return G.playerMRepos.GetPersonTitleMaster(element_m_id);
				return null;
			}
		}

		public IList<ShopPackSetMaster> ShopPackSet
		{
			get
			{
				if(ElementType == GameElementType.shop_pack)
					return G.shopMRepos.GetShopPackSetMasters(element_m_id);
				return null;
			}
		}

		public BuildingMaster Building
		{
			get
			{
				if(ElementType == GameElementType.building)
					return G.buildingMRepos.GetBuildingClassMaster(element_m_id);
				return null;
			}
		}

		public TechnologyMaster Technology
		{
			get
			{
				if(ElementType == GameElementType.technology)
					return G.technologyMRepos.GetTechnologyMaster(element_m_id);
				return null;
			}
		}
	}
}
