/*
 * Holds the player's information data fetched from the remote news service, together with the
 * login news given at construction. FetchInformations replaces the whole data set and records the
 * fetch time. The paging, marking and reading methods then work on that data set and dereference
 * it directly, so they assume a fetch has completed and no cache clear has happened since.
 * UnreadInformationCount checks for a missing data set and reports 0.
 */
using System;
using System.Collections.Generic;

using Sisters;

namespace DataModelImplements
{
    public class NewsService : DataModel.INewsService
    {
        /// <summary>
        /// Clock time of the last completed full fetch; it stays 0 until the first response
        /// arrives.
        /// </summary>
        private long lastFetchInformation;

        public NewsService(List<SpecialNews> loginNewses)
        {
            this.LoginNewses = loginNewses;
            this.lastFetchInformation = 0;
        }

        public List<SpecialNews> LoginNewses
        {
            get;
            private set;
        }

        public DataModel.InformationDataSet InformationData
        {
            get;
            private set;
        }
        
        public void FetchInformations(Action callback = null)
        {
            G.newsServiceRemote.InformationGetAll(
                res =>
                {
                    this.InformationData = new DataModel.InformationDataSet(res, this.LoginNewses);
                    // Set inside the response callback, so the time reflects when the data
                    // arrived, not when the request was made.
                    lastFetchInformation = G.Clock.Now;
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Requests the page after the last id already loaded for the category and appends it to
        /// the current data set. Only operation_news and alliance are supported; other categories
        /// throw before any request is made.
        /// </summary>
        public void FetchNextPageInformation(InformationCategory category, Action callback = null)
        {
            long lastInformation;
            switch (category)
            {
                case InformationCategory.operation_news:
                    lastInformation = InformationData.LastManagementInfoId;
                    break;
                case InformationCategory.alliance:
                    lastInformation = InformationData.LastAllianceInfoId;
                    break;
                default:
                    throw new NotImplementedException("invalid information category: " + category);
            }

            G.newsServiceRemote.InformationGetNextPage(category, lastInformation,
                res =>
                {
                    this.InformationData.AppendInformationDataSet(category, res);
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        public void ClearInformationDataCache()
        {
            // After this, UnreadInformationCount reports 0, and the other data methods need a new
            // FetchInformations first.
            this.InformationData = null;
        }

        public void MarkInformationRead(InformationCategory category, long id)
        {
            InformationData.MarkInformationDataRead(category, id);
        }

        public void ReadInformation(InformationCategory category, Action callback)
        {
            switch (category)
            {
                case InformationCategory.operation_news:
                    // Only the ids collected for reading are sent; the pending list is cleared
                    // right after the request is issued, not when it completes.
                    if (this.InformationData.ManagementToRead.Count > 0)
                    {
                        // always read only locally-shown items
                        G.newsServiceRemote.InformationRead(category, this.InformationData.ManagementToRead, null, callback ?? (() => {}));
                        this.InformationData.CleanInformationToRead(category);
                    }
                    else if (callback != null)
                    {
                        // With nothing to send, the callback runs at once; on the request paths a
                        // null callback is replaced by an empty action.
                        callback();
                    }
                    break;
                case InformationCategory.alliance:
                    long id = InformationData.FirstAllianceInfoId;
                    // Alliance reading needs a loaded first id and something unread or pending; it
                    // then marks everything loaded as read locally and sends the request with that
                    // first id.
                    if (id > 0 && (InformationData.AllianceUnreadCount > 0 || InformationData.AllianceToRead.Count > 0))
                    {
                        // always read all loaded items
                        InformationData.MarkAllInformationDataRead(category);
                        // hack: read null -> read all, but save a large number of packets and we don't care
                        G.newsServiceRemote.InformationRead(category, null, id, callback ?? (() => {}));
                        this.InformationData.CleanInformationToRead(category);
                    }
                    else if (callback != null)
                    {
                        callback();
                    }
                    break;
                default:
                    throw new NotImplementedException("invalid information category: " + category);
            }
        }

        public void InfomationMaintenanceNewsRead(long operation_news_id,
                                                  OperationMaintenanceNewsType news_type, Action callback)
        {
            G.newsServiceRemote.InfomationMaintenanceNewsRead(operation_news_id, news_type, callback);
        }

        public int UnreadInformationCount
        {
            get
            {
                if (InformationData == null)
                {
                    return 0;
                }
                
                return InformationData.InformationUnreadCount;
            }
        }

        public long LastFetchInformationTime
        {
            get
            {
                return lastFetchInformation;
            }
        }
    }
}
