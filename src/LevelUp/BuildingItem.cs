/*
 * Displays one building entry of the town level-up screen: its sprite, loaded from an asset bundle
 * atlas, and its build limit before and after.
 */
using Sisters;
using UnityEngine;

namespace LevelUp
{
	/// <summary>
	/// 町のレベルアップ画面の建物一項目を表示するクラス
	/// </summary>
	public class BuildingItem : MonoBehaviour
	{
		[SerializeField]
		private UISprite image;
		[SerializeField]
		private UILabel buildLimitBefore;
		[SerializeField]
		private UILabel buildLimitAfter;

		private BuildingItemData item;

		/// <summary>
		/// 建物を表示します。
		/// </summary>
		/// <param name="item">表示データ</param>
		public void Show(BuildingItemData item)
		{
			this.item = item;
			SetDisplayData();
			gameObject.SetActive(true);
		}

		/// <summary>
		/// 建物を非表示にします。
		/// </summary>
		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// The limit labels are set at once, but the atlas and sprite are assigned only when the
		/// asynchronous load calls back, so the image can appear after the row itself.
		/// </summary>
		private void SetDisplayData()
		{
			string path = DMUtility.AssetBundlePathOf(item.AssetBundleName, item.AtlasName);
			ResourceManager.AddLoadRequest<GameObject>(path, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, (type, name) =>
			{
				// Fetched under the BattleResult category.
				image.atlas = ResourceManager.Get<GameObject>(path, Daughters.CategoryEnum.BattleResult).GetComponent<UIAtlas>();
				image.spriteName = item.SpriteName;
			});

			buildLimitBefore.text = item.Limit.Before.ToString();
			buildLimitAfter.text = item.Limit.After.ToString();
		}
	}
}
