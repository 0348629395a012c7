/*
 * Fills a hero reward balloon with the hero's name, skill icon, icon frame and skill name, and
 * turns on one rarity icon per rarity level.
 */
using UnityEngine;

/// <summary>
/// 報酬ヒーローバルーン
/// </summary>
public class RewardHeroBalloon : BalloonBase
{
    /// <summary>ヒーロー名</summary>
    [SerializeField]
    private UILabel nameLabel = null;
    /// <summary>レアリティ Grid</summary>
    [SerializeField]
    private UISmartGrid rarityGrid = null;
    /// <summary>レアリティ アクティブGameObject</summary>
    [SerializeField]
    private GameObject[] rarityIconObjects = null;
    /// <summary>スキルアイコン</summary>
    [SerializeField]
    private UISprite skillIconSprite = null;
    /// <summary>スキルアイコン枠</summary>
    [SerializeField]
    private UISprite skillIconFrameSprite = null;
    /// <summary>スキル名</summary>
    [SerializeField]
    private UILabel skillNameLabel = null;

    /// <summary>
    /// バルーンをセットアップ
    /// </summary>
    public void Setup(DataModel.IHero hero)
    {
        nameLabel.text        = hero.Name;
        skillIconSprite.spriteName = DMUtility.SkillIconName(hero.Skill);
        skillIconFrameSprite.spriteName = DMUtility.SkillIconFrameName(hero.Skill);
        skillNameLabel.text        = hero.Skill.Name;
        for (int i = 0; i < this.rarityIconObjects.Length; i++)
        {
            // The first hero.Rarity objects are shown and the rest hidden; rarity 3 with five
            // objects shows indexes 0 to 2. Reposition then lays out the grid again for the active
            // icons.
            this.rarityIconObjects[i].SetActive(i < hero.Rarity);
        }
        this.rarityGrid.Reposition();
    }
}
