using System;
using System.Collections.Generic;

using Sisters;

namespace DataModel
{
    /// <summary>
    /// Holds the loaded management and alliance notices, their unread counts, the paging ids, and
    /// the ids marked read locally that are not yet sent.
    /// </summary>
    public class InformationDataSet
    {
        public InformationDataSet(InformationGetAllResponse information, List<SpecialNews> loginNews)
        {
            this.ManagementInfo = information.operation_news;
            this.ManagementUnreadCount = information.operation_unread_count;
            if (this.ManagementInfo != null && this.ManagementInfo.Count > 0)
            {
                // The paging cursor is the id of the last loaded item; 0 means nothing is loaded.
                this.LastManagementInfoId = this.ManagementInfo[this.ManagementInfo.Count - 1].id;
            }
            else 
            {
                this.LastManagementInfoId = 0;
            }

            this.AllianceInfo = information.alliance_information;
            this.AllianceUnreadCount = information.alliance_unread_count;
            if (this.AllianceInfo != null && this.AllianceInfo.Count > 0)
            {
                this.FirstAllianceInfoId = this.AllianceInfo[0].id;
                this.LastAllianceInfoId = this.AllianceInfo[this.AllianceInfo.Count - 1].id;
            }
            else
            {
                this.FirstAllianceInfoId = 0;
                this.LastAllianceInfoId = 0;
            }

            ManagementToRead = new List<long>();
            AllianceToRead = new List<long>();
            AsyncBattleToRead = new List<long>();


            // Sorts the caller's list in place, so the same list held by the news service is
            // reordered too.
            this.NewsInfo = loginNews;
            this.NewsInfo.Sort(delegate (SpecialNews a, SpecialNews b)
                               {
                                   return b.id.CompareTo(a.display_start);
                               });
        }

        public int InformationUnreadCount
        {
            get
            {
                return this.ManagementUnreadCount + this.AllianceUnreadCount;
            }
        }

        public List<Information> ManagementInfo { get; private set; }

        public List<Information> AllianceInfo { get; private set; }

        public List<SpecialNews> NewsInfo { get; private set; }

        public int ManagementUnreadCount { get; private set; }

        public int AllianceUnreadCount { get; private set; }

        public long LastAllianceInfoId { get; private set; }

        public long LastManagementInfoId { get; private set; }

        public long FirstAllianceInfoId { get; private set; }

        public List<long> ManagementToRead { get; private set; }

        public List<long> AllianceToRead { get; private set; }

        public List<long> AsyncBattleToRead { get; private set; }

        /// <summary>
        /// Empty pages are ignored and leave the cursors unchanged.
        /// </summary>
        public void AppendInformationDataSet(InformationCategory category, InformationGetNextPageResponse information)
        {
            switch (category)
            {
                case InformationCategory.operation_news:
                    if (information.information_list == null || information.information_list.Count <= 0)
                    {
                        return;
                    }
                    // The server's unread count is taken only when nothing was loaded before.
                    if (LastManagementInfoId == 0)
                    {
                        this.ManagementUnreadCount = information.new_information_count ?? 0;
                    }
                    this.ManagementInfo.AddRange(information.information_list);
                    this.LastManagementInfoId = this.ManagementInfo[this.ManagementInfo.Count - 1].id;
                    break;
                case InformationCategory.alliance:
                    if (information.information_list == null || information.information_list.Count <= 0)
                    {
                        return;
                    }
                    if (LastAllianceInfoId == 0)
                    {
                        this.AllianceUnreadCount = information.new_information_count ?? 0;
                    }
                    this.AllianceInfo.AddRange(information.information_list);
                    // First id is recomputed after the append; it is used as the upper bound for
                    // marking alliance items read.
                    this.FirstAllianceInfoId = this.AllianceInfo[0].id;
                    this.LastAllianceInfoId = this.AllianceInfo[this.AllianceInfo.Count - 1].id;
                    break;
                default:
                    throw new NotImplementedException("invalid information category: " + category);
            }
        }

        // called by GUI when clicked (clicked != read)
        public void MarkInformationDataRead(InformationCategory category, long id)
        {
            // invalid id
            if (id <= 0)
            {
                return;
            }

            switch (category)
            {
                case InformationCategory.operation_news:
                    // find and mark read item
                    foreach (var info in this.ManagementInfo)
                    {
                        // Only a still-new item is marked, so a repeated click neither adds the id
                        // twice nor lowers the count again.
                        if (info.is_new && id == info.id)
                        {
                            info.is_new = false;

                            this.ManagementToRead.Add(id);
                            // Clamped at 0 so that the local count never goes negative.
                            this.ManagementUnreadCount = Math.Max(this.ManagementUnreadCount - 1, 0);

                            break;
                        }
                    }
                    break;
                case InformationCategory.alliance:
                    // find and mark read item (shown only)
                    foreach (var info in this.AllianceInfo)
                    {
                        // Only items with ids up to the first loaded id are marked.
                        if (info.is_new && info.id == id && id <= FirstAllianceInfoId)
                        {
                            info.is_new = false;

                            this.AllianceToRead.Add(id);
                            this.AllianceUnreadCount = Math.Max(this.AllianceUnreadCount - 1, 0);
                        }
                    }
                    break;
                default:
                    throw new NotImplementedException("invalid information category: " + category);
            }
        }

        // called by GUI on open
        public void MarkAllInformationDataRead(InformationCategory category)
        {
            // management will always be fully read, no local action required
            if (category == InformationCategory.operation_news)
            {
                return;
            }

            switch (category)
            {
                case InformationCategory.alliance:
                    foreach (var info in this.AllianceInfo)
                    {
                        if (info.is_new && info.id <= FirstAllianceInfoId)
                        {
                            info.is_new = false;
                        }
                    }
                    // Count is zeroed even for loaded items above the first id that stay new.
                    this.AllianceUnreadCount = 0;
                    break;
                default:
                    throw new NotImplementedException("invalid information category: " + category);
            }
        }

        /// <summary>
        /// Other categories are ignored silently.
        /// </summary>
        public void CleanInformationToRead(InformationCategory category)
        {
            switch (category)
            {
                case InformationCategory.operation_news:
                    this.ManagementToRead.Clear();
                    break;
                case InformationCategory.alliance:
                    this.AllianceToRead.Clear();
                    break;
            }
        }
    }
}
