/*
 * Declares calls that unlink, link, check, overwrite and report achievements for account data
 * links, each with a dictionary of ErrorCode handlers.
 */
using System;
using System.Collections.Generic;
using Sisters;

namespace DataModelRemote
{
    public interface IDataLinkServiceRemote
    {
        void Unlink(DataLinkServiceType type, Action onResponse, Dictionary<ErrorCode, Action> onError);
        /// <summary>
        /// Link and Check each take two success callbacks: a plain Action, and a typed one that
        /// carries a DataLinkResponse or a DataLinkCheckResponse.
        /// </summary>
        void Link(PersonDataLink dataLink, bool isForce, Action onLinked, Action<DataLinkResponse> onOverwriteRequired, Dictionary<ErrorCode, Action> onError);
        void Check(PersonDataLink dataLink, Action onLinkable, Action<DataLinkCheckResponse> onTranferRequired, Dictionary<ErrorCode, Action> onError);
        /// <summary>
        /// Overwrite takes the int personId in addition to the PersonDataLink.
        /// </summary>
        void Overwrite(PersonDataLink dataLink, int personId, Action onResponse, Dictionary<ErrorCode, Action> onError);
        void AchievementReported(List<int> achievementIds, Action onResponse, Dictionary<ErrorCode, Action> onError);
    }
}
