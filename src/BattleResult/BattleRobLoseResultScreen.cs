/*
 * Shows an overlay result screen after a lost or timed-out rob battle. The static Show first runs
 * a PreloadCommand under the loading indicator. That command reserves or queues the screen prefab,
 * the title effect prefab, the person's hero texture and two background textures. When it
 * finishes, the prefab is added as a screen, and SetUp fills the labels, icons and backgrounds
 * from the person and the results. OnActive then wraps the spawned title effect and plays it, and
 * Update and LateUpdate advance it each frame. A tap or the back key either runs the stored
 * callback or removes the screen, and OnUnspawn releases the title effect object.
 */
using System;
using DataModel;
using UnityEngine;

namespace BattleResult
{
    public class BattleRobLoseResultScreen : UISceneNode
    {
        [SerializeField]
        private UISprite civIcon;

        [SerializeField]
        private UILabel nameLabe;

        [SerializeField]
        private UISprite tierIcon;

        [SerializeField]
        private UILabel tierLabel;

        [SerializeField]
        private UISprite TierBackSprite;

        [SerializeField]
        private UISprite titleIcon;

        [SerializeField]
        private UILabel titleLabel;

        [SerializeField]
        private UITextureAdvance heroTexture;

        [SerializeField]
        private UILabel descriptionLabel;

        [SerializeField]
        private UILabel woodLabel;

        [SerializeField]
        private UILabel foodLabel;

        [SerializeField]
        private UILabel goldLabel;

        [SerializeField]
        private UILabel stoneLabel;

        [SerializeField]
        private UIButtonAOE tapButton;

        [SerializeField]
        private UITexture backgroundLose;//defeat

        [SerializeField]
        private UITexture backgroundTimeUp;

        [SerializeField]
        private Transform windowTitleParent;

        [SerializeField]
        private GameObject timeUpWhiteGradation;

        [SerializeField]
        private GameObject timeUpBlackGradation;

        [SerializeField]
        private GameObject LoseBlackGradation;

        [SerializeField]
        private UITexture backGroundGradation;

        [SerializeField]
        private UIPanel rootDepth;

        [SerializeField]
        private UIPanel backDepth;

        [SerializeField]
        private UIPanel contentDepth;

        /// <summary>
        /// Spawned in SetUp and released in OnUnspawn. OnActive builds titleEffect from it, so
        /// SetUp has to run before the screen becomes active.
        /// </summary>
        private GameObject titleEffectGO;
        /// <summary>
        /// Stays null until OnActive, and Update and LateUpdate do nothing while it is null.
        /// </summary>
        private EffectBase titleEffect;
        /// <summary>
        /// Resource category that SetUp uses for the title effect spawn and the two background
        /// textures. Show passes Home unless the caller gives another.
        /// </summary>
        private Daughters.CategoryEnum categoryEnum;
        /// <summary>
        /// When set, a tap runs this instead of removing the screen, so the callback itself has to
        /// close the screen.
        /// </summary>
        private Action finishCallback;

        public override UISceneAttributes Attributes { get { return UISceneAttributes.Overlay; } }

        #region Overriding 

        /// <summary>
        /// Per-frame tick for the title effect. It is skipped until OnActive has created the
        /// effect.
        /// </summary>
        private void Update()
        {
            if (titleEffect == null)
            {
                return;
            }

            titleEffect.Update();
        }

        /// <summary>
        /// Late-frame tick for the title effect, skipped until OnActive has created it.
        /// </summary>
        private void LateUpdate()
        {
            if (titleEffect == null)
            {
                return;
            }

            titleEffect.LateUpdate();
        }

        /// <summary>
        /// Entry point for showing the screen. The prefab is added only in the completion delegate
        /// of the preload command, so the textures that SetUp reads through ResourceManager.Get
        /// have already been reserved or requested by then. The optional arguments reach SetUp
        /// unchanged. With no callback, a tap simply removes the screen.
        /// </summary>
        public static void Show(
            bool isTimeUp,
            Sisters.OtherPerson person,
            BattleResults results = null,
            Daughters.CategoryEnum categoryEnum = Daughters.CategoryEnum.Home,
            Action callback = null)
        {
            var command = new PreloadCommand(person);
            UISceneManager.Instance.ProcessLoadingIndicatorCommand(
                command,
                delegate
                {
                    // The delegate receives the instantiated prefab and calls SetUp on its
                    // component with the values captured from Show.
                    UISceneManager.Instance.AddScreen(
                        "Prefabs/BattleResult/BattleRobLoseResultUI",
                        new TransitionOverlayFade(),
                        Daughters.CategoryEnum.BattleResult,
                        delegate(GameObject go)
                        {
                            var screen = go.GetComponent<BattleRobLoseResultScreen>();
                            screen.SetUp(isTimeUp, person, results, categoryEnum, callback);
                        },
                        false,
                        false);
                },
                true);
        }

        /// <summary>
        /// Refreshes the shared resource labels only while HomeCtrl is the active controller. It
        /// then releases the title effect instance that SetUp spawned before the base unspawn runs.
        /// </summary>
        public override void OnUnspawn()
        {
            if (Game.ActiveCtrl is Home.HomeCtrl)
            {
                UISceneManager.Instance.ResourcesUI.RefreshLabels();
            }

            ResourceManager.Unspawn(titleEffectGO);
            base.OnUnspawn();
        }

        /// <summary>
        /// The back key does the same as a tap, so it also runs the callback when one is set.
        /// </summary>
        public override void OnBackKey()
        {
            OnScreenTapped();
        }

        /// <summary>
        /// The base activation runs first. The effect then wraps the object that SetUp spawned,
        /// which SetUp left inactive at its parent's origin, and plays the named animation.
        /// </summary>
        protected override void OnActive()
        {
            base.OnActive();
            titleEffect = new AlreadyExistEffect(titleEffectGO);
            titleEffect.Play("bt010_anim");
        }

        #endregion

        /// <summary>
        /// Called once per showing from Show's AddScreen delegate. Besides filling the UI, it
        /// clears the model's battle results and rob info at the end, so the values it shows come
        /// only from its arguments.
        /// </summary>
        private void SetUp(
            bool isTimeUp,
            Sisters.OtherPerson person,
            BattleResults results = null,
            Daughters.CategoryEnum categoryEnum = Daughters.CategoryEnum.Home,
            Action callback = null)
        {
            this.categoryEnum = categoryEnum;

            titleEffectGO = null;
            // Spawned under windowTitleParent with the screen's category. The same path is
            // requested in PreloadCommand.Process.
            titleEffectGO = ResourceManager.Spawn(
                "Movies/NGUI_eff/BattleText/bt010/bt010_prefab",
                windowTitleParent,
                this.categoryEnum,
                false);
            // Inactive children are included. A label without UILabelAOE gets one set to the
            // downloaded font and the battle-large size. A label without UILocalizeAOE gets one
            // keyed to the rob-lose header. Components that already exist keep their own settings.
            var labelList = titleEffectGO.GetComponentsInChildren<UILabel>(true);
            foreach (UILabel label in labelList)
            {
                if (label.GetComponent<UILabelAOE>() == null)
                {
                    UILabelAOE labelAOE = label.gameObject.AddComponent<UILabelAOE>();
                    labelAOE.useDLFont = true;
                    labelAOE.FontSize = UILabelAOE.FontSizeType.BattleLarge;
                }

                if (label.GetComponent<UILocalizeAOE>() == null)
                {
                    UILocalizeAOE localizeAOE = label.gameObject.AddComponent<UILocalizeAOE>();
                    localizeAOE.Key = "ROB_TOP_LOSE_RESULT_HEADER";
                }
            }

            // Kept hidden and placed at the parent's origin until OnActive plays it.
            titleEffectGO.SetActive(false);
            titleEffectGO.transform.localPosition = Vector3.zero;
            tapButton.enabled = true;

            // With null results, the four resource labels keep whatever text the prefab or an
            // earlier showing left in them.
            if (results != null)
            {
                woodLabel.text = results.RewardResources.Wood.ToString();
                foodLabel.text = results.RewardResources.Food.ToString();
                goldLabel.text = results.RewardResources.Gold.ToString();
                stoneLabel.text = results.RewardResources.Stone.ToString();
            }

            nameLabe.text = person.Name;
            civIcon.spriteName = DMUtility.CivilizationToIconName(person.MainCivilizationID);

            // The localized text is a format string whose {0} receives the person's name.
            descriptionLabel.text = string.Format(
                DMUtility.GetDicMappedString("ROB_TOP_LOSE_RESULT_TEXT"),
                person.Name);

            titleLabel.text = person.TitleName;
            titleIcon.spriteName = person.TitleIconSpriteName;
            tierLabel.text = person.TierText;
            tierIcon.spriteName = person.TierIconSpriteName;
            TierBackSprite.spriteName = person.TierSpriteName;
            TierBackSprite.spriteName = person.TierSpriteName;
            // The key has the form "bundle|graphic", built the same way as PreloadCommand's
            // personIconGraphic, so this reads the texture the preload requested. It uses the
            // Default category rather than categoryEnum.
            heroTexture.mainTexture = ResourceManager.Get<Texture2D>(
                string.Format(
                    "{0}|{1}",
                    DMUtility.HeroSpriteToAssetBundle(person.IconGraphic),
                    person.IconGraphic),
                Daughters.CategoryEnum.Default);
            heroTexture.Key = person.IconGraphic;

            // Both background keys match textures requested in PreloadCommand.Process.
            backGroundGradation.mainTexture = ResourceManager.Get<Texture2D>(
                "ui-bg-hero-shine.unity3d|ui-bg-hero-shine",
                this.categoryEnum);
            Texture2D background = ResourceManager.Get<Texture2D>(
                "ui-background.unity3d|bg-window-lose",
                this.categoryEnum);

            // The one background texture goes to exactly one of the two UITextures, and the other
            // is cleared. Time-up shows both time-up gradations and hides the lose gradation; a
            // normal defeat does the reverse.
            if (isTimeUp)
            {
                backgroundLose.mainTexture = null;
                backgroundTimeUp.mainTexture = background;
                timeUpWhiteGradation.SetActive(true);
                timeUpBlackGradation.SetActive(true);
                LoseBlackGradation.SetActive(false);
            }
            else
            {
                backgroundLose.mainTexture = background;
                backgroundTimeUp.mainTexture = null;
                timeUpWhiteGradation.SetActive(false);
                timeUpBlackGradation.SetActive(false);
                LoseBlackGradation.SetActive(true);
            }

            // Panel depths are stacked on the root's depth. For example, root 10 gives back 11 and
            // content 12, so the content draws above the background.
            backDepth.depth = rootDepth.depth + 1;
            contentDepth.depth = backDepth.depth + 1;

            // Stored even when null, so a later SetUp without one does not keep the previous
            // showing's callback.
            finishCallback = callback;

            // Plays the same sound effect for a time-up and for a normal defeat.
            SoundManager.Instance.PlaySE("Play_SE_RETENTION_TIMEOVER");

            Model.Instance.battleResults = null;
            Model.Instance.D.BattleRobService.ClearBattleRobInfo();
        }

        /// <summary>
        /// Public so it can be wired to tapButton, and also called from OnBackKey. With a callback,
        /// the screen stays until that callback removes it.
        /// </summary>
        public void OnScreenTapped()
        {
            if (finishCallback != null)
            {
                finishCallback();
            }
            else
            {
                UISceneManager.Instance.RemoveScreen(false);
            }
        }

        /// <summary>
        /// Loading-indicator command that makes sure the screen's assets are reserved or queued
        /// before the screen is built. isDone tracks only the asynchronous texture loads.
        /// </summary>
        private class PreloadCommand : ILoadingIndicatorCommand
        {
            private string personIconGraphic = string.Empty;

            /// <summary>
            /// required counts the texture loads Process queued, and done counts their completion
            /// callbacks.
            /// </summary>
            private int required;
            private int done;

            public PreloadCommand(Sisters.OtherPerson person)
            {
                this.personIconGraphic = string.Format(
                    "{0}|{1}",
                    DMUtility.HeroSpriteToAssetBundle(person.IconGraphic),
                    person.IconGraphic);
            }

            /// <summary>
            /// True when every queued texture has completed. For example, if two textures were
            /// missing, required is 2, and this becomes true only after both callbacks have raised
            /// done to 2. When nothing had to be queued, both stay 0 and it is true at once.
            /// </summary>
            public bool isDone
            {
                get
                {
                    return this.required == this.done;
                }
            }

            /// <summary>
            /// For each asset, ReserveIfContains is tried first, and a load is queued only when it
            /// returns false. The two prefabs are queued as synchronous and are not counted. The
            /// three textures are queued as asynchronous and counted. All requests use the
            /// OnLevelChange lifetime.
            /// </summary>
            public void Process()
            {
                string uiPath = "Prefabs/BattleResult/BattleRobLoseResultUI";
                if (!ResourceManager.ReserveIfContains(uiPath))
                {
                    ResourceManager.AddLoadRequest(uiPath, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
                }

                string titlePath = "Movies/NGUI_eff/BattleText/bt010/bt010_prefab";
                if (!ResourceManager.ReserveIfContains(titlePath))
                {
                    ResourceManager.AddLoadRequest(titlePath, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
                }

                if (!ResourceManager.ReserveIfContains(personIconGraphic))
                {
                    // Counting before the request keeps done from running ahead of required if the
                    // callback fires inside AddLoadRequest.
                    this.required++;
                    ResourceManager.AddLoadRequest<Texture2D>(
                        personIconGraphic,
                        Daughters.PriorityEnum.Asynchronous,
                        Daughters.LifeTimeEnum.OnLevelChange,
                        delegate
                        {
                            this.done++;
                        });
                }

                if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-lose"))
                {
                    this.required++;
                    ResourceManager.AddLoadRequest<Texture2D>(
                        "ui-background.unity3d|bg-window-lose",
                        Daughters.PriorityEnum.Asynchronous,
                        Daughters.LifeTimeEnum.OnLevelChange,
                        delegate
                        {
                            this.done++;
                        });
                }

                if (!ResourceManager.ReserveIfContains("ui-bg-hero-shine.unity3d|ui-bg-hero-shine"))
                {
                    this.required++;
                    ResourceManager.AddLoadRequest<Texture2D>(
                        "ui-bg-hero-shine.unity3d|ui-bg-hero-shine",
                        Daughters.PriorityEnum.Asynchronous,
                        Daughters.LifeTimeEnum.OnLevelChange,
                        delegate
                        {
                            this.done++;
                        });
                }
            }
        }
    }
}
