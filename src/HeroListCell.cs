/*
 * Draws one hero cell in a hero list. Setup binds a hero, switches the thumbnail atlas, and sets
 * the icons, level label and button brightness by checking which concrete controller owns the
 * list. Only StartUpCtrl, DeckHeroSelectCtrl, PersonHeroListCtrl, AvatarHeroSelectCtrl and
 * EnchantHeroSelectCtrl are accepted; any other type throws. ThumbnailGrayOut recomputes only the
 * brightness, and UpdateHeroData swaps the hero and the level text. Taps are forwarded as the
 * cell's Index, and EffectStart fades a highlight sprite in and back out.
 */
using UnityEngine;
using DataModel;

/// <summary>
/// Assets/Resources/Prefab/(languages)/UGUI/DefaultContents/ListItem/HeroListCell.prefabの制御用
/// </summary>
public class HeroListCell : JITContentCell
{
    [SerializeField] private UISpriteAdvance heroThumbnail;
    [SerializeField] private GameObject assignedIcon;
    /// <summary>
    /// アバタで使っているかを示すアイコン
    /// </summary>
    [SerializeField] private GameObject avatarIcon;
    [SerializeField] private GameObject newIcon;
    [SerializeField] private GameObject sellIcon;
    [SerializeField] private HeroRaritySimple rearity;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UIButtonAOE button;
    [SerializeField] private UISprite effect;
    /// <summary>
    /// Length of each half of the highlight animation. EffectStart uses it once for the fade up and
    /// again for the fade out.
    /// </summary>
    [SerializeField] private float effectDuration = 0.2f;
    /// <summary>
    /// Alpha the highlight reaches at its peak before fading back to 0.
    /// </summary>
    [SerializeField] private float lastAlpha = 0.6f;

    private IHero hero;
    /// <summary>
    /// HEROタブに表示されるNEWバッジ（赤丸）を表すゲームオブジェクト
    /// </summary>
    private GameObject newBadge;

    /// <summary>
    /// このセルがタッチされた時のデリゲート。
    /// PrefabからAttachしても良かったんだけど
    /// IDreamListItemCell　はinterfaceなので、ボタンがクリックされた時に
    /// 呼ばれるメソッドを起動する時にreferenceにアクセス出来ないので
    /// デリゲートをつっかえて間接アクセスをしている
    /// </summary>
    public System.Action<int> onClick = null;
    /// <summary>
    /// Setup sets this to EffectStart only for selectable cells on the deck selection screen. In
    /// every other case it is cleared to null, so a non-null value means the highlight may be
    /// played.
    /// </summary>
    public System.Action effectStart = null;

    public IHero Hero { get { return hero; } }
    public override int Index { get; set; }

    /// <summary>
    /// Index must already hold this cell's position, because the deck and person branches look up
    /// SelectInfo.GetHeroData(Index). ctlBase.SelectInfo must also already be built.
    /// </summary>
    public void Setup(IHero hero, HeroListCtrlBase ctlBase, System.Action<int> onClick = null)
    {
        this.hero = hero;
        this.onClick = onClick;

        // These are reset on every Setup so a reused cell does not keep the sell mark, avatar
        // mark, highlight or effect delegate from the hero it showed before.
        sellIcon.SetActive(false);
        avatarIcon.SetActive(false);
        effect.gameObject.SetActive(false);
        effectStart = null;

        rearity.SetRarity(hero.Rarity);

        // スプライトアトラスを切り替える
        var prefab = ResourceManager.Get<GameObject>(DMUtility.HeroThumbnailToAssetBundle(hero.SpriteName, true));
        // The atlas comes from the prefab loaded for this hero's thumbnail bundle. It is assigned
        // before spriteName so the name is looked up in the right atlas.
        var atlas = prefab.GetComponent<UIAtlas>();
        heroThumbnail.atlas = atlas;
        heroThumbnail.spriteName = hero.SpriteName;
        newIcon.SetActive(hero.IsNew);
        // The level label is hidden only on the avatar screen. The next check reads this same
        // active state, and UpdateHeroData relies on it later too.
        levelLabel.cachedGameObject.SetActive(!(ctlBase is AvatarHeroSelectCtrl));

        if (levelLabel.cachedGameObject.activeSelf)
        {
            levelLabel.text = string.Format("Lv.{0}", hero.Level);
        }

        // Every cell starts bright, and only the branches below darken it.
        button.SetBrightnessImmediate(true);
        if (ctlBase is StartUpCtrl)
        {
            assignedIcon.SetActive(hero.IsInDeck);
        }
        else if (ctlBase is DeckHeroSelectCtrl)
        {
            assignedIcon.SetActive(hero.IsInActiveDeck);
            // In the deck selection screen, a cell is darkened when its hero sits in the active
            // deck but is not this slot's current hero, or when it is the leader. Example: the
            // slot holds A and B is elsewhere in the deck; A stays bright with the effect, while B
            // goes dark with no effect. The comparison is by reference.
            if ((hero.IsInActiveDeck && hero != ctlBase.GetBaseHero()) ||
                ctlBase.SelectInfo.GetHeroData(Index).IsLeader)
            {
                // ベース値と違い、かつデッキ内にいたら選択不可
                button.SetBrightnessImmediate(false);
                this.effectStart = null;
            }
            else
            {
                this.effectStart = this.EffectStart;
            }
        }
        else if (ctlBase is PersonHeroListCtrl)
        {
            assignedIcon.SetActive(hero.IsInDeck);
            if (hero.IsInDeck && ctlBase.IsSellMode)
            {
                button.SetBrightnessImmediate(false);
            }
            // The sell mark follows the select info's selection flag for this Index.
            sellIcon.SetActive(ctlBase.SelectInfo.GetHeroData(Index).IsSelectedHero);
        }
        else if (ctlBase is AvatarHeroSelectCtrl)
        {
            assignedIcon.SetActive(false);
            // This is a reference comparison, so the avatar mark appears only when this hero is
            // the same object the controller found in its cached list.
            if (hero == ctlBase.GetBaseHero())
            {
                avatarIcon.SetActive(true);
            }
        }
        else if (ctlBase is EnchantHeroSelectCtrl)
        {
            assignedIcon.SetActive(hero.IsInDeck);
            // Darkened once the level reaches the current cap. For example, level 40 with cap 40
            // is dark, and level 39 with cap 40 is bright.
            if (hero.CurrentLevelCap <= hero.Level)
            {
                // 基本は灰色
                button.SetBrightnessImmediate(false);
            }
            else
            {
                button.SetBrightnessImmediate(true);
            }
        }
        else
        {
            throw new UnityException("no initialized setting !!");
        }
    }

    public void UpdateHeroData(IHero hero)
    {
        this.hero = hero;
        // Reuses the label's active state set in Setup, so avatar-screen cells still get no level
        // text.
        if (levelLabel.cachedGameObject.activeSelf)
        {
            levelLabel.text = string.Format("Lv.{0}", hero.Level);
        }
    }

    /// <summary>
    /// タッチされた時に呼ばれるメソッド
    /// </summary>
    public void OnCellClick()
    {
        // Cells set up without a handler ignore taps.
        if (onClick != null)
        {
            onClick(Index);
        }
    }

    /// <summary>
    /// Toggles the visibility of the Sell icon.
    /// </summary>
    public void SellIconActive(bool isSell)
    {
        sellIcon.SetActive(isSell);
    }

    /// <summary>
    /// サムネイルのオンオフ
    /// </summary>
    /// <param name='ctlBase'>
    /// Ctl base.
    /// </param>
    public void ThumbnailGrayOut(HeroListCtrlBase ctlBase)
    {

        // Sets button.bright instead of calling SetBrightnessImmediate. The deck and person rules
        // match Setup, but the enchant branch is bright regardless of the level cap.
        if (ctlBase is StartUpCtrl)
        {
            button.bright = true;
        }
        else if (ctlBase is DeckHeroSelectCtrl)
        {
            if ((hero.IsInActiveDeck && hero != ctlBase.GetBaseHero()) ||
                ctlBase.SelectInfo.GetHeroData(Index).IsLeader)
            {
                button.bright = false;
            }
            else
            {
                button.bright = true;
            }
        }
        else if (ctlBase is PersonHeroListCtrl)
        {
            if (hero.IsInDeck && ctlBase.IsSellMode)
            {
                button.bright = false;
            }
            else
            {
                button.bright = true;
            }
        }
        else if (ctlBase is AvatarHeroSelectCtrl)
        {
            button.bright = true;
        }
        else if (ctlBase is EnchantHeroSelectCtrl)
        {
            button.bright = true;
        }
        else
        {
            throw new UnityException("no initialized setting !!");
        }
    }

    public void EffectStart()
    {
        // The sprite starts fully transparent before it is shown, so the fade begins from nothing.
        effect.alpha = 0;
        effect.gameObject.SetActive(true);
        System.Action callBack= ()=>{
            System.Action callBack2 = () =>
            {
                effect.alpha = 0;
                effect.gameObject.SetActive(false);
            };
             UIAnimationUtil.AlphaTo(effect.gameObject.GetComponent<UIWidget>(),0,effectDuration, 0, GoEaseType.Linear, callBack2);

        };
             // The first AlphaTo raises alpha to lastAlpha over effectDuration. Its callback fades
             // back to 0 over another effectDuration and then hides the sprite. With the defaults
             // this is 0 to 0.6 and back, lasting twice 0.2.
             UIAnimationUtil.AlphaTo(effect.gameObject.GetComponent<UIWidget>(),lastAlpha,effectDuration, 0, GoEaseType.Linear, callBack);
    }
}
