/*
 * Fills a fixed set of BuildingItem slots from a data list, showing one slot per entry and hiding
 * the rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// 建物のレベルアップ一覧表示クラス
	/// </summary>
	public class BuildingItemList : MonoBehaviour
	{
		[SerializeField]
		private List<BuildingItem> itemList;

		/// <summary>
		/// 表示データで初期化を行います。
		/// </summary>
		/// <param name="dataList">表示データ</param>
		public void Initialize(List<BuildingItemData> dataList)
		{
			// Slots are not created on demand. For example, 3 slots accept up to 3 entries, and 2
			// entries leave slot 2 hidden.
			if (dataList.Count > itemList.Count)
			{
				throw new UnityException("data length is too long.");
			}

			for (int i = 0; i < dataList.Count; i++)
			{
				itemList[i].Show(dataList[i]);
			}
			for (int i = dataList.Count; i < itemList.Count; i++)
			{
				itemList[i].Hide();
			}
		}
	}
}
