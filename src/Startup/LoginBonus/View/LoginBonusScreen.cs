/*
 * Runs the login bonus screen. Show first runs a loading command; if the service then holds a
 * fetched bonus, it gets that bonus and adds the screen, otherwise it calls the callback directly.
 * Initialize splits the boxes into gained items, one per chance, and extra items, wires every
 * chest and enables its collider. Each chest click spends a chance and opens the next gained item.
 * After the last chance's reveal, the unopened chests show the extras grayed out and a blinking
 * tap prompt appears. Closing removes the screen and fires the close callback once.
 */
using DataModel;
using Sisters;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Startup.LoginBonus.View
{
    public class LoginBonusScreen : UISceneNode
    {
        public enum State
        {
            WaitForInput,
            OpenGained,
            OpenExtra,
            WaitForClose,
        }

        public event Action HandleCloseWindow;

        /// <summary>
        /// The consecutive-day count is displayed clamped to this range; for example, 0 shows 1 and
        /// 1500 shows 999.
        /// </summary>
        private const int DaysMax = 999;
        private const int DaysMin = 1;

        [SerializeField]
        private List<LoginBonusChest> chests = null;

        [SerializeField]
        private UILabel consecutiveDays = null;

        [SerializeField]
        private UILabel chanceCount = null;

        [SerializeField]
        private GameObject tapScreen = null;

        [SerializeField]
        private UILabel tapScreenText = null;

        [SerializeField]
        private float fadeDuration = 1f;

        private List<DataModel.ILoginBonusItem> gainedItem;
        private List<DataModel.ILoginBonusItem> extraItem;
        private List<LoginBonusChest> openedChests;
        private State currentState = State.WaitForInput;
        /// <summary>
        /// Index of the next gained item to hand out, advanced once per opened chest.
        /// </summary>
        private int openedItem = 0;
        /// <summary>
        /// Remaining openings, capped at the number of boxes.
        /// </summary>
        private int chance = 0;
        private GoTweenChain touchAnimation;

        public override string Name
        {
            get
            {
                return "LOGIN_BONUS_MAIN_TITLE";
            }
        }

        public override UISceneAttributes Attributes
        {
            get
            {
                return UISceneAttributes.StrongHeader | UISceneAttributes.StrongFrame;
            }
        }

        public static void Show(Action callback)
        {
            ILoginBonusService loginBonusService = Model.Instance.D.LoginBonusService;
            LoginBonusLoadingCommand command = new LoginBonusLoadingCommand(loginBonusService.AlreadyFethced);
            UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, delegate()
            {
                // If no bonus was fetched, the screen is skipped and the callback runs at once.
                if (loginBonusService.fetchedBonus != null)
                {
                    loginBonusService.GetLoginBonus((DataModel.ILoginBonus bonus) =>
                    {
                        Show(bonus, callback);
                    });
                }
                else if (callback != null)
                {
                    callback.Invoke();
                }
            });
        }

        public void OnCloseButtonClicked()
        {
            UISceneManager.Instance.RemoveScreen();
            if (this.HandleCloseWindow != null)
            {
                HandleCloseWindow.Invoke();
                // Cleared after the call so a repeated close does not run the callback twice.
                HandleCloseWindow = null;
            }
        }

        public override void OnUnspawn()
        {
            base.OnUnspawn();
            // The blink chain restarts itself on completion, so it is destroyed here to end that
            // loop with the screen.
            if (this.touchAnimation != null)
            {
                this.touchAnimation.destroy();
                this.touchAnimation = null;
            }
        }

        public override void OnBackKey()
        {
           ShowDisabledBackKeyBanner();
        }

        private static void Show(DataModel.ILoginBonus loginBonus, System.Action callback)
        {
            UISceneManager.Instance.AddScreen(
                "Prefabs/Startup/LoginBonus",
                new TransitionFade(),
                Daughters.CategoryEnum.LoginBonus,
                (GameObject obj) =>
                {
                    LoginBonusScreen screen = obj.GetComponent<LoginBonusScreen>();
                    screen.Initialize(loginBonus);
                    if (callback != null)
                    {
                        // The callback becomes the close handler, fired from OnCloseButtonClicked.
                        screen.HandleCloseWindow += callback;
                    }
                }
            );
        }

        private void Initialize(DataModel.ILoginBonus loginBonus)
        {
            var i = Mathf.Clamp(loginBonus.ConsecutiveDays, DaysMin, DaysMax);
            this.consecutiveDays.text = i.ToString();
            this.openedItem = 0;
            // Example: ChanceCount 5 with 3 boxes gives 3 chances, so every box is gained and
            // extraItem stays empty; ChanceCount 1 with 3 boxes gives 1 gained item and 2 extras.
            this.chance = Math.Min(loginBonus.ChanceCount, loginBonus.Boxes.Count);
            this.chanceCount.text = this.chance.ToString();

            // ガチャと、おまけを設定
            this.gainedItem = new List<DataModel.ILoginBonusItem>();
            this.extraItem = new List<DataModel.ILoginBonusItem>();
            this.openedChests = new List<LoginBonusChest>();
            IList<DataModel.ILoginBonusItem> items = loginBonus.Boxes;
            for (int j = 0; j < items.Count; j++)
            {
                if (j < this.chance)
                {
                    this.gainedItem.Add(items[j]);
                }
                else
                {
                    this.extraItem.Add(items[j]);
                }
            }

            // Each chest gets its list position as its index, which OnChestClicked uses to find it
            // again.
            for (int j = 0; j < this.chests.Count; j++)
            {
                this.chests[j].Init(j);
                this.chests[j].HandleClickChest += this.OnChestClicked;
                this.chests[j].HandleCompleteShow += this.OnCompleteShowBonus;
            }

            this.currentState = State.WaitForInput;
            foreach (var chest in this.chests)
            {
                chest.SetColliderEnabled(true);
            }
        }

        private void DecrementChance()
        {
            // Once chances reach zero, every collider is disabled, so no further clicks arrive.
            this.chanceCount.text = (--this.chance).ToString();
            if (this.chance <= 0)
            {
                foreach (LoginBonusChest chest in this.chests)
                {
                    chest.SetColliderEnabled(false);
                }
            }
        }

        private IEnumerator OpenExtraChests()
        {
            yield return new WaitForSeconds(0.5f);

            int opendExtraItem = 0;
            foreach (var chest in this.chests)
            {
                if (this.openedChests.Contains(chest))
                {
                    continue;
                }

                // Extras fill the unopened chests in list order; any unopened chests beyond the
                // number of extras stay closed and empty.
                if (this.extraItem.Count > opendExtraItem)
                {
                    chest.ShowRemain(this.extraItem[opendExtraItem++]);
                }
            }

            SoundManager.Instance.PlaySE("Play_GA007_B");
            this.ShowTapScreen();
        }

        private void ShowTapScreen()
        {
            this.tapScreen.SetActive(true);

            this.BlinkingTapScreen();
        }

        private void BlinkingTapScreen()
        {
            touchAnimation = UIAnimationUtil.BlinkingAnimation(this.tapScreenText, this.fadeDuration);
            // Each finished blink starts a new one, so the prompt loops until OnUnspawn destroys
            // the current chain.
            touchAnimation.setOnCompleteHandler(x => this.BlinkingTapScreen());
            touchAnimation.play();
        }

        private void OnChestClicked(int index)
        {
            // gainedItem starts with exactly as many entries as there are chances, and each
            // opening spends one, so openedItem stays in range.
            if (this.chance > 0)
            {
                // The state is set before DecrementChance, which may bring chance to zero.
                this.currentState = State.OpenGained;
                this.DecrementChance();
                this.chests[index].OpenChest(gainedItem[this.openedItem++]);
                this.openedChests.Add(this.chests[index]);
            }
        }
        private void OnCompleteShowBonus()
        {
            // While chances remain, the screen waits for the next click. With none left, the
            // completion that ends the OpenGained phase starts the extras. A later completion, for
            // example from a second chest opened quickly with chance 2, moves to WaitForClose.
            if (this.chance > 0)
            {
                this.currentState = State.WaitForInput;
            }
            else
            {
                if (this.currentState == State.OpenGained)
                {
                    this.currentState = State.OpenExtra;
                    StartCoroutine(OpenExtraChests());
                }
                else
                {
                    this.currentState = State.WaitForClose;
                }
            }
        }

        /// <summary>
        /// Detaches only this screen's handlers; chests with no subscribers are skipped.
        /// </summary>
        private void ClearHandler()
        {
            foreach (LoginBonusChest chest in chests)
            {
                if (chest.HasHandleClickChest)
                {
                    chest.HandleClickChest -= this.OnChestClicked;
                }

                if (chest.HasHandleCompleteShow)
                {
                    chest.HandleCompleteShow -= this.OnCompleteShowBonus;
                }
            }
        }

        protected override void OnHiding()
        {
            base.OnHiding();
            // Removing the handlers on hiding stops the chests from calling back into this screen.
            this.ClearHandler();
        }
    }
}
