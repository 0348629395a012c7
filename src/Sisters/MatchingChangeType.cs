namespace Sisters
{
    /// <summary>
    /// 昇格マッチング制御用状態フラグ
    /// </summary>
    public enum MatchingChangeType
    {
        /// <summary>
        /// 昇格戦設定があった回のみ割り込み
        /// </summary>
        force = 1,

        /// <summary>
        /// 昇格戦設定があった回に加えて
        /// ユーザーが割り込み設定を入れている場合にも次の一回は
        /// 自身のマッチング位置の上のみとの対戦となる
        /// </summary>
        force_by_user_action = 2,

        /// <summary>
        /// 通常マッチング
        /// </summary>
        none = 3,
    }
}
