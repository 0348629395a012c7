using Sisters;

namespace DataModel
{
    // バトルログ情報のインターフェース
    public interface ILogService
    {
        // バトルログを送信する
        void SendBattleLog(byte[] logData, BattleType battle_type, long battle_id, bool is_backup = false);
    }
}
