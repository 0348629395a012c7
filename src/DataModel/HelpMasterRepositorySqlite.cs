/*
 * Loads every help master row once at construction into a list and answers all category queries
 * from that list without going back to the connection. Big categories come out as distinct keys in
 * first-seen order. Small categories are listed for one big category. A big and small key pair
 * resolves to one row.
 */
using System.Collections.Generic;
using System.Linq;
using DataStorage;
using Sisters;

namespace DataModel
{
	public class HelpMasterRepositorySqlite : IHelpMasterRepository
	{
		List<HelpMaster> helpMasters;

		public HelpMasterRepositorySqlite(SqliteConnection conn)
		{
			// An empty where string loads all rows.
			IEnumerable<HelpMaster> helpMastersEnum = HelpMaster.LoadAll(conn, string.Empty);
			this.helpMasters = new List<HelpMaster>();
			foreach(HelpMaster helpMaster in helpMastersEnum)
			{
				this.helpMasters.Add(helpMaster);
			}
		}

		
		/// <summary>
		/// 大カテゴリの全データを取得
		/// </summary>
		/// <returns>IList<string> 大カテゴリの翻訳キー</returns>
		public IList<string> GetBigCategories()
		{
			List<string> BigCategories = new List<string>();
			foreach(HelpMaster helpMaster in this.helpMasters)
			{
				// Contains keeps each key once and preserves the order rows were loaded, at the
				// cost of a linear scan per row.
				if(!BigCategories.Contains(helpMaster.help_big_category))
				{
					BigCategories.Add(helpMaster.help_big_category);
				}
			}
			return BigCategories;
		}
		
		/// <summary>
		/// 大カテゴリに属する小カテゴリーの全データを取得
		/// </summary>
		/// <returns>IList<string></returns>
		public IList<string> GetSmallCategories(string bigCategoryTransKey)
		{
			List<string> SmallCategories = new List<string>();
			foreach(HelpMaster helpMaster in this.helpMasters)
			{
				if(helpMaster.help_big_category == bigCategoryTransKey)
				{
					// Nothing is deduplicated here, so repeated rows under one big category
					// produce repeated small keys.
					SmallCategories.Add(helpMaster.help_small_category);
				}
			}
			return SmallCategories;
		}
		
		
		// 小カテゴリに対応する内容を取得
		public HelpMaster GetHelpMaster(string bigCategoryTransKey, string smallCategoryTransKey)
		{
			foreach(HelpMaster helpMaster in this.helpMasters)
			{
				// Both keys must match; the first row in load order wins and null is returned when
				// none matches.
				if(helpMaster.help_small_category == smallCategoryTransKey && helpMaster.help_big_category == bigCategoryTransKey)
				{
					return helpMaster;
				}
			}
			return null;
		}
	}
}
