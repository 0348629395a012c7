/*
 * Shows the raid cutin when a raid is pending. Before anything loads, the opponent is read and the
 * time-up count is started. After thumbnails load and the raid is marked as shown, the encounter
 * flag is set to true and the expectation flag to false. BattleRobTimeUpEvent later reads that
 * encounter flag. When the cutin closes, the top UI is updated, the event is saved, and the
 * callback runs.
 */
using System;
using DataModelImplements;
using Home;
using Sisters;

/// <summary>
/// 充足行動ボタンの出現通知発生時に
/// カットイン画面を表示するイベント
/// </summary>
public class BattleRobCutinEvent : CityEvent
{
    public BattleRobCutinEvent()
    {
    }

    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.BattleRob;
        }
    }

    public override void Execute(Action callback)
    {
        // All work happens only while a raid exists; otherwise callback is invoked at once.
        if(G.battleRobService.HasBattleRob())
        {
            // The opponent is read once, before the nested callbacks, so the cutin shows the name
            // and icon that were current when the event started.
            OtherPerson op = G.battleRobService.GetOtherPerson();
            G.battleRobService.IsTimeUpCountStart = true;
            LoadThumbnailHelper.Load(() =>
            {
                G.battleRobService.BattleRobShowed(() =>
                {
                    // The time-up event only acts while this encounter flag is true.
                    G.battleRobService.SetIsBattleRobEncounter(true);
                    G.battleRobService.SetIsShowBattleRobExpect(false);
                    // The cutin is shown from the action given to WaitForLoadingFinish, and the
                    // result of that call is handed to the launcher.
                    Game.Instance.Launcher.Launch(
                        UISceneManager.Instance.WaitForLoadingFinish(() =>
                        {
                            BattleRobCutin.Show(op.Name, op.IconGraphic, () =>
                            {
                                HomeTopUI.Instance.SetBattleRobIcon();
                                // The raid button is turned off once the cutin's icon has been
                                // set.
                                HomeTopUI.Instance.ShowBattleRobButton(false);
                                G.battleRobService.BattleRobEventCheck.Save(this);
                                callback();

                            });
                        })
                    );
                });
            });
        }
        else
        {
            callback();
        }
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Any two BattleRobCutinEvent instances compare equal.
        return (cityEvent as BattleRobCutinEvent) != null;
    }
}
