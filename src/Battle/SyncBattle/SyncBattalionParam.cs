/*
 * Read-only pair of a group ID and a BR value. PhotonRegistType writes it as two Int32s, GroupID
 * then BR, and rebuilds it through this constructor.
 */
namespace Battle.SyncBattle
{
    public struct SyncBattalionParam
    {
        /// <summary>グループID</summary>
        private int groupId;
        /// <summary>軍団の部隊数</summary>
        private int br;

        public SyncBattalionParam(int groupId, int br)
        {
            this.groupId = groupId;
            this.br = br;
        }

        /// <summary>グループID</summary>
        public int GroupID { get { return groupId; } }
        /// <summary>軍団の部隊数</summary>
        public int BR { get { return br; } }
    }
}
