using UnityEngine;

/// <summary>
/// Header counter for one resource: animates amount changes, flags full storage and opens the
/// resources shop on tap.
/// </summary>
public class HeaderResourceButton : MonoBehaviour
{
    #region Constants
    const float DURATION_TIME = 1f;   //The animation time [Sec] in case of the normal
    const int ACTIVE_FONT_RANGE = 8;    //Expansion magnitude of the label when the animation starts (pixel)
    #endregion
    
    #region Serialize Field
    [SerializeField] ShopBase.CategoryType    category;     //Resource category
    [SerializeField] HeaderUI.RefreshType     type;
    //Progress bar effect
    [SerializeField] GameObject               upBarEffect   = null;
    [SerializeField] TweenAlpha               maxEffect     = null;
    //Effect at resource max
    [SerializeField] UISprite                 maxEffectSp   = null;
    //Numeric label
    [SerializeField] UILabel                  labelValue    = null;
	[SerializeField] UILabelAOE  				labelAoeValue = null;
    //Progress bar
    [SerializeField] UIProgressBar            progressBar   = null;
    #endregion

    #region Private Member
    ProgressCalculator calculator;          //Progress management
    int  stashFontSize = 0;                 //Text size at the start of animation
    bool progressOnly  = false;             //Whether only the progress bar changes
    bool isPlay        = false;             //Whether the animation is in progress
    float compVol      = 0f;                //Final value of progress
    #endregion

    #region Public
    public bool IsPlay        { get { return isPlay; } }        //Whether the animation is in progress
    public bool IsProgressOnly{ get { return progressOnly; } }  //Whether only the progress bar changes
    public HeaderUI.RefreshType Type { get { return type; } }   //Resource type shown by this button
    public float                CompVol { get { return compVol; } } //Final value of progress
    #endregion

    [HideInInspector]
    public bool IsEnableOnClick = true;

    #region MonoBehaviour Hooks
    void Update()
    {
        if (isPlay){
            if (calculator.HasRemain){
                // In progress-only mode the calculator runs directly in bar units, so the label is
                // left alone.
                if (progressOnly){
                    if (progressBar != null)
                        progressBar.value = calculator.GetCalculatedValue();
                }else{
                    int calcValue = (int)calculator.GetCalculatedValue();
                    labelValue.text = calcValue.ToString();
                    if (progressBar != null)
                        progressBar.value = calcValue / (float)GetCapacity();
                }
            }else{
                //Finish the animation when there is no remaining numerical value
                isPlay = false;
                // Font and highlight were only changed in amount mode, so only that mode restores
                // them.
                if (!progressOnly){
                    if (upBarEffect != null)
                        upBarEffect.SetActive(false);

					labelAoeValue.FontColor = UILabelAOE.FontColorType.Default;    
                    labelValue.fontSize     = stashFontSize;
                }
                progressOnly = false;
            }
        }
    }
    #endregion

    #region Public Method
    //Only animation of change of progress bar
    public void ResourceChangeProgress(float value = 0)
    {
        isPlay = true;
        progressOnly = true;
        float startVal = progressBar.value;
        float endVal   = 1f;
        float maxOver  = 0f;
        // If the upper limit is exceeded, adjust.
        if (value > endVal)
            value = endVal;
        // If the final result falls below 0, calculate the value 1 beyond from the final result
        if (value < 0f)
            maxOver = startVal + value;
        //Processing settings
        calculator = new ProgressCalculator(startVal, value, 0.5f, endVal, maxOver, null);

        // Kept so AnimComplete can jump straight to the end value.
        compVol = calculator.EndResult;
    }
    //The transition of progress bar when number of resource change
    public void ResourceChangeEffect(float value = 0)
    {
        isPlay = true;
        progressOnly = false;
        // Stored even when the font is not enlarged so the restore at the end always has a size.
        stashFontSize = labelValue.fontSize;
        // If the amount of change is plus, change the display
        if (value > 0){
            //Turn on the change display
            if (upBarEffect != null)
                upBarEffect.SetActive(true);

			labelAoeValue.FontColor  = UILabelAOE.FontColorType.Yellow;
            labelValue.fontSize   += ACTIVE_FONT_RANGE;
        }

        // adjust the progress
        int nowValue = System.Convert.ToInt32(labelValue.text);
        int max      = GetCapacity();
        float maxOver   = 0f;
        //If there is stock over the upper limit, set that stock amount as the upper limit
        if (max < nowValue)
            max = nowValue;
        //Whether it is expected to be over the upper limit
        if (max < nowValue + value)
            max = nowValue + (int)value;
        //Whether it is allowed to fall below the lower limit
        if (value < 0)
            maxOver = nowValue + value;
        //Processing settings
        calculator = new ProgressCalculator(nowValue, value, value > 0 ? 1 : 0.5f, max, maxOver, null);

        compVol = calculator.EndResult;
    }
    /// <summary>
    /// Forcibly terminate the animation
    /// </summary>
    public void AnimComplete()
    {
        if (progressOnly){
            if (progressBar != null)
                progressBar.value = compVol;
        }else{
            // Truncated to an integer for the label, matching what Update shows.
            int newVal = (int)compVol;
            labelValue.text = newVal.ToString();
            if (progressBar != null)
                progressBar.value = newVal / (float)GetCapacity();

            if (upBarEffect != null)
                upBarEffect.SetActive(false);

			labelAoeValue.FontColor = UILabelAOE.FontColorType.Default;
            labelValue.fontSize     = stashFontSize;
        }
        progressOnly = false;
        isPlay = false;
    }

    /// <summary>
    /// Display maximum effect
    /// </summary>
    public bool ResourceMaxEffectJudgePlay()
    {
        if(maxEffect)
        {
            int nowValue = GetCapacity();
            int apiValue = System.Convert.ToInt32(labelValue.text);
            if (apiValue >= nowValue)
            {
                maxEffect.enabled = true;
                maxEffect.ResetToBeginning();
                maxEffect.PlayForward();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stop the maximum effect
    /// </summary>
    public void ResourceMaxEffectStop()
    {
        if(maxEffect)
        {
            // Alpha is reset to 1 because the tween may have stopped partway through a fade.
            Color color = maxEffectSp.color;
            Color newColor = new Color(color.r, color.g, color.b, 1.0f);
            maxEffectSp.color = newColor;
            maxEffect.enabled = false;
        }
    }
    #endregion

    #region Callback Method
    /// <summary>
    /// Opens the shop only for the item category, after the tutorial, on the player's own home
    /// while the home scene is idle and active.
    /// </summary>
    void OnClick()
    {
        if (!IsEnableOnClick) return;

        if (!Model.Instance.D.PlayerService.IsTutorialClear) return;
        if(category != ShopBase.CategoryType.Item) return;
        var manager = UISceneManager.Instance;
        if (manager.State != UISceneManager.StateEnum.Idle) return;
        if (manager.Current == null) return;
        if (!(manager.Current is UIHomeScene)) return;
        if (manager.Current.Status != BasicUIState.Active) return;
        if (Home.HomeCtrl.Instance == null) return;
        if (!Home.HomeCtrl.Instance.IsMyHome) return;
        if (Home.HomeCtrl.Instance.CurrentStatus != Home.HomeCtrl.Status.Home) return;

        ShopBase.Show(new TransitionBottom(), category, true);
    }
    #endregion

    #region Private Method
    /// <summary>
    /// Acquisition of resource capacity
    /// </summary>
    int GetCapacity()
    {
        int max = 0;
        switch (type) {
        case HeaderUI.RefreshType.Food:    max = Model.Instance.D.City.Capacity.Food; break;
        case HeaderUI.RefreshType.Wood:    max = Model.Instance.D.City.Capacity.Wood; break;
        case HeaderUI.RefreshType.Stone:   max = Model.Instance.D.City.Capacity.Stone; break;
        case HeaderUI.RefreshType.Gold:    max = Model.Instance.D.City.Capacity.Gold; break;
		// Gems have no storage limit; int.MaxValue keeps the full check from ever matching and
		// their bar near zero.
		case HeaderUI.RefreshType.Gem:     max = int.MaxValue; break;
        }

        return max;
    }
    #endregion
}
