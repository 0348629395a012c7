/*
 * Runs a hero list with two modes, normal browsing and selling, and the left button switches
 * between them. In sell mode, tapping a hero that is not in a deck toggles its selection and
 * updates the point total. The right button confirms the sale, sells the selected heroes through
 * the deck service, refreshes the list and raises sellFinished. On close, the HeroSelectCtrl is
 * kept in a static field so its sort conditions carry over to the next sell-mode setup. Dispose
 * clears that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;

public class PersonHeroListCtrl : HeroListCtrlBase
{
    public UILabel totalSellPLabel;

    public SellFinished sellFinished;
    public SellFinished filterModeChange;

    /// <summary>
    /// Person hero ids of heroes in a deck, built on the first GetCurrentInDecksHeroes call and not
    /// rebuilt afterward by this class.
    /// </summary>
    private HashSet<long> inDeckHeros;
    private UISprite[] sortSprites = null;

    /// <summary>
    /// Static, so it outlives this instance: CloseHeroList stores the current HeroSelectCtrl here
    /// and Dispose clears it, letting a later SetUp reuse the same controller and its sort
    /// conditions.
    /// </summary>
    static HeroSelectCtrl heroListInfoCache;

    public PersonHeroListCtrl(UISprite[] sortSprites)
        : base()
    {
        this.sortSprites = sortSprites;
        this.mode = HeroListMode.NormalMode;
    }

    public delegate void FilterModeChange();

    public delegate void SellFinished();

    enum HeroListMode
    {
        NormalMode,
        SellMode
    }

    private HeroListMode mode;

    public override string Name
    {
        get
        {
            // The title key follows the mode, which is why UpdateHeaderTitle must run after mode
            // changes in OnLeftButtonClick.
            if (IsSellMode)
            {
                return "HERO_LIST_SELL_MODE_TITLE";
            }
            else
            {
                return "HERO_LIST_MAIN_TITLE";
            }
        }
    }

    public override bool IsStatusShow
    {
        get
        {
            return true;
        }
    }

    public override bool IsHeroCountShow
    {
        get
        {
            return true;
        }
    }

    public override bool IsSellMode
    {
        get
        {
            return mode == HeroListMode.SellMode;
        }
    }

    public override string LeftButtonKey
    {
        get
        {
            if (IsSellMode)
            {
                return "HERO_LIST_SELL_MODE_CHANGE_HERO_LIST";
            }
            else
            {
                return "HERO_LIST_CHANGE_SELL_MODE";
            }
        }
    }

    public override string LeftButtonSpriteName
    {
        get
        {
            if (IsSellMode)
            {
                return "icon-footer-hero";
            }
            else
            {
                return "icon-footer-hero-sell";
            }
        }
    }

    public override bool LeftButtonEnable
    {
        get
        {
            return true;
        }
    }

    public override HeroListScreen.AtlasType LeftButtonAtlas
    {
        get
        {
            return HeroListScreen.AtlasType.Deck;
        }
    }

    public override string RightButtonKey
    {
        get
        {
            if (IsSellMode)
            {
                return "HERO_LIST_SELL_MODE_SELL_OUT";
            }
            else
            {
                return base.RightButtonKey;
            }
        }
    }

    public override string RightButtonSpriteName
    {
        get
        {
            if (IsSellMode)
            {
                return "icon-footer-sell";
            }
            else
            {
                return base.RightButtonSpriteName;
            }
        }
    }

    public override bool RightButtonEnable
    {
        get
        {
            return SelectInfo.IsAbleToSell;
        }
    }

    public override bool HasDetailFooterButton
    {
        get
        {
            return mode == HeroListMode.NormalMode;
        }
    }

    /// <summary>
    /// True when the pending sale point total exceeds int.MaxValue; SellOutSelectedHeros reads it
    /// before selling so it can warn once the sale completes.
    /// </summary>
    bool isPointOverLimit { get { return SelectInfo.TempSocialPoint > int.MaxValue; } }

    public override void SetUp(EmptyListNotification emptyNotification, UIWidget emptyRoot)
    {
        base.SetUp(emptyNotification, emptyRoot);
        // ソート条件は持ち越すために、一回ロードしたらHeroSelectCtrlを破棄しない
        if (IsSellMode && heroListInfoCache != null)
        {
            // The cache is used only when the controller is already in sell mode; its hero data is
            // refreshed from GetHeroes and the point bar shown. Otherwise a fresh HeroSelectCtrl
            // is built for the HeroList scene type with the in-deck set.
            this.heroListInfo = PersonHeroListCtrl.heroListInfoCache;
            this.heroListInfo.UpdateHeroData(GetHeroes());
            HeroSellSocialPointBar.Show();
        }
        else
        {
            this.heroListInfo = new HeroSelectCtrl(HeroSelectCtrl.SceneType.HeroList, GetHeroes(), GetBaseHero(), GetCurrentInDecksHeroes(), false);
        }
    }

    public override HashSet<long> GetCurrentInDecksHeroes()
    {
        if (inDeckHeros == null)
        {
            inDeckHeros = new HashSet<long>();

            // Deck上にいるヘルパーのIDを取得
            foreach (var hero in GetHeroes())
            {
                // Skips null entries, heroes not in a deck and ids already collected.
                if (hero == null || inDeckHeros.Contains(hero.person_hero_id) || !hero.IsInDeck) continue;
                inDeckHeros.Add(hero.person_hero_id);
            }
        }

        return inDeckHeros;
    }

    public override void OpenHeroList()
    {
        UpdatePointLabel();

        if (IsSellMode)
        {
            HeroSellSocialPointBar.Show();
        }
    }

    public override void CloseHeroList()
    {
        base.CloseHeroList();

        if (IsSellMode)
        {
            HeroSellSocialPointBar.Hide();
        }

        // ソート条件を記憶させるために、コントローラーを破棄しない
        PersonHeroListCtrl.heroListInfoCache = this.heroListInfo;
    }
    
    public override void Dispose()
    {
        // With the static cache cleared, the next instance's SetUp builds a fresh HeroSelectCtrl.
        PersonHeroListCtrl.heroListInfoCache = null;
        base.Dispose();
    }
    

    public override void OnCellClick(HeroListCell cellItem)
    {
        HeroSelectCtrl.HeroData hData = this.SelectInfo.GetHeroData(cellItem.Index);

        if (IsSellMode )
        {
            // デッキに編成されているヘルパーは選択させない
            if (hData.IsInDeck) return;

            // Toggling changes the selection total, so the point label is refreshed and the hero
            // data re-read to set the sell icon to the new selected state.
            SelectInfo.ToggleSelect(cellItem.Index);
            UpdatePointLabel();

            hData = this.SelectInfo.GetHeroData(cellItem.Index);
            cellItem.SellIconActive(hData.IsSelectedHero);
        }
    }

    public override void OnLeftButtonClick()
    {
        bool isContentChange = false;
        if (this.mode == HeroListMode.NormalMode)
        {
            // Entering sell mode switches the scene type and shows the point bar; leaving it also
            // clears the selection so no hero stays marked when sell mode is entered again.
            this.mode = HeroListMode.SellMode;
            this.SelectInfo.UpdateSceneType(HeroSelectCtrl.SceneType.HeroListForSell);
            this.UpdatePointLabel();
            HeroSellSocialPointBar.Show();
        }
        else
        {
            this.mode = HeroListMode.NormalMode;
            this.SelectInfo.UpdateSceneType(HeroSelectCtrl.SceneType.HeroList);
            this.SelectInfo.ClearSelectedHero();
            HeroSellSocialPointBar.Hide();
        }

        // Both branches then refresh the title from the new mode and reload hero data before
        // redrawing the list.
        UpdateHeaderTitle();
        this.SelectInfo.UpdateHeroData(GetHeroes());
		this.UpdateHeroList();

		if (isContentChange && filterModeChange != null)
		{
			filterModeChange();
		}
	}

    public override void OnRightButtonClick()
    {
        // The cannot-sell dialog appears when not in sell mode or when the selection can't be
        // sold; otherwise the confirm dialog receives the selection, its point total and
        // SellOutSelectedHeros as a callback.
        if (this.mode != HeroListMode.SellMode || SelectInfo.IsAbleToSell == false)
        {
            var messages = DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CANNOT_SELL_DESCRIPTION");
            var ok = DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CANNOT_SELL_OK");
            UICommonDialog.Show(messages, UICommonDialog.ButtonStyle.Positive, ok, null, true, null);
        }
        else
        {
            HeroSellComfirmDialog.Show(SelectInfo.SelectedHeros, SelectInfo.TempSocialPoint, SellOutSelectedHeros, null);
        }
    }

    void UpdateHeaderTitle()
    {
        HeaderUITitleCtrl titleCtrl = UISceneManager.Instance.Current.GetComponentInChildren<HeaderUITitleCtrl>();
        // Returns quietly when the current scene has no HeaderUITitleCtrl.
        if (null == titleCtrl) return;
        titleCtrl.ChangeLabel(this.Name, false, false);
    }

    void UpdatePointLabel()
    {
        totalSellPLabel.text = string.Format(DMUtility.GetDicMappedString("HERO_LIST_SELL_PRICE_TOTAL"), SelectInfo.TempSocialPoint.ToString());
    }

    void UpdateSortIcon(string[] select)
    {
        int itemCount = CreateSortDialogContents().Length;

        for (int i = 0, loopMax = sortSprites.Length; i < loopMax; ++i)
        {
            // Sprites read sort columns in reverse: with 3 sort columns, sprite 0 shows select[2]
            // and sprite 2 shows select[0]; a fourth sprite gets index -1 and is hidden, as is any
            // sprite whose entry is missing or empty.
            int colmnIndex = itemCount - i - 1;

            if (select.Length > colmnIndex && colmnIndex > -1 && !string.IsNullOrEmpty(select[colmnIndex]))
            {
                sortSprites[i].gameObject.SetActive(true);
                sortSprites[i].spriteName = select[colmnIndex];
            }
            else
            {
                sortSprites[i].gameObject.SetActive(false);
            }
        }
    }

    void SellOutSelectedHeros()
    {
        // Captured before the sale so the warning after completion reflects the total that was
        // sold.
        bool isOver = isPointOverLimit;
        UISceneManager.StartIndicator(true);
        // A new list of the selected ids is sent; on completion the selection is cleared, the
        // label set to 0, hero data reloaded and the list redrawn before sellFinished runs and the
        // indicator stops.
        Model.Instance.D.DeckService.SellHeroes(new List<long>(SelectInfo.SelectedHeros), () =>
        {
            SelectInfo.ClearSelectedHero();
            HeroSellSocialPointBar.Refresh();
            this.totalSellPLabel.text = string.Format(DMUtility.GetDicMappedString("HERO_LIST_SELL_PRICE_TOTAL"), 0);
            SelectInfo.UpdateHeroData(GetHeroes());

            UpdateHeroList();

            if (sellFinished != null)
            {
                sellFinished();
            }
            UISceneManager.StopIndicator();
            NotificationBanner.Show(DMUtility.GetDicMappedString("HERO_LIST_DIALOG_CONFIRM_SELL_COMPLETE_DESCRIPTION"), () =>
            {
                // When the sold total was over the limit, a dialog follows the completion banner.
                if (isOver)
                {
                    var messages = DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_REWARD_DES");
                    var ok = DMUtility.GetDicMappedString("CAMPAIGN_ERROR_DIALOG_REWARD_OK");
                    UICommonDialog.Show(messages, UICommonDialog.ButtonStyle.Positive, ok, null, true, null);
                }
            }, true);
        });
    }
}
