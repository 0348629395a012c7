/*
 * Sends a PersonDataLink's service type, service id and passcode to the data_link paths, and
 * reports achievement ids, each through G.CallAPI with an extra true argument. Link and Check read
 * linked_person from the returned data and pick one of two callbacks. A non-null value wraps the
 * data in a response object for the overwrite or transfer callback; a null value runs the plain
 * success callback. Every callback is invoked with no null check.
 */
using System;
using System.Collections.Generic;

using DataModelRemote;
using DataModelImplements;
using Sisters;
using DataModel.TroopsClasses;
using MiniJSON;

namespace DataModelRemoteImplements
{
    public class DataLinkServiceRemote : IDataLinkServiceRemote
    {
        /// <summary>
        /// service_type is sent as the enum's integer. onResponse is called directly, so it must
        /// not be null.
        /// </summary>
        public void Unlink(Sisters.DataLinkServiceType type, System.Action onResponse,
            Dictionary<Sisters.ErrorCode, Action> onError)
        {
            G.CallAPI(
                "/data_link/unlink",
                new Dictionary<string, string>()
				{
					{"service_type", ((int)type).ToString()},
				},
                data =>
                {
                    onResponse();
                },
                onError,
                true
            );
        }

        /// <summary>
        /// is_force goes out as "1" or "0". When the returned data holds a non-null linked_person,
        /// onOverwriteRequired receives it as a DataLinkResponse and onLinked is not called;
        /// otherwise only onLinked runs.
        /// </summary>
        public void Link(PersonDataLink dataLink, bool isForce, Action onLinked, Action<Sisters.DataLinkResponse> onOverwriteRequired,Dictionary<Sisters.ErrorCode, Action> onError)
        {
            G.CallAPI(
                "/data_link/link",
                new Dictionary<string, string>()
				{
					{"service_type", ((int)dataLink.service_type).ToString()},
					{"service_id", dataLink.service_id},
					{"passcode", dataLink.passcode},
					{"is_force",(isForce ? 1 : 0).ToString()}
				},
                data =>
                {
                    if (data["linked_person"] != null)
                    {
                        onOverwriteRequired(new DataLinkResponse(data));
                    }
                    else
                    {
                        onLinked();
                    }
                },
                onError,
                true
            );
        }

        /// <summary>
        /// Uses the same branching as Link but without is_force: a non-null linked_person sends a
        /// DataLinkCheckResponse to onTranferRequired, and otherwise onLinkable runs.
        /// </summary>
        public void Check(PersonDataLink dataLink, Action onLinkable, Action<Sisters.DataLinkCheckResponse> onTranferRequired, Dictionary<Sisters.ErrorCode, Action> onError)
        {
            G.CallAPI(
                "/data_link/check",
                new Dictionary<string, string>()
				{
					{"service_type", ((int)dataLink.service_type).ToString()},
					{"service_id", dataLink.service_id},
					{"passcode", dataLink.passcode},
				},
                data =>
                {
                    if (data["linked_person"] != null)
                    {
                        onTranferRequired(new DataLinkCheckResponse(data));
                    }
                    else
                    {
                        onLinkable();
                    }
                },
                onError,
                true
            );
        }

        /// <summary>
        /// Adds personId to the same three link fields, and the returned data is ignored.
        /// </summary>
        public void Overwrite(PersonDataLink dataLink, int personId, Action onResponse, Dictionary<Sisters.ErrorCode, Action> onError)
        {
            G.CallAPI(
                "/data_link/overwrite",
                new Dictionary<string, string>()
				{
					{"service_type", ((int)dataLink.service_type).ToString()},
					{"service_id", dataLink.service_id},
					{"passcode", dataLink.passcode},
					{"person_id", personId.ToString() }
				},
                data =>
                {
                    onResponse();
                },
                onError,
                true
            );
        }

        /// <summary>
        /// The ids are sent as one JSON array string, for example [1,5].
        /// </summary>
        public void AchievementReported(List<int> achievementIds, Action onResponse, Dictionary<ErrorCode, Action> onError)
        {
            G.CallAPI(
                "/data_link/achievement_reported",
                new Dictionary<string, string>()
				{
					{"achievement_ids", Json.Serialize(achievementIds)},
				},
                data =>
                {
                    onResponse();
                },
                onError,
                true
            );
        }
    }
}
