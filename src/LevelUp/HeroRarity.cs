/*
 * Shows a hero's rarity as a row of icons: it enables as many leading icons as the rarity and
 * disables the rest, then asks the UITable on the same object to lay them out again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LevelUp
{
  /// <summary>
  /// 英雄のレアリティ表現クラス.
  /// </summary>
  public class HeroRarity : MonoBehaviour
  {
    private const int MinRarity = 1;
    private const int MaxRarity = 9;

    [SerializeField]
    private List<UISprite> rarityIcons;

    /// <summary>
    /// レアリティを設定する.
    /// </summary>
    /// <param name="rarity"></param>
    public void SetRarity(int rarity)
    {
      // Out-of-range values are clamped, so 0 shows one icon and 12 shows nine; rarityIcons needs
      // at least MaxRarity entries.
      rarity = Mathf.Clamp(rarity, HeroRarity.MinRarity, HeroRarity.MaxRarity);

      for (int i = 0; i < HeroRarity.MaxRarity; ++i)
      {
        if (i < rarity)
        {
          this.rarityIcons[i].enabled = true;
        }
        else
        {
          this.rarityIcons[i].enabled = false;
        }
      }

      // 表示位置のリポジションを行う.
      this.GetComponent<UITable>().Reposition();
    }
  }
}
