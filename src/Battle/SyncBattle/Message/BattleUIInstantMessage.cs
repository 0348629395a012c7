/*
 * Shows the post-battle overlay where both sides can exchange instant messages, and keeps the one
 * live overlay in a static field between the static Show and Close calls. Show spawns the prefab
 * and runs Setup, which fills in both players' names and avatar thumbnails and routes incoming
 * messages to the receiver's thumbnail. The battle effects then call OnLastEffectEnd and
 * OnWinLoseEffectEnd; the second one starts the blinking prompt and arms a countdown. After that,
 * either releasing the screen or the countdown running out runs the stored callback once, while
 * Update closes each opened avatar thumbnail some time after its comment bubble has shrunk away.
 */
using Daughters;
using Sisters;
using UnityEngine;

namespace Battle.SyncBattle.Message
{
    /// <summary>
    /// 戦闘中に「相手からのメッセージ」または「こちらからメッセージ発信」を表示
    /// </summary>
    public class BattleUIInstantMessage : MonoBehaviour
    {
        [SerializeField] Transform messageListRoot;
        [SerializeField] GameObject showResultRoot;
        [SerializeField] UILabelAOE[] personNameLabels;
        [SerializeField] UILabel touchScreen;
        /// <summary>0=発信者, 1=着信者</summary>
        [SerializeField] Transform[] messageRoot;
        [SerializeField] GameObject messageSendButton;

        /// <summary>
        /// 0=発信者, 1=着信者
        /// </summary>
        [SerializeField] UIDoubleSprite[] avatarThumbs;
        /// <summary>アバターサムネイルを開いた状態にしてから閉じるまでの待機時間</summary>
        [SerializeField] float thumbCloseWaitTime = 1.0f;
        /// <summary>
        /// Period of the looping blink on the touch prompt, which starts once the win/lose effect
        /// ends.
        /// </summary>
        [SerializeField] float touchScreenBlinkTime = 1.0f;

        /// <summary>
        /// Scale of a comment bubble once it is closed; an avatar's close timer only runs while its
        /// bubble is at this scale.
        /// </summary>
        static readonly Vector3 commentMinScale = new Vector3(0, 0, 1);

        /// <summary>
        /// Show overwrites this and Close clears it, so every static method except Close expects
        /// Show to have run first.
        /// </summary>
        static BattleUIInstantMessage instance;

        System.Action onScreenTouch;
        AvatarShowInfo[] avatarShowInfos;
        /// <summary>
        /// First child of each messageRoot entry, fetched on first use; the indices match
        /// avatarShowInfos.
        /// </summary>
        Transform[] commentTrans;

        GoTweenChain blinkTween;

        /// <summary>
        /// Set by OnWinLoseEffectEnd; it gates both touch handling in OnPress and the auto-close
        /// countdown in Update.
        /// </summary>
        private bool isStartCloseCountDown;
        private float autoCloseTimer;

        public static void Show(System.Action onScreenTouch, bool isConnected)
        {
            var obj = BattleUIController.Instance.Spawn("Prefabs/SceneBattle/UI/BattleUIInstantMessage",
                                                        layer: BattleUIController.BattleUILayer.Pause);
            instance = obj.GetComponent<BattleUIInstantMessage>();
            instance.messageSendButton.SetActive(isConnected);
            instance.onScreenTouch = onScreenTouch;
            instance.Setup();
        }

        public static void OnLastEffectEnd()
        {
            instance.showResultRoot.SetActive(true);
        }

        public static void OnWinLoseEffectEnd()
        {
            instance.touchScreen.alpha = 0;
            instance.touchScreen.cachedGameObject.SetActive(true);
            instance.blinkTween = UIAnimationUtil.BlinkingLoopAnimation(instance.touchScreen, instance.touchScreenBlinkTime);
            instance.blinkTween.play();
            instance.isStartCloseCountDown = true;
            // Seconds until the overlay leaves by itself if nobody touches the screen; Update
            // subtracts each frame's time from it.
            instance.autoCloseTimer = Model.Instance.D.Constant.BATTLE_RESULT_AUTOMATIC_TRANSITION;
        }

        public static void Close()
        {
            // Lets Close run when no overlay is open, or a second time.
            if (instance == null)
            {
                return;
            }
            // Dispose runs while instance is still set, before the object goes back to the pool.
            instance.Dispose();
            ResourceManager.Unspawn(instance.gameObject);
            instance = null;
        }

        public void OnShowCommentSelect()
        {
            // The same button opens and closes the list.
            if (InstantMessageList.IsOpen)
            {
                InstantMessageList.Hide(false);
            }
            else 
            {
                // Picks the comment set from the local side's result: lose comments when the
                // finish type counts as a loss, otherwise win comments.
                var sitation = DMUtility.IsLose(BattleModel.BattleWinLoseConditionModel.FinishType) ? SyncBattleCommentSituation.battle_lose : SyncBattleCommentSituation.battle_win;
                // Sent messages are placed under messageRoot[0], the sender slot, and the callback
                // opens avatar thumbnail 0.
                InstantMessageList.Show(sitation, messageListRoot, CategoryEnum.Battle, messageRoot[0], () =>
                {
                    ShowAvatarThumb(0);
                });
            }
        }

        void Setup()
        {
            isStartCloseCountDown = false;
            // Both arrays have two slots, 0 for the local player and 1 for the opponent, matching
            // messageRoot and avatarThumbs.
            commentTrans = new Transform[2];
            avatarShowInfos = new AvatarShowInfo[2];
            // Incoming messages go under the receiver slot and call OnReceiveMessage.
            InstantMessageManager.Initialize(messageRoot[1], OnReceiveMessage);

            var myArmy = DataModel.BattleCondition.MyArmy;
            var enemyArmy = DataModel.BattleCondition.EnemyArmy;
            SetAvatarThumb(myArmy, avatarThumbs[0]);
            SetAvatarThumb(enemyArmy, avatarThumbs[1]);

            personNameLabels[0].Label.text = myArmy.Name;
            personNameLabels[1].Label.text = enemyArmy.Name;
            // The loser's name is grayed: the own label on a loss, the enemy label on a win; if
            // the finish type is neither, both keep the default color.
            SetNameColor(personNameLabels[0], DMUtility.IsLose(BattleModel.BattleWinLoseConditionModel.FinishType));
            SetNameColor(personNameLabels[1], DMUtility.IsWin(BattleModel.BattleWinLoseConditionModel.FinishType));
            
            var parent = UISceneManager.Instance.Root.gameObject.transform;
            NGUIToolsAOE.SetUnifiedAnchorsToZero(GetComponent<UIWidget>(), parent);
        }

        void SetAvatarThumb(DataModel.ActiveArmy army, UIDoubleSprite targetSprite)
        {
            var normalAtlas = DMUtility.HeroThumbnailToAssetBundleFIle(army.AvatarGraphic, false);
            var spredAtlas = DMUtility.HeroThumbnailToAssetBundle(army.AvatarGraphic, false);
            // The spread atlas is loaded synchronously only when the normal thumbnail file is
            // already loaded and the spread atlas could not be reserved.
            if(ResourceManager.Contains(normalAtlas) && !ResourceManager.ReserveIfContains(spredAtlas, null))
            {
                ResourceManager.AddLoadRequest<GameObject>(spredAtlas, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
            }

            // マテリアルのインスタンスを作りアタッチ
            targetSprite.material = Instantiate(targetSprite.material);

            // Sprite B takes the avatar's thumbnail atlas and uses the avatar graphic name as its
            // sprite name.
            targetSprite.atlasB = LoadThumbnailHelper.Get(army.AvatarGraphic, CategoryEnum.Battle);
            targetSprite.spriteNameB = army.AvatarGraphic;
        }

        void SetNameColor(UILabelAOE nameLabel, bool isLose)
        {
            if(isLose)
                nameLabel.FontColor = UILabelAOE.FontColorType.Gray;
            else
                nameLabel.FontColor = UILabelAOE.FontColorType.Default;
        }

        void ShowAvatarThumb(int index)
        {
            // A running tween is stopped first, so two tweens never drive the same thumbnail.
            if(avatarShowInfos[index].Tween != null)
                avatarShowInfos[index].Tween.destroy();
            
            // An already open thumbnail is not opened again; a new message only restarts its close
            // timer.
            if(avatarShowInfos[index].IsOpen == false)
                avatarShowInfos[index].Tween = UIAnimationUtil.OpenWindow(avatarThumbs[index].cachedTransform, null);

            avatarShowInfos[index].IsOpen = true;
            // With the default 1.0, the thumbnail closes one second after its comment bubble has
            // shrunk to commentMinScale.
            avatarShowInfos[index].CloseTimer = thumbCloseWaitTime;
        }

        void OnReceiveMessage()
        {
            ShowAvatarThumb(1);
        }

        void Dispose()
        {
            if(blinkTween != null)
            {
                blinkTween.destroy();
                blinkTween = null;
            }

            // After this, avatarShowInfos is null, which makes Update return at once.
            for(int i = 0, iLen = avatarShowInfos.Length; i < iLen; ++i)
            {
                if(avatarShowInfos[i].Tween == null)
                    continue;

                avatarShowInfos[i].Tween.destroy();
                avatarShowInfos[i].Tween = null;
            }

            commentTrans = null;
            avatarShowInfos = null;

            InstantMessageManager.Instance.Dispose();
        }

        void OnPress(bool isPress)
        {
            // Touches are ignored until OnWinLoseEffectEnd arms the countdown.
            if(isStartCloseCountDown == false)
                return;

            // Acts only when the press is released.
            if(isPress == false && onScreenTouch != null)
            {
                // メニューを開いている時は閉じる
                if(InstantMessageList.IsOpen)
                {
                    InstantMessageList.Hide(false);
                }
                // そうじゃなかったら戦闘中に戻る
                else
                {
                    // Clearing the flag and the callback means this path and the timeout in Update
                    // together run the callback at most once.
                    isStartCloseCountDown = false;
                    InstantMessageList.Hide(true);
                    onScreenTouch();
                    onScreenTouch = null;
                }
            }
        }

        void Update()
        {
            if(avatarShowInfos == null)
                return;

            for(int i = 0, iLen = avatarShowInfos.Length; i < iLen; ++i)
            {
                if(avatarShowInfos[i].IsOpen == false)
                    continue;

                // messageRoot[i] must already have a child by the time its thumbnail is open.
                Transform commentTran = commentTrans[i] ?? (commentTrans[i] = messageRoot[i].GetChild(0));
                // The timer does not run while the bubble is still showing or still animating.
                if(commentTran.localScale != commentMinScale)
                    continue;

                avatarShowInfos[i].CloseTimer -= Time.deltaTime;
                if(avatarShowInfos[i].CloseTimer <= 0)
                {
                    avatarShowInfos[i].IsOpen = false;
                    
                    if(avatarShowInfos[i].Tween != null)
                        avatarShowInfos[i].Tween.destroy();

                    // IsOpen is cleared before the close tween starts, so a later message opens
                    // the thumbnail again through ShowAvatarThumb.
                    avatarShowInfos[i].Tween = UIAnimationUtil.CloseWindow(avatarThumbs[i].cachedTransform, null);
                }
            }

            // The timeout leaves the same way as a release in OnPress, except that it does not
            // stop first to close an open message list.
            if(isStartCloseCountDown)
            {
                this.autoCloseTimer -= Time.deltaTime;

                if(this.autoCloseTimer <= 0)
                {
                    isStartCloseCountDown = false;
                    InstantMessageList.Hide(true);
                    if(this.onScreenTouch != null) 
                    {
                        this.onScreenTouch();
                    }
                    onScreenTouch = null;
                }
            }
        }
    }
}
