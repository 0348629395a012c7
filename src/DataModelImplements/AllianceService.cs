/*
 * Keeps a client-side copy of the player's alliance state and forwards every alliance action to
 * G.allianceServiceRemote. Each request method follows the same pattern: it runs local checks and
 * may stop with a handler; the success callback then patches the cached alliance, members or lists
 * in place, updates objectives and calls back. Errors maps ErrorCode values to handlers for each
 * call. Paged lists (scout board, scout search, board, activity, ranking) keep what has loaded so
 * far and use the last loaded entry as the cursor for the next page. The revenge part stores the
 * loaded revenge and selected map and builds both armies into BattleCondition before the start and
 * finish calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;
using ResourceSet = DataModel.ResourceSet;

namespace DataModelImplements
{
    /// <summary>
    /// The player's alliance as the server last reported it (alliance, members, applications,
    /// board, activity log, ranking and scout pages, revenge list, city visitors), changed in
    /// place by the calls that change it on the server. Each server refusal goes to its own
    /// handler; a handler left null leaves that refusal to the connection's default handling.
    /// Read markers (members, applications, board, activity, revenge) are kept per player in
    /// the person data.
    /// </summary>
    public class AllianceService : IAllianceService
    {
        /// <summary>
        /// Alliances per ranking page, both for requests and for working out the window above the
        /// loaded range.
        /// </summary>
        private const int RANKING_PAGE_COUNT = 20;

        /// <summary>
        /// True while MyAlliance and the member list can be returned by GetAllianceInfo without a
        /// server call.
        /// </summary>
        private bool fetched;
        private AllianceJoinAppWithAllianceInfo myJoinApplication;
        private List<AllianceJoinAppWithPersonInfo> joinApplications = new List<AllianceJoinAppWithPersonInfo>();
        /// <summary>
        /// Stays null until the first visitor fetch; GetCityVisitorList() tells "never fetched"
        /// (null) from "none" (empty).
        /// </summary>
        private List<PersonVisitor> visitors;
        private long visitorsFetchedAt;
        private List<AllianceBbs> bbsList = new List<AllianceBbs>();
        private List<AllianceBbs> activityList = new List<AllianceBbs>();
        private int newBbsPostCount;
        private int newActivityPostCount;
        private List<AllianceScoutBoardWithAllianceInfo> scoutBoard = new List<AllianceScoutBoardWithAllianceInfo>();
        private List<AllianceScoutBoardWithAllianceInfo> scoutSearch = new List<AllianceScoutBoardWithAllianceInfo>();
        /// <summary>
        /// First and last ranking index loaded so far. rankingTail at -1 means nothing is loaded
        /// yet.
        /// </summary>
        private int rankingHead;
        private int rankingTail = -1;
        private int rankingTotal;
        /// <summary>
        /// The revenge that the start and finish calls report on.
        /// </summary>
        private long revengeId;
        /// <summary>
        /// Built by SetUpMyArmyData; SortieSoldiers reads it.
        /// </summary>
        private ActiveArmy myArmy;
        private BattleMapMaster selectedMap;
        private readonly List<int> sortieHeroes = new List<int>();
        /// <summary>
        /// Seeded from the clock ticks cast to int; used only to draw a random battle map.
        /// </summary>
        private readonly System.Random rnd = new System.Random((int)DateTime.Now.Ticks);

        public AllianceService(PrivateAlliance alliance, List<AllianceMemberWithPersonInfo> memberList, AllianceJoinAppWithAllianceInfo joinApplication)
        {
            SetAlliance(alliance, memberList);
            // Assigned after SetAlliance, which clears myJoinApplication when there is an
            // alliance, so the application passed in is kept in either case.
            myJoinApplication = joinApplication;
        }

        #region alliance and members
        public PrivateAlliance MyAlliance { get; private set; }

        public IList<AllianceMemberWithPersonInfo> MyAllianceMemberList { get; private set; }

        /// <summary>
        /// Takes over the alliance the server reported; the read markers start over when it is
        /// another alliance than the one they were kept for.
        /// </summary>
        private void SetAlliance(PrivateAlliance alliance, List<AllianceMemberWithPersonInfo> memberList)
        {
            MyAlliance = alliance;
            // When there is no alliance, the member list is always empty, even if a list was
            // passed.
            MyAllianceMemberList = alliance == null ? new List<AllianceMemberWithPersonInfo>() : (memberList ?? new List<AllianceMemberWithPersonInfo>());
            // Any call that passes through here counts as a fetch, so a later GetAllianceInfo
            // returns the cache.
            fetched = true;
            if (alliance != null)
            {
                myJoinApplication = null;
                G.personDataService.ReadingAllianceId = alliance.id;
            }
        }

        private void LeftAlliance()
        {
            // fetched stays true, so GetAllianceInfo afterwards reports no alliance without asking
            // the server. The player's own join application is left as it was.
            SetAlliance(null, null);
            joinApplications = new List<AllianceJoinAppWithPersonInfo>();
            bbsList = new List<AllianceBbs>();
            activityList = new List<AllianceBbs>();
            newBbsPostCount = newActivityPostCount = 0;
            NewRevengeCount = 0;
        }

        public void ClearAllianceCache()
        {
            MyAlliance = null;
            MyAllianceMemberList = new List<AllianceMemberWithPersonInfo>();
            joinApplications = new List<AllianceJoinAppWithPersonInfo>();
            // Unlike LeftAlliance, this only forces the next GetAllianceInfo to fetch; board,
            // activity and revenge data are kept.
            fetched = false;
        }

        /// <summary>
        /// Members who joined since the member list was last looked at.
        /// </summary>
        public int AlliancNewestMemberCount
        {
            get
            {
                var read = G.personDataService.ReadAllianceMembers;
                // A member counts as new when its id is not among the ids saved by the last
                // GetAllianceMemberList.
                return MyAllianceMemberList.Count(m => !read.Contains(m.person.id));
            }
        }

        /// <summary>
        /// Applications that came in since the application list was last looked at.
        /// </summary>
        public int AllianceJoinApplicationCount
        {
            get
            {
                var read = G.personDataService.ReadAllianceJoinApplications;
                return joinApplications.Count(a => !read.Contains(a.person.id));
            }
        }

        /// <summary>
        /// The cached alliance until ClearAllianceCache, otherwise fetched; null when the player
        /// is in no alliance.
        /// </summary>
        public void GetAllianceInfo(Action<PrivateAlliance, IList<AllianceMemberWithPersonInfo>> callback)
        {
            if (fetched)
            {
                callback(MyAlliance, MyAllianceMemberList);
                return;
            }
            // Both paths end in the same callback; the fetch path also refreshes applications,
            // revenge count, chat channel and objectives.
            FetchAllianceInfo(() => callback(MyAlliance, MyAllianceMemberList));
        }

        public void GetAllianceMemberList(Action<IList<AllianceMemberWithPersonInfo>> callback)
        {
            // Always asks the server, even when the cache is filled.
            FetchAllianceInfo(() =>
            {
                callback(MyAllianceMemberList);
                // The read markers are saved after the callback has run, so code running inside
                // the callback still sees the members as new.
                G.personDataService.ReadAllianceMembers = MyAllianceMemberList.Select(m => (long)m.person.id).ToList();
            });
        }

        private void FetchAllianceInfo(Action done)
        {
            G.allianceServiceRemote.GetAllianceInfo(G.objectiveService.PreAchievedIdsForServerCheck, res =>
            {
                SetAlliance(res.alliance, res.member_list);
                // The player's own application only matters while the player is in no alliance.
                myJoinApplication = res.alliance == null ? res.my_join_application : null;
                joinApplications = res.join_application_list ?? new List<AllianceJoinAppWithPersonInfo>();
                NewRevengeCount = res.alliance_new_revenge_count;
                G.chatService.KMSAllianceChannelId = res.alliance_channel_id;
                UpdateObjectives(res.objective_statistics);
                done();
            }, Errors(ErrorCode.NOT_IN_ALLIANCE, (Action)(() => { LeftAlliance(); done(); })));
        }

        public void GetOtherAllianceInfo(long id, Action<OtherAlliance> callback, Action onAllianceNotFound)
        {
            G.allianceServiceRemote.GetOtherAllianceInfo(id, res => callback(res.alliance), Errors(ErrorCode.ALLIANCE_NOT_FOUND, onAllianceNotFound));
        }

        public void GetOtherAllianceMemberInfo(long id, Action<IList<AllianceMemberWithPersonInfo>> callback, Action onAllianceNotFound)
        {
            G.allianceServiceRemote.GetOtherAllianceMemberInfo(id, res => callback(res.member_list), Errors(ErrorCode.ALLIANCE_NOT_FOUND, onAllianceNotFound));
        }

        public IList<ICountry> GetCountryList()
        {
            // Builds a new Country for every master row on each call.
            return G.countryMRepos.GetCountryMasterList().Select(m => (ICountry)new Country(m)).ToList();
        }

        public ICountry GetDefaultCountry()
        {
            var master = G.countryMRepos.GetCountryMaster(G.constant.COUNTRY_M_ID_DEFAULT);
            return master == null ? null : new Country(master);
        }

        /// <summary>
        /// Whether the city has a finished embassy (one being raised a level counts).
        /// </summary>
        public bool HasEmbassy()
        {
            foreach (Building building in G.city.InternalBuilding)
            {
                // Only the embassy category counts, in the AVAILABLE or RAISING_LEVEL state; other
                // states, such as a first construction, do not count.
                if (building.BuildingCategory == BuildingCategory.embassy &&
                    (building.Status == BuildingStatus.AVAILABLE || building.Status == BuildingStatus.RAISING_LEVEL))
                {
                    return true;
                }
            }
            return false;
        }

        public IAllianceFunctionControl GetAllianceFunctionControl
        {
            // Looks up the control master for the current clock time on every read, so the answer
            // can change over time.
            get { return new AllianceFunctionControl(G.allianceMRepos.GetAllianceFunctionControlMaster(G.Clock.Now)); }
        }

        /// <summary>
        /// Shop purchases paid in alliance points report the points left.
        /// </summary>
        public void SetAlliancePoints(int currentAlliancePoint)
        {
            if (MyAlliance != null)
            {
                // Has no effect while no alliance is cached.
                MyAlliance.current_alliance_point = currentAlliancePoint;
            }
        }

        public void SetAllianceEmblem(List<int> emblems)
        {
            if (MyAlliance != null && emblems != null)
            {
                MyAlliance.emblems = emblems;
            }
        }
        #endregion

        #region founding, joining and leaving
        public void EstablishAlliance(string alliance_name, string public_comment, string recruit_comment, AlliancePlayStyle play_style, AlliancePlayMotivation play_motivation,
            bool is_auto_join, bool is_recruit, int country_id, Action<PrivateAlliance, IList<AllianceMemberWithPersonInfo>> callback, Action onAllianceJoined, Action onFunctionLock)
        {
            // Null comments go to the server as empty strings.
            G.allianceServiceRemote.EstablishAlliance(alliance_name, is_auto_join, is_recruit, play_style, play_motivation, public_comment ?? string.Empty, recruit_comment ?? string.Empty,
                country_id, G.objectiveService.PreAchievedIdsForServerCheck, res =>
                {
                    SetAlliance(res.alliance, res.member_list);
                    UpdateObjectives(res.objective_statistics);
                    callback(MyAlliance, MyAllianceMemberList);
                }, Errors(ErrorCode.ALLIANCE_HAVE_JOINED, onAllianceJoined, ErrorCode.ALLIANCE_FUNCTION_LOCK, onFunctionLock));
        }

        public void DissolveAlliance(Action callback, Action onNotInAlliance, Action onNotMasterOfAlliance, Action onFunctionLock)
        {
            G.allianceServiceRemote.DissolveAlliance(() =>
            {
                LeftAlliance();
                callback();
            }, Errors(ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance, ErrorCode.NOT_MASTER_OF_ALLIANCE, onNotMasterOfAlliance, ErrorCode.ALLIANCE_FUNCTION_LOCK, onFunctionLock));
        }

        /// <summary>
        /// Names and comments are checked here first (too short, ng words, rename interval).
        /// With immediate the accepted settings are written into MyAlliance at once; otherwise
        /// they show with the next fetch.
        /// </summary>
        public void AllianceConfiguration(Action callback, Action onNotInAlliance, Action onNotMasterOfAlliance, Action onNameShort, Action onNameChangeCoolingDown, Action onNGWord, bool immediate,
            string alliance_name = null, string public_comment = null, bool? auto_join = null, int? alliance_emblem_m_id = null, int? country_id = null)
        {
            if (alliance_name != null)
            {
                // The checks run in a fixed order: too short, then ng word, then the rename
                // interval. Only the first one that fails is reported, and nothing is sent.
                var status = G.textService.GetNamingStatus(alliance_name).Status;
                if (status == TextStatus.SHORT) { Call(onNameShort); return; }
                if (status == TextStatus.NGWORD) { Call(onNGWord); return; }
                if (!CanRename) { Call(onNameChangeCoolingDown); return; }
            }
            // The public comment is only checked for ng words here; its length is left to the
            // server.
            if (public_comment != null && G.textService.GetNamingStatus(public_comment).Status == TextStatus.NGWORD)
            {
                Call(onNGWord);
                return;
            }
            G.allianceServiceRemote.AllianceConfiguration(auto_join, alliance_name, public_comment, alliance_emblem_m_id, country_id, () =>
            {
                if (MyAlliance != null && immediate)
                {
                    if (alliance_name != null) { MyAlliance.name = alliance_name; MyAlliance.name_changed_at = G.Clock.Now; }
                    if (public_comment != null) MyAlliance.public_comment = public_comment;
                    if (auto_join.HasValue) MyAlliance.auto_join = auto_join.Value;
                    if (alliance_emblem_m_id.HasValue) MyAlliance.alliance_emblem_m_id = alliance_emblem_m_id.Value;
                    if (country_id.HasValue) MyAlliance.country_m_id = country_id.Value;
                }
                else
                {
                    // Without immediate, or when no alliance is cached, the cache is only marked
                    // stale, so the next GetAllianceInfo fetches the settings from the server.
                    fetched = false;
                }
                callback();
            }, Errors(ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance, ErrorCode.NOT_MASTER_OF_ALLIANCE, onNotMasterOfAlliance, ErrorCode.ALLIANCE_NAME_COOLING_DOWN, onNameChangeCoolingDown));
        }

        public void SendInvite(int to_person_id, Action callback, Action onNotInAlliance, Action onAlreadyJoin, Action onAllianceMaxApplication, Action onAllianceMaxMember)
        {
            G.allianceServiceRemote.SendInvite(to_person_id, callback, Errors(ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance, ErrorCode.ALLIANCE_HAVE_JOINED, onAlreadyJoin,
                ErrorCode.ALLIANCE_MAX_APPLICATION, onAllianceMaxApplication, ErrorCode.ALLIANCE_MAX_MEMBER, onAllianceMaxMember));
        }

        /// <summary>
        /// Needs an embassy. The callback gets the application, or null when the alliance took
        /// the player in at once; the alliance is then fetched with the next GetAllianceInfo.
        /// </summary>
        public void SendJoinApplication(long to_alliance_id, Action<AllianceJoinAppWithAllianceInfo> callback, Action onAllianceNotFound, Action onAllianceMasterTransfer,
            Action onAllianceMaxApplication, Action onAllianceMaxMember, Action onNoEmbassy, Action onTransferCoolingDown, Action onFunctionLock)
        {
            if (!HasEmbassy())
            {
                Call(onNoEmbassy);
                return;
            }
            G.allianceServiceRemote.SendJoinApplication(to_alliance_id, res =>
            {
                myJoinApplication = res.application;
                if (res.application == null)
                {
                    // A null application means the player joined at once, so the cached "no
                    // alliance" is dropped.
                    ClearAllianceCache();
                }
                callback(res.application);
            }, Errors(ErrorCode.ALLIANCE_NOT_FOUND, onAllianceNotFound, ErrorCode.ALLIANCE_MASTER_TRANSFER, onAllianceMasterTransfer, ErrorCode.ALLIANCE_MAX_APPLICATION, onAllianceMaxApplication,
                ErrorCode.ALLIANCE_MAX_MEMBER, onAllianceMaxMember, ErrorCode.ALLIANCE_TRANSFER_COOLING_DOWN, onTransferCoolingDown, ErrorCode.ALLIANCE_FUNCTION_LOCK, onFunctionLock));
        }

        public void AcceptJoinApplication(int applicant_id, Action<AllianceMemberWithPersonInfo> callback, Action onAllianceApplicationNotFound, Action onAllianceMaxMember,
            Action onNotInAlliance, Action onNotMasterOfAlliance, Action onFunctionLock)
        {
            G.allianceServiceRemote.AcceptJoinApplication(applicant_id, res =>
            {
                // The application is removed even when the reply carries no new member.
                joinApplications.RemoveAll(a => a.person.id == applicant_id);
                if (res.new_member != null)
                {
                    MyAllianceMemberList.Add(res.new_member);
                    // member_count is kept equal to the local member list rather than taken from
                    // the server.
                    if (MyAlliance != null) MyAlliance.member_count = MyAllianceMemberList.Count;
                }
                callback(res.new_member);
            }, Errors(ErrorCode.ALLIANCE_APPLICATION_NOT_FOUND, onAllianceApplicationNotFound, ErrorCode.ALLIANCE_MAX_MEMBER, onAllianceMaxMember,
                ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance, ErrorCode.NOT_MASTER_OF_ALLIANCE, onNotMasterOfAlliance, ErrorCode.ALLIANCE_FUNCTION_LOCK, onFunctionLock));
        }

        public void RejectJoinApplication(int applicant_id, Action callback, Action onAllianceApplicationNotFound, Action onNotInAlliance, Action onNotMasterOfAlliance)
        {
            G.allianceServiceRemote.RejectJoinApplication(applicant_id, () =>
            {
                joinApplications.RemoveAll(a => a.person.id == applicant_id);
                callback();
            }, Errors(ErrorCode.ALLIANCE_APPLICATION_NOT_FOUND, onAllianceApplicationNotFound, ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance, ErrorCode.NOT_MASTER_OF_ALLIANCE, onNotMasterOfAlliance));
        }

        public void WithdrawJoinApplication(Action callback, Action onAllianceApplicationNotFound)
        {
            G.allianceServiceRemote.WithdrawJoinApplication(() =>
            {
                myJoinApplication = null;
                callback();
            }, Errors(ErrorCode.ALLIANCE_APPLICATION_NOT_FOUND, (Action)(() => { myJoinApplication = null; Call(onAllianceApplicationNotFound); })));
        }

        /// <summary>
        /// Applications to the player's alliance; looking at them marks them read.
        /// </summary>
        public void GetAllianceJoinApplicationList(Action<IList<AllianceJoinAppWithPersonInfo>> callback, Action onNotInAlliance, Action onNotMasterOfAlliance)
        {
            G.allianceServiceRemote.GetAllianceJoinApplicationList(res =>
            {
                joinApplications = res.join_application_list ?? new List<AllianceJoinAppWithPersonInfo>();
                // Every application shown is marked read, so AllianceJoinApplicationCount drops to
                // 0.
                G.personDataService.ReadAllianceJoinApplications = joinApplications.Select(a => (long)a.person.id).ToList();
                callback(joinApplications);
            }, Errors(ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance, ErrorCode.NOT_MASTER_OF_ALLIANCE, onNotMasterOfAlliance));
        }

        public AllianceJoinAppWithAllianceInfo GetAllianceApplicationFromMe()
        {
            return myJoinApplication;
        }

        /// <summary>
        /// A member may leave ALLIANCE_TRANSFER_LOCK_INTERVAL seconds after joining.
        /// </summary>
        public long CanLeaveRemainTime
        {
            get
            {
                var me = Me;
                // The result is 0 when the player is not in the cached member list. For example,
                // joined_at 1000, interval 86400 and now 50000 leave 37400 seconds.
                return me == null ? 0 : Math.Max(0, me.joined_at + G.constant.ALLIANCE_TRANSFER_LOCK_INTERVAL - G.Clock.Now);
            }
        }

        public void LeaveAlliance(Action callback, Action onAllianceMasterLeave, Action onNotInAlliance, Action onTransferCoolingDown, Action onFunctionLock)
        {
            G.allianceServiceRemote.LeaveAlliance(() =>
            {
                LeftAlliance();
                callback();
            }, Errors(ErrorCode.ALLIANCE_MASTER_LEAVE, onAllianceMasterLeave, ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance,
                ErrorCode.ALLIANCE_TRANSFER_COOLING_DOWN, onTransferCoolingDown, ErrorCode.ALLIANCE_FUNCTION_LOCK, onFunctionLock));
        }

        public void ExpelAllianceMember(int target_person_id, Action callback, Action onAllianceMemberExpel, Action onNotInAlliance, Action onNotMasterOfAlliance, Action onFunctionLock)
        {
            G.allianceServiceRemote.ExpelAllianceMember(target_person_id, () =>
            {
                // Builds a new list without the member rather than removing from the old one.
                MyAllianceMemberList = MyAllianceMemberList.Where(m => m.person.id != target_person_id).ToList();
                if (MyAlliance != null) MyAlliance.member_count = MyAllianceMemberList.Count;
                callback();
            }, Errors(ErrorCode.ALLIANCE_MEMBER_EXPEL, onAllianceMemberExpel, ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance,
                ErrorCode.NOT_MASTER_OF_ALLIANCE, onNotMasterOfAlliance, ErrorCode.ALLIANCE_FUNCTION_LOCK, onFunctionLock));
        }

        public void TransferLeadership(int target_person_id, Action callback, Action onNotAllianceMasterCandidate, Action onAllianceMemberBanned, Action onPersonNotFound,
            Action onNotInAlliance, Action onNotMasterOfAlliance)
        {
            G.allianceServiceRemote.TransferLeadership(target_person_id, res =>
            {
                if (MyAlliance != null && res.new_master != null)
                {
                    MyAlliance.master_person = res.new_master;
                }
                callback();
            }, Errors(ErrorCode.NOT_MASTER_TRANSFER_CANDIDATE, onNotAllianceMasterCandidate, ErrorCode.ALLIANCE_MEMBER_BANNED, onAllianceMemberBanned,
                ErrorCode.PERSON_ID_NOT_FOUND, onPersonNotFound, ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance, ErrorCode.NOT_MASTER_OF_ALLIANCE, onNotMasterOfAlliance));
        }

        public bool CanRename
        {
            get { return CanRenameRemainTime <= 0; }
        }

        /// <summary>
        /// Seconds until ALLIANCE_NAME_CHANGE_INTERVAL has passed since the last rename.
        /// </summary>
        public int CanRenameRemainTime
        {
            get
            {
                if (MyAlliance == null || !MyAlliance.name_changed_at.HasValue)
                {
                    return 0;
                }
                // Never negative. With no alliance cached, or no rename on record, the result is
                // 0, so CanRename is true.
                return (int)Math.Max(0, MyAlliance.name_changed_at.Value + G.constant.ALLIANCE_NAME_CHANGE_INTERVAL - G.Clock.Now);
            }
        }

        private AllianceMemberWithPersonInfo Me
        {
            // The player's own member row, matched on G.playerService.ID; null when the player is
            // not in the cached list.
            get { return MyAllianceMemberList.FirstOrDefault(m => m.person.id == G.playerService.ID); }
        }
        #endregion

        #region contribution
        /// <summary>
        /// One point for every RESOURCE_CONTRIBUTION_*_PROPORTION of a resource.
        /// </summary>
        public int CalcAlliancePointFromResource(int food = 0, int wood = 0, int gold = 0, int stone = 0)
        {
            // Each resource is converted on its own and the results are added, so remainders are
            // not pooled. With a food proportion of 100, 250 food gives 2 points.
            return Points(food, G.constant.RESOURCE_CONTRIBUTION_FOOD_PROPORTION) + Points(wood, G.constant.RESOURCE_CONTRIBUTION_WOOD_PROPORTION)
                + Points(gold, G.constant.RESOURCE_CONTRIBUTION_GOLD_PROPORTION) + Points(stone, G.constant.RESOURCE_CONTRIBUTION_STONE_PROPORTION);
        }

        private static int Points(int amount, int proportion)
        {
            // Integer division rounds down; a proportion of zero or less gives no points instead
            // of dividing by it.
            return proportion > 0 ? amount / proportion : 0;
        }

        public void ContributeToAlliance(Action<PrivateAlliance, IList<AllianceMemberWithPersonInfo>> callback, Action onNotInAlliance, Action onNotEnoughResource,
            int food = 0, int wood = 0, int gold = 0, int stone = 0)
        {
            // ResourceSet takes the amounts in the order food, wood, stone, gold; the remote call
            // takes food, wood, gold, stone.
            var gift = new ResourceSet(food, wood, stone, gold);
            // The player's stock is checked locally before the call; the same ResourceSet is
            // deducted only after the server accepted it.
            if (!G.playerService.Resource.IsEnough(gift))
            {
                Call(onNotEnoughResource);
                return;
            }
            G.allianceServiceRemote.ContributeToAlliance(food, wood, gold, stone, G.objectiveService.PreAchievedIdsForServerCheck, res =>
            {
                G.playerService.ConsumeResource(gift);
                // The server's reply replaces the alliance and member list, so totals and
                // contributed points come from the server.
                SetAlliance(res.alliance, res.member_list);
                UpdateObjectives(res.objective_statistics);
                callback(MyAlliance, MyAllianceMemberList);
            }, Errors(ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance));
        }

        /// <summary>
        /// What each member has given, most points first, from a fresh member list.
        /// </summary>
        public void GetContributeLogs(Action<IList<IAllianceContributeLog>> callback)
        {
            // Fetches again on every call so the points are current; ties keep the order of the
            // member list.
            FetchAllianceInfo(() => callback(MyAllianceMemberList
                .OrderByDescending(m => m.contributed_alliance_point)
                .Select(m => (IAllianceContributeLog)new AllianceContributeLog(m)).ToList()));
        }
        #endregion

        #region scout board
        /// <summary>
        /// Seconds until the scout board may be opened again after it was closed.
        /// </summary>
        public long CanScoutConfigRemainTime
        {
            get
            {
                if (MyAlliance == null || !MyAlliance.last_scout_closed_at.HasValue)
                {
                    return 0;
                }
                // Never negative. The result is 0 when the alliance has no close time on record.
                return Math.Max(0, MyAlliance.last_scout_closed_at.Value + G.constant.ALLIANCE_SCOUT_OPEN_INTERVAL - G.Clock.Now);
            }
        }

        public void AllianceScoutConfiguration(Action callback, Action onAllianceScoutCoolingDown, Action onNotInAlliance, Action onNotMasterOfAlliance, Action onCommentShort, Action onNGWord,
            bool is_scouting, AlliancePlayStyle? play_style = null, AlliancePlayMotivation? play_motivation = null, string scout_comment = null)
        {
            if (scout_comment != null)
            {
                var status = G.textService.GetTextingStatus(scout_comment, TextType.ALLIANCE_RECRUIT_COMMENT).Status;
                if (status == TextStatus.SHORT) { Call(onCommentShort); return; }
                if (status == TextStatus.NGWORD) { Call(onNGWord); return; }
            }
            // The open interval only blocks a switch from closed to open; changes made while the
            // board is already open, and closing it, are not checked.
            if (is_scouting && MyAlliance != null && !MyAlliance.is_scouting && CanScoutConfigRemainTime > 0)
            {
                Call(onAllianceScoutCoolingDown);
                return;
            }
            G.allianceServiceRemote.AllianceScoutConfiguration(is_scouting, play_style, play_motivation, scout_comment, () =>
            {
                if (MyAlliance != null)
                {
                    // The close time is stamped locally when the board goes from open to closed,
                    // which starts the wait before CanScoutConfigRemainTime allows reopening.
                    if (MyAlliance.is_scouting && !is_scouting) MyAlliance.last_scout_closed_at = G.Clock.Now;
                    MyAlliance.is_scouting = is_scouting;
                    if (play_style.HasValue) MyAlliance.play_style = play_style.Value;
                    if (play_motivation.HasValue) MyAlliance.play_motivation = play_motivation.Value;
                    if (scout_comment != null) MyAlliance.scout_comment = scout_comment;
                }
                callback();
            }, Errors(ErrorCode.ALLIANCE_SCOUT_COOLING_DOWN, onAllianceScoutCoolingDown, ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance, ErrorCode.NOT_MASTER_OF_ALLIANCE, onNotMasterOfAlliance));
        }

        public void GetNextAllianceScoutBoard(Action<IList<AllianceScoutBoardWithAllianceInfo>> callback, AlliancePlayStyle? play_style = null, AlliancePlayMotivation? play_motivation = null, bool? auto_join = null)
        {
            // The id of the last entry loaded is the cursor; 0 asks for the first page.
            var last = scoutBoard.LastOrDefault();
            GetScoutBoard(last == null ? 0 : last.id, play_style, play_motivation, auto_join, callback);
        }

        public void GetLatestAllianceScoutBoard(Action<IList<AllianceScoutBoardWithAllianceInfo>> callback, AlliancePlayStyle? play_style = null, AlliancePlayMotivation? play_motivation = null, bool? auto_join = null)
        {
            // Starts the list over; the filters apply to the request only and are not stored.
            scoutBoard = new List<AllianceScoutBoardWithAllianceInfo>();
            GetScoutBoard(0, play_style, play_motivation, auto_join, callback);
        }

        private void GetScoutBoard(long scoutId, AlliancePlayStyle? play_style, AlliancePlayMotivation? play_motivation, bool? auto_join, Action<IList<AllianceScoutBoardWithAllianceInfo>> callback)
        {
            G.allianceServiceRemote.GetNextAllianceScoutBoard(scoutId, play_style, play_motivation, auto_join, res =>
            {
                var page = res.alliance_scout_board ?? new List<AllianceScoutBoardWithAllianceInfo>();
                scoutBoard.AddRange(page);
                // A page shorter than ALLIANCE_SCOUT_PER_PAGE is taken as the last page. With 20
                // per page, 20 entries allow another request and 13 end the list.
                IsAllianceScoutBottomPage = page.Count < G.constant.ALLIANCE_SCOUT_PER_PAGE;
                callback(page);
            }, null);
        }

        public void GetNextAllianceScoutByAllianceName(string alliance_name, Action<IList<AllianceScoutBoardWithAllianceInfo>> callback)
        {
            var last = scoutSearch.LastOrDefault();
            SearchScout(last == null ? 0 : last.id, alliance_name, callback);
        }

        public void GetLatestAllianceScoutByAllianceName(string alliance_name, Action<IList<AllianceScoutBoardWithAllianceInfo>> callback)
        {
            scoutSearch = new List<AllianceScoutBoardWithAllianceInfo>();
            SearchScout(0, alliance_name, callback);
        }

        private void SearchScout(long scoutId, string alliance_name, Action<IList<AllianceScoutBoardWithAllianceInfo>> callback)
        {
            G.allianceServiceRemote.GetAllianceScoutByAllianceName(scoutId, alliance_name, res =>
            {
                var page = res.alliance_scout_board ?? new List<AllianceScoutBoardWithAllianceInfo>();
                scoutSearch.AddRange(page);
                // Search results also stop once ALLIANCE_SCOUT_MAX_NUMBER entries have been
                // collected, even when the last page was full.
                IsAllianceScoutSearchBottomPage = page.Count < G.constant.ALLIANCE_SCOUT_PER_PAGE || scoutSearch.Count >= MaxScoutSearchCount;
                callback(page);
            }, null);
        }

        public bool IsAllianceScoutBottomPage { get; private set; }

        public bool IsAllianceScoutSearchBottomPage { get; private set; }

        public int MaxScoutSearchCount { get { return G.constant.ALLIANCE_SCOUT_MAX_NUMBER; } }
        #endregion

        #region board and activity log
        /// <summary>
        /// New posts since the board was last read, as the periodic count check reports them.
        /// </summary>
        public int NewBbsPostCount { get { return newBbsPostCount; } }

        public int NewActivityPostCount { get { return newActivityPostCount; } }

        /// <summary>
        /// The periodic count check hands over the new board and activity posts the server
        /// counted after the read markers.
        /// </summary>
        public void SetNewPostCounts(int bbsCount, int activityCount)
        {
            // Values are taken as given; reading the latest page resets each count to 0.
            newBbsPostCount = bbsCount;
            newActivityPostCount = activityCount;
        }

        public bool HasNextBbsMessageList { get; private set; }

        public bool HasNextActivityList { get; private set; }

        public void GetNextBbsMessageList(Action<IList<AllianceBbs>> callback, Action onNotInAlliance)
        {
            // The last entry loaded is the oldest, and its BbsID is the cursor; 0 asks for the
            // newest page.
            var oldest = bbsList.LastOrDefault();
            G.allianceServiceRemote.GetNextBbsMessageList(oldest == null ? 0 : oldest.BbsID, res =>
            {
                var page = ToBbs(res.message_list, res.assist_list);
                bbsList.AddRange(page);
                // Only a full page suggests more; paging does not move the read markers.
                HasNextBbsMessageList = page.Count >= G.constant.MESSAGE_PER_PAGE;
                callback(page);
            }, Errors(ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance));
        }

        public void GetNextActivityList(Action<IList<AllianceBbs>> callback, Action onNotInAlliance)
        {
            var oldest = activityList.LastOrDefault();
            G.allianceServiceRemote.GetNextActivityList(oldest == null ? 0 : oldest.BbsID, res =>
            {
                var page = ToBbs(res.message_list, res.assist_list);
                activityList.AddRange(page);
                HasNextActivityList = page.Count >= G.constant.MESSAGE_PER_PAGE;
                callback(page);
            }, Errors(ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance));
        }

        /// <summary>
        /// The newest page of the board; reading it marks the board read.
        /// </summary>
        public void GetLatestBbsMessageList(Action<IList<AllianceBbs>> callback, Action onNotInAlliance)
        {
            G.allianceServiceRemote.GetNextBbsMessageList(0, res =>
            {
                SetBbsList(ToBbs(res.message_list, res.assist_list));
                callback(bbsList);
            }, Errors(ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance));
        }

        public void GetLatestActivityList(Action<IList<AllianceBbs>> callback, Action onNotInAlliance)
        {
            G.allianceServiceRemote.GetNextActivityList(0, res =>
            {
                // Replaces the list, as SetBbsList does for the board, and marks the activity log
                // read up to the highest id on the page.
                activityList = ToBbs(res.message_list, res.assist_list);
                HasNextActivityList = activityList.Count >= G.constant.MESSAGE_PER_PAGE;
                if (activityList.Count > 0)
                {
                    // Max keeps the read marker from going back when the newest page has lower ids
                    // than already read.
                    G.personDataService.AllianceActivityReadId = Math.Max(G.personDataService.AllianceActivityReadId, activityList.Max(b => b.BbsID));
                }
                newActivityPostCount = 0;
                callback(activityList);
            }, Errors(ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance));
        }

        private void SetBbsList(List<AllianceBbs> list)
        {
            // Every reply that carries the newest board page comes through here: the list is
            // replaced, the read marker moves forward and the new post count is reset.
            bbsList = list;
            HasNextBbsMessageList = list.Count >= G.constant.MESSAGE_PER_PAGE;
            if (list.Count > 0)
            {
                G.personDataService.AllianceBbsReadId = Math.Max(G.personDataService.AllianceBbsReadId, list.Max(b => b.BbsID));
            }
            newBbsPostCount = 0;
        }

        private static List<AllianceBbs> ToBbs(List<AllianceBbsWithPersonInfo> messages, List<AllianceBbsAssistInfo> assists)
        {
            assists = assists ?? new List<AllianceBbsAssistInfo>();
            // Each message is paired with the assist entry that has the same id, or with null; a
            // null message or assist list counts as empty.
            return (messages ?? new List<AllianceBbsWithPersonInfo>()).Select(m => new AllianceBbs(m, assists.FirstOrDefault(a => a.id == m.id))).ToList();
        }

        /// <summary>
        /// Seconds until the player may ask for resources again; negative once allowed.
        /// </summary>
        public long GetAssistRequestCoolingDown()
        {
            var me = Me;
            if (me == null || !me.last_assist_requested_at.HasValue)
            {
                // -1 means no request is on record, so IsAssistRequestCoolingDown is false.
                return -1;
            }
            // For example, a request at 1000 with a 3600 interval and a clock of 2000 leaves 2600
            // seconds; once the interval has passed the result is 0 or negative.
            return me.last_assist_requested_at.Value + G.constant.ALLIANCE_MEMBER_ASSIST_INTERVAL - G.Clock.Now;
        }

        public bool IsAssistRequestCoolingDown()
        {
            return GetAssistRequestCoolingDown() > 0;
        }

        /// <summary>
        /// Whether the player holds what the request asks for.
        /// </summary>
        public bool IsAssistResourceEnough(AllianceBbs bbs)
        {
            if (!bbs.ResouceType.HasValue)
            {
                // A post with no resource type asks for nothing, so it always counts as enough.
                return true;
            }
            return G.playerService.Resource.GetComponentValue(bbs.ResouceType.Value) >= AssistAmount(bbs);
        }

        /// <summary>
        /// A request stays open for ALLIANCE_MEMBER_ASSIST_INTERVAL after it was posted.
        /// </summary>
        public bool IsAssistRequestExpired(long BbsSentAt)
        {
            // Strict comparison: at exactly posted time plus the interval, the request is still
            // open.
            return BbsSentAt + G.constant.ALLIANCE_MEMBER_ASSIST_INTERVAL < G.Clock.Now;
        }

        private static int AssistAmount(AllianceBbs bbs)
        {
            // A request without its own amount asks for the default
            // ALLIANCE_MEMBER_ASSIST_RESOURCE.
            return bbs.Amount ?? G.constant.ALLIANCE_MEMBER_ASSIST_RESOURCE;
        }

        /// <summary>
        /// A plain message is checked for length and ng words first; a resource request
        /// (assist_request) carries no text and waits for the request interval.
        /// </summary>
        public void SendBbsMessage(string message, AllianceActivity activity_id, GameElementType? resource, Action<IList<AllianceBbs>> callback, Action onAllianceAssistCoolingDown,
            Action onNotInAlliance, Action onNGWord, Action onMessageShort, Action onMessageLong)
        {
            if (activity_id == AllianceActivity.message)
            {
                // Checks stop at the first failure, in the order too short, too long, then ng
                // word.
                var status = G.textService.GetTextingStatus(message, TextType.ALLIANCE_BBS).Status;
                if (status == TextStatus.SHORT) { Call(onMessageShort); return; }
                if (status == TextStatus.LONG) { Call(onMessageLong); return; }
                if (status == TextStatus.NGWORD) { Call(onNGWord); return; }
            }
            if (activity_id == AllianceActivity.assist_request && IsAssistRequestCoolingDown())
            {
                Call(onAllianceAssistCoolingDown);
                return;
            }
            // The amount is the default assist quantity whenever a resource is named, and 0
            // otherwise.
            var amount = resource.HasValue ? G.constant.ALLIANCE_MEMBER_ASSIST_RESOURCE : 0;
            G.allianceServiceRemote.SendBbsMessage(message, activity_id, resource, amount, G.objectiveService.PreAchievedIdsForServerCheck, res =>
            {
                if (activity_id == AllianceActivity.assist_request && Me != null)
                {
                    // The request time is stamped on the local member row at once, so the cooldown
                    // applies without a refetch.
                    Me.last_assist_requested_at = G.Clock.Now;
                }
                UpdateObjectives(res.objective_statistics);
                // The reply carries the newest board page, which replaces the list and marks it
                // read.
                SetBbsList(ToBbs(res.message_list, res.assist_list));
                callback(bbsList);
            }, Errors(ErrorCode.ALLIANCE_ASSIST_REQUEST_COOLING_DOWN, onAllianceAssistCoolingDown, ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance));
        }

        public void DeleteBbsMessage(AllianceBbs bbs, Action<IList<AllianceBbs>> callback, Action onAllianceBbsNotFound, Action onNotInAlliance)
        {
            G.allianceServiceRemote.DeleteBbsMessage(bbs.BbsID, res =>
            {
                SetBbsList(ToBbs(res.message_list, res.assist_list));
                callback(bbsList);
            }, Errors(ErrorCode.ALLIANCE_BBS_NOT_FOUND, onAllianceBbsNotFound, ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance));
        }

        /// <summary>
        /// Sends the requested resource; it leaves the player's stock once the server took it.
        /// </summary>
        public void AssistAllianceMember(AllianceBbs bbs, Action<IList<AllianceBbs>> callback, Action onAllianceBbsNotFound, Action onAllianceMemberAssisted,
            Action onAllianceAssistRequestExpired, Action onNotAllianceMember, Action onNotInAlliance, Action onNotEnoughResource)
        {
            // The local checks run first, expiry and then stock, and stop before any server call.
            if (IsAssistRequestExpired(bbs.SentAt)) { Call(onAllianceAssistRequestExpired); return; }
            if (!IsAssistResourceEnough(bbs)) { Call(onNotEnoughResource); return; }
            G.allianceServiceRemote.AssistAllianceMember(bbs.BbsID, G.objectiveService.PreAchievedIdsForServerCheck, res =>
            {
                if (bbs.ResouceType.HasValue)
                {
                    var type = bbs.ResouceType.Value;
                    var amount = AssistAmount(bbs);
                    // Only the requested resource is deducted, by the same amount
                    // IsAssistResourceEnough checked.
                    G.playerService.ConsumeResource(new ResourceSet(type == GameElementType.food ? amount : 0, type == GameElementType.wood ? amount : 0,
                        type == GameElementType.stone ? amount : 0, type == GameElementType.gold ? amount : 0));
                }
                var me = Me;
                // The player's assist count goes up locally.
                if (me != null) me.member_assist_count++;
                UpdateObjectives(res.objective_statistics);
                SetBbsList(ToBbs(res.message_list, res.assist_list));
                callback(bbsList);
            }, Errors(ErrorCode.ALLIANCE_BBS_NOT_FOUND, onAllianceBbsNotFound, ErrorCode.ALLIANCE_MEMBER_ASSISTED, onAllianceMemberAssisted,
                ErrorCode.ALLIANCE_ASSIST_REQUEST_EXPIRED, onAllianceAssistRequestExpired, ErrorCode.NOT_ALLIANCE_MEMBER, onNotAllianceMember, ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance));
        }
        #endregion

        #region ranking
        /// <summary>
        /// The page below the one loaded; it starts at the last alliance loaded, whose index in
        /// the page the callback gets with the total.
        /// </summary>
        public void GetNextAllianceRankingPage(Action<IList<OtherAlliance>, int, int> callback)
        {
            // Starts at the current tail, so the tail alliance appears again at index 0 of the new
            // page. After GetTop loads ranks 0 to 19, this asks from 19.
            GetRankingPage(Math.Max(0, rankingTail), RANKING_PAGE_COUNT, false, callback);
        }

        /// <summary>
        /// The page above the one loaded, ending at the first alliance loaded.
        /// </summary>
        public void GetPrevAllianceRankingPage(Action<IList<OtherAlliance>, int, int> callback)
        {
            // Asks for the window ending at the current head, head included. With head 40 it asks
            // for 21 to 40, 20 entries; with head 5 it asks for 0 to 5, 6 entries.
            var start = Math.Max(0, rankingHead - RANKING_PAGE_COUNT + 1);
            GetRankingPage(start, rankingHead - start + 1, true, callback);
        }

        public void GetTopAllianceRankingPage(Action<IList<OtherAlliance>, int, int> callback)
        {
            rankingHead = 0;
            // -1 marks nothing loaded, so the tail takes the new page's end through Math.Max.
            rankingTail = -1;
            GetRankingPage(0, RANKING_PAGE_COUNT, false, callback);
        }

        private void GetRankingPage(int start, int count, bool upward, Action<IList<OtherAlliance>, int, int> callback)
        {
            G.allianceServiceRemote.GetAllianceRankingList(start, count, res =>
            {
                var list = res.alliance_list ?? new List<OtherAlliance>();
                rankingTotal = res.total_count;
                int edge = 0;
                if (upward)
                {
                    // On an upward page, the old head is the page's last entry, and that index is
                    // passed to the callback; a downward page passes 0.
                    edge = list.Count - 1;
                    rankingHead = start;
                }
                else
                {
                    // The tail only moves forward, so loading an earlier range does not shorten
                    // it.
                    rankingTail = Math.Max(rankingTail, start + list.Count - 1);
                }
                // Math.Max keeps the index at 0 when an upward page comes back empty.
                callback(list, rankingTotal, Math.Max(0, edge));
            }, null);
        }

        /// <summary>
        /// The page around the player's alliance; the callback gets the alliance's index in it
        /// (nothing when the player is in no alliance).
        /// </summary>
        public void GetMyAllianceRankingPage(Action<IList<OtherAlliance>, int, int> callback)
        {
            G.allianceServiceRemote.GetMyAllianceRankingList(RANKING_PAGE_COUNT, 0, res =>
            {
                var list = res.alliance_list ?? new List<OtherAlliance>();
                rankingTotal = res.total_count;
                if (res.alliance != null)
                {
                    SetAlliance(res.alliance, res.member_list);
                }
                // The player's alliance's position in the page; 0 when the player has no alliance
                // or the alliance is not in the page.
                var index = res.alliance == null ? 0 : Math.Max(0, list.FindIndex(a => a.id == res.alliance.id));
                if (list.Count > 0)
                {
                    var first = list[0].ranking;
                    // The first entry's ranking offset places the page in the full ranking;
                    // without one, the page is taken to start at 0.
                    rankingHead = first != null ? first.offset : 0;
                    rankingTail = rankingHead + list.Count - 1;
                }
                callback(list, rankingTotal, index);
            }, null);
        }

        public bool IsAllianceRankingTopPage { get { return rankingHead <= 0; } }

        /// <summary>
        /// With a total of 0 and the tail at -1, this is already true.
        /// </summary>
        public bool IsAllianceRankingBottomPage { get { return rankingTail >= rankingTotal - 1; } }
        #endregion

        #region city visitors and treasure
        /// <summary>
        /// The visitors as last fetched; null before the first fetch.
        /// </summary>
        public IList<ICityVisitor> GetCityVisitorList()
        {
            // Returns a new list on each call.
            return visitors == null ? null : visitors.Cast<ICityVisitor>().ToList();
        }

        public void GetCityVisitorList(Action<IList<ICityVisitor>> callback)
        {
            // This request passes no error handlers.
            G.allianceServiceRemote.GetVisitorsInfo(res =>
            {
                SetVisitors(res.person_visitors_info);
                callback(GetCityVisitorList());
            });
        }

        private void SetVisitors(PersonVisitorsInfo info)
        {
            // A missing info or visitor list becomes an empty list, so "fetched" is recorded even
            // when nobody visited.
            visitors = info == null || info.visitors == null ? new List<PersonVisitor>() : info.visitors;
            visitorsFetchedAt = G.Clock.Now;
        }

        /// <summary>
        /// Visitors out exploring or back with treasure not yet received.
        /// </summary>
        public int GetCurrentVisitorExploreCount()
        {
            // Every visitor with an explore end counts, whether still exploring or waiting to be
            // received.
            return visitors == null ? 0 : visitors.Count(v => v.explore_end.HasValue);
        }

        /// <summary>
        /// EXPLORE_AMOUNT_RATE more explorations for every age, at most MAX_EXPLORE_AMOUNT.
        /// </summary>
        public int GetVisitorLimitExplore()
        {
            // With EXPLORE_AMOUNT_RATE 2, age 3 and MAX_EXPLORE_AMOUNT 5, the limit is min(5, 6) =
            // 5.
            return Math.Min(G.constant.MAX_EXPLORE_AMOUNT, G.constant.EXPLORE_AMOUNT_RATE * G.playerCivilization.CurrentCivilization.Age);
        }

        /// <summary>
        /// Against the game clock, or with isClockNow false against the time the visitors were
        /// fetched at.
        /// </summary>
        public TreasureRequestStatus GetTreasureRequestStatus(PersonVisitor target, bool isClockNow = true)
        {
            if (!target.explore_end.HasValue)
            {
                // A visitor not yet sent out can be sent unless the number already out has reached
                // the limit.
                return GetCurrentVisitorExploreCount() >= GetVisitorLimitExplore() ? TreasureRequestStatus.ALREADY_MAX : TreasureRequestStatus.AVAILABLE;
            }
            var now = isClockNow ? G.Clock.Now : visitorsFetchedAt;
            // An end still in the future means the visitor is out; an end at or before the time
            // compared means treasure is waiting.
            return target.explore_end.Value > now ? TreasureRequestStatus.REQUESTED : TreasureRequestStatus.NOT_RECEIVED;
        }

        public void TreasureRequest(PersonVisitor target, Action callback)
        {
            G.allianceServiceRemote.TreasureRequest(target.Person.ID, res =>
            {
                SetVisitors(res.person_visitors_info);
                if (res.limited_objective_statistics != null)
                {
                    G.objectiveService.UpdateLimitedObjectiveStatistic(res.limited_objective_statistics);
                }
                callback();
            });
        }

        /// <summary>
        /// The treasure goes to the present box.
        /// </summary>
        public void ReceiveTreasure(PersonVisitor target, Action<IReceiveTreasureResult> callback)
        {
            G.allianceServiceRemote.ReceiveTreasure(target.Person.ID, res =>
            {
                SetVisitors(res.person_visitors_info);
                if (res.new_rewards != null && res.new_rewards.Count > 0)
                {
                    // Rewards are stored as not opened, stamped with the current clock time.
                    G.rewardService.SetNotOpenedList(res.new_rewards, G.Clock.Now);
                }
                callback(res);
            });
        }
        #endregion

        #region revenge
        /// <summary>
        /// Revenges since the list was last looked at.
        /// </summary>
        public int NewRevengeCount { get; private set; }

        /// <summary>
        /// Looking at the list marks it read; an entry can be fought while its time runs and no
        /// one else is fighting it.
        /// </summary>
        public void GetRevengeList(Action<IList<IAllianceRevengeInformation>> onResponse)
        {
            G.allianceServiceRemote.GetRevengeList(res =>
            {
                var readId = G.personDataService.AllianceRevengeReadId;
                // An entry counts as read when its id is at or below the saved marker. It is
                // fightable only with time left and a status that CanFight accepts.
                var list = (res.revenge_list ?? new List<AllianceRevengeListInfo>()).Select(info =>
                {
                    var remaining = info.revenge.created_at + G.constant.ALLIANCE_REVENGE_TIME_LIMIT - G.Clock.Now;
                    return (IAllianceRevengeInformation)new AllianceRevengeInformation(info, info.revenge.id <= readId, remaining > 0 && CanFight(info.revenge));
                }).ToList();
                if (list.Count > 0)
                {
                    // Everything listed is now read; Max keeps the marker from going back.
                    G.personDataService.AllianceRevengeReadId = Math.Max(readId, list.Max(r => r.RevengeId));
                }
                NewRevengeCount = 0;
                onResponse(list);
            }, null);
        }

        private static bool CanFight(AllianceRevenge revenge)
        {
            // An available revenge can be taken; one already in battle only by the player fighting
            // it, so that the player can go back to it.
            return revenge.revenge_status == RevengeStatus.available
                || (revenge.revenge_status == RevengeStatus.in_battle && revenge.challenge_person_id == G.playerService.ID);
        }

        public AllianceRevengeInfoResponse RevengeInfo { get; private set; }

        /// <summary>
        /// Loads the revenge, marks it read and sets both armies up for the preparation screen.
        /// </summary>
        public void LoadRevengeInfo(long revenge_id, Action onResponse)
        {
            G.allianceServiceRemote.CallRevengeInfo(revenge_id, res =>
            {
                RevengeInfo = res;
                revengeId = revenge_id;
                G.personDataService.AllianceRevengeReadId = Math.Max(G.personDataService.AllianceRevengeReadId, revenge_id);
                // BattleCondition is initialised and fog is set before both armies are written
                // into it.
                BattleCondition.Initialize();
                BattleCondition.SetExistsFog(true);
                SetUpMyArmyData();
                SetUpEnemyArmyData();
                if (onResponse != null) onResponse();
            });
        }

        public void LoadRevengeInfoOnly(long revenge_id, Action onResponse)
        {
            // Stores the revenge without touching BattleCondition or the read marker.
            G.allianceServiceRemote.CallRevengeInfo(revenge_id, res =>
            {
                RevengeInfo = res;
                revengeId = revenge_id;
                if (onResponse != null) onResponse();
            });
        }

        /// <summary>
        /// Fightable while no other member is fighting or has won it.
        /// </summary>
        public bool CanRevengeBattleStatus
        {
            get { return RevengeInfo != null && CanFight(RevengeInfo.alliance_revenge); }
        }

        public ResourceSet GetRevengeResourceSet()
        {
            // Needs RevengeInfo, so one of the two load calls must have finished first.
            var rs = RevengeInfo.alliance_revenge.resource_set;
            return new ResourceSet(rs.food, rs.wood, rs.stone, rs.gold);
        }

        /// <summary>
        /// A random asynchronous battle map until a battle picks one.
        /// </summary>
        public BattleMapMaster SelectedMap
        {
            get
            {
                if (selectedMap == null)
                {
                    // A random map is drawn once and kept until SetSelectMap replaces it.
                    selectedMap = RandomMap();
                }
                return selectedMap;
            }
        }

        private BattleMapMaster RandomMap()
        {
            var maps = G.battleMRepos.GetAsyncBattleMaps();
            return maps[rnd.Next(maps.Count)];
        }

        private void SetSelectMap(BattleMapMaster map)
        {
            selectedMap = map;
            BattleCondition.SetSelectMap(map);
        }

        public void RevengeReportStart(long revenge_id, int mapId, IList<int> itemMIds, Action onResponse, Action onSoldierNotEnoughError, Action onInBattleError, Action onTimeoutError,
            Action onRestrictedBattleError, Action onNotInAllianceError)
        {
            revengeId = revenge_id;
            // A mapId of 0 or less draws a random map.
            SetSelectMap(mapId > 0 ? G.battleMRepos.GetMap(mapId) : RandomMap());
            SetUpMyArmyData();
            // The enemy army comes from RevengeInfo, so it is rebuilt only when the loaded revenge
            // is the one being started.
            if (RevengeInfo != null && RevengeInfo.alliance_revenge.id == revenge_id)
            {
                SetUpEnemyArmyData();
            }
            // The interior is saved first; the start request is sent from the save's callback.
            G.interiorServiceRemote.Save(() =>
            {
                G.allianceServiceRemote.CallRevengeStart(revenge_id, SelectedMap.id, itemMIds, res =>
                {
                    // The map is looked up again by id and set again before the battle modes, the
                    // time limit and the server's battle id and used items go into
                    // BattleCondition.
                    SetSelectMap(G.battleMRepos.GetMap(SelectedMap.id));
                    BattleCondition.SetCampaignMode(false);
                    BattleCondition.SetRobMode(false);
                    BattleCondition.SetRevengeMode(true);
                    BattleCondition.SetTimeLimit(SelectedMap.time_limit_sec);
                    BattleCondition.SetBattleID(res.battle_id);
                    BattleCondition.SetUsingBoostItem(res.used_items);
                    onResponse();
                }, Errors(ErrorCode.SOLDIER_NOT_ENOUGH, onSoldierNotEnoughError, ErrorCode.ALLIANCE_REVENGE_NOT_AVAILABLE, onInBattleError, ErrorCode.ALLIANCE_REVENGE_TIME_OUT, onTimeoutError,
                    ErrorCode.RESTRICTED_BATTLE, onRestrictedBattleError, ErrorCode.NOT_IN_ALLIANCE, onNotInAllianceError));
            });
        }

        public AllianceRevengeFinishResponse FinishResponse { get; private set; }

        public void RevengeReportFinish(BattleFinishReason finishType, long damageRatio, Action onResponse)
        {
            // When no army has been built yet, BattleCondition is reset and the player's army is
            // built here, so SortieSoldiers has data to send.
            if (myArmy == null)
            {
                BattleCondition.Initialize();
                SetUpMyArmyData();
            }
            G.interiorServiceRemote.Save(() =>
            {
                // Reports the revenge last stored by a load or start call, together with only the
                // soldiers of heroes passed to AddSortieHero.
                G.allianceServiceRemote.CallRevengeFinish(revengeId, finishType, damageRatio, SortieSoldiers, G.objectiveService.PreAchievedIdsForServerCheck, res =>
                {
                    FinishResponse = res;
                    var result = res.revenge_result;
                    // Resource bonuses and limit-break results go to the city and the deck before
                    // objectives are updated and the caller is told.
                    foreach (var bonus in result.resource_bonuses)
                    {
                        G.city.AddResourceBonus(bonus);
                    }
                    foreach (var limitBreak in result.limit_break_results)
                    {
                        G.deckService.UpdateMergeHeroAndSocialPoint(limitBreak);
                    }
                    UpdateObjectives(result.objective_statistics);
                    if (onResponse != null) onResponse();
                }, null);
            });
        }

        public void AddSortieHero(int heroMId)
        {
            // Each hero is added once, however often it is reported.
            if (!sortieHeroes.Contains(heroMId))
            {
                sortieHeroes.Add(heroMId);
            }
        }

        public IList<SortieSoldier> SortieSoldiers
        {
            get
            {
                var result = new List<SortieSoldier>();
                for (int i = 0; myArmy != null && i < myArmy.Length; i++)
                {
                    // A slot is reported only when it is valid and its hero was passed to
                    // AddSortieHero; its soldier id and count come from the built army.
                    if (myArmy[i].isValid && sortieHeroes.Contains(myArmy[i].hero_m_id))
                    {
                        result.Add(new SortieSoldier(myArmy[i].hero_m_id, myArmy[i].s_battle_soldier_m_id, myArmy[i].s_num));
                    }
                }
                return result;
            }
        }

        private void SetUpMyArmyData()
        {
            var civilization = G.playerCivilization.CurrentCivilization;
            var deck = G.deckService.ActiveDeck;
            var heroes = deck.GetHeroes();
            var soldierTypeIds = deck.GetTroops().Select(t => t.SoldierTypeId).ToArray();
            var counts = new int[Constants.DECK_MEMBER_COUNT];
            // The soldier stock is shared by all slots and is used up in slot order. With 30
            // soldiers of one type and two slots wanting 20 each, the first gets 20 and the second
            // 10.
            var supply = G.battleSrvc.GetSoldierCounts();
            for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
            {
                int wanted = heroes[i] != null ? heroes[i].NumberOfSoldier : 0;
                int held;
                // A slot whose soldier type is not in stock keeps 0 soldiers; an empty hero slot
                // wants 0.
                if (supply.TryGetValue(soldierTypeIds[i], out held))
                {
                    counts[i] = Math.Min(wanted, held);
                    supply[soldierTypeIds[i]] = held - counts[i];
                }
            }
            myArmy = new ActiveArmy(G.playerService.ID, deck.ID, civilization.CivilizationID, civilization.Age, G.city.TechnologyTree.UnlockedTechnologies,
                heroes, soldierTypeIds, counts, G.playerService.Name, G.playerService.Level, string.Empty);
            // The player's army is group 0 and the enemy's is group 1.
            myArmy.GroupID = 0;
            BattleCondition.SetUpMyArmyData(myArmy);
        }

        /// <summary>
        /// The rival as the revenge recorded it: deck, hero levels, technologies and the soldiers
        /// the rival had, given out slot by slot.
        /// </summary>
        private void SetUpEnemyArmyData()
        {
            var revenge = RevengeInfo.alliance_revenge;
            var rival = revenge.as_other_person;
            var heroes = new IHero[Constants.DECK_MEMBER_COUNT];
            var soldierIds = new int[Constants.DECK_MEMBER_COUNT];
            var counts = new int[Constants.DECK_MEMBER_COUNT];
            var supply = new Dictionary<int, int>();
            // The rival's soldiers are summed per soldier id from the decrease list, since one id
            // may appear more than once.
            foreach (var soldier in revenge.rival_battle_decrease_soldier.decrease_soldier_list)
            {
                int held;
                supply.TryGetValue(soldier.battle_soldier_m_id, out held);
                supply[soldier.battle_soldier_m_id] = held + soldier.amount;
            }
            foreach (var detail in revenge.rival_deck_heroes.deck_details)
            {
                var heroData = revenge.rival_heroes.heroes.FirstOrDefault(h => h.hero_m_id == detail.hero_id);
                // Deck entries with no matching hero data, or with an order outside the deck, are
                // skipped, which leaves their slot empty.
                if (heroData == null || detail.order_id < 0 || detail.order_id >= Constants.DECK_MEMBER_COUNT)
                {
                    continue;
                }
                // The hero is rebuilt from its master id and recorded level, with the rival's
                // civilization and age.
                var hero = new Hero(new PersonHero(heroData.hero_m_id, 0, 0, heroData.level, heroData.hero_m_id, 0), rival.main_civilization_id, rival.main_age);
                int held;
                if (supply.TryGetValue(detail.soldier_id, out held))
                {
                    // As for the player's army, the shared stock is used up in deck order and
                    // limited by each hero's NumberOfSoldier.
                    counts[detail.order_id] = Math.Min(hero.NumberOfSoldier, held);
                    supply[detail.soldier_id] = held - counts[detail.order_id];
                }
                heroes[detail.order_id] = hero;
                soldierIds[detail.order_id] = detail.soldier_id;
            }
            BattleCondition.SetEnemyAddBrInfo(rival.TireClassMaster.battle_resource_get_base, rival.TireClassMaster.battle_resource_add_interval, rival.TireClassMaster.battle_resource_start_value);
            // int.MaxValue is passed where the player's own army passes its deck id.
            var enemy = new ActiveArmy(rival.id, int.MaxValue, rival.MainCivilizationID, rival.Age, revenge.rival_technologies.technologies,
                heroes, soldierIds, counts, rival.Name, rival.Level, string.Empty);
            enemy.GroupID = 1;
            BattleCondition.SetUpEnemyArmyData(enemy);
            // The rival's tier-class master supplies both the battle resource values set above and
            // the AI used for the enemy.
            BattleCondition.SetEnemyPlayerAIData(rival.TireClassMaster.enemy_ai, true, rival.TireClassMaster.enemy_ai_setting);
        }
        #endregion

        private static void UpdateObjectives(List<PersonObjectiveStatistic> statistics)
        {
            // A null list updates nothing.
            foreach (var statistic in statistics ?? new List<PersonObjectiveStatistic>())
            {
                G.objectiveService.UpdateObjectiveCriteriaTotal(statistic.ObjectiveGroup, statistic.TotalValue);
            }
        }

        private static void Call(Action action)
        {
            // Local checks call their handler through here, so any handler may be left null.
            if (action != null) action();
        }

        /// <summary>
        /// Pairs of error code and handler; handlers left null are not listed.
        /// </summary>
        private static Dictionary<ErrorCode, Action> Errors(params object[] pairs)
        {
            var map = new Dictionary<ErrorCode, Action>();
            // A trailing item without a partner is ignored, and a later pair with the same code
            // replaces the earlier one.
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                var action = pairs[i + 1] as Action;
                if (action != null)
                {
                    map[(ErrorCode)pairs[i]] = action;
                }
            }
            return map;
        }
    }
}
