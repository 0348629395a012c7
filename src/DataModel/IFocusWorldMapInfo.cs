/*
 * Describes where the world-map list focuses: a focus type with a scenario ID or pin coordinates.
 * It is set through four SetFocus methods and can be turned into a string.
 */
namespace DataModel
{
    public interface IFocusWorldMapInfo
    {
        FocusWorldMapType FocusType { get; }
        int CampaignScenarioId { get; }
        int PinX { get; }
        int PinY { get; }

        /// <summary>
        /// 文字列に変換する
        /// </summary>
        string Serialize();

        void SetFocusNewestCampaignScenario();
        void SetFocusClearedCampaignScenario(int scenarioId);
        void SetFocusAsyncBattleRival(int x, int y);
        void SetFocusDominanceRival(int x, int y);
    }
}
