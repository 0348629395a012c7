/*
 * Shows the lose-result screen for a raid that ended in a loss and left loot. The result is built
 * with the Lose finish type and empty or zero values for everything else. The opponent comes from
 * the raid service. Closing the screen hides the raid button, removes the screen, saves the event,
 * and runs the callback.
 */
using BattleModel;
using System;
using DataModelImplements;
using DataModel;
using Sisters;
using Daughters;

/// <summary>
/// 充足行動リザルト画面を表示するイベント
/// </summary>
public class BattleRobResultEvent : CityEvent
{
    public BattleRobResultEvent()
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
        // Needs both the lose flag and loot, else callback is invoked at once. BattleRobTimeUpEvent
        // sets the lose flag.
        if (G.battleRobService.IsBattleRobLoseEvent && G.battleRobService.HasBattleRobLooted())
        {
            BattleResults results = new BattleResults(
                null,
                BattleFinishType.Lose,
                null,
                null,
                0,
                0,
                null);
            OtherPerson op = G.battleRobService.GetOtherPerson();

            // The lose flag is cleared before the screen opens. A second run of this event that
            // starts before the screen closes then skips straight to its callback.
            G.battleRobService.SetIsBattleRobLoseEvent(false);
            BattleResult.BattleRobLoseResultScreen.Show(
                true,
                op,
                results,
                CategoryEnum.Home,
                () =>
                {
                    // The screen is removed before the event is saved, so the next queued event
                    // starts with it already gone.
                    HomeTopUI.Instance.HideBattleRobButton();
                    UISceneManager.Instance.RemoveScreen();
                    G.battleRobService.BattleRobEventCheck.Save(this);
                    callback();
                });
        }
        else
        {
            callback();
        }
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Any two BattleRobResultEvent instances compare equal.
        return (cityEvent as BattleRobResultEvent) != null;
    }
}
