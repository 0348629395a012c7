/*
 * Reports an expired raid. This runs only when the cutin event has set the encounter flag and a
 * raid still exists. The finish report is sent with reason EXPIRED and a value of 0. On the first
 * callback the lose flag is also raised for BattleRobResultEvent to pick up. On the second
 * callback the event is only saved.
 */
using System;
using DataModelImplements;
using Sisters;

/// <summary>
/// 充足行動が対戦相手の時間切れで敗北した場合
/// バトルレポートで通知するイベント
/// </summary>
public class BattleRobTimeUpEvent : CityEvent
{
    public BattleRobTimeUpEvent()
    {
    }

    public override CityEventPriority Priority
    {
        get {   return CityEventPriority.BattleRob  ;}
    }

    public override void Execute(Action callback)
    { 
        if(G.battleRobService.IsBattleRobEncounter && G.battleRobService.HasBattleRob())
        {
            G.battleRobService.BattleRobReportFinish(
                BattleFinishReason.EXPIRED,
                0,
                () =>
                {
                    // Raising the lose flag here is what lets BattleRobResultEvent show its screen
                    // later.
                    G.battleRobService.SetIsBattleRobLoseEvent(true);
                    G.battleRobService.BattleRobEventCheck.Save(this);
                    callback();
                },
                () =>
                {
                    G.battleRobService.BattleRobEventCheck.Save(this);
                    callback();
                });
            // The encounter flag is cleared once BattleRobReportFinish returns, whichever of its
            // callbacks fires. A repeat of this event then takes the else branch.
            G.battleRobService.SetIsBattleRobEncounter(false);
        }
        else
        {
            callback();
        }
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Any two BattleRobTimeUpEvent instances compare equal.
        return (cityEvent as BattleRobTimeUpEvent) != null;
    }
}
