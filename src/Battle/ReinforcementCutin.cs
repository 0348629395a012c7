/*
 * Plays a reinforcement cut-in. Show loads and spawns the prefab and the hero portrait texture,
 * then Setup builds one tween timeline that slides a belt and portrait in, shows a label, holds
 * for displayTime and takes everything out. Play starts that timeline, either at once or after a
 * timer delay. When it completes, OnComplete destroys the timeline, runs the caller's callback and
 * unspawns the object, so each spawned instance plays once.
 */
namespace Battle
{
    public class ReinforcementCutin : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private UISprite background;
        
        [UnityEngine.SerializeField]
        private UISprite belt;
        
        [UnityEngine.SerializeField]
        private UITextureAdvance heroImage;
        
        [UnityEngine.SerializeField]
        private UITextureAdvance heroImageShadow;
        
        [UnityEngine.SerializeField]
        private UILabel text;
        
        [UnityEngine.SerializeField]
        private float displayTime;
        
        /// <summary>
        /// The timeline is built in Setup and started in Play, so Setup must run first; OnComplete
        /// destroys it.
        /// </summary>
        private GoTweenFlow timeline;
        
        private System.Action onCompleteCallback;
        
        private UnityEngine.BoxCollider boxCollider;

        public static void Show(float sortieTime, string spriteName, System.Action onComplete = null)
        {
            // The prefab and the portrait bundle are each requested synchronously only when
            // ReserveIfContains reports them not already present.
            if (!ResourceManager.ReserveIfContains("Prefabs/SceneBattle/UI/CutInEffect/ReinforcementCutin", null))
            {
                ResourceManager.AddLoadRequest("Prefabs/SceneBattle/UI/CutInEffect/ReinforcementCutin", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
            }
            Battle.ReinforcementCutin reinforcementCutin = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/CutInEffect/ReinforcementCutin", BattleUIController.BattleUILayer.MainEffect, true).GetComponent<Battle.ReinforcementCutin>();
            string heroBundle = DMUtility.HeroSpriteToAssetBundle(spriteName);
            string bundleName = Utility.ConvAssetBundleName(heroBundle, spriteName, false);
            if (!ResourceManager.ReserveIfContains(bundleName, null))
            {
                ResourceManager.AddLoadRequest(bundleName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
            }
            reinforcementCutin.Setup(bundleName, spriteName, onComplete);
            // A positive sortieTime delays Play through a battle timer event, while zero or a
            // negative value plays immediately.
            if (sortieTime > 0F)
            {
                BattleEffectManager.Instance.AddTimerEvent(sortieTime, new System.Action(reinforcementCutin.Play));
            }
            else
            {
                reinforcementCutin.Play();
            }
        }
        
        private void Setup(string bundleName, string spriteName, System.Action onComplete = null)
        {
            UIPanel panel = base.GetComponent<UIPanel>();
            UnityEngine.Vector2 windowSize = panel.GetWindowSize();
            int windowWidth = UnityEngine.Mathf.RoundToInt(windowSize.x);
            // The collider covers the whole window but stays disabled until Play.
            this.boxCollider = (base.collider as UnityEngine.BoxCollider);
            this.boxCollider.size = windowSize;
            this.boxCollider.enabled = false;
            this.onCompleteCallback = onComplete;
            this.belt.width = windowWidth;
            UnityEngine.Vector3 localPosition = this.belt.cachedTransform.localPosition;
            // Setting x to the belt width places the belt one window width to the right. From
            // there it slides to x 0 and later to the negative width.
            localPosition.x = this.belt.width;
            this.belt.cachedTransform.localPosition = localPosition;
            this.heroImage.mainTexture = ResourceManager.Get<UnityEngine.Texture2D>(bundleName, Daughters.CategoryEnum.Default);
            this.heroImage.Key = spriteName;
            this.heroImage.alpha = 0F;
            this.heroImageShadow.mainTexture = this.heroImage.mainTexture;
            this.heroImageShadow.Key = spriteName;
            this.heroImageShadow.alpha = 0F;
            UnityEngine.Vector3 imagePosition = this.heroImage.cachedTransform.localPosition;
            imagePosition.x = 0F;
            this.heroImage.cachedTransform.localPosition = imagePosition;
            imagePosition.x += 30F;
            this.heroImageShadow.cachedTransform.localPosition = imagePosition;
            // The rest x is the window width halved by an integer shift, negated, plus 20. A
            // 1280-wide window gives -640 + 20 = -620, and a 1281-wide window gives the same.
            float portraitRestX = (float)(- (float)(windowWidth >> 1) + 20);
            imagePosition.x = portraitRestX;
            UnityEngine.Vector3 exitPosition = imagePosition;
            exitPosition.x = -(float)windowWidth;
            this.text.text = DMUtility.GetDicMappedString("CAMPAIGN_BATTLE_REINFORCEMENT_EFFECT");
            GoTweenCollectionConfig collectionConfig = new GoTweenCollectionConfig();
            int animationId = UIAnimationUtil.AnimationId;
            this.timeline = new GoTweenFlow(collectionConfig.onComplete(new System.Action<AbstractGoTween>(this.OnComplete)).setId(animationId));
            // On the timeline, in seconds: at 0 the background fades to 0.7 and the belt slides
            // in. From 0.15 the portrait and its shadow fade in and slide to rest, and at 0.4 the
            // text fades in.
            this.timeline.insert(0F, this.CreateFadeTween(this.background, 0.1F, true, 0.7F));
            this.timeline.insert(0F, this.CreateMoveTween(this.belt.cachedTransform, 0F, 0.15F));
            this.timeline.insert(0.15F, this.CreateFadeTween(this.heroImage, 0.2F, true, 1F));
            this.timeline.insert(0.15F, this.CreateFadeTween(this.heroImageShadow, 0.2F, true, 0.3F));
            this.timeline.insert(0.15F, this.CreateMoveTween(this.heroImage.cachedTransform, portraitRestX, 0.5F));
            this.timeline.insert(0.15F, this.CreateMoveTween(this.heroImageShadow.cachedTransform, portraitRestX, 0.7F));
            this.timeline.insert(0.4F, this.CreateFadeTween(this.text, 0.15F, true, 1F));
            // The hold ends 1.3 s plus displayTime into the timeline. With displayTime 2, the text
            // fades out at 3.3 and the portrait leaves at 3.4 while its shadow fades. The belt
            // then leaves at 3.7, and the background fades out from 3.8 to 3.9.
            float holdEndTime = 1.3F + this.displayTime;
            this.timeline.insert(holdEndTime, this.CreateFadeTween(this.text, 0.3F, false, 1F));
            // The portrait does not fade out; instead it moves to minus the window width in 0.1 s.
            this.timeline.insert(holdEndTime + 0.1F, this.heroImage.cachedTransform.localPositionTo(0.1F, exitPosition, false, null));
            this.timeline.insert(holdEndTime + 0.1F, this.CreateFadeTween(this.heroImageShadow, 0.2F, false, 1F));
            this.timeline.insert(holdEndTime + 0.4F, this.CreateMoveTween(this.belt.cachedTransform, (float)(-(float)this.belt.width), 0.15F));
            this.timeline.insert(holdEndTime + 0.5F, this.CreateFadeTween(this.background, 0.1F, false, 1F));
        }
        
        private void Play()
        {
            this.boxCollider.enabled = true;
            this.timeline.play();
            Battle.BattleSound.PlaySE("Play_SE_CUTIN_REINFORCEMENTS", null);
        }
        
        private void OnComplete(AbstractGoTween tween)
        {
            this.timeline.destroy();
            if (this.onCompleteCallback != null)
            {
                this.onCompleteCallback();
            }
            ResourceManager.Unspawn(base.gameObject);
        }
        
        private GoTween CreateFadeTween(UIWidget target, float duration, bool isFadeIn, float endAlpha = 1F)
        {
            // A fade-in always runs from 0 to endAlpha. A fade-out always runs from 1 to 0,
            // whatever endAlpha or the widget's current alpha is.
            float startAlpha = (!isFadeIn) ? 1 : 0;
            if (!isFadeIn)
            {
                endAlpha = 0F;
            }
            System.Action<AbstractGoTween> onUpdate = (AbstractGoTween tween) =>
            {
                // Progress is elapsed time over total duration, so alpha follows linear time, and
                // the tween itself animates no property.
                float progress = tween.totalElapsedTime / tween.totalDuration;
                target.alpha = UnityEngine.Mathf.Lerp(startAlpha, endAlpha, progress);
            };
            return Go.to(target, duration, new GoTweenConfig().onUpdate(onUpdate));
        }
        
        private GoTween CreateMoveTween(UnityEngine.Transform target, float moveToX, float duration)
        {
            // Only x changes, while y and z are captured when the tween is created. The target
            // position is absolute and uses expo-out easing.
            UnityEngine.Vector3 localPosition = target.localPosition;
            localPosition.x = moveToX;
            GoTweenConfig goTweenConfig = new GoTweenConfig();
            goTweenConfig.localPosition(localPosition, false);
            goTweenConfig.easeType = GoEaseType.ExpoOut;
            return Go.to(target, duration, goTweenConfig);
        }
    }
}
