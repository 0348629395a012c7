/*
 * Restores an interrupted battle after startup. ShowConfirmDialog opens a one-button dialog, and
 * pressing it loads a loading-screen background, then requests world map data, then reads the
 * restore parameters and branches on battle type to a per-type Preload step and then a Start step.
 * Each Start step ends in ShowBattle on success, or in FailedDialog or MaintenanceDialog on
 * failure. Both of those first call CallRestoreBattleFinish and then show a dialog whose button
 * changes to the Home scene. No state is kept between steps except what the closures capture; the
 * class itself holds only the localization keys.
 */
using UnityEngine;
using DataModel;

public static class BattleRestartCtrl 
{
    /// <summary>
    /// Dictionary keys passed to DMUtility.GetDicMappedString. Each text key pairs with the button
    /// key below it, for the restart prompt, the failed start and maintenance.
    /// </summary>
    static private readonly string restartTextKey = "START_UP_BATTLE_RESTART_DES";
    static private readonly string restartButtonKey = "START_UP_BATTLE_RESTART_OK";
    static private readonly string failedStartTextKey = "START_UP_BATTLE_RESTART_INVALID_DES";
    static private readonly string failedStartButtonKey = "START_UP_BATTLE_RESTART_INVALID_OK";
    static private readonly string maintenanceTextKey = "START_UP_BATTLE_RESTART_MAINTENANCE_DES";
    static private readonly string maintenanceButtonKey = "START_UP_BATTLE_RESTART_MAINTENANCE_OK";

    /// <summary>
    /// The restart chain begins only when the player presses this dialog's button.
    /// </summary>
    static public void ShowConfirmDialog(){ 
        ShowDialog(restartTextKey, restartButtonKey, RestartBattle);
    }

    static private void ShowBattle()
    {
        SoundManager.Instance.PlaySE("Play_UI_BATTLE_START", null);
        Game.Instance.ChangeScene(SceneName.Battle, true, null);
    }

    static private void ShowHome()
    {
        Game.Instance.ChangeScene(SceneName.Home, true, null);
    }

    /// <summary>
    /// LoadingScreen gets the background only inside the load callback, once the asset is
    /// available. The world map preload starts from that callback too, so every later step runs
    /// after the texture has loaded.
    /// </summary>
    static private void LoadLodingBackgroundImage()
    {
        LoadTextureHelper.Load("ui-background.unity3d|bg-window-war", () => {
            LoadingScreen.BackgroundImage = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-war", Daughters.CategoryEnum.PreBattle);      
            PreloadWorldMap();
        });
    }

    static private void StartBattle()
    {
        // The restore parameters decide the branch. RestoreId is cast to int for campaign and
        // chronicle and passed as a long for the other types. Any battle type not listed here ends
        // in FailedDialog.
        var param = Model.Instance.D.BattleService.GetRestoreParam();
        switch(param.BattleType)
        {
        case Sisters.BattleType.campaign:
            PreloadCampaignBattle((int)param.RestoreId, param.Difficulty, param.ItemMIds);
            break;

        case Sisters.BattleType.chronicle:
            PreloadChronicleBattle((int)param.RestoreId, param.ItemMIds);
            break;

        case Sisters.BattleType.async:
            PreloadAsyncBattle(param.RestoreId, param.IsNpc, param.MapId, param.ItemMIds);
            break;

        case Sisters.BattleType.rob:
            PreloadRobBattle(param.RestoreId, param.MapId, param.ItemMIds);
            break;

        case Sisters.BattleType.revenge:
            PreloadRevengeBattle(param.RestoreId, param.MapId, param.ItemMIds);
            break;

        case Sisters.BattleType.dominance:
            PreloadDominanceBattle(param.RestoreId, param.MapId, param.ItemMIds);
            break;

        default:
            FailedDialog();
            break;
        }
    }

    static private void RestartBattle()
    {
        LoadLodingBackgroundImage();
    }

    static private void ShowDialog(string textKey, string buttonKey, System.Action callback)
    {
        // The clicked button index is ignored, so whatever index the dialog reports runs the
        // callback.
        UICommonDialog.Show(DMUtility.GetDicMappedString(textKey), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString(buttonKey), index => {
            callback();
        }, true, null);
    }

    static private void FailedDialog()
    {
        // The restore is reported finished before the dialog appears, and the dialog's button then
        // goes Home instead of into the battle.
        Model.Instance.D.BattleService.CallRestoreBattleFinish(() => {
            ShowDialog(failedStartTextKey, failedStartButtonKey, ShowHome);
        });
    }

    static private void MaintenanceDialog()
    {
        Model.Instance.D.BattleService.CallRestoreBattleFinish(() => {
            ShowDialog(maintenanceTextKey, maintenanceButtonKey, ShowHome);
        });
    }

    static private void PreloadWorldMap()
    {
        // The second callback is an empty lambda, so only the first one moves the restart on to
        // StartBattle.
        Model.Instance.D.BattleService.WorldMap(false, () => {
            StartBattle();
        }, () => {});
    }

    /// <summary>
    /// Campaign and chronicle need no extra loading and go straight to their Start step.
    /// </summary>
    static private void PreloadCampaignBattle(int scenarioId, Sisters.CampaignDifficulty difficulty, System.Collections.Generic.IList<int> itemMIds)
    {
        StartCampaignBattle(scenarioId, difficulty, itemMIds);
    }

    static private void PreloadChronicleBattle(int scenarioId, System.Collections.Generic.IList<int> itemMIds)
    {
        StartChronicleBattle(scenarioId, itemMIds);
    }

    static private void PreloadAsyncBattle(long personId, bool isNpc, int mapId, System.Collections.Generic.IList<int> itemMIds)
    {
        System.Action callback = () => {
            StartAsyncBattle(personId, isNpc, mapId, itemMIds);
        };

        // A non-NPC async battle is not restored while DominanceService reports IsOpen; it fails
        // instead of loading rival info. NPC opponents skip this check.
        if (!isNpc && Model.Instance.D.DominanceService.IsOpen)
        {
            FailedDialog();
            return;
        }

        Model.Instance.D.BattleService.LoadRivalInfo(personId, callback);
    }

    static private void PreloadRobBattle(long robId, int mapID, System.Collections.Generic.IList<int> itemMIds)
    {
        // Rival info is loaded without the rob id; robId is used only after the load completes.
        Model.Instance.D.BattleRobService.LoadRivalInfo(() => {
            StartRobBattle(robId, mapID, itemMIds);
        });
    }

    static private void PreloadRevengeBattle(long revengeId, int mapId, System.Collections.Generic.IList<int> itemMIds)
    {
        Model.Instance.D.AllianceService.LoadRevengeInfo(revengeId, () => {
            StartRevengeBattle(revengeId, mapId, itemMIds);
        });
    }

    static private void PreloadDominanceBattle(long personId, int mapID, System.Collections.Generic.IList<int> itemMIds)
    {
        var dm = Model.Instance.D.DominanceService;
        // Dominance works the opposite way from async and fails unless IsOpen. When open, the
        // dominance data is refreshed, then BattlePreload runs for the opponent, and only then
        // does the battle start, three callbacks deep.
        if (!dm.IsOpen)
        {
            FailedDialog();
            return;
        }
        dm.RefreshDominanceData(() => dm.DominanceData.BattlePreload(personId, () => StartDominanceBattle(personId, mapID, itemMIds)));
    }

    static private void StartCampaignBattle(int scenarioId, Sisters.CampaignDifficulty difficulty, System.Collections.Generic.IList<int> itemMIds)
    {
        var scenario = Model.Instance.D.CampaignService.GetCampaignScenarioByScenarioId(scenarioId);
        var level = scenario.GetCampaignLevel(difficulty);
        // The success flag is not read, so reaching this callback always shows the battle. A level
        // with a BattleTutorialID first installs its tutorial sequence so it is in place before
        // the scene changes.
        level.BattleStart(false, itemMIds, (bool success) => {
            if (level.BattleTutorialID.HasValue)
            {
                Model.Instance.TutorialModel.SetTutorialSequence(level.InitTutorial());
            }
            ShowBattle();
        }, FailedDialog, FailedDialog, MaintenanceDialog);
    }

    static private void StartChronicleBattle(int index, System.Collections.Generic.IList<int> itemMIds)
    {
        var chronicle = Model.Instance.D.ChronicleService.Chronicle;
        // Guards the Scenarios[index] lookup: a missing chronicle, or a scenario that
        // IsEnableScenario rejects, fails before any indexing.
        if (chronicle == null || !chronicle.IsEnableScenario(index))
        {
            FailedDialog();
            return;
        }
        var scenario = chronicle.Scenarios[index];
        scenario.BattleStart(itemMIds, (bool success) => {
            ShowBattle();
        }, FailedDialog, FailedDialog, MaintenanceDialog);
    }

    static private void StartAsyncBattle(long personId, bool isNpc, int mapId, System.Collections.Generic.IList<int> itemMIds)
    {
        var battleService = Model.Instance.D.BattleService;
        battleService.AsyncReportStart(personId, isNpc, mapId, itemMIds, (bool success) => {
            ShowBattle();
        }, FailedDialog, MaintenanceDialog);
    }

    static private void StartRobBattle(long robId, int mapID, System.Collections.Generic.IList<int> itemMIds)
    {
        // Takes ShowBattle directly as the success action and routes maintenance through
        // MaintenanceHandlerForRob. That handler clears stored rob info before showing the usual
        // maintenance dialog.
        Model.Instance.D.BattleRobService.BattleRobReStart(robId, mapID, itemMIds, ShowBattle, MaintenanceHandlerForRob);
    }

    static private void StartRevengeBattle(long revengeId, int mapID, System.Collections.Generic.IList<int> itemMIds)
    {
        // Apart from ShowBattle and one MaintenanceDialog, every outcome callback here is
        // FailedDialog.
        Model.Instance.D.AllianceService.RevengeReportStart(revengeId, mapID, itemMIds, ShowBattle, FailedDialog, FailedDialog, FailedDialog, MaintenanceDialog, FailedDialog);
    }

    static private void StartDominanceBattle(long personId, int mapID, System.Collections.Generic.IList<int> itemMIds)
    {
        // Success shows the battle. The remaining callbacks all lead to FailedDialog, except one
        // that leads to MaintenanceDialog.
        Model.Instance.D.DominanceService.DominanceData.BattleStart(personId, mapID, itemMIds, 0, (bool success) => {
            ShowBattle();
        }, FailedDialog, MaintenanceDialog, FailedDialog, FailedDialog, FailedDialog, FailedDialog);
    }

    static private void MaintenanceHandlerForRob()
    {
        Model.Instance.D.BattleRobService.ClearBattleRobInfo();
        MaintenanceDialog();
    }
}
