/*
 * Runs the battle scene's bottom bar: the build button, the building and unit focus buttons, the
 * own-army auto button, the army-wide AI button, and the name and hero windows. Initialize must
 * run first. It spawns both windows through BattleUIController, rewires the AI button's NGUI
 * events and leaves every button disabled. BattleStart then enables the buttons, and BattleEnd
 * disables them again and resets the speed count. OnClickAutoButton toggles the static
 * Battalion.IsAutoMode and dims or lights the other buttons to match. OnDisable returns pooled
 * windows and clears both references, so the next Initialize spawns them again.
 */
using System;
using UnityEngine;

/// -----------------------------------------------------------------------------
///
/// <summary>
/// バトルシーンのフッター
/// 建設ボタンなど
/// </summary>
/// 
/// -----------------------------------------------------------------------------
namespace Battle.UI
{
    public class BattleUIFooter : MonoBehaviour
    {
        // インスタンス
        public static BattleUIFooter Instance { get; private set; }

        /// <summary>
        /// Not serialized: Initialize spawns it and OnDisable sets it back to null.
        /// </summary>
        private BattleUINameWindow NameWindow;  //!< 名前表示ウィンドウ

        private BattleUIHeroWindow HeroWindow;  //!< スキル表示ウィンドウ

        [SerializeField]
        private UIButtonAOE buildButton;  //!< 建造ボタン

        [SerializeField]
        private UIButtonAOE changeFocusBuildingButton;    //!< 建物切り替えボタン

        [SerializeField]
        private UIButtonAOE changeFocusBattalionButton;   //!< 兵隊切り替えボタン

        [SerializeField]
        private UIButtonAOE allChangeAIButton;    /// 全軍AI切り替えボタン

        [SerializeField]
        private UIButtonAOE autoChangeButton; //!< AI切り替えボタン

        [SerializeField]
        private UILabel autoButtonLabel;  //!< AI切り替えボタンのラベル

        /// <summary>
        /// Index 0 is shown while auto mode is on and index 1 while it is off, so the array needs
        /// at least two entries.
        /// </summary>
        [SerializeField]
        private UISprite[] autoButtonImgs;  //!< AI切り替えボタンの画像

        [SerializeField]
        private GameObject speedUpButtonRoot; //!< 倍速ボタンのルート

        [SerializeField]
        private UILabel speedLabel; //!< 倍速ボタンの表示ラベル

        private Battalion playerBattalion; //!< プレイヤー軍の兵隊

        /// <summary>
        /// Cycles 0, 1, 2 through OnClickSpeedUp. BattleEnd and each auto toggle set it back to 0.
        /// </summary>
        private int speedUpCount; //!< 速度アップしている回数
        /// <summary>
        /// Initialize sets this to 0, and only an auto toggle that finds the player battalion adds
        /// one.
        /// </summary>
        public int AutoButtonClickCount { get; private set; }   //!< オートボタンが押されている回数
        public UIButtonAOE BuildButton { get { return buildButton; } }

        /// <summary>
        /// These are lookup keys for DMUtility.GetDicMappedString, not display text.
        /// </summary>
        private static readonly string autoOnUIKey = "BATTLE_AI_AUTO_ON";  //!< AI自動操作ON中にオートボタンに表示する文字列
        private static readonly string autoOffUIKey = "BATTLE_AI_AUTO_OFF";  //!< AI自動操作OFF中にオートボタンに表示する文字列

        private BattleUIFocusDisplayObjectButton changeFocusBuilding;  //!< 建物切り替えボタン
        private BattleUIFocusDisplayObjectButton changeFocusHero;  //!< 兵隊切り替えボタン

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            if (Instance == null)
            {
                Instance = this;
            }

            // The null checks let Initialize run again without spawning a second window.
            if (NameWindow == null)
            {
                // The spawned window goes on the SubUI layer, and its Initialize is given this
                // footer's transform.
                GameObject nameObj = BattleUIController.Instance.Spawn(
                        "Prefabs/SceneBattle/UI/BattleUINameWindow",
                        BattleUIController.BattleUILayer.SubUI,
                        true);

                NameWindow = nameObj.GetComponent<BattleUINameWindow>();
                NameWindow.Initialize(transform);
            }

            if (HeroWindow == null)
            {
                GameObject heroObj = BattleUIController.Instance.Spawn(
                        "Prefabs/SceneBattle/UI/BattleUIHeroWindow",
                        BattleUIController.BattleUILayer.SubUI,
                        true);

                HeroWindow = heroObj.GetComponent<BattleUIHeroWindow>();
                HeroWindow.Initialize(transform);
            }

            // ボタン初期化
            buildButton.isEnabled = false;  // 敵拠点を押している間は拠点を変更できないのでfalseからスタート
            // It is lit here even though disabled; BattleStart later sets brightness from the
            // buildable slot count.
            buildButton.SetBrightnessImmediate(true);

            // チュートか
            bool isTutorial = Model.Instance.TutorialModel.Progress == TutorialModel.ProgressEnum.BattleTutorial;
            // 建設ボタンはチュートリアル時は非表示にします
            buildButton.gameObject.SetActive(false == isTutorial);


            changeFocusBuildingButton.isEnabled = false;    // 拠点を押している間は
            changeFocusBattalionButton.isEnabled = false;   // 兵隊を押している間は

            allChangeAIButton.isEnabled = false; //!< 全AI切り替えボタン

            // If this component is missing, the AI button gets no click or press handler at all.
            UIButtonEvent allChangeButton = allChangeAIButton.GetComponent<UIButtonEvent>();

            if( allChangeButton != null)
            {
                // ボタンの登録済みイベントを全て除去
                if( allChangeButton.onClick != null )
                {
                    // Clearing first stops a repeat Initialize from stacking a second copy of each
                    // handler.
                    allChangeButton.onClick.Clear();
                }

                EventDelegate.Add(allChangeButton.onClick, OnClickAllChangeAIButton); // ボタン押下時のイベントを登録

                // ボタンの登録済みイベントを全て除去
                if (allChangeButton.onPress != null)
                {
                    allChangeButton.onPress.Clear();
                }

                // NGUI binds this delegate by the method's name, so renaming OnAIAllChangePress
                // silently breaks it. Parameter 0 is its isPress argument.
                EventDelegate press = new EventDelegate(this, "OnAIAllChangePress");
                press.parameters[0].value = false;

                EventDelegate.Add(allChangeButton.onPress, press);     // ボタンのプレス中イベントを登録
            }

            // The auto button starts disabled and in its OFF look (image 1 and the OFF key).
            autoChangeButton.isEnabled = false;     // 自軍
            autoButtonImgs[0].cachedGameObject.SetActive(false);
            autoButtonImgs[1].cachedGameObject.SetActive(true);
            autoButtonLabel.text = DMUtility.GetDicMappedString(autoOffUIKey);

            bool enableAIChange = DataModel.BattleCondition.EnableAutoMode;  //!< オートボタンが有効か

            // オートボタンのオン/オフ切り替え(遭遇戦か、ガチャから起動した味方AIが１人の場合はオートボタンを使用しない)
            autoChangeButton.gameObject.SetActive(enableAIChange);

            // Cleared so that the next OnClickAutoButton looks up the battalion again.
            playerBattalion = null;
            speedUpButtonRoot.SetActive(false);
            AutoButtonClickCount = 0;

            // Both GetComponent results are used without a null check. OnSelectBuilding and
            // OnSelectHero depend on them.
            changeFocusBuilding = changeFocusBuildingButton.GetComponent<BattleUIFocusDisplayObjectButton>();
            changeFocusBuilding.Initialize();

            changeFocusHero = changeFocusBattalionButton.GetComponent<BattleUIFocusDisplayObjectButton>();
            changeFocusHero.Initialize();
        }

        /// <summary>
        /// 名前ウィンドウを表示
        /// </summary>
        /// <param name="model"></param>
        public void ShowNameWindow(BattleModel.BattleBasicModel model)
        {
            // Only player-group heroes get the skill window. Enemy heroes and non-hero models go
            // to the name window.
            var heroModel = model as BattleModel.BattleHeroModel;
            if (heroModel != null && heroModel.IsPlayerGroup())
            {
                HeroWindow.Show(heroModel);
            }
            else
            {
                NameWindow.Show(model);
            }
        }

        /// <summary>
        /// フッターのウィンドウを非表示
        /// </summary>
        public void HideFooterWindow()
        {
            HideNameWindow();
            HideSkillWindow();
        }

        /// <summary>
        /// フッターのウィンドウを非表示(自分が出していたときのみ)
        /// </summary>
        public void HideFooterWindow(string modelKey)
        {
            // A Unity object compares as false when destroyed as well as when null. The key check
            // stops a window now held by another model from being hidden.
            if (NameWindow && NameWindow.IsCurrentModel(modelKey))
            {
                HideNameWindow();
            }
            if (HeroWindow && HeroWindow.IsCurrentModel(modelKey))
            {
                HideSkillWindow();
            }
        }

        /// <summary>
        /// バトル開始
        /// </summary>
        public void BattleStart()
        {
            // The build button turns on only with at least one buildable slot; with 0 slots it
            // stays disabled and dimmed.
            bool isActive = (DataModel.BattleCondition.MyArmy.BuildingDeck.BuildableSlots.Count > 0);
            buildButton.isEnabled = isActive;
            buildButton.SetBrightnessImmediate(isActive);

            changeFocusBuildingButton.isEnabled = true;
            changeFocusBattalionButton.isEnabled = true;
            autoChangeButton.isEnabled = true;
            allChangeAIButton.isEnabled = true;
        }

        /// <summary>
        /// バトル終了
        /// </summary>
        public void BattleEnd()
        {
            buildButton.isEnabled = false;
            changeFocusBuildingButton.isEnabled = false;
            changeFocusBattalionButton.isEnabled = false;
            autoChangeButton.isEnabled = false;
            allChangeAIButton.isEnabled = false;
            speedUpButtonRoot.SetActive(false);
            speedUpCount = 0;
        }

        /// <summary>
        /// オートボタンクリック
        /// </summary>
        public void OnClickAutoButton()
        {
            // 念の為プレイヤーの兵隊を探しておく
            if (playerBattalion == null)
            {
                // Looks up the player battalion by the army's GroupID. If none is found, the
                // method returns before changing anything, including the click count.
                playerBattalion = Battalion.Get(DataModel.BattleCondition.MyArmy.GroupID);
            }

            if (playerBattalion == null)
            {
                return;
            }

            // オートボタンの見た目を切り替え
            if (Battalion.IsAutoMode)
            {
                autoButtonImgs[0].cachedGameObject.SetActive(false);
                autoButtonImgs[1].cachedGameObject.SetActive(true);
                autoButtonLabel.text = DMUtility.GetDicMappedString(autoOffUIKey);
            }
            else
            {
                autoButtonImgs[0].cachedGameObject.SetActive(true);
                autoButtonImgs[1].cachedGameObject.SetActive(false);
                autoButtonLabel.text = DMUtility.GetDicMappedString(autoOnUIKey);
            }

            if (RingMenuBase.Current != null)
            {
                RingMenuBase.Current.Close();
            }

            // Also read before the toggle. Leaving auto mode (true) enables and lights the focus,
            // build and AI buttons; entering auto mode disables and dims them.
            bool isActive = Battalion.IsAutoMode;

            changeFocusBuildingButton.SetBrightnessImmediate(isActive);
            changeFocusBuildingButton.isEnabled = isActive;
            changeFocusBattalionButton.SetBrightnessImmediate(isActive);
            changeFocusBattalionButton.isEnabled = isActive;
            buildButton.SetBrightnessImmediate(isActive);
            buildButton.isEnabled = isActive;
            allChangeAIButton.SetBrightnessImmediate(isActive);
            allChangeAIButton.isEnabled = isActive;


            // Passes the opposite of the flag as it stands now, after the buttons above have been
            // set.
            playerBattalion.ChangeAutoMode(!Battalion.IsAutoMode);

            BattleUIAllChangelAI.Hide();    // 手動ならAIチェンジウィンドウを隠しておく

            speedUpCount = 0;
            AutoButtonClickCount++;

            // Read after ChangeAutoMode: when auto is now on, all target cursors are closed.
            if (Battalion.IsAutoMode)
            {
                BattleUITargetCursor.ForceCloseAll(false);
            }
        }
        /// <summary>
        /// 手動/AI全軍変更ボタンクリック
        /// </summary>
        public void OnClickAllChangeAIButton()
        {
            // Each click flips the AI change window between shown and hidden, anchored to the AI
            // button.
            if ( BattleUIAllChangelAI.IsShow)
            {
                BattleUIAllChangelAI.Hide();
            }
            else
            {
                BattleUIAllChangelAI.Show(allChangeAIButton.gameObject);
            }
        }
        /// <summary>
        /// 倍速ボタンクリック
        /// </summary>
        public void OnClickSpeedUp()
        {
            speedUpCount++;

            // Worked example: three clicks go 0→1, 1→2, 2→3, and 3 wraps back to 0.
            if (speedUpCount == 3)
            {
                speedUpCount = 0;
            }
        }

        /// <summary>
        /// スキルが使われたときにスキルの表示を選択ユニットのものに切り替える
        /// </summary>
        /// <param name="modelKey"></param>
        public void OnSelectHero(string modelKey)
        {
            changeFocusHero.OnSwitchCurrent(modelKey);
        }

        /// <summary>
        /// スキルが使われたときにスキルの表示を選択ユニットのものに切り替える
        /// </summary>
        public void OnSelectBuilding(string modelKey)
        {
            changeFocusBuilding.OnSwitchCurrent(modelKey);
        }

        /// <summary>
        /// 下の名前ウィンドウを隠す
        /// </summary>
        private void HideNameWindow()
        {
            NameWindow.Hide();
        }

        /// <summary>
        /// 下のスキルウィンドウを隠す
        /// </summary>
        private void HideSkillWindow()
        {
            HeroWindow.Hide();
        }

        /// <summary>
        /// 速度変更
        /// </summary>
        private void ChangeTimeScale()
        {
            // speedUpCount 0 shows "x1" with timeScale 1, and speedUpCount 2 shows "x3" with
            // timeScale 3.
            speedLabel.text = "x" + (speedUpCount + 1);
            Time.timeScale = speedUpCount + 1;

            // 倍速/リザルト中はサウンドを切る
            float vol = speedUpCount == 0 ? 100 : 0;

            // Each volume is set only when the device allows that sound type.
            if (DeviceInfo.Instance.CanPlaySe)
            {
                SoundManager.Instance.SetSEVolume(vol);
            }
            if (DeviceInfo.Instance.CanPlayVoice)
            {
                SoundManager.Instance.SetVoiceVolume(vol);
            }
        }


        /// <summary>
        /// 全AIボタンのボタンプレス時イベント
        /// </summary>
        /// <param name="isPress"></param>
        private void OnAIAllChangePress(bool isPress)
        {
            // Only the press-down enables NGUI input on the battle camera; release does nothing.
            if (isPress)
            {
                BattleCamera.EnableNgui(true);
            }
        }

        void OnDisable()
        {
            // With no name window this returns at once, so the hero window below is then left
            // alone.
            if (NameWindow == null) { return; }
            // A window is handed back to the pool only if the pool manages it and it is still
            // active.
            if (ResourceManager.IsPoolManaged(NameWindow.gameObject) && NameWindow.gameObject.activeSelf)
            {
                ResourceManager.Unspawn(NameWindow.gameObject);
            }
            // Nulling both windows makes the next Initialize spawn fresh ones.
            NameWindow = null;

            if (HeroWindow == null) { return; }
            if (ResourceManager.IsPoolManaged(HeroWindow.gameObject) && HeroWindow.gameObject.activeSelf)
            {
                ResourceManager.Unspawn(HeroWindow.gameObject);
            }
            HeroWindow = null;
        }

        /// <summary>
        /// 制御変数のリセット
        /// </summary>
        public void ResetForRecreate()
        {
        }
    }
}
