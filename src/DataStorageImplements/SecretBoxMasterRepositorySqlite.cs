/*
 * Serves secret-box master data from SQLite. The constructor reads five tables once into arrays,
 * and most lookups then filter those arrays in memory with LINQ. Results built with Where are
 * deferred, so each enumeration re-runs the filter over the cached array. The two rarity lookups
 * differ: on every call they read HeroMaster through the stored connection, and one of them also
 * re-reads the drop table. Single-row lookups return the first match in load order, or null when
 * nothing matches.
 */
namespace DataStorageImplements
{
    using System.Collections.Generic;
    using System.Linq;
    using DataStorage;
    using Sisters;

    public class SecretBoxMasterRepositorySqlite : ISecretBoxMasterRepository
    {
        /// <summary>
        /// Kept after construction only for the two rarity lookups, which query the database on
        /// each call.
        /// </summary>
        private SqliteConnection conn;
        /// <summary>
        /// These arrays are filled once by the constructor and never reassigned, so later changes
        /// to the tables are not seen by the cached lookups.
        /// </summary>
        private SecretBoxMaster[] secretBoxMasters;
        private SecretBoxDropMaster[] secretBoxDropMasters;
        private SecretBoxDropGroupMaster[] secretBoxDropGroupMasters;
        private SecretBoxTicketMaster[] secretBoxTicketMasters;
        private SecretBoxTicketDropFilterMaster[] secretBoxTicketDropFilterMasters;

        public SecretBoxMasterRepositorySqlite(SqliteConnection conn)
        {
            this.conn = conn;
            // Passing string.Empty as the condition, unlike the filtered calls further down, reads
            // each table whole.
            this.secretBoxMasters = SecretBoxMaster.LoadAll(conn, string.Empty).ToArray();
            this.secretBoxDropMasters = SecretBoxDropMaster.LoadAll(conn, string.Empty).ToArray();
            this.secretBoxDropGroupMasters = SecretBoxDropGroupMaster.LoadAll(conn, string.Empty).ToArray();
            this.secretBoxTicketMasters = SecretBoxTicketMaster.LoadAll(conn, string.Empty).ToArray();
            this.secretBoxTicketDropFilterMasters = SecretBoxTicketDropFilterMaster.LoadAll(conn, string.Empty).ToArray();
        }

        public IEnumerable<SecretBoxMaster> GetSecretBoxMasters(long time)
        {
            // A box is active when time_start <= time <= time_end, with both ends inclusive. With
            // start 100 and end 200, times 100 and 200 match but 201 does not. Results are ordered
            // by secret_box_m_id ascending.
            return this.secretBoxMasters.Where(t =>
            {
                if (time < t.time_start)
                {
                    return false;
                }
                if (t.time_end < time)
                {
                    return false;
                }
                return true;
            }).OrderBy(t => t.secret_box_m_id);
        }

        public SecretBoxMaster GetSecretBoxMaster(long time, int secretBoxMId)
        {
            // Uses the same inclusive window as GetSecretBoxMasters plus an id match. It returns
            // null when the id exists but its window does not cover time.
            return this.secretBoxMasters.FirstOrDefault(t =>
            {
                if (time < t.time_start)
                {
                    return false;
                }
                if (t.time_end < time)
                {
                    return false;
                }
                if (t.secret_box_m_id != secretBoxMId)
                {
                    return false;
                }
                return true;
            });
        }

        public IEnumerable<SecretBoxDropGroupMaster> GetSecretBoxDropGroupMasters(int dropRateGroupId)
        {
            // The argument is compared against drop_group_m_id, and the result is an empty
            // sequence when no row carries that group.
            return this.secretBoxDropGroupMasters.Where(t =>
            {
                if (dropRateGroupId != t.drop_group_m_id)
                {
                    return false;
                }

                return true;
            });
        }

        public IEnumerable<SecretBoxTicketMaster> GetSecretBoxTicketMasters(int secretBoxMId)
        {
            return this.secretBoxTicketMasters.Where(t =>
            {
                if (t.secret_box_m_id != secretBoxMId)
                {
                    return false;
                }
                return true;
            });
        }

        public SecretBoxTicketMaster GetSecretBoxTicketMaster(int secretBoxMId, int itemMId)
        {
            // Returns null when the box has no ticket row for that item. If several rows match,
            // the first in load order wins.
            return this.secretBoxTicketMasters.FirstOrDefault(t =>
            {
                if (t.secret_box_m_id != secretBoxMId)
                {
                    return false;
                }
                if (t.item_m_id != itemMId)
                {
                    return false;
                }
                return true;
            });
        }

        public IEnumerable<SecretBoxDropMaster> GetSecretBoxDropMasters(int secretBoxMId)
        {
            return this.secretBoxDropMasters.Where(t =>
            {
                if (secretBoxMId != t.secret_box_m_id)
                {
                    return false;
                }

                return true;
            });
        }

        public IEnumerable<SecretBoxDropMaster> GetSecretBoxDropMastersSort(int secretBoxMId)
        {
            // Rows with sort 0 are excluded, so this can return fewer rows than
            // GetSecretBoxDropMasters for the same box. The remaining rows come back in ascending
            // sort order.
            return this.secretBoxDropMasters.Where(t =>
            {
                if (t.sort == 0)
                {
                    return false;
                }
                if (secretBoxMId != t.secret_box_m_id)
                {
                    return false;
                }

                return true;
            }).OrderBy(s => s.sort);
        }

        public IEnumerable<HeroMaster> GetSecretBoxDropMasterHerosByRarity(int secretBoxMId, int rarity)
        {
            // Collects every hero id the box can drop from the cached drop rows. Duplicate ids are
            // harmless because the result is built by iterating heroes, not drops.
            List<int> heroIds = new List<int>();
            foreach (var drop in this.GetSecretBoxDropMasters(secretBoxMId))
            {
                heroIds.Add(drop.hero_m_id);
            }
            // The whole hero table is read on each call, and a hero is kept only when its rarity
            // matches and it is among the box's drops. List.Contains makes the membership check
            // linear per hero. ToArray runs the query before returning.
            return HeroMaster.LoadAll(this.conn, string.Empty).Where(t =>
            {
                if (t.rarity != rarity)
                {
                    return false;
                }
                if (!heroIds.Contains(t.hero_m_id))
                {
                    return false;
                }
                return true;
            }).ToArray();
        }

        public IEnumerable<SecretBoxDropMaster> GetSecretBoxDropMasterByRarity(int secretBoxMId, int rarity)
        {
            List<int> heroIds = new List<int>();
            // Here rarity is filtered in the query condition itself, so heroIds holds only heroes
            // of that rarity.
            foreach (var hero in HeroMaster.LoadAll(this.conn, string.Format("rarity = {0}", rarity)))
            {
                heroIds.Add(hero.hero_m_id);
            }
            // Reads the drop table fresh through the connection instead of using the cached
            // secretBoxDropMasters. It keeps every drop row of the box whose hero is in heroIds,
            // so a hero listed twice for the box yields two rows.
            return SecretBoxDropMaster.LoadAll(this.conn, string.Empty).Where(t =>
            {
                if (t.secret_box_m_id != secretBoxMId)
                {
                    return false;
                }
                if (!heroIds.Contains(t.hero_m_id))
                {
                    return false;
                }
                return true;
            }).ToArray();
        }

        public IEnumerable<SecretBoxTicketDropFilterMaster> GetSecretBoxTicketDropFilterMasters(int filterGroupId)
        {
            // Matches on filter_group_m_id alone and yields an empty sequence when the group has
            // no rows.
            return this.secretBoxTicketDropFilterMasters.Where(t =>
            {
                return t.filter_group_m_id == filterGroupId;
            });
        }
    }
}
