/*
 * Drives the top header bar of the home screen: resource labels and capacity bars, civilization
 * level and experience, a pulsing effect while an age can be advanced, and a slot for a temporary
 * replacement header. Callers queue resource changes with RequestRefreshLabels or RefreshLabels,
 * and queue civilization experience gains with RequestUpdateCivExpLabels. SkippedUpdate drains
 * both queues once the matching button has finished its previous animation. Showing and hiding go
 * through the Status property. Its change event slides the bar between origPos and hiddenPos, and
 * the tween's callback moves it on to Active or Hidden. OnEnable must run before any slide,
 * because it finds the widget and records both positions.
 */
#region
using System;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using DataModel.BuildingClasses;
using Home;
using UnityEngine;
#endregion

public class HeaderUI : SkippedUpdateBehaviour, IStateBase, IState<BasicUIState, HeaderUI>
{
    /// <summary>
    /// One pending header change. Value is a signed amount to add, not a new total: resource units
    /// for label changes, or a fraction of capacity when the request is progress-only.
    /// </summary>
    public struct RefreshRequest
    {
        RefreshType	type;
        float		value;
        bool		progressOnly;

        public RefreshRequest(RefreshType type, float value)
        {
            this.type = type;
            this.value = value;
            progressOnly = false;
        }

        public RefreshType Type
        {
            get { return type; }
        }

        public float Value
        {
            get { return value; }
        }

        public bool IsProgressOnly
        {
            get { return progressOnly; }
        }

        /// <summary>
        /// Marks the request so ProcRefreshList calls ResourceChangeProgress instead of
        /// ResourceChangeEffect. The struct is mutable, so this only changes the copy it is called
        /// on; RequestRefreshLabels calls it before adding to the list.
        /// </summary>
        public void ProgressOnlySetting()
        {
            progressOnly = true;
        }
    }

    /// <summary>
    /// Apart from All, each value is used directly as an index into resourceButtons, so the
    /// serialized list must be ordered Food, Wood, Stone, Gold, Gem. All (-1) is only accepted by
    /// ResourceMaxEffectStop; indexing with it would throw.
    /// </summary>
    public enum RefreshType
    {
        All = -1,

        Food,
        Wood,
        Stone,
        Gold,
        Gem
    }

    public event Action<HeaderUI> onStatusChanged;
    public event Action onFinishShowing;

    /// <summary>
    /// Requests that have not started yet. Entries stay here while their resource button is still
    /// playing.
    /// </summary>
    List<RefreshRequest>				refreshList;
    /// <summary>
    /// Experience results wait here in arrival order and are played one at a time by civExpButtons.
    /// </summary>
    Queue<ResultCivilzationExp>         civExpGainedList;

    BasicUIState	state;
    /// <summary>
    /// Resting local position and the off-screen position one widget height above it. Both are
    /// captured in OnEnable.
    /// </summary>
    Vector3			origPos;
    Vector3			hiddenPos;

    public float					DurationApparition = 0.5f;
    UIWidget						wgx;

    public UIButtonAOE				civButton;
    public UISprite					civIcon;
    public UIDoubleSprite			civAura;
    public UISprite					ageIcon;
    public UILabel					labelFood;
    public UILabel					labelWood;
    public UILabel					labelStone;
    public UILabel					labelGold;
    public UILabel					labelGem;
    public UILabel					labelCiviLevel;
    public HeaderMsg				MessageHandler;

    [SerializeField]
    UISprite                        background;

    [SerializeField]
    List<HeaderResourceButton>      resourceButtons;

    [SerializeField]
    HeaderCivExpButton              civExpButtons;

    [SerializeField]
    UIProgressBar					progressFood;
    [SerializeField]
    UIProgressBar					progressWood;
    [SerializeField]
    UIProgressBar					progressStone;
    [SerializeField]
    UIProgressBar					progressGold;
    [SerializeField]
    UIProgressBar					progressCiviLevel;

    [SerializeField]
    UIButtonAOE						menuButton;

    [SerializeField]
    private TweenScale civChangeTweenScale;
    [SerializeField]
    private TweenAlpha civChangeTweenAlpha;
    
    [SerializeField]
    GameObject civEfRoot;
    [SerializeField]
    UIWidget spCivEfFrontShine;
    [SerializeField]
    UIWidget spCivEfBackShine1,spCivEfBackShine2,spCivEfBackShine3,spCivEfBackShine4;

    #region replace property

    public UIButtonAOE CivButton
    {
        get { return civButton; }
    }

    public UIButtonAOE MenuButton
    {
        get { return menuButton; }
    }

    #endregion
    
    [SerializeField]
    float ReplaceHeaderDuration = 0.3f;

    private IList<AbstractGoTween> tweens;

    public float Height
    {
        get { return wgx.height; }
    }

    /// <summary>
    /// True while at least one age-advance effect tween is tracked. CanEnvoleAge calls CheckTween
    /// first, so only running tweens count.
    /// </summary>
    private bool isEnvolveAgeState
    {
        get { return tweens != null && tweens.Count > 0; }
    }

    GameObject replacementHeader;
    int skippedUpdateId;
    /// <summary>
    /// Set if any queued experience result reported a level-up. It is cleared when the experience
    /// queue empties.
    /// </summary>
    bool isLevelUp = false;

    #region action

    /// <summary>
    /// Only one replacement header can exist at a time; a second call throws until RemoveHeader
    /// runs. The next free depth is read before spawning, so the new header is drawn above the
    /// background's existing children. It is then detached from anchors and slides down over
    /// ReplaceHeaderDuration, from one own-height above the background to local zero.
    /// </summary>
    public T AddHeader<T>(string prefabPath) where T : MonoBehaviour
    {
        if (replacementHeader != null) {
            throw new UnityException("Replacement header already present, did you forget to remove it ?");
        }

        int depth = NGUITools.CalculateNextDepth(background.gameObject);
        replacementHeader = ResourceManager.Spawn(prefabPath, background.transform, Daughters.CategoryEnum.Default, true);

        T monoRes = replacementHeader.GetComponent<T>();
        UIWidget uiRes = replacementHeader.GetComponent<UIWidget>();

        if (monoRes == null) {
            throw new UnityException("Requested Monobehavior is not present");
        }
        if (uiRes == null) {
            throw new UnityException("Could not find any UIRect in the prefab");
        }

        NGUIToolsAOE.SetWidgetDepthsTo(replacementHeader.transform, depth);
        NGUIToolsAOE.SetUnifiedAnchorsToZero(uiRes, background.transform);
        NGUIToolsAOE.RemoveAnchor(uiRes);

        Vector3 endPosition = Vector3.zero;
        Vector3 startPosition = new Vector3(0, uiRes.height, 0);
        
        replacementHeader.transform.localPosition = startPosition;
        replacementHeader.transform.localPositionTo(ReplaceHeaderDuration, endPosition);

        return monoRes;
    }

    /// <summary>
    /// With instant, the header is unspawned at once. Otherwise it slides up by its own height and
    /// is unspawned in the tween callback. The field is cleared before the slide, so AddHeader can
    /// place a new header while the old one is still leaving.
    /// </summary>
    public void RemoveHeader(bool instant = false)
    {
        if (replacementHeader == null) {
            return;
        }

        if (instant) {
            ResourceManager.Unspawn(replacementHeader);
            replacementHeader = null;
            return;
        }


        UIWidget uiRes = replacementHeader.GetComponent<UIWidget>();

        Vector3 startPosition = Vector3.zero;
        Vector3 endPosition = new Vector3(0, uiRes.height, 0);

        // The tween callback must use this local copy, because replacementHeader is already null
        // or may point to a newer header by the time the callback runs.
        GameObject thisHeader = replacementHeader;
        replacementHeader = null;

        thisHeader.transform.localPosition = startPosition;
        thisHeader.transform.localPositionTo(ReplaceHeaderDuration, endPosition, false, () => {
            ResourceManager.Unspawn(thisHeader);
        });

        return;
    }

    public GameObject GetReplacementHeader()
    {
        return replacementHeader;
    }

    #endregion

    #region State

    /// <summary>
    /// Assigning the current value does nothing. Any other value raises onStatusChanged, and
    /// OnStatusChanged (subscribed in Awake) starts the matching transition.
    /// </summary>
    public BasicUIState Status
    {
        get { return state; }
        set
        {
            if (value == state)
                return;

            state = value;
            if (onStatusChanged != null)
            {
                onStatusChanged(this);
            }
        }
    }

    void Awake()
    {
        // Subscribing here, before OnEnable or any caller sets Status, makes sure every state
        // change reaches OnStatusChanged.
        onStatusChanged += OnStatusChanged;
        refreshList = new List<RefreshRequest>();
        civExpGainedList = new Queue<ResultCivilzationExp>();
    }
    
    /// <summary>
    /// Showing and Hiding disable the buttons without graying them, remove anchors so the position
    /// can be tweened, and slide between hiddenPos and origPos over DurationApparition. The tween
    /// callbacks set Active or Hidden, which runs this method again. Hidden re-enables the buttons
    /// before deactivating, so the bar is clickable when it is shown next.
    /// </summary>
    void OnStatusChanged(HeaderUI obj)
    {
        switch (obj.Status)
        {
            case BasicUIState.Hidden:
                SetEnable(true);
                gameObject.SetActive(false);
                break;

            case BasicUIState.Showing:
                // Fires each bar's onChange handlers so anything bound to the bar values is
                // brought up to date before the bar slides in.
                UpdateProgressBarDisplay();
                SetEnable(false, false);
                NGUIToolsAOE.RemoveAnchor(wgx);
                wgx.transform.localPosition = hiddenPos;
                gameObject.SetActive(true);

                wgx.transform.localPositionTo(DurationApparition, origPos, false, () =>
                {
                    Status = BasicUIState.Active;
                });

                if (HomeTopUI.Instance)
                {
                    HomeTopUI.Instance.NaviAnimation(true);
                }

                break;

            case BasicUIState.Hiding:
                SetEnable(false, false);
                NGUIToolsAOE.RemoveAnchor(wgx);
                wgx.transform.localPosition = origPos;
                wgx.transform.localPositionTo(DurationApparition, hiddenPos, false, () =>
                {
                    Status = BasicUIState.Hidden;
                });

                if (HomeTopUI.Instance)
                {
                    HomeTopUI.Instance.NaviAnimation(false);
                }

                break;

            case BasicUIState.Active:
                SetEnable(true);
                // onFinishShowing is a one-shot: it is cleared after firing, so subscribers must
                // add themselves again before the next Showing.
                if (onFinishShowing != null)
                {
                    onFinishShowing();
                    onFinishShowing = null;
                }
                break;
        }
    }

    protected override Rate FrameSkips()
    {
        return Rate.Every15;
    }

    /// <summary>
    /// The anchors must be reset before the positions are read, because the anchors decide where
    /// the widget rests and how tall it is. hiddenPos is origPos moved up by wgx.height; for
    /// example, with a height of 88 and origPos y 0, hiddenPos y is 88.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        wgx = GetComponentInChildren<UIWidget>();

        ResetAnchors();

        origPos = wgx.transform.localPosition;
        hiddenPos = wgx.transform.localPosition;
        hiddenPos.y += wgx.height;
    }

    /// <summary>
    /// Starts the next experience animation only when the previous one is done, so queued results
    /// play one after another. The pending resource requests are then processed and the age-advance
    /// effect is checked.
    /// </summary>
    protected override void SkippedUpdate()
    {
        if (0 < civExpGainedList.Count && false == civExpButtons.IsPlay)
        {
            civExpButtons.CivExpChangeEffect(civExpGainedList.Dequeue(), OnCiviLevelExpEffectEnd);
        }

        ProcRefreshList();
        CanEnvoleAge();
    }

    /// <summary>
    /// Each request whose button is idle is sent to the button and marked done. Requests whose
    /// button is still playing stay queued for a later pass. Done entries are removed from the end
    /// backwards so earlier indexes stay valid. Example: with [Food, Wood, Food] and the Food
    /// button idle, the first Food starts, Wood may start, and the second Food is held because Food
    /// is now playing.
    /// </summary>
    void ProcRefreshList()
    {
        if (refreshList.Count <= 0)
            return;

        List<bool> arrayProgressdata = new List<bool>();

        for (int i = 0, size = refreshList.Count; i < size; i++)
        {
            RefreshRequest works = refreshList[i];
            arrayProgressdata.Add(false);

            if (resourceButtons[(int)works.Type].IsPlay)
            {
                continue;
            }

            if (works.IsProgressOnly)
            {
                resourceButtons[(int)works.Type].ResourceChangeProgress(works.Value);
            }
            else
            {
                resourceButtons[(int)works.Type].ResourceChangeEffect(works.Value);
            }

            arrayProgressdata[i] = true;
        }

        int progressIndex = refreshList.Count;

        for (int i = progressIndex - 1; i >= 0; i--)
        {
            if (arrayProgressdata[i])
            {
                refreshList.Remove(refreshList[i]);
            }
        }
    }

    /// <summary>
    /// Lets the chosen resource button decide whether to play its capacity-full effect, and stops
    /// that effect on every other button. This way at most the chosen button keeps it.
    /// </summary>
    public void ResourceMaxEffectJudgePlay(RefreshType type)
    {
        bool isPlay = resourceButtons[(int)type].ResourceMaxEffectJudgePlay();

        foreach (HeaderResourceButton button in resourceButtons)
        {
            if (button.Type == type)
                continue;

            button.ResourceMaxEffectStop();
        }
    }

    /// <summary>
    /// All stops the effect on every button; any other value stops only the button at that index.
    /// </summary>
    public void ResourceMaxEffectStop(RefreshType type = RefreshType.All)
    {
        if (type == RefreshType.All)
        {
            foreach (HeaderResourceButton button in resourceButtons) {
                button.ResourceMaxEffectStop();
            }
        }
        else 
        {
            resourceButtons[(int)type].ResourceMaxEffectStop();
        }
    }

    /// <summary>
    /// Only queues the change; it is shown on the next SkippedUpdate or on the ProcRefreshList call
    /// that ends RefreshLabels and RefreshProgressBars.
    /// </summary>
    public void RequestRefreshLabels(RefreshType type, float value, bool progressOnly = false)
    {
        RefreshRequest request = new RefreshRequest(type, value);

        if (progressOnly)
        {
            request.ProgressOnlySetting();
        }

        refreshList.Add(request);
    }

    /// <summary>
    /// Queues the result after delayTime seconds through a coroutine. The object must be active for
    /// StartCoroutine to work.
    /// </summary>
    public void RequestUpdateCivExpLabels(ResultCivilzationExp result, float delayTime = 0)
    {
        StartCoroutine(RequestUpdateCivExpLabelsCore(result, delayTime));
    }

    public IEnumerator RequestUpdateCivExpLabelsCore(ResultCivilzationExp result, float delayTime = 0)
    {
        yield return new WaitForSeconds(delayTime);
        civExpGainedList.Enqueue(result);
        // OR-assignment keeps the flag set if any result in the batch levelled up, even when later
        // results did not.
        isLevelUp |= result.IsLevelUp;
    }

    /// <summary>
    /// True both while an animation plays and while results are still waiting, so callers can wait
    /// for the whole queue to finish.
    /// </summary>
    public bool IsPlayCivExpAnimation()
    {
        return civExpButtons.IsPlay || 0 < civExpGainedList.Count;
    }

    /// <summary>
    /// For each button still animating, compares the player's current amount with the value the
    /// button is working toward. A progress-only animation uses the number on the label instead.
    /// When they differ, or isAbsolute is set, the button is told to finish at once, so the new
    /// totals start from a settled state.
    /// </summary>
    void RefreshAnimComplete(bool isAbsolute = false)
    {
        foreach (HeaderResourceButton button in resourceButtons) {

            if (false == button.IsPlay) {
                continue;
            }

            int nowRes = 0;
            int nowComp = 0;

            switch (button.Type) {
                case RefreshType.Food:
                    nowComp = button.IsProgressOnly == true? System.Convert.ToInt32(labelFood.text) : (int)button.CompVol;
                    nowRes = Model.Instance.D.City.Player.Food - nowComp;
                    break;
                case RefreshType.Wood:
                    nowComp = button.IsProgressOnly == true ? System.Convert.ToInt32(labelWood.text) : (int)button.CompVol;
                    nowRes = Model.Instance.D.City.Player.Wood - nowComp;
                    break;
                case RefreshType.Stone:
                    nowComp = button.IsProgressOnly == true ? System.Convert.ToInt32(labelStone.text) : (int)button.CompVol;
                    nowRes = Model.Instance.D.City.Player.Stone - nowComp;
                    break;
                case RefreshType.Gold:
                    nowComp = button.IsProgressOnly == true ? System.Convert.ToInt32(labelGold.text) : (int)button.CompVol;
                    nowRes = Model.Instance.D.City.Player.Gold - nowComp;
                    break;
                case RefreshType.Gem:
                    nowComp = button.IsProgressOnly == true ? System.Convert.ToInt32(labelGem.text) : (int)button.CompVol;
                    // For gems, VirtualMoney is compared with the number on the gem label.
                    nowRes = Model.Instance.D.PlayerService.VirtualMoney - System.Convert.ToInt32(labelGem.text);
                    break;
            }

            if (nowRes != 0 || isAbsolute) {
                button.AnimComplete();
            }
        }
    }

    /// <summary>
    /// Gem has no bar, so only four resources are handled. Each bar target is amount divided by
    /// capacity. The request carries the difference from the bar's current value and is marked
    /// progress-only. Example: 500 food with a capacity of 1000 gives 0.5; if the bar shows 0.3, a
    /// Food request of 0.2 is queued.
    /// </summary>
    public void RefreshProgressBars()
    {
        // When the header is inactive, no animation can play, so the values are written directly.
        if (!isActiveAndEnabled)
        {
            DirectRefreshLabels();
            return;
        }

        RefreshAnimComplete();

        // A button mid-way through a value animation uses its CompVol as the starting amount;
        // otherwise the label text is parsed. Convert.ToInt32 throws if the label holds anything
        // other than a plain integer.
        int food = resourceButtons[0].IsPlay && !resourceButtons[0].IsProgressOnly ? (int)resourceButtons[0].CompVol : System.Convert.ToInt32(labelFood.text);
        int wood = resourceButtons[1].IsPlay && !resourceButtons[1].IsProgressOnly ? (int)resourceButtons[1].CompVol : System.Convert.ToInt32(labelWood.text);
        int stone = resourceButtons[2].IsPlay && !resourceButtons[2].IsProgressOnly ? (int)resourceButtons[2].CompVol : System.Convert.ToInt32(labelStone.text);
        int gold = resourceButtons[3].IsPlay && !resourceButtons[3].IsProgressOnly ? (int)resourceButtons[3].CompVol : System.Convert.ToInt32(labelGold.text);

        ResourceSet CurrentCapacity = Model.Instance.D.City.Capacity;
        float foodValue = (float)food / CurrentCapacity.Food;
        float woodValue = (float)wood / CurrentCapacity.Wood;
        float stoneValue = (float)stone / CurrentCapacity.Stone;
        float goldValue = (float)gold / CurrentCapacity.Gold;

        if (foodValue != progressFood.value) {
            RequestRefreshLabels(RefreshType.Food, foodValue - progressFood.value, true);
        }

        if (woodValue != progressWood.value) {
            RequestRefreshLabels(RefreshType.Wood, woodValue - progressWood.value, true);
        }

        if (stoneValue != progressStone.value) {
            RequestRefreshLabels(RefreshType.Stone, stoneValue - progressStone.value, true);
        }

        if (goldValue != progressGold.value) {
            RequestRefreshLabels(RefreshType.Gold, goldValue - progressGold.value, true);
        }

        CiviLevelExpUpdateImmediately();

        ProcRefreshList();
    }

    /// <summary>
    /// Queues one animated change per resource whose shown amount differs from the model, then
    /// processes the list immediately instead of waiting for the next SkippedUpdate. Example: the
    /// food label shows 120 and the player has 150, so Food +30 is queued.
    /// </summary>
    public void RefreshLabels()
    {
        if (!isActiveAndEnabled)
        {
            DirectRefreshLabels();
            return;
        }

        RefreshAnimComplete();

        int foodReal = Model.Instance.D.City.Player.Food;
        int woodReal = Model.Instance.D.City.Player.Wood;
        int stoneReal = Model.Instance.D.City.Player.Stone;
        int goldReal = Model.Instance.D.City.Player.Gold;
        int gemReal = Model.Instance.D.PlayerService.VirtualMoney;

        int foodOld = resourceButtons[0].IsPlay && !resourceButtons[0].IsProgressOnly ? (int)resourceButtons[0].CompVol : System.Convert.ToInt32(labelFood.text);
        int woodOld = resourceButtons[1].IsPlay && !resourceButtons[1].IsProgressOnly ? (int)resourceButtons[1].CompVol : System.Convert.ToInt32(labelWood.text);
        int stoneOld = resourceButtons[2].IsPlay && !resourceButtons[2].IsProgressOnly ? (int)resourceButtons[2].CompVol : System.Convert.ToInt32(labelStone.text);
        int goldOld = resourceButtons[3].IsPlay && !resourceButtons[3].IsProgressOnly ? (int)resourceButtons[3].CompVol : System.Convert.ToInt32(labelGold.text);
        int gemOld = resourceButtons[4].IsPlay && !resourceButtons[4].IsProgressOnly ? (int)resourceButtons[4].CompVol : System.Convert.ToInt32(labelGem.text);

        if (foodOld != foodReal) {
            RequestRefreshLabels(RefreshType.Food, foodReal - foodOld);
        }

        if (woodOld != woodReal) {
            RequestRefreshLabels(RefreshType.Wood, woodReal - woodOld);
        }

        if (stoneOld != stoneReal) {
            RequestRefreshLabels(RefreshType.Stone, stoneReal - stoneOld);
        }

        if (goldOld != goldReal) {
            RequestRefreshLabels(RefreshType.Gold, goldReal - goldOld);
        }

        if (gemOld != gemReal) {
            RequestRefreshLabels(RefreshType.Gem, gemReal - gemOld);
        }

        CiviLevelExpUpdateImmediately();

        ProcRefreshList();
    }

    /// <summary>
    /// Skips everything when the model is not ready. Otherwise it forces every running animation to
    /// finish, then writes labels and bar fills straight from the model with no animation. The bars
    /// get amount divided by capacity.
    /// </summary>
    public void DirectRefreshLabels()
    {
        if (null == Model.Instance || null == Model.Instance.D)
        {
            return;
        }

        RefreshAnimComplete(true);

        int foodReal = Model.Instance.D.City.Player.Food;
        int woodReal = Model.Instance.D.City.Player.Wood;
        int stoneReal = Model.Instance.D.City.Player.Stone;
        int goldReal = Model.Instance.D.City.Player.Gold;

        labelFood.text = foodReal.ToString();
        labelWood.text = woodReal.ToString();
        labelStone.text = stoneReal.ToString();
        labelGold.text = goldReal.ToString();
        labelGem.text = Model.Instance.D.PlayerService.VirtualMoney.ToString();

        CiviLevelExpUpdateImmediately();

        ResourceSet CurrentCapacity = Model.Instance.D.City.Capacity;
        progressFood.value = (float)foodReal / CurrentCapacity.Food;
        progressWood.value = (float)woodReal / CurrentCapacity.Wood;
        progressStone.value = (float)stoneReal / CurrentCapacity.Stone;
        progressGold.value = (float)goldReal / CurrentCapacity.Gold;
    }

    /// <summary>
    /// Starts RequestRefreshLabelCore. The delay only postpones queueing; the clamp is worked out
    /// right away.
    /// </summary>
    public void RefreshDelayLabel(RefreshType type, int value, float delayTime)
    {
        StartCoroutine(RequestRefreshLabelCore(type, value, delayTime));
    }

    /// <summary>
    /// The amount is limited so the shown total does not pass capacity, and gems use int.MaxValue
    /// as their cap. The limit is computed before the wait, from the values shown at call time.
    /// Example: 900 wood shown, capacity 1000, value 200 becomes 100.
    /// </summary>
    private IEnumerator RequestRefreshLabelCore(RefreshType type, int value, float delayTime)
    {
        HeaderResourceButton resourceButton = resourceButtons[(int)type];

        int nowResNum = 0;
        int capacity = 0;

        switch (type) {
            case RefreshType.Food:
                nowResNum = resourceButton.IsPlay && !resourceButton.IsProgressOnly ? (int)resourceButton.CompVol : System.Convert.ToInt32(labelFood.text);
                capacity = Model.Instance.D.City.Capacity.Food;
                break;
            case RefreshType.Wood:
                nowResNum = resourceButton.IsPlay && !resourceButton.IsProgressOnly ? (int)resourceButton.CompVol : System.Convert.ToInt32(labelWood.text);
                capacity = Model.Instance.D.City.Capacity.Wood;
                break;
            case RefreshType.Stone:
                nowResNum = resourceButton.IsPlay && !resourceButton.IsProgressOnly ? (int)resourceButton.CompVol : System.Convert.ToInt32(labelStone.text);
                capacity = Model.Instance.D.City.Capacity.Stone;
                break;
            case RefreshType.Gold:
                nowResNum = resourceButton.IsPlay && !resourceButton.IsProgressOnly ? (int)resourceButton.CompVol : System.Convert.ToInt32(labelGold.text);
                capacity = Model.Instance.D.City.Capacity.Gold;
                break;
            case RefreshType.Gem:
                nowResNum = resourceButton.IsPlay && !resourceButton.IsProgressOnly ? (int)resourceButton.CompVol : System.Convert.ToInt32(labelGem.text);
                capacity = int.MaxValue;
                break;
        }

        if ((nowResNum + value) > capacity) {
            value = capacity - nowResNum;
        }

        yield return new WaitForSeconds(delayTime);
        RequestRefreshLabels(type, value);
    }

    void UpdateProgressBarDisplay()
    {
        if (EventDelegate.IsValid(progressFood.onChange)) {
            EventDelegate.Execute(progressFood.onChange);
        }

        if (EventDelegate.IsValid(progressWood.onChange)) {
            EventDelegate.Execute(progressWood.onChange);
        }

        if (EventDelegate.IsValid(progressStone.onChange)) {
            EventDelegate.Execute(progressStone.onChange);
        }

        if (EventDelegate.IsValid(progressGold.onChange)) {
            EventDelegate.Execute(progressGold.onChange);
        }

        if (EventDelegate.IsValid(progressCiviLevel.onChange)) {
            EventDelegate.Execute(progressCiviLevel.onChange);
        }
    }
    /// <summary>
    /// Returns the fill of the experience bar inside the current level. At max level it is 0; when
    /// the level bounds leave no range (current not below next) it is 1, which also avoids dividing
    /// by zero. Example: bounds 100 and 300 with 250 exp gives 150/200 = 0.75.
    /// </summary>
    private float CalcNextCiviLevelExpValue(int current, int next, int userExp)
    {
        if (Model.Instance.D.City.PlayerCivilization.CurrentCivilization.IsMaxLevel) {
            return 0f;
        }

        if (current >= next) {
            return 1f;
        }

        return (float)(userExp - current) / (next - current);
    }

    /// <summary>
    /// Sets the level label, bar, civilization icon and age icon straight from the model. It then
    /// drops any queued experience animations, since they would replay gains already shown.
    /// OnCiviLevelExpEffectEnd runs afterwards so a pending level-up is still handled.
    /// </summary>
    private void CiviLevelExpUpdateImmediately()
    {
        ICivilization currentCivilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;

        labelCiviLevel.text = currentCivilization.Level.ToString();
        progressCiviLevel.value = CalcNextCiviLevelExpValue(currentCivilization.CurrentLevelExp, currentCivilization.NextLevelExp, currentCivilization.Exp);
        // The civilization icon name is shared by the icon and the aura's first sprite.
        civIcon.spriteName = civAura.spriteNameA = DMUtility.CivilizationToIconName(currentCivilization.CivilizationID, 1);
        ageIcon.spriteName = string.Format("icon-age-{0}", currentCivilization.Age);

        civExpGainedList.Clear();
        OnCiviLevelExpEffectEnd();
    }

    /// <summary>
    /// Used as the completion callback of each experience animation. It acts only once the queue is
    /// empty, and calls HomeCtrl.WaitProductionEnd once per batch that contained a level-up.
    /// </summary>
    void OnCiviLevelExpEffectEnd()
    {
        if (0 < civExpGainedList.Count)
        {
            return;
        }
        else
        {
            if (isLevelUp)
            {
                isLevelUp = false;
                HomeCtrl.Instance.WaitProductionEnd();
            }
        }
    }

    #endregion

    /// <summary>
    /// Clicks are ignored while HomeCtrl is missing or still in None, PreStart or StartHomeEvent.
    /// Otherwise one of three dialogs opens: an error at max age, a confirmation when the age is
    /// already increasing, or the evolve dialog. Confirming the evolve dialog clears the UI stack
    /// and releases the building selection.
    /// </summary>
    public void OnClickCiviButton()
    {
        if (null == Home.HomeCtrl.Instance || HomeCtrl.Status.None == Home.HomeCtrl.Instance.CurrentStatus ||
            HomeCtrl.Status.PreStart == Home.HomeCtrl.Instance.CurrentStatus ||
            HomeCtrl.Status.StartHomeEvent == Home.HomeCtrl.Instance.CurrentStatus)
        {
            return;
        }

        if (Util.IsMaxAgeCurrentCiv())
        {
            CivilizationUIHelper.ShowMaxAgeErrorDialog();
        }
        else if (Util.IsAgeIncreasingCurrentCiv())
        {
            CivilizationUIHelper.ShowShorteningConfirmDialog();
        }
        else
        {
            EvolveAgeDialog.Show(()=>
            {
                UISceneManager.Instance.RemoveUntilRoot(true, false);
                HomeCtrl.Instance.ReleaseBuliding();
            });
        }
    }

    /// <summary>
    /// Runs on each SkippedUpdate. Both AVAILABLE and RESOURCE_SHORTAGE count as able to evolve.
    /// The effect starts only when none is running and is torn down only when one is. Finished
    /// tweens are pruned first, so this check reads true state.
    /// </summary>
    private void CanEnvoleAge()
    {
        IncreaseAgeStatus status = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.GetIncreaseAgeStatus();
        bool canEvolve = status == IncreaseAgeStatus.AVAILABLE
                         || status == IncreaseAgeStatus.RESOURCE_SHORTAGE;
        CheckTween();
        if (canEvolve)
        {
            if (isEnvolveAgeState)
                return;

            InitCivEffect();
        }
        else
        {
            if (!isEnvolveAgeState)
                return;

            ResetTween();
            civEfRoot.SetActive(false);
        }
    }

    /// <summary>
    /// A half-second GoKit tween on this transform is used only as a clock; its onUpdate feeds
    /// _Progress on the aura material. The scale and alpha tweens restart from the beginning.
    /// onFinished is cleared before adding the handler, so repeated calls do not stack handlers.
    /// </summary>
    public void ChangeCivilizationEffect()
    {
        Go.to(gameObject.transform, 0.5f,
            new GoTweenConfig()
                .onUpdate(OnTweenUpdate));

        civAura.UpdateMaterialTextures();


        civChangeTweenScale.enabled = true;
        civChangeTweenScale.ResetToBeginning();
        civChangeTweenScale.PlayForward();

        civChangeTweenAlpha.enabled = true;
        civChangeTweenAlpha.ResetToBeginning();
        civChangeTweenAlpha.PlayForward();
        civChangeTweenAlpha.onFinished.Clear();
        civChangeTweenAlpha.onFinished.Add(new EventDelegate(OnTweenFinished));
    }

    /// <summary>
    /// Lerp between 0 and 1 equals the clamped elapsed fraction. Example: 0.25 seconds into the
    /// 0.5-second tween gives 0.5.
    /// </summary>
    void OnTweenUpdate(AbstractGoTween tween)
    {
        int start = 0;
        int end = 1;
        float timing = Mathf.Lerp(start, end, tween.totalElapsedTime / tween.totalDuration);
        civAura.drawCall.dynamicMaterial.SetFloat("_Progress", timing);
    }

    /// <summary>
    /// Pins _Progress at 1 in case the last tween update stopped short, and disables both NGUI
    /// tweens so they stay idle until the next change.
    /// </summary>
    void OnTweenFinished()
    {
        civChangeTweenAlpha.enabled = false;
        civChangeTweenScale.enabled = false;
        civAura.drawCall.dynamicMaterial.SetFloat("_Progress", 1f);
    }

    /// <summary>
    /// Applies to every UIButtonAOE under this object and to each resource button's click flag.
    /// With grayOnDisable false, disabled buttons stay bright; the slide transitions use this.
    /// </summary>
    public void SetEnable(bool isEnable, bool grayOnDisable = true)
    {
        UIButtonAOE[] buttons = GetComponentsInChildren<UIButtonAOE>();

        foreach (UIButtonAOE button in buttons)
        {
            button.isEnabled = isEnable;
            button.bright = grayOnDisable ? isEnable : true;
        }

        for (int i = 0, size = resourceButtons.Count; i < size; i++)
        {
            resourceButtons[i].IsEnableOnClick = isEnable;
        }
    }

    /// <summary>
    /// Enabling is refused when the current civilization cannot evolve, so the effect never shows
    /// without a reason.
    /// </summary>
    public void SetCivEffectEnable(bool isEnable)
    {
        if (isEnable && !Util.CanEvolveCurrentCiv())
        {
            civEfRoot.SetActive(false);
            return;
        }

        civEfRoot.SetActive(isEnable);
    }

    /// <summary>
    /// Stretches the widget across the UI root's width and pins its top to the root's top. The
    /// bottom is pinned 88 units below that top, which fixes the height that OnEnable reads for
    /// hiddenPos.
    /// </summary>
    private void ResetAnchors()
    {
        Transform root = wgx.transform.root;

        List<NGUIToolsAOE.AnchorSetting> settings = new List<NGUIToolsAOE.AnchorSetting> {
            new NGUIToolsAOE.AnchorSetting(root, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
            new NGUIToolsAOE.AnchorSetting(root, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
            new NGUIToolsAOE.AnchorSetting(root, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top, -88),
            new NGUIToolsAOE.AnchorSetting(root, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0)
        };

        NGUIToolsAOE.SetAnchors(wgx, settings);
    }

    /// <summary>
    /// Resets every shine sprite to the pose the intro animation starts from, nearly invisible and
    /// tiny, and starts the intro flow. ResetTween runs first so older tweens do not fight over the
    /// same sprites.
    /// </summary>
    private void InitCivEffect()
    {
        ResetTween();
        civEfRoot.SetActive(true);
        spCivEfFrontShine.alpha = 0;

        spCivEfBackShine1.alpha = 0;
        spCivEfBackShine2.alpha = 0;
        spCivEfBackShine3.alpha = 0;
        spCivEfBackShine4.alpha = 0.0088f;

        spCivEfBackShine1.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,208.9f));
        spCivEfBackShine2.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,124f));
        spCivEfBackShine3.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,-3f));
        spCivEfBackShine4.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,-0.18f));

        spCivEfFrontShine.transform.localScale = new Vector3(.47f, .47f, 1f);
        spCivEfBackShine1.transform.localScale = new Vector3(.0031f, .0031f, 1f);
        spCivEfBackShine2.transform.localScale = new Vector3(.0074f, .031f, 1f);
        spCivEfBackShine3.transform.localScale = new Vector3(.024f, .0125f, 1f);
        spCivEfBackShine4.transform.localScale = new Vector3(.0125f, .0125f, 1f);

        spCivEfBackShine4.transform.localPosition = new Vector3(-.4f, .62f, .833f);

        AddTween(SetCivEffect());
    }

    /// <summary>
    /// Puts every shine sprite straight into the pose the intro ends in, then starts the endless
    /// loop. The switch from intro to loop therefore has no visible jump.
    /// </summary>
    private void InitLoopCivEffect()
    {
        ResetTween();
        civEfRoot.SetActive(true);
        spCivEfFrontShine.alpha = .64f;

        spCivEfBackShine1.alpha = 1;
        spCivEfBackShine2.alpha = 1;
        spCivEfBackShine3.alpha = 1;
        spCivEfBackShine4.alpha = 1;

        spCivEfBackShine1.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,208.9f));
        spCivEfBackShine2.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,124f));
        spCivEfBackShine3.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,-3f));
        spCivEfBackShine4.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,-0.18f));

        spCivEfFrontShine.transform.localScale = new Vector3(1f, 1f, 1f);
        spCivEfBackShine1.transform.localScale = new Vector3(1.74f, 1.74f, 1f);
        spCivEfBackShine2.transform.localScale = new Vector3(1.74f, 1.74f, 1f);
        spCivEfBackShine3.transform.localScale = new Vector3(1.68f, 1.68f, 1f);
        spCivEfBackShine4.transform.localScale = new Vector3(1.67f, 1.67f, 1f);

        spCivEfBackShine4.transform.localPosition = new Vector3(-.39f, .62f, .83f);

        AddTween(SetCivEffectLoop());
    }

    /// <summary>
    /// Durations are given in frames at Application.targetFrameRate, since ratio is one frame's
    /// length in seconds. At 60 fps, the 30-frame pre-delay is 0.5 s, an 11-frame fade is about
    /// 0.18 s, and a 91-frame spin about 1.52 s. The scale steps of BackShine4 run back to back: 9,
    /// 4, 14 and then 50 frames.
    /// </summary>
    private AbstractGoTween SetCivEffect()
    {
        float ratio = 1 / (float)Application.targetFrameRate;
        var tweenFlow = new GoTweenFlow(new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId));

        tweenFlow.autoRemoveOnComplete = true;

        float preDelay = ratio * 30;

        tweenFlow.insert(preDelay, UIAnimationUtil.AlphaTo(spCivEfFrontShine, .64f, ratio * 11));
        tweenFlow.insert(preDelay, UIAnimationUtil.ScaleTo(spCivEfFrontShine, Vector3.one, ratio * 11));

        tweenFlow.insert(preDelay, UIAnimationUtil.AlphaTo(spCivEfBackShine1, 1f, ratio * 11));
        tweenFlow.insert(preDelay, UIAnimationUtil.ScaleTo(spCivEfBackShine1, new Vector3(1.73f, 1.74f, 1f), ratio * 11));
        tweenFlow.insert( preDelay,UIAnimationUtil.RotationTo(spCivEfBackShine1, new Vector3(0, 0, 568.9f), ratio * 91));

        tweenFlow.insert(preDelay,  UIAnimationUtil.AlphaTo(spCivEfBackShine2, 1f, ratio * 11));
        tweenFlow.insert(preDelay,  UIAnimationUtil.ScaleTo(spCivEfBackShine2, new Vector3(1.73f, 1.74f, 1f), ratio * 11));
        tweenFlow.insert(preDelay,  UIAnimationUtil.RotationTo(spCivEfBackShine2, new Vector3(0, 0, -484), ratio * 91));

        tweenFlow.insert(preDelay,  UIAnimationUtil.AlphaTo(spCivEfBackShine3, 1f, ratio * 11));
        tweenFlow.insert(preDelay,  UIAnimationUtil.ScaleTo(spCivEfBackShine3, new Vector3(2.42f, 2.42f, 1), ratio * 9));
        tweenFlow.insert(preDelay + ratio * 9,  UIAnimationUtil.ScaleTo(spCivEfBackShine3, new Vector3(2.15f, 2.15f, 1), ratio * 4));
        tweenFlow.insert(preDelay + ratio * 13,  UIAnimationUtil.ScaleTo(spCivEfBackShine3, new Vector3(1.85f, 1.86f, 1), ratio * 14));
        tweenFlow.insert(ratio * 27,  UIAnimationUtil.ScaleTo(spCivEfBackShine3, new Vector3(1.68f, 1.67f, 1), ratio * 50));
        tweenFlow.insert(preDelay,  UIAnimationUtil.RotationTo(spCivEfBackShine3, new Vector3(0, 0, -717), ratio * 91));

        tweenFlow.insert(preDelay, UIAnimationUtil.AlphaTo(spCivEfBackShine4, 1f, ratio * 11));
        tweenFlow.insert(preDelay, UIAnimationUtil.ScaleTo(spCivEfBackShine4, new Vector3(2.41f, 2.41f, 1f), ratio * 9));
        tweenFlow.insert(preDelay + ratio * 9, UIAnimationUtil.ScaleTo(spCivEfBackShine4, new Vector3(2.15f, 2.15f, 1f), ratio * 4));
        tweenFlow.insert(preDelay + ratio * 13, UIAnimationUtil.ScaleTo(spCivEfBackShine4, new Vector3(1.85f, 1.85f, 1f), ratio * 14));
        tweenFlow.insert(preDelay + ratio * 27, UIAnimationUtil.ScaleTo(spCivEfBackShine4, new Vector3(1.66f, 1.66f, 1), ratio * 50));
        // When this last 91-frame rotation completes, InitLoopCivEffect runs. It destroys this
        // flow through ResetTween and starts the looping version.
        tweenFlow.insert(preDelay, UIAnimationUtil.RotationTo(spCivEfBackShine4, new Vector3(0, 0, -719.82f), ratio * 91, 0, GoEaseType.Linear, () => { InitLoopCivEffect(); }));

        tweenFlow.play();

        return tweenFlow;
    }
    private AbstractGoTween SetCivEffectLoop()
    {
        float ratio = 1 / (float)Application.targetFrameRate;
        // Iterations of -1 with RestartFromBeginning makes the flow repeat until ResetTween
        // destroys it.
        GoTweenCollectionConfig tween = new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId).setIterations(-1,GoLoopType.RestartFromBeginning);

        var tweenFlow = new GoTweenFlow(tween);

        tweenFlow.insert(0, UIAnimationUtil.AlphaTo(spCivEfFrontShine, .64f, ratio * 11));
        tweenFlow.insert(0, UIAnimationUtil.ScaleTo(spCivEfFrontShine, Vector3.one, ratio * 11));
        
        tweenFlow.insert( 0,UIAnimationUtil.RotationTo(spCivEfBackShine1, new Vector3(0, 0, 568.9f), ratio * 91));
        tweenFlow.insert(0,  UIAnimationUtil.RotationTo(spCivEfBackShine2, new Vector3(0, 0, -484), ratio * 91));
        tweenFlow.insert( 0,UIAnimationUtil.RotationTo(spCivEfBackShine3, new Vector3(0, 0, -717), ratio * 91));
        tweenFlow.insert(0,  UIAnimationUtil.RotationTo(spCivEfBackShine4, new Vector3(0, 0, -719.82f), ratio * 91));
        
        tweenFlow.play();
        
        return tweenFlow;
    }

    /// <summary>
    /// Null tweens are ignored, and the list is created on first use.
    /// </summary>
    private void AddTween(AbstractGoTween tween)
    {
        if (tween == null)
            return;
        if (tweens == null)
            tweens = new List<AbstractGoTween>();

        tweens.Add(tween);
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries not yet visited. Every tween not in the
    /// Running state is dropped.
    /// </summary>
    private void CheckTween()
    {
        if (tweens == null || tweens.Count == 0)
            return;

        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            if (tweens[i].state == GoTweenState.Running)
                continue;
            tweens.RemoveAt(i);
        }
    }

    /// <summary>
    /// Each tween is completed before it is destroyed, so its targets end at final values rather
    /// than frozen mid-way. Then the list is emptied, which makes isEnvolveAgeState false.
    /// </summary>
    private void ResetTween()
    {
        if (tweens == null || tweens.Count == 0)
            return;

        int size = tweens.Count;
        for (int i = 0; i < size; i++)
        {
            tweens[i].complete();
            tweens[i].destroy();
        }

        tweens.Clear();
    }
}
