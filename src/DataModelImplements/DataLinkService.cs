/*
 * Tracks which platform account services the player is linked to, and reports achievements to the
 * platform. Link, overwrite, unlink and check requests go through G.dataLinkServiceRemote, and on
 * success the local DeviceDataLinkState flags are updated. A new link then triggers AchieveAll.
 * Achievement reporting drops ids already recorded in the shared reported_achievements list and
 * hands the rest to G.platformAchievementService. The ids the platform reports back are sent to
 * the server, and on the remote's success callback they are appended to that list so they are not
 * sent again.
 */
using DataModel;
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelImplements
{
    public class DataLinkService : IDataLinkService
    {
        /// <summary>
        /// Shared link state: the per-service flags and the reported_achievements list are read and
        /// written here.
        /// </summary>
        private DeviceDataLinkState dataLink;

        public DataLinkService(DeviceDataLinkState dataLink)
        {
            this.dataLink = dataLink;
        }

        /// <summary>
        /// Static, so it needs no link state. It only forwards the remote check and takes the
        /// linked person out of the transfer-required response.
        /// </summary>
        public static void Check(PersonDataLink data, Action OnLinkable, Action<LinkedPerson> OnTransferRequired)
        {
            G.dataLinkServiceRemote.Check(
                data,
                OnLinkable,
                response =>
                {
                    OnTransferRequired(response.linked_person);
                },
                new Dictionary<ErrorCode, Action>());
        }

        public void Link(PersonDataLink data, bool isForce, Action OnLinked, Action<LinkedPerson> OnOverwriteRequired)
        {
            G.dataLinkServiceRemote.Link(
                data,
                isForce,
                () =>
                {
                    // The local flag is set before OnLinked runs, so the callback already sees the
                    // service as linked. Achievements are then reported for every civilization.
                    UpdatePersonDataLink(data.service_type, true);
                    OnLinked();
                    AchieveAll();
                },
                response =>
                {
                    OnOverwriteRequired(response.linked_person);
                },
                new Dictionary<ErrorCode, Action>());
        }

        public void Overwrite(PersonDataLink data, int personId, Action OnSuccess)
        {
            G.dataLinkServiceRemote.Overwrite(
                data,
                personId,
                () =>
                {
                    OnSuccess();
                },
                new Dictionary<ErrorCode, Action>());
        }

        public void Unlink(DataLinkServiceType serviceType, Action OnSuccess)
        {
            G.dataLinkServiceRemote.Unlink(
                serviceType,
                () =>
                {
                    UpdatePersonDataLink(serviceType, false);
                    OnSuccess();
                },
                new Dictionary<ErrorCode, Action>());
        }

        /// <summary>
        /// Service types other than game_center and google_play report false.
        /// </summary>
        public bool IsPersonDataLinked(DataLinkServiceType serviceType)
        {
            switch (serviceType)
            {
                case DataLinkServiceType.game_center: return dataLink.game_center;
                case DataLinkServiceType.google_play: return dataLink.google_play;
                default: return false;
            }
        }

        /// <summary>
        /// Other service types leave the state untouched.
        /// </summary>
        private void UpdatePersonDataLink(DataLinkServiceType serviceType, bool state)
        {
            switch (serviceType)
            {
                case DataLinkServiceType.game_center: dataLink.game_center = state; break;
                case DataLinkServiceType.google_play: dataLink.google_play = state; break;
            }
        }

        public void AchieveAll()
        {
            if (G.platformAchievementService != null)
            {
                var currs = G.city.PlayerCivilization.GetPlayerCivilizationList(CivilizationSortType.NO_SORT);
                for (int i = 0, size = currs.Count; i < size; i++)
                {
                    var curr = currs[i];
                    // Each civilization reports build_empire with its id as the custom value and
                    // its age as the incremental value.
                    Achieve(AchievementType.build_empire, curr.CivilizationID, curr.Age);
                }
            }
        }

        public void Achieve(AchievementType type, int customValue, int incrementalValue)
        {
            if (G.platformAchievementService != null)
            {
                var targetAchievements = G.achievementMRepos.GetUnlockAchievement(type, customValue, incrementalValue);
                var unReportedAchievements = new List<AchievementMaster>();
                foreach (var def in targetAchievements)
                {
                    // Skips ids already stored as reported, so a re-run such as AchieveAll after
                    // linking sends only new unlocks.
                    if (!dataLink.reported_achievements.Contains(def.achievement_m_id))
                    {
                        unReportedAchievements.Add(def);
                    }
                }

                G.platformAchievementService.UnlockAchievement(unReportedAchievements, (reportedIds) =>
                {
                    OnPlatformAchieveSuccess(reportedIds);
                });
            }
        }

        private void OnPlatformAchieveSuccess(List<int> reportedAchievementIds)
        {
            // An empty result makes no server call and leaves the reported list as it is.
            if (reportedAchievementIds.Count > 0)
            {
                G.dataLinkServiceRemote.AchievementReported(
                    reportedAchievementIds,
                    () =>
                    {
                        foreach (var id in reportedAchievementIds)
                        {
                            // Guards against duplicates when the same id is confirmed twice.
                            if (!dataLink.reported_achievements.Contains(id))
                            {
                                dataLink.reported_achievements.Add(id);
                            }
                        }
                    },
                    new Dictionary<ErrorCode, Action>());
            }
        }
    }
}
