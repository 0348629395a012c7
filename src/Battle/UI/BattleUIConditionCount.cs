/*
 * Shows one battle win/lose condition as a row of digit sprites around a separator: a count as
 * current/target, remaining time as minutes:seconds, or a fog-open rate as a percentage. Setup
 * positions the row and builds a replayable count-up flash once. Initialize picks the sprites,
 * chooses the layout from the condition's action type and starts a fade-in. OnUpdate must be
 * called every frame to advance the fade and redraw the digits, and Hide followed by further
 * OnUpdate calls fades out until IsShowEnd turns true. Pressing a row shows its condition popup,
 * and a static index lets only one row own a press at a time.
 */
using DataModel;
using Sisters;
using System;
using UnityEngine;

using BattleModel;

namespace Battle.UI
{
    public class BattleUIConditionCount : MonoBehaviour
    {
        /// <summary>
        /// Indexed by a single decimal digit, so every caller passes a value % 10.
        /// </summary>
        private static readonly string[] numSpriteNames = 
        {
            "txt-num-0"                             
            ,"txt-num-1"
            ,"txt-num-2"
            ,"txt-num-3"
            ,"txt-num-4"
            ,"txt-num-5"
            ,"txt-num-6"
            ,"txt-num-7"
            ,"txt-num-8"
            ,"txt-num-9"
        };

        /// <summary>
        /// Static, so every instance shares it: it holds the conditionIndex of the row being
        /// pressed, or -1 when none is, and OnPress uses it to ignore other rows until the owner is
        /// released.
        /// </summary>
        private static int currentIndex = -1;

        /// <summary>
        /// Slot index of the separator (slash or colon) in countImages; for rates it is the first
        /// digit slot. Every layout is placed relative to it.
        /// </summary>
        private const byte CenterIndex = 3;
        /// <summary>
        /// Fade length in seconds, used by OnUpdate both for the fade-in after Initialize and for
        /// the fade-out after Hide.
        /// </summary>
        private const float FadeSec = 0.3f;
        /// <summary>
        /// Alpha given to highlightImage while this row is pressed.
        /// </summary>
        private const float hilightImageAlphaMax = 0.3f;

        public GameObject CachedObject { get; private set; }

        // +++++ Serialize fields ++++++++++++++++++++++++++++++++++++++++++++
        [SerializeField] private UISprite background;
        [SerializeField] private UISprite frame;
        /// <summary>
        /// Every layout writes a number's digits lowest first into increasing indexes. The count
        /// layout writes up to index CenterIndex + 3, so the array needs at least seven entries.
        /// </summary>
        [SerializeField] private UISprite[] countImages;
        /// <summary>
        /// Flash image that countUpEffect animates whenever the displayed count changes.
        /// </summary>
        [SerializeField] private UISprite countUpEffectImage;
        [SerializeField] private UISprite highlightImage;

        // +++++ private field ++++++++++++++++++++++++++++++++++++++++++++++ 
        private BattleWinLoseCondition condition;

        /// <summary>
        /// Seconds elapsed in the running fade; Initialize and Hide reset it.
        /// </summary>
        private float fadeTime;
        /// <summary>
        /// isFade is true while a fade runs, and isHide picks its direction: fade-out when true,
        /// fade-in when false.
        /// </summary>
        private bool isFade;
        private bool isHide;
        private bool isWin;
        /// <summary>
        /// Last value drawn by whichever Update method the condition uses (count, percent or
        /// remaining seconds). It is 0 after Initialize, so a first value of 0 is not redrawn and
        /// the sprites from the Setup* methods stay.
        /// </summary>
        private int prevQuantity;

        /// <summary>
        /// Kept with autoRemoveOnComplete off so UpdateCoundCondition can replay it from the start
        /// with goToAndPlay(0); Destroy releases it.
        /// </summary>
        private GoTweenFlow countUpEffect;
        private BattleUILastConditionLabel conditionLabel; 

        /// <summary>
        /// Identity of this row, compared with the static currentIndex in OnPress; Initialize sets
        /// it.
        /// </summary>
        private int conditionIndex = -1;

        /// <summary>
        /// Turns true once the fade-out started by Hide completes; Initialize clears it.
        /// </summary>
        public bool IsShowEnd { get; private set; }
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ 

        public void Setup(float y)
        {
            // 透明に
            this.background.alpha = 0f;
            // 1) 位置調整
            var localPos = this.background.cachedTransform.localPosition;
            // Only the background's y changes; x and z keep their current values.
            localPos.y = y;
            this.background.cachedTransform.localPosition = localPos;
            CachedObject = gameObject;
            CachedObject.SetActive(true);
            // 次だよ演出
            this.countUpEffectImage.alpha = 0f; 
            this.highlightImage.alpha = 0f;

            // The flow is built only on the first Setup, and later calls reuse it.
            // UpdateCoundCondition plays it without a null check, so Setup must run before the
            // first count change.
            if (countUpEffect == null)
            {
                countUpEffect = new GoTweenFlow(new GoTweenCollectionConfig().setId(UIAnimationUtil.ForcePlayAnimationId));
                countUpEffect.autoRemoveOnComplete = false;
                // One frame's duration at the target frame rate, so the timings below count in
                // frames. At 30 fps the scale runs 15 frames (0.5 s), and alpha rises for 2 frames
                // to 0.611 then falls to 0 over the next 13, so both tracks end together.
                var frameTime = (1f / Application.targetFrameRate);
                var bkTransform = countUpEffectImage.cachedTransform;

                // 1) scale操作
                countUpEffect.insert(0, Go.to(bkTransform, (frameTime * 15), new GoTweenConfig()
                    .scale( new Vector3(1.3f, 1.3f, 1f), false)         
                ));

                // 2) a値操作
                countUpEffect.insert(0, Go.to(bkTransform, (frameTime * 2), new GoTweenConfig()
                    .onUpdate( (tween) =>
                    {
                        // Linear ramp from 0 to 0.611, driven by the elapsed fraction of the
                        // 2-frame tween.
                        countUpEffectImage.alpha = Mathf.Lerp(0f, 0.611f, tween.totalElapsedTime / tween.totalDuration) ;
                    })
                ));
                // Starts at 2 frames, exactly when the rise ends, and brings the flash back to 0.
                countUpEffect.insert((frameTime * 2), Go.to(bkTransform, (frameTime * 13), new GoTweenConfig()
                    .onUpdate( (tween) =>
                    {
                        countUpEffectImage.alpha = Mathf.Lerp(0.611f, 0f, tween.totalElapsedTime / tween.totalDuration) ;     
                    })
                ));
            }

        }

        /// <summary>
        /// Starts a fade-in (isFade on, isHide off, fadeTime 0) that OnUpdate advances. It relies
        /// on Setup having run, because the count layout later plays countUpEffect.
        /// </summary>
        public void Initialize(bool isWin, BattleWinLoseCondition condition, int index)
        {
            IsShowEnd = false;
            fadeTime = 0f;
            isFade = true;
            isHide = false;

            this.isWin = isWin;
            this.conditionIndex = index;

            // 透明に
            this.background.alpha = 0f;
            
            // 画像
            background.spriteName = DMUtility.GetConditionBackgroundName(isWin, condition);
            frame.spriteName = (isWin == true)?"bg-progress-condition-frame-win":"bg-progress-condition-frame-lose";

            this.condition = condition;

            // Every digit slot is hidden first, so each Setup* method only activates the slots its
            // layout uses.
            for (int i = 0, length = countImages.Length; i < length; i++)
            {
                countImages[i].cachedGameObject.SetActive(false);
            }
            
            // Reset before the layout setup because SetupTimeCondition draws at once through
            // UpdateTimeCondition, which compares against this value.
            prevQuantity = 0;

            // timeout gets the time layout, open the percent layout, and every other action type
            // the count layout. OnUpdate branches on the same action types, so the drawing matches
            // the layout.
            switch ( condition.ActionType )
            {                
                case CampaignActionType.timeout:                    
                    SetupTimeCondition();
                    break;
                // 占領率の場合
                case CampaignActionType.open:                    
                    SetupRateCondition();
                    break;
                default:                    
                    SetupCountCondition();
                    break;
            }

            // Clears any press owner left by another row, since currentIndex is shared across
            // instances.
            if (currentIndex != -1)
            {
                currentIndex = -1;
            }

            // OnPress and Hide show and hide this popup label, and Destroy unspawns it.
            this.conditionLabel = BattleUILastConditionLabel.Initialize(condition,isWin,false);
        }
        
        public void Hide()
        {
            // Restarts the fade in the opposite direction; OnUpdate sets IsShowEnd when it
            // finishes.
            isHide = true;
            isFade = true;
            fadeTime = 0f;
            HideConditionLabel();
        }
        
        public void OnUpdate(float deltaTime)
        {
            // 1) フェード
            if (isFade)
            {
                // Alpha grows linearly with elapsed time. At 0.1 s per frame it is 0.33, 0.67 and
                // 1.0, and on the fourth frame fadeTime reaches 0.4 s, above FadeSec, so the fade
                // stops right after that frame's alpha is written.
                fadeTime += deltaTime;
                var alpha = fadeTime / FadeSec;
                if (isHide)
                {
                    alpha = 1f - alpha;
                }
                
                background.alpha = alpha;

                if (fadeTime > FadeSec)
                {
                    isFade = false;
                    if (isHide) IsShowEnd = true;
                }
            }
            switch ( condition.ActionType )
            {
                // 占領率の場合
                case CampaignActionType.open:                    
                    // Only the player's fog-open rate is tracked; any other open target keeps the
                    // 0% drawn by SetupRateCondition.
                    if (condition.TargetType == CampaignTargetType.player_fog)  // プレイヤーの霧開け率の場合
                    {
                        UpdateRateCondition();
                    }
                    break;                
                case CampaignActionType.timeout :
                    UpdateTimeCondition();
                    break;
                default:
                    UpdateCoundCondition();
                    break;
            }
        }

        public void Destroy()
        {
            // Stops the tween flow and returns the condition label to its pool.
            if (countUpEffect != null) {
                countUpEffect.destroy();
            }
            
            if (conditionLabel != null)
            {
                conditionLabel.Unspawn();
                conditionLabel = null;
            }
        }

        private void OnPress(bool isPress)
        {
            // Another row holds the press, so this row ignores both press and release.
            if (currentIndex != -1 && currentIndex != conditionIndex)
            {
                return;
            }

            if ( isPress )
            {
                            
                // Claiming the shared slot blocks presses on other rows until this row is
                // released.
                currentIndex = conditionIndex;
                highlightImage.alpha = hilightImageAlphaMax;
                // conditionLabel comes from Initialize, which therefore must run before the first
                // press.
                conditionLabel.ShowPopup();
                BattleCamera.EnableNgui(true);
            }
            else
            {
                highlightImage.alpha = 0f;
                HideConditionLabel();

                // Only the owning row frees the shared slot.
                if (currentIndex == conditionIndex) {
                    currentIndex = -1;
                }                
            }
        }

        /// <summary>
        /// 撃破数、殲滅数、獲得資源
        /// </summary>
        private void SetupCountCondition()
        {
            // Counts decimal digits by repeated division: 250 → 25 → 2 → 0 gives 3, and a target
            // of 0 gives 1.
            var digit = 1;
            var num = condition.TargetQuantity ;
            while ( (num = num / 10) != 0)
            {               
                digit++;
            }

            num = condition.TargetQuantity ;
            
            // Writes the target right to left, ending next to the separator, so the lowest digit
            // sits at CenterIndex-1; with 250 slots 0..2 show 0,5,2 read backward as laid out.
            // Only three slots exist left of the slash, so targets above 999 show their lowest
            // three digits.
            if (digit > CenterIndex) digit = CenterIndex;
            // A one-digit target such as 7 uses only slot CenterIndex - 1.
            for (int i = (CenterIndex - digit); i < CenterIndex ; i++)
            {
                countImages[i].cachedGameObject.SetActive(true);
                countImages[i].spriteName = numSpriteNames[num % 10];
                num = num / 10;
            }

            countImages[CenterIndex].spriteName = "txt-num-slash";
            // The current count starts as a single 0 beside the separator. UpdateCoundCondition
            // overwrites it once the value differs from 0.
            countImages[CenterIndex + 1].spriteName = numSpriteNames[0];

            countImages[CenterIndex].cachedGameObject.SetActive(true);
            countImages[CenterIndex + 1].cachedGameObject.SetActive(true);
        }

        /// <summary>
        /// 制限時間（あと何分）
        /// </summary>
        private void SetupTimeCondition()
        {   
            // 全部のオブジェクトを表示しておく
            for (int index = 1, length = 6; index < length; index++)
            {
                // Activates slots 1 to 5: seconds in 1 and 2, the colon at CenterIndex, and
                // minutes in 4 and 5.
                countImages[index].cachedGameObject.SetActive(true);
            }
            
            countImages[CenterIndex].spriteName = "txt-num-colon";

            // Draws at once unless the remaining time is already 0, which equals the reset
            // prevQuantity.
            UpdateTimeCondition();
        }

        /// <summary>
        /// 占領率（%）
        /// </summary>
        private void SetupRateCondition()
        {
            // The percent sign sits just below CenterIndex, and the rate digits start at
            // CenterIndex with an initial 0.
            countImages[CenterIndex - 1].spriteName = "txt-num-percent";
            countImages[CenterIndex].spriteName = numSpriteNames[0];            
            
            for (int i = 0, length = countImages.Length; i < length; i++)
            {
                // Only the percent sign and the first digit slot stay visible; UpdateRateCondition
                // activates further digits as the rate grows.
                countImages[i].cachedGameObject.SetActive(( i != CenterIndex && !(CenterIndex - 1 == i) )? false : true );
            }
        }

        private void UpdateCoundCondition()
        {   
            // Resource goals read the player's battalion resources, and create, destroy,
            // all_destroy and move read the condition's own Quantity. Any other action type, or a
            // get goal with another target, counts as 0.
            var quantity = 0;

            switch (condition.ActionType)
            {
                // 獲得資源数
                case CampaignActionType.get:                    
                    if ( condition.TargetType == CampaignTargetType.player_resource)        // プレイヤーの獲得資源の場合
                    {
                        var battalion = BattleBattalionModel.Get(BattleCondition.MyArmy.GroupID);                        
                        quantity = battalion.BattleResources;
                    }
                    break;
                case CampaignActionType.create:
                case CampaignActionType.destroy:
                case CampaignActionType.all_destroy:
                case CampaignActionType.move:                
                    quantity = condition.Quantity;      
                    break;
            }
           
            // Redraws and flashes only on a change. Because prevQuantity starts at 0, a count
            // still at 0 keeps the 0 from SetupCountCondition and plays no effect.
            if (quantity == prevQuantity) {
                return;
            }

            // 変更があったので演出を流する
            this.countUpEffect.goToAndPlay(0);
            
            var digit = 1;
            var number = quantity;
            while ((number = number / 10) != 0)
            {               
                digit++;
            }

            // One past the last slot to fill: CenterIndex + 1 plus the digit count. For 12 that is
            // 6, so slots 4 and 5 get 2 and 1 and slot 6 is hidden. For 1234 it is 8, so all three
            // slots show 4, 3 and 2, and the thousands digit is not shown.
            var lastEffectiveIndex = CenterIndex + digit + 1;

            number = quantity;            
                        
            for (int i = (CenterIndex + 1); i < (CenterIndex + 4) ; i++)
            {
                if (i < lastEffectiveIndex) {
                    countImages[i].cachedGameObject.SetActive(true);
                    countImages[i].spriteName = numSpriteNames[number % 10];
                    number = number / 10;
                } else {
                    countImages[i].cachedGameObject.SetActive(false);
                }                
            }
            prevQuantity = quantity;
        }

        private void UpdateRateCondition()
        {            
            int ratePercent = 0;

            switch (condition.ActionType)
            {
                // 占領率
                case CampaignActionType.open:                    
                    if ( condition.TargetType == CampaignTargetType.player_fog) {       // プレイヤーの霧開け率の場合                                                
                        // The open ratio is scaled to percent and truncated, so 0.456 becomes 45.
                        ratePercent = (int)(BattleEyeSightModel.Instance.GetEyesightOpenRatio(BattleCondition.MyArmy.GroupID) * 100);
                    }            
                    break;
            }
           
            // An unchanged rate skips the redraw; a rate of 0 is never redrawn because
            // prevQuantity starts at 0.
            if (ratePercent == prevQuantity) {
                return;
            }
            
            var digit = 1;
            var number = ratePercent;
            while ((number = number / 10) != 0)
            {               
                digit++;
            }

            number = ratePercent;
                        
            // Writes digits lowest first from CenterIndex upward: 45 puts 5 in slot 3 and 4 in
            // slot 4, and 100 fills slots 3 to 5 with 0, 0 and 1.
            for (int i = CenterIndex; i < (CenterIndex + digit) ; i++)
            {
                countImages[i].cachedGameObject.SetActive(true);                
                countImages[i].spriteName = numSpriteNames[number % 10];            
                number = number / 10;
            }
            
            prevQuantity = ratePercent;            
        }
        /// <summary>
        /// 制限時間カウンターの更新
        /// </summary>
        private void UpdateTimeCondition()
        {            
            // Truncated to whole seconds, so the early return below skips every redraw between
            // one-second ticks.
            int remainingSeconds = (int)BattleTimer.remainingTime;
           
            if (remainingSeconds == prevQuantity) {
                return;
            }

            // 125 s gives 2 min 5 s: slots 1 and 2 get 5 and 0, and slots 4 and 5 get 2 and 0.
            // Only TimeSpan.Minutes is drawn, so whole hours are not shown and 3725 s reads 02:05.
            var timespan = new TimeSpan(0,0, remainingSeconds);

            countImages[CenterIndex - 2].spriteName = numSpriteNames[timespan.Seconds % 10];
            countImages[CenterIndex - 1].spriteName = numSpriteNames[(timespan.Seconds / 10) % 10];
            
            countImages[CenterIndex + 1].spriteName = numSpriteNames[timespan.Minutes % 10];
            countImages[CenterIndex + 2].spriteName = numSpriteNames[(timespan.Minutes / 10) % 10];
            
            prevQuantity = remainingSeconds;            
        }

        private void HideConditionLabel()
        {        
            // Hide can run before Initialize has created the label.
            if (conditionLabel == null) {
                return;
            }

            conditionLabel.HidePopup();
        }
    }
}
