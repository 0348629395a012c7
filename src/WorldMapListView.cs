/*
 * Base class for the campaign list panel. It builds one spawned cell for each campaign category,
 * or for each scenario of one category, and lays the cells out on a circular arc with the selected
 * cell at the origin. It slides the container in and out and, after a drag, eases the list until
 * the selected cell is back at the centre. SetCurrItems rebuilds currItems and idAndIndexMap
 * together, and currentSelectedIndex reads and writes a separate index for each view. Switching
 * views while shown slides out, rebuilds and slides back in. Derived classes supply opening,
 * closing, drag and click handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DataModel;

public abstract class WorldMapListView : MonoBehaviour
{
    /// <summary>
    /// Used both for the panel slide tween and for the post-drag snap in UpdatePosition.
    /// </summary>
    const float SlideAnimDuration = 0.4f;

    readonly Vector2 Padding = new Vector2(0, 8);
    static readonly float Radius  = 620f;
    /// <summary>
    /// Cells lie on a circle of this radius that touches x = 0 at y = 0; see GetPosX.
    /// </summary>
    static readonly float Radius2 = Mathf.Pow(Radius, 2);

    // 選択中かどうか
    protected Bounds selectDecision;
    // ドラッグ中かどうか
    protected bool isDragging = false;
    /// <summary>
    /// The remaining distance to snap the selected cell back to y = 0; zero means no snap is
    /// running.
    /// </summary>
    protected float dragPosY = 0;
    protected float dragAnimTime = 0;
    // カテゴリ表示か
    protected bool isCategory = false;
    //リストの更新中かどうか
    protected bool isUpdatingcurrItems = false;

    protected List<ListItemData> currItems = new List<ListItemData>();
    protected Dictionary<int, int> idAndIndexMap = new Dictionary<int, int>();

    protected int selectedCategoryIndex = -1;
    /// <summary>
    /// Each view keeps its own selection, so returning from a scenario list keeps the category
    /// choice. A value of -1 means unset, and SetCurrItems then falls back to the focus or the
    /// newest entry.
    /// </summary>
    protected int currentSelectedIndex
    {
        get
        {
            return isCategory ? selectedCategoryIndex : selectedScenarioIndex;
        }
        set
        {
            if (isCategory)
                selectedCategoryIndex = value;
            else
                selectedScenarioIndex = value;
        }
    }
    protected int selectedScenarioIndex = -1;

    [SerializeField] protected UITexture bgTop = null;
    [SerializeField] protected UITexture bgBottom = null;
    [SerializeField] protected GameObject backBtn = null;
    [SerializeField] GameObject redArrow = null;
    [SerializeField] UIWidget container = null;
    [SerializeField] Transform scrollParent = null;

    bool isShow = false;
    Vector3 showVec;
    Vector3 hideVec;
    float cellWidth;
    float cellHeight;
    GoTween currentAnim = null;
    bool isAnim = false;
    int centerIndex;

    public abstract void Open();
    public abstract void Close();
    public abstract void DragCell(float moveY);
    public abstract void DragEnd();
    public abstract void SelectCell(ICampaignCategory category);
    public abstract void SelectCell(ICampaignScenario scenario);
    public abstract void OnCellClick(ICampaignCategory category);
    public abstract void OnCellClick(ICampaignScenario scenario);

    /// <summary>
    /// The full background is taken as bgTop's width and twice bgTop's height.
    /// </summary>
    protected Vector2 backgroundSize { get { return new Vector2(bgTop.localSize.x, bgTop.localSize.y * 2); } }
    public bool IsShow { get { return isShow; } }

    void Update()
    {
        // The snap runs only after a drag has ended and while the list is not being rebuilt.
        if (isDragging || dragPosY == 0 || isUpdatingcurrItems)
            return;

        UpdatePosition();
    }

    protected void SetUpView()
    {
        selectedCategoryIndex = -1;
        selectedScenarioIndex = -1;
        // The container's current spot becomes the shown position, and the hidden position is one
        // container width to the right. Dispose restores showVec so the next setup reads the same
        // spot.
        showVec = container.transform.localPosition;
        hideVec = container.transform.localPosition;
        hideVec.x += container.width;
        container.transform.localPosition = hideVec;
        isCategory = false;
        backBtn.SetActive(true);
        SetCurrItems();
        Populate();
        // The panel already starts hidden, so the derived Close skips its slide and only runs its
        // side effects.
        Close();
    }

    protected void ScenarioView(int index)
    {
        selectedCategoryIndex = index;
        isCategory = false;
        // Blocks drags and snapping until SetCurrItems clears the flag at the end of RefreshView.
        isUpdatingcurrItems = true;

        if (isShow)
        {
            // The rebuild happens while the panel is off screen, and the panel slides back in
            // afterwards.
            Slide(false, new Action(() => {
                RefreshView();
                Slide(true);
            }));
        }
        else
        {
            RefreshView();
        }
    }

    protected void ScenarioView(ICampaignCategory category)
    {
        var categories = Model.Instance.D.CampaignService.CampaignCategories;
        // Finds the category's position by ID. An unknown category leaves the view unchanged.
        for (int i = 0; i < categories.Count; i++)
        {
            if (categories[i].CampaignCategoryID == category.CampaignCategoryID)
            {
                ScenarioView(i);
                break;
            }
        }
    }

    protected void CategoryView(Action callback)
    {
        isCategory = true;
        isUpdatingcurrItems = true;
        // Clearing the scenario index makes the next scenario view start from its newest scenario.
        selectedScenarioIndex = -1;

        if (isShow)
        {
            Slide(false, new Action(() => {
                RefreshView();
                
                // The callback runs after the rebuild but before the panel slides back in.
                if (callback != null)
                    callback();
                
                Slide(true);
            }));
        }
        else
        {
            RefreshView();
            if (callback != null)
                callback();
        }
    }

    void RefreshView()
    {
        RemoveView();
        // The back button is shown only in scenario view.
        backBtn.SetActive(!isCategory);
        SetCurrItems();
        Populate();
    }

    protected void RemoveView()
    {
        if (currItems == null)
            return;
        
        foreach (var item in currItems)
        {
            // Cells go back through ResourceManager. idAndIndexMap is not touched here;
            // SetCurrItems clears it.
            ResourceManager.Unspawn(item.Controller.gameObject);
        }
        currItems.Clear();
    }

    protected void RemoveAnim()
    {
        if (currentAnim != null)
        {
            // complete() jumps the tween to its end, after which an onComplete handler may already
            // have cleared currentAnim, hence the second check.
            currentAnim.complete();
            if (currentAnim != null) currentAnim.destroy();
            currentAnim = null;
        }
        isAnim = false;
    }

    protected void Slide(bool isSlideIn, Action callback = null)
    {
        // Asking for the state the panel is already in does nothing except run the callback, so
        // callers can chain on it either way.
        if (isShow == isSlideIn)
        {
            if (callback != null)
                callback();
            return;
        }
        
        SoundManager.Instance.PlaySE("Play_UI_MAP_LISTOPEN");
        
        // isShow flips before the tween starts, so IsShow reports the target state during the
        // animation.
        isShow = isSlideIn;
        
        // A running slide is finished first, so two tweens never move the container at once.
        RemoveAnim();
        isAnim = true;
        redArrow.SetActive(true);
        
        var conf = new GoTweenConfig();
        conf.localPosition(isShow ? showVec : hideVec);
        conf.setEaseType(GoEaseType.QuadIn);
        conf.onComplete(tw => {
            currentAnim = null;
            isAnim = false;
            if (callback != null)
                callback();
        });
        currentAnim = Go.to(container.transform, SlideAnimDuration, conf);
    }

    /// <summary>
    /// Hides the panel instantly, without sound, tween or the derived Close, so pins and screen
    /// buttons are left as they are.
    /// </summary>
    public void ResetWorldMapList()
    {
        if (!isShow)
        {
            return;
        }

        // Close
        isShow = false;
        
        RemoveAnim();
        isAnim = true;
        container.transform.localPosition = hideVec;
        redArrow.SetActive(false);
        currentAnim = null;
        isAnim = false;
    }

    protected float CalcPosX(float posY)
    {
        return GetPosX(posY);
    }

    protected void Dispose()
    {
        RemoveView();
        RemoveAnim();
        container.transform.localPosition = showVec;
    }

    void SetCurrItems()
    {
        currItems.Clear();
        idAndIndexMap.Clear();
        IFocusWorldMapInfo focusInfo = Model.Instance.D.CampaignService.FocusWorldMapPosition;

        if (isCategory)
        {
            IList<ICampaignCategory> categories = Model.Instance.D.CampaignService.CampaignCategories;

            ICampaignCategory focusCategory;
            // An unset or out-of-range stored index falls back to the cleared scenario's category
            // when that is the focus, and to the newest category otherwise.
            if (selectedCategoryIndex == -1 || selectedCategoryIndex >= categories.Count)
            {
                if (focusInfo.FocusType == FocusWorldMapType.ClearedCampaign)
                {
                    var scenario = Model.Instance.D.CampaignService.GetCampaignScenarioByScenarioId(focusInfo.CampaignScenarioId);
                    focusCategory = scenario.Category;
                }
                else
                {
                    focusCategory = Model.Instance.D.CampaignService.GetNewestCategory();
                }
            }
            else
            {
                focusCategory = Model.Instance.D.CampaignService.CampaignCategories[selectedCategoryIndex];
            }

            for (int i = 0, count = categories.Count; i < count; i++)
            {
                var item = new CategoryListItemData(i, null, categories[i]);
                currItems.Add(item);
                // IDs must be unique within one list, because Dictionary.Add throws on a duplicate
                // key.
                idAndIndexMap.Add(categories[i].CampaignCategoryID, i);
                if (categories[i].CampaignCategoryID == focusCategory.CampaignCategoryID)
                    currentSelectedIndex = i;
            }
        }
        else
        {
            ICampaignCategory category;
            ICampaignScenario newestScenario;
            // Here too a missing category index uses the focused cleared scenario or the newest
            // scenario. A valid index always selects that category's newest scenario.
            if (selectedCategoryIndex == -1 || selectedCategoryIndex >= Model.Instance.D.CampaignService.CampaignCategories.Count)
            {
                if (focusInfo.FocusType == FocusWorldMapType.ClearedCampaign)
                {
                    newestScenario = Model.Instance.D.CampaignService.GetCampaignScenarioByScenarioId(focusInfo.CampaignScenarioId);
                    category = newestScenario.Category;
                }
                else
                {
                    category = Model.Instance.D.CampaignService.GetNewestCategory();
                    newestScenario = Model.Instance.D.CampaignService.GetNewestScenario(category);
                }
            }
            else
            {
                category = Model.Instance.D.CampaignService.CampaignCategories[selectedCategoryIndex];
                newestScenario = Model.Instance.D.CampaignService.GetNewestScenario(category);
            }

            IList<ICampaignScenario> scenarios = category.CampaignScenarios;

            for (int i = 0, count = scenarios.Count; i < count; i++)
            {
                var item = new ScenarioListItemData(i, null, scenarios[i]);
                currItems.Add(item);
                // If no scenario matches, currentSelectedIndex keeps its previous value; Populate
                // selects the first cell when that value is -1.
                idAndIndexMap.Add(scenarios[i].CampaignScenarioID, i);
                if (scenarios[i].CampaignScenarioID == newestScenario.CampaignScenarioID)
                    currentSelectedIndex = i;
            }
        }
        // The rebuild is finished here, which re-enables dragging and snapping.
        isUpdatingcurrItems = false;
    }

    void Populate()
    {
        for (int i = 0, count = currItems.Count; i < count; i++)
        {
            var obj = ResourceManager.Spawn("Prefabs/WorldMap/WorldMapListCell", scrollParent, Daughters.CategoryEnum.PreBattle);
            // Checked before cell.SetUp, so the fallback first cell is already marked selected
            // when it is set up.
            if (currentSelectedIndex == -1)
                currentSelectedIndex = i;
            
            var cell = obj.GetComponent<WorldMapListCell>();
            currItems[i].Controller = cell;
            cell.SetUp(this, currItems[i], currentSelectedIndex == i);
            // The first cell's widget size sets the row spacing, the arc cap and the selection box
            // for every later cell. The box is centred on the origin, 20 wide and one cell tall.
            if (i == 0)
            {
                var widget = cell.Widget;
                cellWidth = widget.width;
                cellHeight = widget.height;
                selectDecision = new Bounds(new Vector3(0, 0, 0), new Vector3(20, cellHeight, 1));
            }
            // Positions are relative to the selection, so the selected cell lands at y = 0 with
            // earlier items above it.
            obj.transform.localPosition = CalcPos(i - currentSelectedIndex);
        }
    }
    
    void UpdatePosition()
    {
        // Unscaled time keeps the snap running when Time.timeScale is zero.
        dragAnimTime += Time.unscaledDeltaTime;
        var current = currItems[currentSelectedIndex];
        var diffY = 0f;
        // After the slide duration the remaining gap is closed in one step and dragPosY is zeroed,
        // which stops Update.
        if (dragAnimTime > SlideAnimDuration)
        {
            dragPosY = 0;
            diffY = -current.Target.localPosition.y;
        }
        else
        {
            // The ease factor grows from 0 to 1 over the duration, and the selected cell ends at
            // its start Y times (1 minus the factor). Example: a start of -150 gives dragPosY 150,
            // and a factor of 0.5 places the cell at -75.
            var conntinueY = dragPosY * GoEaseQuadratic.EaseOut(dragAnimTime, 0, dragAnimTime / SlideAnimDuration, SlideAnimDuration);
            var currentDiffY = dragPosY + current.Target.localPosition.y;
            diffY = conntinueY - currentDiffY;
        }
        
        if (diffY == 0)
            return;
        
        foreach (var item in currItems)
        {
            var localPosition = item.Target.localPosition;
            localPosition.y += diffY;
            // Every cell moves by the same amount and is then re-fitted to the arc.
            localPosition.x = GetPosX(localPosition.y);
            item.Target.localPosition = localPosition;
        }
    }
    
    Vector3 CalcPos(int index)
    {
        var deltaY = GetPosY(index);
        return CalcPos(deltaY);
    }
    
    Vector3 CalcPos(float posY)
    {
        return new Vector3(GetPosX(posY), posY, 0);
    }
    
    float GetPosY(int index)
    {
        // Example: with a cell height of 92 and a padding of 8, relative index 2 gives y = -200.
        return -index * (Padding.y + cellHeight);
    }
    
    float GetPosX(float posY)
    {
        // Beyond the arc the X offset is a fixed cellWidth.
        if (Mathf.Abs(posY) > Radius)
            return cellWidth;

        // X is Radius minus sqrt(Radius² - y²). Example: y = 372 gives sqrt(384400 - 138384) =
        // 496, so x = 620 - 496 = 124, and y = 0 gives x = 0.
        var posY2 = Mathf.Pow(posY, 2);
        var deltaY2 = Mathf.Abs(Radius2 - posY2);
        var deltaY = Mathf.Sqrt(deltaY2);
        return Radius - deltaY;
    }

    #region Item
    public class ListItemData
    {
        int index;
        WorldMapListCell target;
        bool isCategory;

        public ListItemData(int index, WorldMapListCell target, bool isCategory)
        {
            this.index = index;
            this.target = target;
            this.isCategory = isCategory;
        }

        public int Index { get { return index; } }
        public WorldMapListCell Controller { get { return target; } set { target = value; } }
        /// <summary>
        /// Usable only after Populate assigns Controller, because it reads the cell's transform.
        /// </summary>
        public Transform Target { get { return target.transform; } }
        public bool IsCategory { get { return isCategory; }}
        /// <summary>
        /// The item is cast to the subclass matching isCategory, so callers receive an
        /// ICampaignCategory or an ICampaignScenario as an object.
        /// </summary>
        public object Data
        {
            get
            {
                return isCategory ?
                       (object)(this as CategoryListItemData).Data :
                       (this as ScenarioListItemData).Data;
            }
        }
    }

    class ScenarioListItemData : ListItemData
    {
        ICampaignScenario data;
        public ScenarioListItemData(int index, WorldMapListCell target, ICampaignScenario data) : base(index, target, false)
        {
            this.data = data;
        }
        public ICampaignScenario Data { get { return data; } }
    }
    
    class CategoryListItemData : ListItemData
    {
        ICampaignCategory data;
        public CategoryListItemData(int index, WorldMapListCell target, ICampaignCategory data) : base(index, target, true)
        {
            this.data = data;
        }
        public ICampaignCategory Data { get { return data; } }
    }
    #endregion
}
