/*
 * Runs a step-by-step tutorial overlay. The model supplies each step, the parts array shows it,
 * and a command object built by SetCommand from the step's type carries it out. Show is the static
 * entry point: it may preload assets, waits in a coroutine for the home or battle controller, and
 * then spawns this prefab with the current scene node. When the object is enabled, Next is bound
 * to the next-step button and runs once. Next advances TutorialProgress, asks the running command
 * to complete and undoes the advance when the command refuses. Update and LateUpdate forward
 * frames to the command unless paused. EndTutorial hides everything and calls the callback stored
 * by Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.View;
using Daughters;
using DataModel;
using Sisters;
using UnityEngine;

public class TutorialUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no tutorial object exists; Show
    /// checks it for null whenever IsShow is true.
    /// </summary>
    public static TutorialUI Instance { get; private set; }
    /// <summary>
    /// True between Pause and Resume. OnEnable and OnDestroy reset it to false. While it is set,
    /// Update and LateUpdate skip the command.
    /// </summary>
    public bool IsPause { get; private set; }

    /// <summary>
    /// Input blocker. SetCommand enables it when there is no command or when the command asks to
    /// prevent default input. Its bounds can become the next-step tap area, and the swipe commands
    /// receive its GameObject.
    /// </summary>
    [SerializeField]
    private BoxCollider preventCollider;
    /// <summary>
    /// Its onClick runs Next only while this object is enabled, and every command is handed this
    /// button.
    /// </summary>
    [SerializeField]
    private UIButtonAOE nxStepButton;
    /// <summary>
    /// Next-step tap area. SetCommand copies preventCollider's center and size into it when there
    /// is no command or when the command wants an on-screen tap area.
    /// </summary>
    [SerializeField]
    private BoxCollider nxButtonArea;
    /// <summary>
    /// Presentation pieces for each step. Next advances only when every part reports IsEnd, and
    /// otherwise it skips their playback.
    /// </summary>
    [SerializeField]
    private AbstractTutorialParts[] parts;

    /// <summary>
    /// Scene node stored by SetUp. It is passed to each command that SetCommand builds.
    /// </summary>
    private ITutorialNode node;
    /// <summary>
    /// Command for the current step. It is null before the first step, after a completed final step
    /// and when the step type has no case in SetCommand.
    /// </summary>
    private AbstractTutorialCommand command;
    /// <summary>
    /// Static so that Show can store it before any instance exists. Each Show call replaces it.
    /// </summary>
    private static Action onEndTutorial;
    /// <summary>
    /// Back-key banner spawned by OnBackKey. It stays non-null while shown, which blocks a second
    /// spawn.
    /// </summary>
    private GameObject notificationBanner;

    /// <summary>
    /// Set by Show after it launches a spawn. Later Show calls then only reactivate the existing
    /// instance instead of spawning another. EndTutorial and OnDestroy clear it.
    /// </summary>
    public static bool IsShow = false;

    /// <summary>
    /// One shared yield instruction, reused by both wait coroutines on every frame they poll.
    /// </summary>
    private static WaitForEndOfFrame waitOfEndFrame = new WaitForEndOfFrame();

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        IsPause = false;
        // Paired with the Remove in OnDisable, so the button drives Next only while this object is
        // active.
        EventDelegate.Add(this.nxStepButton.buttonEvent.onClick, Next);
        // Runs the first step as soon as the object becomes active. In Show's reactivation path,
        // SetUp runs before SetActive, so the node is already stored when this step is built.
        Next();
    }

    private void OnDisable()
    {
        EventDelegate.Remove(this.nxStepButton.buttonEvent.onClick, Next);
        // Unspawns the banner only if the resource manager still tracks it as in use. The field is
        // cleared either way inside the check, so OnBackKey can later spawn a fresh banner.
        if (this.notificationBanner != null && ResourceManager.IsContainsUsed(this.notificationBanner))
        {
            ResourceManager.Unspawn(this.notificationBanner);
            this.notificationBanner = null;
        }
    }

    private void Update()
    {
        if (this.IsPause)
        {
            return;
        }

        // Between steps, or once the last step has completed, there is no command to drive.
        if (this.command == null)
        {
            return;
        }

        this.command.Update();
    }

    private void LateUpdate()
    {
        if (this.IsPause)
        {
            return;
        }

        if (this.command == null)
        {
            return;
        }

        this.command.LateUpdate();
    }

    private void OnDestroy()
    {
        // Clearing IsShow and Instance makes the next Show call spawn a new tutorial instead of
        // trying to reactivate this destroyed one.
        IsShow = false;
        Instance = null;
        this.IsPause = false;
    }

    /// <summary>
    /// Only stores the node. It is read when SetCommand builds later commands, so a command that is
    /// already built keeps the node it was given.
    /// </summary>
    public void SetUp(ITutorialNode node)
    {
        this.node = node;
    }

    public void OnBackKey()
    {
        // Only one banner can exist at a time, so repeated back presses while it is shown do
        // nothing.
        if (this.notificationBanner != null)
        {
            return;
        }
        this.notificationBanner = ResourceManager.Spawn("Prefabs/Common/UI/NotificationBanner", transform, CategoryEnum.Tutorial, true);
        var banner = this.notificationBanner.GetComponent<NotificationBanner>();
        // Dismiss callback handed to the banner. It unspawns the banner and clears the field so
        // the back key works again.
        Action nbcb = () =>
        {
            if (this.notificationBanner != null && ResourceManager.IsContainsUsed(this.notificationBanner))
            {
                ResourceManager.Unspawn(this.notificationBanner);
                this.notificationBanner = null;
            }
            return;
        };
        banner.Setup("COMMON_BACK_KEY_TEXT", nbcb, true, false);
        banner.Status = BasicUIState.Showing;
        var uiPanel = this.notificationBanner.GetComponent<UIPanel>();
        uiPanel.depth = 250;
        uiPanel.alpha = 1.0f;
        this.notificationBanner.SetActive(true);
    }

    /// <summary>
    /// Stops per-frame forwarding and lets the command pause its own work. Resume undoes both, and
    /// either call is harmless when there is no command.
    /// </summary>
    public void Pause()
    {
        this.IsPause = true;
        if (this.command != null)
        {
            this.command.Pause();
        }
    }

    public void Resume()
    {
        this.IsPause = false;
        if (this.command != null)
        {
            this.command.Resume();
        }
    }

    /// <summary>
    /// Runs on next-button taps, from OnEnable, and from commands that receive it as a callback to
    /// advance by themselves. If any part is still playing, it only skips the parts. Otherwise it
    /// either builds the next step's command or, when no new step is fetched, tries to finish the
    /// current one.
    /// </summary>
    private void Next()
    {
        // Combines IsEnd across all parts, and the loop stops at the first unfinished part. An
        // empty parts array leaves needReload true.
        var needReload = true;
        for (int i = 0, max = this.parts.Length; needReload && i < max; i++)
        {
            needReload &= this.parts[i].IsEnd;
        }

        // A tap while the parts are still playing fast-forwards them instead of advancing the
        // step.
        if (!needReload)
        {
            for (int i = 0, max = this.parts.Length; i < max; i++)
            {
                this.parts[i].Skip();
            }
            return;
        }

        ITutorial tutorial = null;
        // While the command reports a scene change, the model is neither read nor advanced.
        // tutorial stays null, and the code below only retries Complete.
        if (this.command == null || !this.command.IsChangeSceen)
        {
            tutorial = Model.Instance.TutorialModel.CurrentTutorial;
            Model.Instance.TutorialModel.TutorialProgress += 1;
        }

        // No new step was fetched, either because the model has none or because a scene change is
        // in progress. The current command, if any, is asked to complete.
        if (tutorial == null)
        {
            if (this.command != null)
            {

                // On success, every part is hidden, this object is deactivated (which also unbinds
                // the button in OnDisable) and the command is dropped.
                if (this.command.Complete())
                {
                    for (int i = 0, max = this.parts.Length; i < max; i++)
                    {
                        this.parts[i].Hide();
                    }
                    this.gameObject.SetActive(false);
                    this.command = null;
                }
                else
                {
                    // Undoes the increment made above, so the same step is read again on the next
                    // call. When a scene change is in progress no increment happened, so nothing
                    // is undone.
                    if (!this.command.IsChangeSceen)
                    {
                        Model.Instance.TutorialModel.TutorialProgress -= 1;
                    }
                }
            }

            // Checked whether or not a command existed, so running out of progress leads to
            // EndTutorial from this branch.
            if (Model.Instance.TutorialModel.IsEndTutorialProgress)
            {
                EndTutorial();
            }
            return;
        }

        // The previous step has to complete before the next one is shown. If it refuses, the
        // progress increment is undone, unless a scene change skipped it, and the same step is
        // fetched on the next call.
        if (this.command != null && !this.command.Complete())
        {
            if (!this.command.IsChangeSceen)
            {
                Model.Instance.TutorialModel.TutorialProgress -= 1;
            }
            return;
        }
        // The parts receive the new step before its command is built and set up.
        for (int i = 0, max = this.parts.Length; i < max; i++)
        {
            this.parts[i].Show(tutorial);
        }
        this.SetCommand(tutorial.Command, tutorial);
    }


    /// <summary>
    /// Maps the step type to a command object. Every command receives the node, the next button and
    /// this transform, and waiting commands also get Next so they can advance the tutorial
    /// themselves. After the switch, the command is set up and the blocker and tap area are
    /// configured.
    /// </summary>
    void SetCommand(TutorialCommand type, ITutorial info)
    {
        switch (type)
        {
            case TutorialCommand.go_building_list:
                {
                    this.command = new TutorialGoBuildingListCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.go_technology:
                {
                    this.command = new TutorialGoTechnologyCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.go_secretbox:
                {
                    this.command = new TutorialGoSecretBoxCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.go_deck:
                {
                    this.command = new TutorialGoDeckCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.go_objective:
                {
                    this.command = new TutorialGoObjectiveCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.go_guide_objective:
                {
                    // Receives Next, unlike the other go_ commands.
                    this.command = new TutorialGoGuideObjectiveCommand(this.node, this.nxStepButton, this.transform, Next);
                    break;
                }

            case TutorialCommand.select_menu:
                {
                    this.command = new TutorialSelectMenuCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_building:
                {
                    // Steps that need a target throw when TargetValue is missing instead of
                    // building a command without one. The same check repeats in each target-based
                    // case below.
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialSelectBuildingCommand(info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_soldier:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialSelectSoldierCommand(info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_last_build_object:
                {
                    this.command = new TutorialSelectLastBuildObjectCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_build_object:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialSelectBuildObjectCommand(info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_build_object_absolute:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialSelectBuildObjectAbsoluteCommand(info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_technology_cell:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialSelectTechnologyCellCommand(info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_training:
                {
                    this.command = new TutorialSelectTrainingCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_update:
                {
                    this.command = new TutorialSelectUpdateCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_detail_update:
                {
                    this.command = new TutorialSelectDetailUpdateCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_deck_member:
                {
                    this.command = new TutorialSelectDeckMemberCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.select_hero:
                {
                    this.command = new TutorialSelectHeroCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.start_training:
                {
                    this.command = new TutorialStartTrainingCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.wait_unlock_technology:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialWaitUnlockTechnologyCommand(info.TargetValue.Value, Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.wait_build_progress:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialWaitProgressCommand(info.TargetValue.Value, Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.wait_build:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialWaitBuildCommand(info.TargetValue.Value, Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.buy_building_time:
                {
                    this.command = new TutorialBuyBuildingTimeCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.buy_update_time:
                {
                    this.command = new TutorialBuyUpdateTimeCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.buy_training_time:
                {
                    this.command = new TutorialBuyTrainingTimeCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.buy_premium_gacha:
                {
                    this.command = new TutorialBuyPremiumGachaCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.close_screen:
                {
                    this.command = new TutorialCloseScreenCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.close_screen_for_secretbox:
                {
                    this.command = new TutorialCloseScreenForSecretboxCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_tap_building:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    // TargetValue is narrowed to int and then cast to the building enum, so the
                    // step data holds the enum's numeric value. No range check is made.
                    this.command = new TutorialBattleSelectBuildingCommand((Sisters.BattleBuildingType)(int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_show_win_condition:
                {
                    this.command = new TutorialBattleShowWinCondition(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_br:
                {
                    // Waiting steps read info.WaitingTime rather than TargetValue, so they skip
                    // the target check.
                    this.command = new TutorialBattleWaitBR(info.WaitingTime, Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_spawn_hero:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialBattleSpawnHeroCommand((int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_spawn_hero:
                {
                    this.command = new TutorialBattleWaitSpawnHeroCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_tap_hero:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialBattleSelectHeroCommand((int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_swipe_hero:
                {
                    // The swipe commands are the only ones that also receive the blocker's
                    // GameObject.
                    this.command = new TutorialBattleSwipeHeroCommand(Next, this.preventCollider.gameObject, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_move_hero:
                {
                    this.command = new TutorialBattleWaitMoveHeroCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_change_ai_hero:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    // The numeric target is cast to a hero AI group id in the same way as the
                    // building type cases.
                    this.command = new TutorialBattleChangeAIHeroCommand((Battle.Hero.HeroAIGroupID)(int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_swipe_select_hero:
                {
                    this.command = new TutorialBattleSwipeSelectEnemyHeroCommand(Next, this.preventCollider.gameObject, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_move_target_hero:
                {
                    this.command = new TutorialBattleWaitMoveTargetHeroCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_war_hero:
                {
                    this.command = new TutorialBattleWaitWarHeroCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_use_hero_skill:
                {
                    this.command = new TutorialBattleUseHeroSkillCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_skill:
                {
                    this.command = new TutorialBattleWaitSkillCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_restart:
                {
                    this.command = new TutorialBattleRestartCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }


            case TutorialCommand.battle_wait_tutorial_end:
                {
                    this.command = new TutorialBattleWaitTutorialEnd(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_set_war_heroes:
                {
                    this.command = new TutorialBattleSetWarHerosCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_tutorial_end:
                {
                    this.command = new TutorialBattleEndCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_watch_br:
                {
                    this.command = new TutorialBattleWaitWatchBRCommand(info.WaitingTime, Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_watch_resourceland:
                {
                    this.command = new TutorialBattleWaitWatchResourceLandCommand(info.WaitingTime, Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_tap_build_button:
                {
                    this.command = new TutorialBattleTapBuildButtonCommand(this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_build_building:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialBattleBuildBuildingCommand((Sisters.BattleBuildingType)(int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_build_building:
                {
                    this.command = new TutorialBattleWaitBuildBuildingCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_harvester_back:
                {
                    this.command = new TutorialBattleWaitHarvesterBackCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_spawn_weapon:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialBattleSpawnWeaponCommand((Sisters.WeaponSiegeType)(int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_spawn_weapon:
                {
                    this.command = new TutorialBattleWaitSpawnWeaponCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_set_war_weapon:
                {
                    this.command = new TutorialBattleSetWarWeaponCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_war_weapon:
                {
                    this.command = new TutorialBattleWaitWarWeaponCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_camera_move_building_area:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialBattleCameraMoveBuildingAreaCommand(Next, (Sisters.BattleBuildingType)(int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_enemy_ai_on_off:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialBattleChangeEnemyAICommand(Next, (int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_set_war_tower:
                {
                    this.command = new TutorialBattleSetWarTowerCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_war_tower:
                {
                    this.command = new TutorialBattleWaitWarTowerCommand(Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_swipe_eyesight_hero:
                {
                    this.command = new TutorialBattleSwipeEyesightHeroCommand(Next, this.preventCollider.gameObject, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_watch_log:
                {
                    this.command = new TutorialBattleWaitWatchLog(info.WaitingTime, this.Next, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.battle_wait_ai:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    this.command = new TutorialBattleWaitAICommand(Next, (Battle.Hero.HeroAIGroupID)(int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }
                
            case TutorialCommand.technology_camera_move:
                {
                    if (!info.TargetValue.HasValue) {
                        throw new UnityException("this tutorialM has not target id...");
                    }
                    // Uses both WaitingTime and TargetValue, but only the target is checked for
                    // presence.
                    this.command = new TutorialSelectTechnologyCellFromCivillzationCommand(Next, info.WaitingTime, (int)info.TargetValue.Value, this.node, this.nxStepButton, this.transform);
                    break;
                }

            case TutorialCommand.technology_recommend:
            {
                // Receives the parts array and the whole step info instead of a single target
                // value.
                this.command = new TutorialTechnologyRecommendCommand(parts, info, this.node, this.nxStepButton, this.transform);
                break;
            }
        
            default:
                {
                    // An unlisted type leaves no command, which sends control into the no-command
                    // branch below.
                    this.command = null;
                    break;
                }
        }
        

        // With no command, the blocker is turned on and the tap area takes the blocker's full
        // bounds.
        if (this.command == null)
        {
            this.preventCollider.enabled = true;
            this.nxButtonArea.center = this.preventCollider.center;
            this.nxButtonArea.size = this.preventCollider.size;
            return;
        }

        // NeedPreventDefault and IsTapColliderOnScreen are read only after SetUp has run.
        this.command.SetUp();
        this.preventCollider.enabled = this.command.NeedPreventDefault;
        // When this is false, nxButtonArea keeps whatever center and size it already had.
        if (this.command.IsTapColliderOnScreen)
        {
            this.nxButtonArea.center = this.preventCollider.center;
            this.nxButtonArea.size = this.preventCollider.size;
        }
    }

    /// <summary>
    /// Unspawns this object if the resource manager tracks it as in use, and clears IsShow. If the
    /// current command then refuses to complete, it returns before hiding the parts or calling
    /// onEndTutorial. Otherwise the command is dropped, the parts are hidden and the stored
    /// callback runs.
    /// </summary>
    private void EndTutorial()
    {
        if (ResourceManager.IsContainsUsed(gameObject))
        {
            ResourceManager.Unspawn(gameObject);
        }
        TutorialUI.IsShow = false;
        if (this.command != null && !this.command.Complete())
        {
            return;
        }
        this.command = null;

        for (int i = 0, max = this.parts.Length; i < max; i++)
        {
            this.parts[i].Hide();
        }

        if (TutorialUI.onEndTutorial != null)
        {
            TutorialUI.onEndTutorial();
        }
    }

    /// <summary>
    /// The callback is stored first, so even a call that only reactivates an existing instance
    /// replaces the end callback.
    /// </summary>
    public static void Show(Action onEndTutorial)
    {
        TutorialUI.onEndTutorial = onEndTutorial;
        ITutorialNode node = UISceneManager.Instance.Current;
        // A tutorial is already spawned or being spawned. It is reactivated with the current node
        // only when the instance exists and is inactive, and otherwise the call does nothing more.
        if (TutorialUI.IsShow)
        {
            if (TutorialUI.Instance != null && !TutorialUI.Instance.gameObject.activeSelf)
            {
                TutorialUI.Instance.SetUp(node);
                TutorialUI.Instance.gameObject.SetActive(true);
            }
            return;
        }

        // At home, picking objects and the top and header buttons are disabled first. The spawn
        // coroutine starts only after the preload callback fires, and then it still waits for the
        // Home status.
        if (Game.ActiveCtrl is Home.HomeCtrl)
        {
            Home.HomeCtrl.Instance.IsPickObjectEnable = false;
            HomeTopUI.ButtonAllDisable();
            HeaderUI header = UISceneManager.Instance.ResourcesUI;
            header.MenuButton.isEnabled = false;
            header.CivButton.isEnabled = false;
            TutorialUI.ExecPreLoadCommand(() =>
            {
                Game.Instance.Launcher.Launch(WaitHomeStatus(node));
            });
        }
        else if (Game.ActiveCtrl is Battle.BattleCtrl)
        {
            // In battle there is no preload and no input lock. The coroutine only waits for the
            // Battle status.
            Game.Instance.Launcher.Launch(WaitBattleStatus(node));
        }
        // Set as soon as a spawn is launched, before the coroutine has spawned anything, so Show
        // calls made in the meantime return early.
        TutorialUI.IsShow = true;
    }

    /// <summary>
    /// Polls once per end of frame until the home controller reaches its Home status. It then
    /// spawns the tutorial prefab under the UI root, adjusts its depth and anchors, and hands it
    /// the node.
    /// </summary>
    static IEnumerator WaitHomeStatus(ITutorialNode node)
    {
        while (Home.HomeCtrl.Instance.CurrentStatus != Home.HomeCtrl.Status.Home)
        {
            yield return TutorialUI.waitOfEndFrame;
        }

        var go = ResourceManager.Spawn("Prefabs/Common/UI/Tutorial/TutorialUI", UISceneManager.Instance.Root.transform, CategoryEnum.Tutorial, true);
        NGUIToolsAOE.AdjustDepth(go, 200);
        NGUIToolsAOE.SetUnifiedAnchorsToZero(go.GetComponent<UIRect>(), NGUIToolsAOE.GetUIRoot().transform);
        go.GetComponent<TutorialUI>().SetUp(node);
    }

    /// <summary>
    /// Same as WaitHomeStatus, except that it waits for the battle controller's Battle status.
    /// </summary>
    static IEnumerator WaitBattleStatus(ITutorialNode node)
    {
        while (Battle.BattleBaseCtrl.Instance.CurrentStatus != Battle.BattleBaseCtrl.Status.Battle)
        {
            yield return TutorialUI.waitOfEndFrame;
        }

        var go = ResourceManager.Spawn("Prefabs/Common/UI/Tutorial/TutorialUI", UISceneManager.Instance.Root.transform, CategoryEnum.Tutorial, true);
        NGUIToolsAOE.AdjustDepth(go, 200);
        NGUIToolsAOE.SetUnifiedAnchorsToZero(go.GetComponent<UIRect>(), NGUIToolsAOE.GetUIRoot().transform);
        go.GetComponent<TutorialUI>().SetUp(node);
    }

    /// <summary>
    /// チュートリアルUIと関連プレハブを事前ロードする
    /// </summary>
     /// <param name="callback">呼び出し元が渡すコールバック</param>
    public static void ExecPreLoadCommand(Action callback)
    {
        // required is filled in only after the list is built. loadCallback counts completions in
        // done and runs callback once done reaches required.
        var required = 0;
        var done = 0;
 
        Action<Type, string> loadCallback = ( t, n ) =>
        {
            // The pre-increment counts this completion before the comparison. With required = 1,
            // the first completion makes done 1, which is not less than 1, so callback runs.
            if ((++done < required) || ( callback == null ))
            {
                return;
            }
            callback();
        };
        
        List<Action> commandList = new List<Action>();

        const string PATH = "Prefabs/Common/UI/Tutorial/TutorialUI";
        // If the overlay prefab is already present, it is only reserved. Otherwise a synchronous
        // load is requested with no completion callback, so it never counts toward required.
        if (!ResourceManager.ReserveIfContains(
            PATH,
            null
        )) {
            ResourceManager.AddLoadRequest(PATH,
                PriorityEnum.Synchronous,
                LifeTimeEnum.OnLevelChange
            );
        }

        const string PATH_PREFAB = "Prefabs/Tutorial/tuto001/tuto001";
        if (!ResourceManager.ReserveIfContains(
            PATH_PREFAB,
            null
        )) {
            // The async load is wrapped in a deferred action so that required is already set if
            // the load completes during AddLoadRequest itself.
            commandList.Add(()=>{
                ResourceManager.AddLoadRequest(
                    PATH_PREFAB,
                    PriorityEnum.Asynchronous,
                    LifeTimeEnum.OnLevelChange, loadCallback);
            });
        }

        required = commandList.Count;

        // There is nothing to wait for, so callback runs synchronously before ExecPreLoadCommand
        // returns.
        if (required > 0)
        {
            commandList.ForEach((Action f) =>
            {   
                f();
            });
        }
        else if (callback != null)
        {
            callback();
        }
    }


}
