/*
 * Drives the hero level and experience panel. Setup resets the panel to a hero's current state,
 * UpdateExpLvLabel previews the experience that would be gained, and PlayAni animates the bar from
 * the old state to the new one. heroLevel and currentGettedExp carry state from Setup and
 * UpdateExpLvLabel into PlayAni's tween callbacks, so those calls must come first. Only one tween
 * chain exists at a time, and Setup and Clear destroy it so old callbacks stop writing to the
 * labels. SetHeroExpInfoDirectly jumps straight to the final values instead of animating.
 */
using UnityEngine;
using System;
using DataModel;
using DataModelImplements;

public class HeroEnchantExpLvCtrl : MonoBehaviour
{
	public static string HERO_ENCHANT_MAX_LV_KEY = "ENCHANT_ITEM_SELECT_HERO_LV_MAX";
	[SerializeField]
	private UILabel curHeroLv;
	[SerializeField]
	private UILabel nextHeroLv;
	[SerializeField]
	private UILabel maxHeroLv;
	[SerializeField]
	private UILabel curHeroExp;
	[SerializeField]
	private UILabel nextHeroExp;
	[SerializeField]
	private UILabel getExp;
	[SerializeField]
	private UISprite lvUpIcon;
	[SerializeField]
	private UISprite arrowIcon;
	[SerializeField]
	private UIProgressBar heroExpBar;
    [SerializeField]
    private GameObject maxLvLabel;

	/// <summary>
	/// The level shown during the animation. Setup seeds it, and each filled bar in PlayAni adds
	/// one.
	/// </summary>
	private int heroLevel = 0;
	private GoTweenChain tweenChain = null;

	private IHero heroModel;

	/// <summary>
	/// Set by UpdateExpLvLabel. PlayAni counts the gain label down from this value to zero.
	/// </summary>
	private float currentGettedExp = 0;
	public static float FULL_PROCESS_BAR_UP_SECONDS = 1.5f;
	
	public void PlayAni(IHero before, IHero after, Action onFinished)
	{
		SoundManager.Instance.PlaySE("Play_UI_GAUGE");

        maxHeroLv.gameObject.SetActive(false);
        nextHeroLv.gameObject.SetActive(false);
		arrowIcon.enabled = false;
		tweenChain = new GoTweenChain();
		tweenChain.autoRemoveOnComplete = true;
		// The chain gets one full-bar tween per level gained, then one tween to the final fill.
		// For example, going from level 3 to level 5 with after.Exp 40 of NextLevelExp 100 gives
		// two fills to 1, each of which resets the bar and bumps the level label, followed by a
		// tween to 0.4.
		int levelsGained = after.Level - before.Level;
		float duration = 0;
		for (int i = 0; i < levelsGained; i++)
		{
			tweenChain.append( new GoTween(this.heroExpBar, FULL_PROCESS_BAR_UP_SECONDS, new GoTweenConfig().floatProp("value", 1).onComplete(
					tween=>{
						this.GetComponent<Animator>().Play("LvIconAniUp", -1, 0);
						this.heroExpBar.value = 0;
						this.heroLevel ++;
						this.lvUpIcon.gameObject.SetActive(true);
						this.curHeroLv.text = this.heroLevel.ToString();
					})));
		}
		duration = FULL_PROCESS_BAR_UP_SECONDS * (levelsGained+1);
		float expRate = (float)after.Exp / (float)after.NextLevelExp;
		tweenChain.append( new GoTween(this.heroExpBar, FULL_PROCESS_BAR_UP_SECONDS, new GoTweenConfig().floatProp("value", expRate)));

		tweenChain.setOnCompleteHandler(tween=>{
			// When the animation has reached the level cap, the remaining-experience label is
			// replaced with the current amount. The max-level label and the stop cue only happen
			// when onFinished is given.
			if(heroLevel >= after.CurrentLevelCap)
			{
				nextHeroExp.text =  Mathf.FloorToInt(after.NextLevelExp * this.heroExpBar.value).ToString();
			}
			if(onFinished != null)
            {
                if (after.Level >= after.CurrentLevelCap)
                {
                    maxLvLabel.SetActive(true);
                }
                SoundManager.Instance.PlaySE("Stop_UI_GAUGE");
				onFinished();				
            }
        });
		tweenChain.setOnUpdateHandler(tween=>{
            // 获得经验
            float curExp = this.currentGettedExp * (tween.totalDuration - tween.totalElapsedTime) / (tween.totalDuration);
	        if (curExp <= 0)
            {
                curExp = 0;
            }
	        this.getExp.text =  Mathf.FloorToInt(curExp).ToString();

	        // The current amount is rounded down and the remainder rounded up. A bar just short of
	        // full therefore still shows 1 remaining, not 0.
	        this.curHeroExp.text =  Mathf.FloorToInt(after.NextLevelExp * this.heroExpBar.value).ToString();
	        this.nextHeroExp.text = Mathf.CeilToInt(after.NextLevelExp * (1 - this.heroExpBar.value)).ToString();
		});
		tweenChain.play();

	}

    /// <summary>
	/// テロップあふれ対応：   演出で「レベル上  次のレベルまで」　を表示する場合、レベル上にした後、
	/// 経験値リセットで現在レベル値、次レベル値を表示しなおし
	/// </summary>
	/// <param name="before">Before.</param>
	/// <param name="after">After.</param>
    public void SetHeroExpInfoDirectly(IHero before, IHero after)
	{
        // テロップあふれ問題対応

        maxHeroLv.gameObject.SetActive(false);
        nextHeroLv.gameObject.SetActive(false);        
        maxHeroLv.gameObject.SetActive(false);        
        arrowIcon.enabled = false;
        // When no level was gained, only the label visibility set above changes.
        if (after.Level > before.Level)
        {
            lvUpIcon.gameObject.SetActive(true);
            curHeroLv.text = after.Level.ToString();
            curHeroExp.text = after.Exp.ToString();
            nextHeroExp.text = (after.NextLevelExp - after.Exp).ToString();
            heroExpBar.value = (float)after.Exp / (float)after.NextLevelExp;
            if (after.Level >= after.CurrentLevelCap)
            {
                maxLvLabel.SetActive(true);
            }
        }
    }    

	public void Setup(IHero hero)
	{
        // Any running chain is destroyed first so its callbacks cannot overwrite the fresh values
        // set below.
        if (this.tweenChain != null)
        {
            this.tweenChain.destroy();
            this.tweenChain = null;
        }
	    this.maxLvLabel.SetActive(false);
        this.arrowIcon.gameObject.SetActive(false);
        this.nextHeroLv.gameObject.SetActive(false);
        this.maxHeroLv.gameObject.SetActive(false);

        this.curHeroLv.text = hero.Level.ToString();
        // The next-level label starts equal to the current level until UpdateExpLvLabel previews a
        // gain.
        this.nextHeroLv.text = this.curHeroLv.text;
        this.nextHeroLv.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Default;
	    maxHeroLv.text =
	        "(" + DMUtility.GetDicMappedString(HERO_ENCHANT_MAX_LV_KEY) + hero.CurrentLevelCap + ")";

        this.curHeroExp.text = hero.Exp.ToString();
		this.nextHeroExp.text = (hero.NextLevelExp - hero.Exp).ToString();
		this.heroExpBar.value = (float)hero.Exp / (float)hero.NextLevelExp;
		this.heroLevel = hero.Level;

		this.getExp.text = "0";
		heroModel = hero;
        UpdateForEvent();
    }

    public void UpdateForEvent()
    {
        if (Model.Instance.D.DeckService.IsMergeExpEventNow)
        {
            getExp.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.LightGreen;
        }
        else
        {
            getExp.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.StatusUpLight;
        }
    }

	public void UpdateExpLvLabel(HeroExpLevelData expLevelData)
	{
		currentGettedExp = expLevelData.GetExp;
		this.getExp.text = expLevelData.GetExp.ToString();
		this.nextHeroLv.text = expLevelData.HeroNextLevel.ToString();
	    // The arrow, next-level and max-level labels show only when some experience would be
	    // gained.
	    if (currentGettedExp <= 0)
	    {
	        this.arrowIcon.gameObject.SetActive(false);
	        this.nextHeroLv.gameObject.SetActive(false);
	        this.maxHeroLv.gameObject.SetActive(false);
	    }
	    else
	    {
	        this.arrowIcon.gameObject.SetActive(true);
	        this.nextHeroLv.gameObject.SetActive(true);
	        this.maxHeroLv.gameObject.SetActive(true);
	    }

	    // The next level is highlighted only when the preview crosses at least one level.
	    if (expLevelData.HeroNextLevel > expLevelData.BaseLevel)
	    {
	        this.nextHeroLv.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.StatusUpLight;
	    }
	    else
	    {
	        this.nextHeroLv.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Default;
	    }

	}

	public void Clear()
	{
		if(tweenChain != null)
		{
			tweenChain.destroy();
			tweenChain = null;
		}
		this.getExp.text = "0";

		// Plays the same stop cue as PlayAni's completion handler, for an animation cut short by
		// the destroy above.
		SoundManager.Instance.PlaySE("Stop_UI_GAUGE");

        maxHeroLv.gameObject.SetActive(true);
        nextHeroLv.gameObject.SetActive(true);
        maxHeroLv.gameObject.SetActive(true);
		arrowIcon.enabled = true;
		
		this.lvUpIcon.gameObject.SetActive(false);

		this.nextHeroLv.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Default;
    }
}
