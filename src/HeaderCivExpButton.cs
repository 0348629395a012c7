using UnityEngine;

/// <summary>
/// Civilization level counter that steps the level label through each level-up while the bar fills.
/// </summary>
public class HeaderCivExpButton : MonoBehaviour
{
    #region Constants
    const float DURATION_TIME   = 1f;   //The animation time [Sec] in case of the normal
    const int ACTIVE_FONT_RANGE = 8;    //Expansion magnitude of the label when the animation starts (pixel)
    #endregion
    
    #region Serialize Field
    [SerializeField] GameObject upBarEffect = null;     //Progress bar for animation at the time of increase
    [SerializeField] UILabel    labelValue  = null;     //Numeric label
	[SerializeField]UILabelAOE  labelAoeValue = null;
    [SerializeField] UIProgressBar progressBar = null;  //Progress bar
    #endregion

    #region Private Members
    ProgressCalculator  calculator;                     //Progress control
    int  stashFontSize = 0;                             //Text size at the start of animation
    bool isPlay        = false;                         //Whether the animation is in progress

    int currentLv;
    DataModel.BuildingClasses.ResultCivilzationExp currentInfo;
    System.Action endCallback;
    #endregion

    #region Public Properties
    public bool IsPlay { get { return isPlay; } }       //Whether the animation is in progress
    #endregion

    #region MonoBehaviour Hooks
    void Update()
    {
        if (isPlay){
            // While the calculator has remaining experience, the label shows the level reached so
            // far, and level-ups come through OnCivilizationLevelUp.
            if (calculator.HasRemain){
                labelValue.text = currentLv.ToString();
                if (progressBar != null)
                    progressBar.value = calculator.GetCalculatedRatioValue();
            }else{
                //Finish the animation when there is no remaining numerical value
                isPlay = false;
                // Final values come from the result rather than the calculator, so the bar ends
                // exactly at the ratio for AfterLevel.
                labelValue.text = currentInfo.AfterLevel.ToString();
                if (progressBar != null)
                    progressBar.value = CalcRatio(currentInfo.CivilizationID, currentInfo.AfterLevel, currentInfo.StartExp + currentInfo.GainedExp);

                if (upBarEffect != null)
                    upBarEffect.SetActive(false);

				labelAoeValue.FontColor = UILabelAOE.FontColorType.Default;
                labelValue.fontSize = stashFontSize;

                if(endCallback != null)
                {
                    endCallback();
                    endCallback = null;
                }
            }
        }
    }
    #endregion

    #region Public Method
    /// <summary>
    /// Skips the animation and calls the callback at once when the display already shows the
    /// result.
    /// </summary>
    public void CivExpChangeEffect(DataModel.BuildingClasses.ResultCivilzationExp result, System.Action callback = null)
    {
        //Check if it is the same or later than the result value
        if (!isNotReflection(result))
        {
            if(callback != null)
                callback();
            return;
        }

        //Animation start
        isPlay = true;
        endCallback = callback;
        // Saved before the font grows so Update can restore the original size.
        stashFontSize = labelValue.fontSize;

        //Turn on the change display
        if (upBarEffect != null)
            upBarEffect.SetActive(true);

		labelAoeValue.FontColor = UILabelAOE.FontColorType.Yellow;
        labelValue.fontSize += ACTIVE_FONT_RANGE;

        currentLv = result.BeforeLevel;
        //Normal initialization
        labelValue.text    = currentLv.ToString();
        // Starts at the position before the gain, inside BeforeLevel's experience range.
        progressBar.value  = CalcRatio(result.CivilizationID, result.BeforeLevel, result.StartExp);

        var levelSer = Model.Instance.D.LevelUpService;
        int nextExp  = levelSer.AccumCivilExp(result.CivilizationID, currentLv + 1);
        int curExp   = levelSer.AccumCivilExp(result.CivilizationID, currentLv);

        currentInfo = result;

        calculator = new ProgressCalculator(
            result.StartExp,
            result.GainedExp,
            result.GainedExp > 0 ? 1 : 0.5f,
            nextExp,
            curExp,
            OnCivilizationLevelUp
        );
    }
    #endregion

    #region Private Method
    //Check if the result of the result is reflected.
    bool isNotReflection(DataModel.BuildingClasses.ResultCivilzationExp result)
    {
        // The displayed level is read back from the label text, so that text must always be a
        // plain integer.
        int nowLv = System.Convert.ToInt32(labelValue.text);
        // True if the shown level is below AfterLevel, or equal with the bar short of the final
        // ratio.
        return nowLv < result.AfterLevel ||
              (nowLv == result.AfterLevel && 
                progressBar.value < CalcRatio(result.CivilizationID, result.AfterLevel, result.StartExp + result.GainedExp));
    }

    void OnCivilizationLevelUp()
    {
        // Each level-up moves the calculator to the next level's range and re-registers itself for
        // the following one.
        currentLv++;
        labelValue.text = currentLv.ToString();

        var levelSer = Model.Instance.D.LevelUpService;
        int nextExp  = levelSer.AccumCivilExp(currentInfo.CivilizationID, currentLv + 1);
        int curExp   = levelSer.AccumCivilExp(currentInfo.CivilizationID, currentLv);
        calculator.ChangeRange(
            curExp,
            nextExp,
            OnCivilizationLevelUp);
    }

    /// <summary>
    /// Fraction of the level's range: with cumulative 100 at the level and 200 at the next, 150
    /// experience gives 0.5.
    /// </summary>
    static float CalcRatio(int civilizationId, int level, int currentExp)
    {
        //Calculate the ratio from the civilization ID and level
        var levelSer = Model.Instance.D.LevelUpService;
        int nextExp = levelSer.AccumCivilExp(civilizationId, level + 1);
        int curExp  = levelSer.AccumCivilExp(civilizationId, level);
        return (float)(currentExp - curExp) / (nextExp - curExp);
    }
    #endregion
}
