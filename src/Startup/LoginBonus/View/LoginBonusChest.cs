/*
 * Drives one login bonus chest. Init records the chest's slot index, shows the closed sprite and
 * hides the reward. A click on a closed chest plays a sound and reports the index through
 * HandleClickChest; the owner then calls OpenChest. OpenChest marks the chest opened, swaps in the
 * open sprite, plays the effect and reveals the reward, raising HandleCompleteShow when the effect
 * finishes. ShowRemain reveals a gray-tinted reward without the open sprite, the effect or a state
 * change. A reward is drawn either as an item icon with its amount or as a hero thumbnail on its
 * backing.
 */
using DataModel;
using System;
using UnityEngine;

namespace Startup.LoginBonus.View
{
    public class LoginBonusChest : MonoBehaviour
    {
        /// <summary>
        /// Only Center selects its own sprite name; Left and Right both format with left.
        /// </summary>
        public enum ChestType
        {
            Left,
            Center,
            Right,
        }

        public enum State
        {
            Closed,
            Opened,
        }

        /// <summary>
        /// {0} becomes center or left; for example, an opened Right chest uses img-chest-left-open.
        /// </summary>
        private const string OpenChestFormat = "img-chest-{0}-open";
        private const string ClosedChestFormat = "img-chest-{0}-closed";

        [SerializeField]
        private GameObject bonus = null;

        [SerializeField]
        private UISprite bonusItem = null;

        [SerializeField]
        private UISprite bonusHeroBack = null;

        [SerializeField]
        private UISprite bonusHero = null;

        [SerializeField]
        private UILabel bonusAmount = null;

        [SerializeField]
        private ChestType type = ChestType.Left;

        [SerializeField]
        private LoginBonusEffect effect = null;

        [SerializeField]
        private UISprite boxSprite = null;

        [SerializeField]
        private Color grayoutColor = Color.gray;

        private UISprite chest = null;
        /// <summary>
        /// Slot number from Init, returned on click so the owner can look this chest up in its
        /// list.
        /// </summary>
        private int index = 0;
        private DataModel.ILoginBonusItem item;
        /// <summary>
        /// Only OpenChest sets Opened, after which OnClick ignores clicks; Init resets it to
        /// Closed.
        /// </summary>
        private State currentState = State.Closed;

        public event Action<int> HandleClickChest;
        public event Action HandleCompleteShow;

        /// <summary>
        /// Event fields can only be null-tested inside this class, so these let the owner check for
        /// subscribers before removing its handlers.
        /// </summary>
        public bool HasHandleClickChest
        {
            get { return this.HandleClickChest != null; }
        }

        public bool HasHandleCompleteShow
        {
            get { return this.HandleCompleteShow != null; }
        }

        public void Init(int index)
        {
            this.index = index;
            this.chest = this.GetComponent<UISprite>();
            // Init also hides the reward and resets the state, so it must run before OpenChest or
            // ShowRemain.
            this.boxSprite.spriteName = string.Format(ClosedChestFormat, this.type == ChestType.Center ? "center" : "left");
            this.bonus.SetActive(false);
            this.currentState = State.Closed;
        }

        public void OpenChest(DataModel.ILoginBonusItem item)
        {
            this.item = item;
            // The state changes before Open, so clicks are ignored even while the effect is still
            // playing.
            this.currentState = State.Opened;
            this.Open();
        }

        public void ShowRemain(DataModel.ILoginBonusItem item)
        {
            this.item = item;
            this.Show();
        }

        public void OnClick()
        {
            if (this.currentState == State.Opened)
            {
                return;
            }

            // With no subscriber, a click gives neither the sound nor the event.
            if (this.HasHandleClickChest)
            {
                SoundManager.Instance.PlaySE("Play_GA007");
                this.HandleClickChest(this.index);
            }
        }

        public void SetColliderEnabled(bool isEnable)
        {
            // Requires a BoxCollider on this same object.
            this.gameObject.GetComponent<BoxCollider>().enabled = isEnable;
        }

        private void Open()
        {
            this.boxSprite.spriteName = string.Format(OpenChestFormat, this.type == ChestType.Center ? "center" : "left");
            // The effect holds OnCompleteShowItem until it finishes; that callback is what tells
            // the screen the reveal is done.
            this.effect.Play(OnCompleteShowItem);
            this.bonus.SetActive(true);
            // Any type other than item takes the hero branch.
            if (this.item.Type == DataModel.LoginBonusType.item)
            {
                this.bonusItem.enabled = true;
                this.bonusItem.spriteName = this.item.SpriteName;
                // Colors are set to white explicitly here, while ShowRemain sets grayoutColor on
                // the same sprites.
                this.bonusItem.color = Color.white;
                this.bonusItem.MarkAsChanged();
                this.bonusHeroBack.enabled = false;
                this.bonusHero.enabled = false;
                this.bonusAmount.enabled = true;
                this.bonusAmount.text = this.item.Amount;
                this.TweenObject(bonusItem.gameObject);
            }
            else
            {
                this.bonusItem.enabled = false;
                this.bonusHeroBack.enabled = true;
                this.bonusHeroBack.color = Color.white;
                this.bonusHeroBack.MarkAsChanged();
                this.bonusHero.enabled = true;
                this.bonusHero.color = Color.white;
                // The atlas comes from LoadThumbnailHelper's LoginBonus category;
                // LoginBonusLoadingCommand runs LoadThumbnailHelper.Load before the screen is
                // added.
                this.bonusHero.atlas = LoadThumbnailHelper.Get(this.item.SpriteName, Daughters.CategoryEnum.LoginBonus);
                this.bonusHero.spriteName = this.item.SpriteName;
                this.bonusHero.MarkAsChanged();
                this.bonusAmount.enabled = false;
                this.TweenObject(bonusHeroBack.gameObject);
            }
        }

        /// <summary>
        /// Same layout as Open but tinted with grayoutColor. The hero atlas is set before the
        /// sprite name, as in Open.
        /// </summary>
        private void Show()
        {
            this.bonus.SetActive(true);
            if (this.item.Type == DataModel.LoginBonusType.item)
            {
                this.bonusItem.enabled = true;
                this.bonusItem.spriteName = this.item.SpriteName;
                this.bonusItem.color = this.grayoutColor;
                this.bonusItem.MarkAsChanged();
                this.bonusHeroBack.enabled = false;
                this.bonusHero.enabled = false;
                this.bonusAmount.enabled = true;
                // The amount label must carry a UILabelAOE component, whose font color is switched
                // to gray here.
                this.bonusAmount.gameObject.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Gray;
                this.bonusAmount.text = this.item.Amount;
                this.TweenObject(bonusItem.gameObject);
            }
            else
            {
                this.bonusItem.enabled = false;
                this.bonusHeroBack.enabled = true;
                this.bonusHeroBack.color = this.grayoutColor;
                this.bonusHeroBack.MarkAsChanged();
                this.bonusHero.enabled = true;
                this.bonusHero.atlas = LoadThumbnailHelper.Get(this.item.SpriteName, Daughters.CategoryEnum.LoginBonus);
                this.bonusHero.spriteName = this.item.SpriteName;
                this.bonusHero.color = this.grayoutColor;
                this.bonusHero.MarkAsChanged();
                this.bonusAmount.enabled = false;
                this.TweenObject(bonusHeroBack.gameObject);
            }
        }

        private void OnCompleteShowItem()
        {
            // This runs from the effect's finish callback and does nothing if no one has
            // subscribed.
            if (this.HasHandleCompleteShow)
            {
                this.HandleCompleteShow();
            }
        }

        /// <summary>
        /// The object must carry both a TweenPosition and a TweenAlpha; each restarts from its
        /// beginning so the reveal replays on every open.
        /// </summary>
        private void TweenObject(GameObject obj)
        {
            TweenPosition tweenpositon = obj.GetComponent<TweenPosition>();
            tweenpositon.ResetToBeginning();
            tweenpositon.Play();
            TweenAlpha tweenalpha = obj.GetComponent<TweenAlpha>();
            tweenalpha.ResetToBeginning();
            tweenalpha.Play();
        }
    }
}
