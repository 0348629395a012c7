/*
 * Drives the hero enchant screen, where the player fills up to eight cost slots with enchant
 * items, sees the resource cost and predicted experience, and sends a merge request. The static
 * Show runs a preload command under a loading indicator, hands the loaded hero texture and item
 * atlases to the new screen, then calls Setup, which restores or creates the slot list, builds the
 * item cells and fills the selectable items. Item clicks move items between four selectable cells
 * and the eight slots and recompute cost and experience through HandleLabelForItemSelect.
 * Confirming a merge walks ViewState from item select through indicator and animation to result,
 * taps on the overlay skip ahead, and RefreshScreen clears everything and calls Setup again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Sisters;
using Home;
using Daughters;
using DataModel;
using DataModel.TroopsClasses;
using ResourceSet = DataModel.ResourceSet;
using MergeEnchantResponse = DataModel.TroopsClasses.MergeEnchantResponse;

public class HeroEnchantViewCtrl : UISceneNode
{
    /// <summary>
    /// Where the screen was opened from; only HeroEnchantList makes Setup reuse the service's
    /// temporary slot selection and makes item clicks write the slots back to it.
    /// </summary>
    public enum PrevScreen
    {
        HeroEnchantList,
        HeroDetail
    }

    /// <summary>
    /// Each effect list is read by index in the merge callback: element 0 is the hero effect, 1 the
    /// text effect and 2 the background effect, so the order must stay the same in all three lists.
    /// </summary>
    public static List<string> SuccessEfPaths = new List<string>
    {
        "Tmp/particle/Enchant/com011_hero_prefab",
        "Tmp/effect/Enchant/com011_text_prefab",
        "Tmp/particle/Enchant/com011_bg_prefab"
    };

    public static List<string> GreatSuccessEfPaths = new List<string>
    {
        "Tmp/particle/Enchant/com012_hero_prefab",
        "Tmp/effect/Enchant/com012_text_prefab",
        "Tmp/particle/Enchant/com012_bg_prefab"
    };

    public static List<string> UltimateSuccessEfPaths = new List<string>
    {
        "Tmp/particle/Enchant/com013_hero_prefab",
        "Tmp/effect/Enchant/com013_text_prefab",
        "Tmp/particle/Enchant/com013_bg_prefab"
    };

    /// <summary>
    /// Animator state names played at the start of the result animation in OnItemsFlyFinished.
    /// </summary>
    public const string BG_ANI_BLACK = "BgAniBlack";
    public const string BG_ANI_WHITE_AND_SUC = "BgAniWhiteAndSuc";
    public const string LV_UP_ANI = "LvIconAniUp";

    /// <summary>
    /// Text keys for the tap overlay label: the first is shown while the result animation can be
    /// skipped, the second once the result is on screen.
    /// </summary>
    public const string TAB_SKIP_KEY = "ENCHANT_SUCCESS_TAP_TO_SKIP";
    public const string TAB_TOUCH_SCEEN_KEY = "ENCHANT_HERO_LV_UP_TOUCH_SCREEN";

    /// <summary>
    /// Update does its per-event work only on frames whose number is a multiple of this value, so 5
    /// means one frame in five.
    /// </summary>
    public const int FRAME_RATE = 5;
    /// <summary>
    /// Names of the labels inside the text effect that TextEffectAddComponent gives a font and a
    /// localization key.
    /// </summary>
    const string TextLabelName = "txt-greatsuccess";
    const string WhiteLabelName = "white-greatsuccess";

    [SerializeField]
    private UITexture backgroundTexture;
    [SerializeField]
    private UITextureAdvance heroImg;
    [SerializeField]
    private UILabel heroName;
    [SerializeField]
    private List<UILabel> resourcesCost;
    [SerializeField]
    private UISmartGrid selectedItemGrid01;
    [SerializeField]
    private UISmartGrid selectedItemGrid02;
    [SerializeField]
    private UISmartGrid selectItemGrid;
    [SerializeField]
    private UISprite backGroundImg;
    [SerializeField]
    private UISprite successfulImg;
    [SerializeField]
    private Transform enchantResultRoot;
    [SerializeField]
    private GameObject itemContainer;
    [SerializeField]
    private GameObject resourceCostContainer;
    [SerializeField]
    private Transform eventContainer;
    [SerializeField]
    private UIButtonAOE goEnchantButton;
    [SerializeField]
    private UIButton tabClick;
    [SerializeField]
    private UILabel tabClickTxt;
    [SerializeField]
	private HeroEnchantExpLvCtrl heroEnchantLvUpCtrl;

	/// <summary>
	/// Hands the grids, the click handler and the atlases to the item manager, then fixes child
	/// draw depths; Setup calls it after itemsCost is assigned, and ItemAtlas must already be set.
	/// </summary>
	void InitItemCell()
    {
        // The lambda reads the itemsCost field each time it is called, so the manager sees the
        // list that Setup assigned most recently.
        HeroEnchantItemManager.Initialize(selectItemGrid, selectedItemGrid01, selectedItemGrid02, OnItemClick, () => itemsCost, ItemAtlas, WhiteItemAtlas);
        UIAutoAdjustDepth[] depths = GetComponentsInChildren<UIAutoAdjustDepth>();
        for (int i = 0, imax = depths.Length; i < imax; i++)
        {
            depths[i].AdjustDepths();
        }
    }

    /// <summary>
    /// Event panel spawned only when the deck service reports an open event; Update polls it and
    /// Clear unspawns it.
    /// </summary>
    private EnchantEventCtrl enchantEventCtrl;

    /// <summary>
    /// Sound played with the text effect; overwritten in the merge response according to the result
    /// type.
    /// </summary>
    private string soundEvent = "Play_SE_SUCCESS_A";

    public IHero HeroModel { get; private set; }
    /// <summary>
    /// Hero state returned by the merge; set in the effect load callback, compared with HeroModel
    /// to decide the result display, and moved into HeroModel when returning to item select.
    /// </summary>
    public IHero EnchantedHeroModel { get; private set; }
    public HeroEnchantViewState ViewState { get; private set; }

    UnityEngine.Animator animator;

    HeroEnchantResultCtrl heroEnchantResult;
    ResourceSet resourceSetCost;
    /// <summary>
    /// Eight slots in which null means empty; GetCostItemAmount, GetCostItemMIDList and
    /// FilterItemsCostNull skip the nulls.
    /// </summary>
    List<IMyItem> itemsCost;

    /// <summary>
    /// isBack is set when the player closes the max-level dialog; the next OnActive then removes
    /// this screen.
    /// </summary>
    PrevScreen prevScreen;
    bool isBack;

    public override string Name { get { return "ENCHANT_ITEM_SELECT_TITLE"; } }
    public override UISceneAttributes Attributes { get { return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; } }

    /// <summary>
    /// Tutorial display and grid disabling run on every activation, after the base class has done
    /// its own work.
    /// </summary>
    protected override void OnActive()
    {
        base.OnActive();

        EasyTutorialUI.ShowEnchant(null);
        selectedItemGrid01.enabled = false;
        selectedItemGrid02.enabled = false;

        if (isBack)
        {
            UISceneManager.Instance.RemoveScreen(false);
        }
    }

    /// <summary>
    /// Leaving the screen turns the navigation buttons back on, since the merge flow turns them off
    /// in OnConfirmEhcant.
    /// </summary>
    protected override void OnHiding()
    {
        base.OnHiding();

        UISceneManager.Instance.SetEnableCiviButton(true);
        UISceneManager.Instance.SetEnableMenuButton(true);
        BackButton.SetEnable(true);
    }

    protected override void Awake()
    {
        base.Awake();
        animator = GetComponent<UnityEngine.Animator>();
    }

    /// <summary>
    /// Prepares the screen for item selection; called from Show after preloading and again from
    /// RefreshScreen. HeroTexture, ItemAtlas and WhiteItemAtlas must be set before it runs.
    /// </summary>
    public void Setup(IHero hero, IList<IMyItem> itemList, PrevScreen prev)
    {
        isBack = false;

        selectedItemGrid01.enabled = true;
        selectedItemGrid02.enabled = true;

        // 各種演出の設定
        prevScreen = prev;

        IDeckService service = Model.Instance.D.DeckService;
        // The event flags are captured here so that OnConfirmEhcant can tell whether any of these
        // events ended while the screen was open.
        isMergeBonusEvent = service.IsMergeBonusEventNow;
        isMergeCostEvent = service.IsMergeCostEventNow;
        isMergeExpEvent = service.IsMergeExpEventNow;

        backgroundTexture.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-enchant-reinforce", CategoryEnum.Default);

        // 錬成画面開いてるてんぽらちゃんと保存してるかチェック
        List<IMyItem> tempSelectedItems = service.TempSelectedItems;
        // A saved selection is reused only when coming from the hero list; otherwise all eight
        // slots start empty.
        if (prevScreen == PrevScreen.HeroEnchantList && tempSelectedItems != null)
        {
            itemsCost = tempSelectedItems;
        }
        else
        {
            // Eight null entries so that slot indices 0 to 7 can be written directly by
            // OnItemClick.
            itemsCost = new List<IMyItem>(8);
            for (int i = 0; i < 8; i++)
            {
                itemsCost.Add(null);
            }
        }

        // Item cells are built before the hero is assigned, and the selectable cells are filled
        // afterwards by UpdateSelectItem.
        InitItemCell();

        HeroModel = hero;
        heroImg.mainTexture = HeroTexture;
        heroImg.Key = hero.SpriteName;
        heroName.text = hero.Name;

        heroEnchantLvUpCtrl.Setup(hero);

        // Counts first reduce what the selectable cells show, then cost, experience and button
        // state are computed from the slots.
        UpdateSelectItem(itemList);
        HandleLabelForItemSelect();

        // The event prefab is loaded synchronously if not already held, then spawned under
        // eventContainer.
        if (service.IsEventOpen)
        {
            if (!ResourceManager.ReserveIfContains("Prefabs/" + "HeroEnchant" + "/" + "HeroEnchantEvent"))

            {
                ResourceManager.AddLoadRequest("Prefabs/" + "HeroEnchant" + "/" + "HeroEnchantEvent",
                                               PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
            }

            enchantEventCtrl = ResourceManager.Spawn("Prefabs/" + "HeroEnchant" + "/" + "HeroEnchantEvent",
                                                     eventContainer, CategoryEnum.Compose).GetComponent<EnchantEventCtrl>();

            enchantEventCtrl.Setup();
        }

        // Always ends in item select, which is also the state RefreshScreen and
        // EnchantResultToSceen return to.
        ViewState = HeroEnchantViewState.ENCHANT_STATE_ITEM_SELECT;
    }

    /// <summary>
    /// Needs resourceSetCost to have been set by HandleLabelForItemSelect; resourcesCost labels are
    /// expected in the order wood, food, gold, stone.
    /// </summary>
    void UpdateResCostAndButtonStatus()
    {
        var player = Model.Instance.D.PlayerService;

        // 錬成コストラベル
        UpdateResCostLabel(resourceSetCost.Wood, player.Wood, resourcesCost[0]);
        UpdateResCostLabel(resourceSetCost.Food, player.Food, resourcesCost[1]);
        UpdateResCostLabel(resourceSetCost.Gold, player.Gold, resourcesCost[2]);
        UpdateResCostLabel(resourceSetCost.Stone, player.Stone, resourcesCost[3]);

        // The enchant button works only when at least one slot holds an item; resource shortage is
        // checked later in GoEnchantClick, not here.
        if (GetCostItemAmount() > 0)
        {
            goEnchantButton.buttonEvent.enabled = true;
            goEnchantButton.SetBrightnessImmediate(true);
        }
        else
        {
            goEnchantButton.buttonEvent.enabled = false;
            goEnchantButton.bright = false;
        }
    }

    /// <summary>
    /// Colour priority: warning when the cost exceeds what the player holds, otherwise green during
    /// a cost event, otherwise default. For example a cost of 500 wood against 300 owned shows the
    /// warning colour even during an event.
    /// </summary>
    void UpdateResCostLabel(int costRes, int myRes, UILabel resLabel)
    {
        if (costRes > myRes)
        {
            resLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.WarningLight;
        }
        else if (Model.Instance.D.DeckService.IsMergeCostEventNow)
        {
            resLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.LightGreen;
        }
        else
        {
            resLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Default;
        }
        resLabel.text = costRes.ToString();
    }

    /// <summary>
    /// Throttled polling of the level-up control and the event panel; with FRAME_RATE 5 it runs on
    /// frames 0, 5, 10 and so on.
    /// </summary>
    void Update()
    {
        if (Time.frameCount % FRAME_RATE != 0)
        {
            return;
        }

        heroEnchantLvUpCtrl.UpdateForEvent();

        if (enchantEventCtrl != null)
        {
            enchantEventCtrl.UpdateForEvent();
        }
    }

    /// <summary>
    /// Fills the selectable cells with what the player can still place: owned amount minus how many
    /// of that item already sit in slots.
    /// </summary>
    void UpdateSelectItem(IList<IMyItem> itemList)
    {
        IDictionary<int, int> itemDic = new Dictionary<int, int>();
        // First pass counts slot items per ItemMID; for example two slots holding item 7 give
        // itemDic[7] = 2.
        List<IMyItem> mergeItem = itemsCost.Where(t => t != null).ToList();

        int count = 0;
        foreach (IMyItem item in mergeItem)
        {
            if (itemDic.ContainsKey(item.ItemMID))
            {
                count = itemDic[item.ItemMID];
                itemDic[item.ItemMID] = ++count;
            }
            else
            {
                itemDic[item.ItemMID] = 1;
            }
        }

        // MyItemDic is rebuilt from itemList keyed by ItemMID; Dictionary.Add throws if itemList
        // holds the same ItemMID twice.
        MyItemDic = new Dictionary<int, IMyItem>();
        IMyItem myItem = null;

        if (itemList != null)
        {
            for (int i = 0, imax = itemList.Count; i < imax; i++)
            {
                myItem = itemList[i];
                MyItemDic.Add(myItem.ItemMID, myItem);
            }
        }

        var mergeEnchantItems = Model.Instance.D.ItemService.GetMergeEnchantItems();

        // With no merge enchant items known, the selectable cells are left as they are.
        if (mergeEnchantItems == null || mergeEnchantItems.OwnedItems.Count < 1)
        {
            return;
        }

        myItem = null;
        // At most the first four merge enchant items get a cell, matching the four selectable
        // cells used elsewhere.
        for (int i = 0; i < mergeEnchantItems.OwnedItems.Count && i < 4; i++)
        {
            int itemId = 0;
            string itemGraphic = "";
            int amount = 0;
            if (MyItemDic.TryGetValue(mergeEnchantItems.OwnedItems[i].ItemMID, out myItem))
            {
                int itemamount = 0;
                if (itemDic.ContainsKey(myItem.ItemMID))
                {
                    itemamount = itemDic[myItem.ItemMID];
                }
                itemId = myItem.ItemMID;
                itemGraphic = myItem.Graphic;
                // For example, 5 owned with 2 in slots shows 3 in the cell.
                amount = myItem.Amount - itemamount;
            }
            else
            {
                // An item the player does not hold still gets a cell with amount 0, which
                // OnItemClick treats as a purchase prompt.
                itemId = mergeEnchantItems.OwnedItems[i].ItemMID;
                itemGraphic = mergeEnchantItems.OwnedItems[i].Graphic;
                amount = 0;
            }

            HeroEnchantItemManager.Instance.SetupEnableSelectItem(i, itemId, itemGraphic, amount, ItemAtlas);
        }
    }

    /// <summary>
    /// Validates cost for the items in the slots before anything is sent.
    /// </summary>
    public void GoEnchantClick()
    {
        List<int> selectedItemIdList = GetCostItemMIDList();
        DataModel.MergeValidation.Cost costCheck = Model.Instance.D.DeckService.ValidateMergeEnchantCost(HeroModel, selectedItemIdList);

        // Any one of the four shortage flags opens the buying dialog instead of the confirm
        // dialog.
        if ((costCheck & (DataModel.MergeValidation.Cost.ShortOfFood | DataModel.MergeValidation.Cost.ShortOfWood | DataModel.MergeValidation.Cost.ShortOfStone | DataModel.MergeValidation.Cost.ShortOfGold)) != 0)
        {
            // After a purchase the labels are refreshed and the check runs again, so the confirm
            // dialog opens only once resources suffice.
            Util.OpenSimpleBuyingResourceDialog(Util.ResourceBuyingMode.EnchantHero, resourceSetCost, () =>
            {
                UpdateResCostAndButtonStatus();
                GoEnchantClick();
            }
            );
        }
        else
        {
            // Only filled slots are passed to the confirm dialog; confirming calls
            // OnConfirmEhcant.
            HeroEnchantConfirm.Show(OnConfirmEhcant, HeroModel, resourceSetCost, FilterItemsCostNull(), ItemAtlas);
        }
    }

    /// <summary>
    /// Sends the merge, unless an event that was running at Setup has since ended.
    /// </summary>
    public void OnConfirmEhcant()
    {
        IDeckService service = Model.Instance.D.DeckService;

        bool isEvendEnd = false;
        // Only an event that was on at Setup and is now off counts; an event that started later
        // does not block the merge.
        if (isMergeBonusEvent && !service.IsMergeBonusEventNow)
        {
            isEvendEnd = true;
        }
        if (isMergeCostEvent && !service.IsMergeCostEventNow)
        {
            isEvendEnd = true;
        }
        if (isMergeExpEvent && !service.IsMergeExpEventNow)
        {
            isEvendEnd = true;
        }

        if (isEvendEnd)
        {
            UICommonDialog.Show(
                DMUtility.GetDicMappedString("MERGE_ERROR_DIALOG_EVENT_ENDED_DESCRIPTION"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("MERGE_ERROR_DIALOG_EVENT_ENDED_OK"),
                _ => RefreshScreen());
        }
        else
        {
            // From here until the result, navigation is locked and the full-screen tap target is
            // shown.
            ViewState = HeroEnchantViewState.ENCHANT_STATE_INDICATOR;
            tabClick.gameObject.SetActive(true);
            UISceneManager.Instance.SetEnableCiviButton(false);
            UISceneManager.Instance.SetEnableMenuButton(false);
            BackButton.SetEnable(false);

            // The saved selection is dropped before the request so that a later visit from the
            // list starts from empty slots.
            service.TempSelectedItems = null;

            UISceneManager.StartIndicator(true);

            // The first callback handles the response and the second handles a failed request;
            // both stop the indicator.
            service.MergeEnchant(HeroModel.person_hero_id, GetCostItemMIDList(), (MergeEnchantResponse resp) =>
            {
                this.resultType = resp.MergeResultType;

                // Result type picks the effect set, animation name, sound and localization key;
                // any type other than ultimate or great uses the normal set.
                if(this.resultType == MergeResultType.ultimate_success)
                {
                    selectEfPath = UltimateSuccessEfPaths;
                    effectAnim = "com013_anim";
                    soundEvent = "Play_SE_SUCCESS_C";
                    keyName = "ENCHANT_SUCCESS_ULTIMATE_PIC";
                }
                else if(this.resultType == MergeResultType.great_success)
                {
                    selectEfPath = GreatSuccessEfPaths;
                    effectAnim = "com012_anim";
                    soundEvent = "Play_SE_SUCCESS_B";
                    keyName = "ENCHANT_SUCCESS_GREAT_PIC";
                }
                else
                {
                    selectEfPath = SuccessEfPaths;
                    effectAnim = "com011_anim";
                    soundEvent = "Play_SE_SUCCESS_A";
                    keyName = "ENCHANT_SUCCESS_NORMAL_PIC";
                }

                // The indicator stays up until the effects have loaded, so the animation starts
                // with all assets present.
                EffectManager.Instance.Load(selectEfPath, CategoryEnum.Compose, (UIEffectLoader loader) =>
                    {
                        // Indices 0, 1, 2 follow the order of the effect path lists.
                        heroEffect = loader.GetResource(selectEfPath[0]);
                        textEffect = loader.GetResource(selectEfPath[1]);
                        bgEffect = loader.GetResource(selectEfPath[2]);

                        UISceneManager.StopIndicator();

                        UISceneManager.Instance.ResourcesUI.RefreshLabels();

                        successfulImg.spriteName = resp.MergeResultType.ToSpriteName();

                        EnchantedHeroModel = resp.Hero;

                        // The item fly animation ends in OnItemsFlyFinished, which starts the
                        // result animation.
                        ItemAnimation();

                        goEnchantButton.SetBrightnessImmediate(false);
                        // Dims all four selectable cells while the result plays.
                        for(int i = 0; i < 4; i++)
                        {
                            HeroEnchantItemManager.Instance.SetEnableItemBright(i, false, true);
                        }

                        tabClickTxt.text = DMUtility.GetDicMappedString(TAB_SKIP_KEY);
                    }
                );
            }, () =>
            {
                // On failure the screen is rebuilt through RefreshScreen once the dialog closes.
                UISceneManager.StopIndicator();
                // 閉じるボタンのみ表示（吹き出しに説明文）
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("MERGE_ERROR_DIALOG_EVENT_ENDED_DESCRIPTION"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("MERGE_ERROR_DIALOG_EVENT_ENDED_OK"),
                    index =>
                    {
                        RefreshScreen();
                    }
                );
            });
        }
    }

    /// <summary>
    /// Items fly toward the hero image; OnItemsFlyFinished is the completion callback.
    /// </summary>
    private void ItemAnimation()
    {
        HeroEnchantItemManager.Instance.PlayItemAnimation(heroImg.cachedTransform.position, OnItemsFlyFinished);
    }

    /// <summary>
    /// Starts the result animation and effects after the items have flown in.
    /// </summary>
    private void OnItemsFlyFinished()
    {
        // Skips everything if the screen was deactivated during the fly animation.
        if (this.gameObject == null || !this.gameObject.activeSelf)
        {
            return;
        }

        this.animator.enabled = true;
        // Both states are played from time 0 on the default layer.
        this.animator.Play(BG_ANI_BLACK, -1, 0.0f);
        this.animator.Play(BG_ANI_WHITE_AND_SUC, -1, 0.0f);
        resourceCostContainer.SetActive(false);
        tabClickTxt.cachedGameObject.SetActive(true);
        // ANI state makes the next tap call EnchantAniToResult.
        ViewState = HeroEnchantViewState.ENCHANT_STATE_ANI;
        heroEffect.Spawn(heroImg.transform, Vector3.zero);
        bgEffect.Spawn(transform, Vector3.zero);
        textEffect.Spawn(transform, Vector3.zero);

        // Labels inside the text effect receive keyName, which the merge response set before this
        // point.
        TextEffectAddComponent(textEffect.Target);

        textEffect.Play(effectAnim);
        SoundManager.Instance.PlaySE(soundEvent);
    }

    /// <summary>
    /// Plays the experience and level-up animation from the old to the enchanted hero, then shows
    /// the result.
    /// </summary>
    public void OnHeroEnchantResult()
    {
        heroEnchantLvUpCtrl.PlayAni(HeroModel, EnchantedHeroModel, ()=> {

            DisplayEnchantResult();
        });
    }

    /// <summary>
    /// Handles clicks on both the eight slots and the selectable cells; any change ends with a cost
    /// and experience recalculation.
    /// </summary>
    public void OnItemClick(HeroEnchantItemCtrl itemCtrl)
    {
        bool isEnchantCheck = false;

        HeroEnchantItemManager itemManager = HeroEnchantItemManager.Instance;

        // A filled slot click returns its item: the slot is emptied and the matching selectable
        // cell's count goes up by one.
        if (itemCtrl.IsSelectedItem)
        {
            if (itemCtrl.ItemCount > 0)
            {
                if (GetCostItemAmount() > 0)
                {
                    // The item is read before its slot is cleared so its ItemMID and graphic can
                    // update the selectable cell.
                    IMyItem itemData = itemsCost[itemCtrl.ItemIndex];
                    itemsCost[itemCtrl.ItemIndex] = null;

                    // Coming from the list, the slots are written back to the service so the
                    // selection survives leaving the screen.
                    if (prevScreen == PrevScreen.HeroEnchantList)
                    {
                        Model.Instance.D.DeckService.TempSelectedItems = itemsCost;
                    }

                    itemCtrl.Setup(0);

                    // Every selectable cell holding the same ItemMID gets its count raised by one.
                    for (int i = 0; i < 4; i++)
                    {
                        if (itemManager.IsSameEnableSelectItemId(i, itemData.ItemMID))
                        {
                            itemManager.SetupEnableSelectItem(i,
                                                              itemData.ItemMID,
                                                              itemData.Graphic,
                                                              HeroEnchantItemManager.Instance.GetEnableSelectItemCount(i) + 1,
                                                              ItemAtlas);
                        }
                    }

                    isEnchantCheck = true;
                }
            }
        }
        else
        {
            // A selectable cell with count 0 offers a purchase when the shop sells the item,
            // otherwise a message only.
            if (itemCtrl.ItemCount == 0)
            {
                if (!Model.Instance.D.ShopService.IsShopEnchantItem(itemCtrl.ItemID))
                {
                    UICommonDialog.Show(DMUtility.GetDicMappedString("MERGE_DIALOG_CANT_BUY_ITEMS_DES"),
                                        UICommonDialog.ButtonStyle.Positive,
                                        DMUtility.GetDicMappedString("MERGE_DIALOG_CANT_BUY_ITEMS_OK"),
                                        null);
                }
                else
                {
                    // Index 0 closes without action; any other index opens the shop.
                    UICommonDialog.Show(DMUtility.GetDicMappedString("MERGE_DIALOG_BUY_ITEMS_DES"),
                                        UICommonDialog.ButtonStyle.Negative,
                                        DMUtility.GetDicMappedString("MERGE_DIALOG_BUY_ITEMS_NO"),
                                        UICommonDialog.ButtonStyle.Positive,
                                        DMUtility.GetDicMappedString("MERGE_DIALOG_BUY_ITEMS_OK"),
                                        index =>
                                        {
                                            if (index == 0)
                                            {
                                                return;
                                            }

                                            ShopBase.CategoryType categoryType = ShopBase.CategoryType.Item;
                                            if (Model.Instance.D.ShopService.IsSaleItem(itemCtrl.ItemID))
                                            {
                                                categoryType = ShopBase.CategoryType.Sale;
                                            }

                                            // Sale items open in the sale category; after the shop
                                            // closes, the items are re-read and the cells
                                            // refreshed before the shop screen is removed.
                                            ShopBase.Show(new TransitionBottom(), categoryType, false, () =>
                                                          {
                                                              var items = Model.Instance.D.ItemService.GetItemsFilterBy(
                                                                              ItemEffectType.hero_merge_rate_up);

                                                              UpdateSelectItem(items);
                                                              UISceneManager.Instance.RemoveScreen(false);
                                                          }
                                            );
                                        });
                    // The purchase path ends here; the slot is not filled until the player clicks
                    // again.
                    return;
                }
            }
            // A cell with stock moves one item into the first empty slot, as long as fewer than
            // eight slots are used.
            if (itemCtrl.ItemCount > 0)
            {
                if (GetCostItemAmount() < 8)
                {
                    itemCtrl.Setup(itemCtrl.ItemID, itemCtrl.ItemGraphic, itemCtrl.ItemCount - 1, ItemAtlas);

                    var itemData = Model.Instance.D.DeckService.GetEnchantItemData(itemCtrl.ItemID);
                    // Slots are scanned from 0 to 7 and the first with a count of 0 receives the
                    // item; for example with slots 0 and 2 filled, slot 1 is used.
                    for (var i = 0; i < 8; i++)
                    {
                        if (itemManager.GetSelectedItemCount(i) > 0)
                        {
                            continue;
                        }

                        itemManager.SetupSelectedItem(i, itemData.ItemMID, itemData.Graphic, 1, ItemAtlas);

                        itemsCost[i] = itemData;

                        if (prevScreen == PrevScreen.HeroEnchantList)
                        {
                            Model.Instance.D.DeckService.TempSelectedItems = itemsCost;
                        }

                        break;
                    }

                    // Set even if no empty slot was found in the loop.
                    isEnchantCheck = true;
                }
            }
        }

        if (isEnchantCheck)
        {
            HandleLabelForItemSelect();
        }
    }

    /// <summary>
    /// Tap target handler: skips the animation in ANI state, and in RESULT state either returns to
    /// item select or reports the level cap.
    /// </summary>
    public void OnTabClick()
    {
        SoundManager.Instance.PlaySE("Stop_UI_GAUGE");
        switch(ViewState)
        {
            case HeroEnchantViewState.ENCHANT_STATE_ANI:
                EnchantAniToResult();
                break;
            case HeroEnchantViewState.ENCHANT_STATE_RESULT:
                // A hero still below its level cap goes back to item select with the enchanted
                // model.
                if (EnchantedHeroModel.Level < EnchantedHeroModel.CurrentLevelCap)
                {
                    EnchantResultToSceen();
                }
                else
                {
                    UICommonDialog.Show(DMUtility.GetDicMappedString("ENCHANT_DIALOG_HERO_LV_MAX_DES"),
                                        UICommonDialog.ButtonStyle.Positive,
                                        DMUtility.GetDicMappedString("ENCHANT_DIALOG_HERO_LV_MAX_OK"),
                                        index =>
                                        {
                                            // At the cap the screen is not rebuilt; isBack makes
                                            // the next OnActive remove this screen, and navigation
                                            // is unlocked for that.
                                            isBack = true;
                                            UISceneManager.Instance.SetEnableCiviButton(true);
                                            UISceneManager.Instance.SetEnableMenuButton(true);
                                            BackButton.SetEnable(true);
                                        });
                }
                break;
        }

        // Runs for every tap, also in states the switch ignores.
        if(HeroEnchantItemManager.Instance != null)
        {
            HeroEnchantItemManager.Instance.SkipItemAnimation()    ;
        }
    }

    /// <summary>
    /// Cuts the animation short: stops the animator, clears the slots visually and sets the
    /// experience bar straight to the final value without animating.
    /// </summary>
    public void EnchantAniToResult()
    {
        animator.enabled = false;

        HeroEnchantItemManager.Instance.ClearSelectedItems();

        heroEnchantLvUpCtrl.Clear();
        // Clear comes first so the direct set is not overwritten by a running level-up animation.
        heroEnchantLvUpCtrl.SetHeroExpInfoDirectly(HeroModel, EnchantedHeroModel);

        DisplayEnchantResult();
    }

    /// <summary>
    /// Makes the enchanted hero the current one and rebuilds the screen for another enchant.
    /// </summary>
    public void EnchantResultToSceen()
    {
        ViewState = HeroEnchantViewState.ENCHANT_STATE_ITEM_SELECT;

        // HeroModel must be replaced before RefreshScreen, which passes it to Setup.
        HeroModel = EnchantedHeroModel;
        EnchantedHeroModel = null;

        RefreshScreen();
    }

    /// <summary>
    /// When the level rose, the selection UI is hidden and the result prefab is spawned; in both
    /// cases the state becomes RESULT.
    /// </summary>
    public void DisplayEnchantResult()
    {
        // For example level 10 to 12 spawns the result panel; 10 to 10 only switches the state.
        if(EnchantedHeroModel.Level > HeroModel.Level)
        {
            ViewState = HeroEnchantViewState.ENCHANT_STATE_RESULT;

            selectedItemGrid01.gameObject.SetActive(false);
            selectedItemGrid02.gameObject.SetActive(false);
            itemContainer.SetActive(false);
            resourceCostContainer.SetActive(false);
            goEnchantButton.gameObject.SetActive(false);
            successfulImg.gameObject.SetActive(false);
            backGroundImg.gameObject.SetActive(false);

            if (!ResourceManager.ReserveIfContains("Prefabs/" + "HeroEnchant" + "/" + "HeroEnchantResult"))
            {
                ResourceManager.AddLoadRequest("Prefabs/" + "HeroEnchant" + "/" + "HeroEnchantResult",
                                               PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
            }

            heroEnchantResult = ResourceManager.Spawn("Prefabs/" + "HeroEnchant" + "/" + "HeroEnchantResult",
                                                      enchantResultRoot, CategoryEnum.Compose).GetComponent<HeroEnchantResultCtrl>();

            // The result panel receives both old and new hero models; effects are released once it
            // is shown.
            heroEnchantResult.Setup(HeroModel, EnchantedHeroModel);

            // エフェクト解放
            EffectDispose();
        }
        else
        {
            // Without a level gain the effects are left running; Clear disposes them later.
            ViewState = HeroEnchantViewState.ENCHANT_STATE_RESULT;
        }

        // The overlay text now prompts a tap to continue.
        tabClickTxt.text = DMUtility.GetDicMappedString(TAB_TOUCH_SCEEN_KEY);
    }

    /// <summary>
    /// Clicking the hero removes this screen.
    /// </summary>
    public void OnHeroClick()
    {
        UISceneManager.Instance.RemoveScreen(false);
    }

    /// <summary>
    /// Set by Show from the preload command before Setup; WhiteItemAtlas is an instantiated copy
    /// destroyed in ClearPreLoadAsset.
    /// </summary>
    public UIAtlas ItemAtlas;
    public UIAtlas WhiteItemAtlas;
    public Texture2D HeroTexture;

    /// <summary>
    /// Player items keyed by ItemMID, rebuilt by UpdateSelectItem.
    /// </summary>
    public IDictionary<int, IMyItem> MyItemDic;

    /// <summary>
    /// Loads everything the screen needs before it is added, counting finished steps in done
    /// against required.
    /// </summary>
    private class PreloadCommand : ILoadingIndicatorCommand
    {
        int done;
        /// <summary>
        /// The base three are the hero texture, the item list and the atlas pair; Process adds one
        /// each for the background, thumbnails and tutorial.
        /// </summary>
        int required = 3;

        public IList<IMyItem> ItemList { get; private set; }
        public Texture2D HeroTexture { get; private set; }
        public UIAtlas ItemAtlas { get; private set; }
        public UIAtlas WhiteItemAtlas { get; private set; }
        public UIAtlas HeroEnchantAtlas { get; private set; }
        public UIAtlas WhiteHeroEnchantAtlas { get; private set; }
        IHero heroModel;

        public PreloadCommand(IHero heroModel)
        {
            this.heroModel = heroModel;
        }

        /// <summary>
        /// The loading indicator polls this; loading ends when every counted step has reported.
        /// </summary>
        public bool isDone
        {
            get
            {
                return required == done;
            }
        }

        /// <summary>
        /// Synchronous steps raise done at once, asynchronous ones raise required before starting
        /// and done in their callback.
        /// </summary>
        public void Process()
        {
            // The background counts only when it must be loaded; if already held it adds nothing
            // to required.
            if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-enchant-reinforce"))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-enchant-reinforce", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (Type type, string name) =>
                {
                    this.done++;
                });
            }

            // The hero texture is read in LoadComplete, which counts it as done.
            ResourceManager.AddLoadRequest<Texture2D>(DMUtility.HeroSpriteToAssetBundle(heroModel.SpriteName) + "|" + heroModel.SpriteName, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, LoadComplete);

            // アイテム取得
            ItemList = Model.Instance.D.ItemService.GetItemsFilterBy(ItemEffectType.hero_merge_rate_up);
            // The item list is read synchronously and counted immediately.
            done++;

            // 白くするアイテムシェーダーロード
            if (!ResourceManager.ReserveIfContains("Shaders/Enchant_White_Texture"))
            {
                ResourceManager.AddLoadRequest<Shader>("Shaders/Enchant_White_Texture", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
            }
            var enchantWhite = ResourceManager.Get<Shader>("Shaders/Enchant_White_Texture", CategoryEnum.Default);

            // リソースの取得（アイテム錬成用）
            var pair = CreateWhiteWithShader("Prefabs/Atlas/ui-ItemAtlas", enchantWhite);
            ItemAtlas = pair.A;
            WhiteItemAtlas = pair.B;

            done++;

            // サムネイルは同期で読む（キャッシュ残してないので殺して再生成したときに欠けが発生するので
            required++;
            // required is raised before the load starts so a quick callback cannot make done reach
            // required early.
            LoadThumbnailHelper.Load(() =>
            {
                done++;
            });

            // コーチマーク読み込み
            required++;
            EasyTutorialUI.PreloadEnchant(() =>
            {
                done++;
            });
        }

        /// <summary>
        /// Stores the loaded hero texture by the name the loader reports.
        /// </summary>
        private void LoadComplete(Type type, string name)
        {
            HeroTexture = ResourceManager.Get<Texture2D>(name, CategoryEnum.Default);
            done++;
        }

        // 指定したアトラスからShader込みでUIAtlasを作る
        private Daughters.Tuple<UIAtlas,UIAtlas> CreateWhiteWithShader(string atlasPath, Shader shader)
        {
            // リソースの取得（アイテム錬成用）
            if (!ResourceManager.ReserveIfContains(atlasPath))
            {
                // Ensures the atlas is held, then builds a copy whose material uses the given
                // shader; the tuple holds the original atlas in A and the copy in B.
                ResourceManager.AddLoadRequest<GameObject>(atlasPath, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
            }

            // 白くするマテリアルを作成
            var enchantWhite = new Material(shader);

            // UIアトラスをコピーして,最後に開放する
            var asset = Resources.Load<UIAtlas>(atlasPath);
            // Only the copy gets the new material, so the original atlas keeps its own.
            var copy = UnityEngine.Object.Instantiate(asset);
            enchantWhite.SetTexture("_MainTex", asset.texture);
            enchantWhite.SetFloat("_Progress", 0f);
            enchantWhite.mainTexture = copy.spriteMaterial.mainTexture;
            copy.spriteMaterial = enchantWhite;

            return new Daughters.Tuple<UIAtlas,UIAtlas>(asset,copy);
        }
    }

    /// <summary>
    /// Entry point: preload under a loading indicator, then add the screen and pass the preloaded
    /// assets before Setup.
    /// </summary>
    public static void Show(IHero hero, PrevScreen prevScreen)
    {
        ILoadingIndicatorCommand iCommand = null;
        iCommand = new PreloadCommand(hero);
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(iCommand, () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/HeroEnchant/HeroEnchantView", new TransitionFade(), CategoryEnum.Compose, go =>
            {
                var script = go.GetComponent<HeroEnchantViewCtrl>();
                // The assets must be assigned before Setup, which uses HeroTexture and the
                // atlases.
                var cmd = iCommand as PreloadCommand;
                script.HeroTexture = cmd.HeroTexture;
                script.ItemAtlas = cmd.ItemAtlas;
                script.WhiteItemAtlas = cmd.WhiteItemAtlas;
                script.Setup(hero, cmd.ItemList, prevScreen);
            }, false, false);
        }, true
        );
    }

    /// <summary>
    /// Unlocks navigation, tears down result and effect state and runs Setup again with freshly
    /// read items.
    /// </summary>
    private void RefreshScreen()
    {
        UISceneManager.Instance.SetEnableCiviButton(true);
        UISceneManager.Instance.SetEnableMenuButton(true);
        BackButton.SetEnable(true);

        // Clear resets layout and effects; the slot list itself is reset by Setup.
        Clear();

        IList<IMyItem> items = Model.Instance.D.ItemService.GetItemsFilterBy(ItemEffectType.hero_merge_rate_up);

        // prevScreen is kept, so a list-opened screen still reads the saved selection.
        Setup(HeroModel, items, prevScreen);
    }

    /// <summary>
    /// Restores the item select layout and releases spawned panels and effects; also called from
    /// OnUnspawn.
    /// </summary>
    private void Clear()
    {
        tabClick.gameObject.SetActive(false);
        tabClickTxt.cachedGameObject.SetActive(false);
        backGroundImg.cachedGameObject.SetActive(false);
        successfulImg.cachedGameObject.SetActive(false);

        animator.enabled = false;

        selectedItemGrid01.cachedGameObject.SetActive(true);
        selectedItemGrid02.cachedGameObject.SetActive(true);
        itemContainer.SetActive(true);
        resourceCostContainer.SetActive(true);
        goEnchantButton.gameObject.SetActive(true);

        tabClickTxt.text = String.Empty;

        // Empties the item cells before Setup rebuilds them.
        HeroEnchantItemManager.Instance.ClearItems();

		if(heroEnchantLvUpCtrl != null)
		{
			heroEnchantLvUpCtrl.Clear();
		}

        if (heroEnchantResult != null)
        {
            ResourceManager.Unspawn(heroEnchantResult.gameObject);
            heroEnchantResult = null;
        }

        if (enchantEventCtrl != null)
        {
            ResourceManager.Unspawn(enchantEventCtrl.gameObject);
            enchantEventCtrl = null;
        }

        EffectDispose();
    }

    /// <summary>
    /// Destroys the white atlas copy made by the preload command; the original atlas is left alone.
    /// </summary>
    private void ClearPreLoadAsset()
    {
        if(WhiteItemAtlas != null)
        {
            UnityEngine.Object.Destroy(WhiteItemAtlas.gameObject);
            WhiteItemAtlas = null;
        }
    }

    /// <summary>
    /// Result of the last merge, written in the merge response.
    /// </summary>
    MergeResultType resultType;

    List<string> selectEfPath;
    EffectBase heroEffect;
    EffectBase textEffect;
    EffectBase bgEffect;
    string effectAnim;

    /// <summary>
    /// The manager is missing before the first Setup; after that, re-enabling recomputes labels and
    /// refreshes the slots.
    /// </summary>
    void OnEnable()
    {
        if(HeroEnchantItemManager.Instance == null)
        {
            return;
        }

        HandleLabelForItemSelect();
        HeroEnchantItemManager.Instance.RefreshSelectedItems();
    }

    /// <summary>
    /// Teardown order: clear the screen, destroy the copied atlas, then destroy the item manager.
    /// </summary>
    public override void OnUnspawn()
    {
        base.OnUnspawn();

        Clear();
        ClearPreLoadAsset();
        HeroEnchantItemManager.Destroy();
    }

    /// <summary>
    /// Number of filled slots, from 0 to 8.
    /// </summary>
    int GetCostItemAmount()
    {
        int amount = 0;

        foreach (IMyItem item in itemsCost)
        {
            if (item != null) amount++;
        }

        return amount;
    }

    /// <summary>
    /// Filled slots only, in slot order.
    /// </summary>
    IList<IMyItem> FilterItemsCostNull()
    {
        return itemsCost.Where(t => t != null).ToList();
    }

    /// <summary>
    /// ItemMID of each filled slot in slot order; duplicates stay, so two slots of item 7 give two
    /// entries.
    /// </summary>
    List<int> GetCostItemMIDList()
    {
        List<int> itemMidList = itemsCost.Where(t => t != null).Select(item => item.ItemMID).ToList();

        return itemMidList;
    }

    /// <summary>
    /// Disposes each effect that exists; the fields keep their references afterwards.
    /// </summary>
    void EffectDispose()
    {
        if (heroEffect != null)
        {
            heroEffect.Dispose();
        }

        if (textEffect != null)
        {
            textEffect.Dispose();
        }

        if (bgEffect != null)
        {
            bgEffect.Dispose();
        }
    }

    /// <summary>
    /// Adds font and localization components to the two named labels inside the text effect, only
    /// where missing.
    /// </summary>
    void TextEffectAddComponent(GameObject ef)
    {
        UILabel[] labels = ef.GetComponentsInChildren<UILabel>(true);

        foreach (UILabel label in labels)
        {
            // Labels with other names are left unchanged.
            if (label.name == TextLabelName || label.name == WhiteLabelName)
            {
                if (label.GetComponent<UILabelAOE>() == null)
                {
                    UILabelAOE labelAOE = label.cachedGameObject.AddComponent<UILabelAOE>();
                    labelAOE.useDLFont = true;
                    labelAOE.FontSize = UILabelAOE.FontSizeType.ExtraExtraLarge;
                    labelAOE.FontColor = UILabelAOE.FontColorType.Default;
                }

                if (label.GetComponent<UILocalizeAOE>() == null)
                {
                    UILocalizeAOE localize = label.cachedGameObject.AddComponent<UILocalizeAOE>();
                    // keyName comes from the merge result type.
                    localize.Key = keyName;
                }
            }
        }
    }

    /// <summary>
    /// Recomputes resource cost, resulting experience and predicted level from the slots, then
    /// updates cost labels and button.
    /// </summary>
    void HandleLabelForItemSelect()
    {
        // resourceSetCost must be set before UpdateResCostAndButtonStatus reads it.
        resourceSetCost = Model.Instance.D.DeckService.GetMergeEnchantCost(HeroModel, GetCostItemMIDList());

        int resultExp = Model.Instance.D.DeckService.getMergeResultExp(GetCostItemMIDList());

        HeroExpLevelData levelData = Model.Instance.D.DeckService.GetEnchantHeroExpAndLevel(HeroModel, resultExp);
        heroEnchantLvUpCtrl.UpdateExpLvLabel(levelData);

        // Runs last so labels and button match the just-computed cost.
        UpdateResCostAndButtonStatus();
    }

    /// <summary>
    /// Outside item select, the back key acts as a tap while the tap target is visible and does
    /// nothing otherwise.
    /// </summary>
    public override void OnBackKey()
    {
        if (ViewState != HeroEnchantViewState.ENCHANT_STATE_ITEM_SELECT)
        {
            if (tabClick.gameObject.activeSelf)
            {
                OnTabClick();
            }
        }
        else
        {
            base.OnBackKey();
        }
    }

    private string keyName;

    /// <summary>
    /// Event states at Setup, compared with the current states in OnConfirmEhcant.
    /// </summary>
    private bool isMergeBonusEvent;
    private bool isMergeExpEvent;
    private bool isMergeCostEvent;
}
