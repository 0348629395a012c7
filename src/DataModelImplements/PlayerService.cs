/*
 * Keeps the local player's profile, currencies, civilization points, resources, titles and tier,
 * built from the server's person, civilization-state and possession records in the constructor.
 * Most derived properties look up master data through the global repositories in G each time they
 * are read, so they reflect the current master rather than a cached copy. Some changes are applied
 * locally and then queued on G.commandQueue, as in BuyResource, Save and EndTutorial. Others are
 * sent through G.playerServiceRemote and applied only inside the response callback, as in
 * UpdateProfile and UpdateSns. Consumed civilization points are split into a persistent part and a
 * tutorial-only part, chosen by the technology tutorial progress.
 */
using System;
using System.Collections.Generic;
using Sisters;
using DataModel;
using DataModelImplements;
using DataModelRemote;
using ResourceSet = DataModel.ResourceSet;

namespace DataModelImplements
{
    /// <summary>
    /// Serves as the player data model and as an event source: GetEvents, IntervalSeconds and Save
    /// let it offer a review notice while the review flag is set.
    /// </summary>
    public class PlayerService : IEventTriggerable, IPlayerService
    {
        /// <summary>
        /// Backing store for VirtualMoney, whose setter refuses negative values.
        /// </summary>
        private int money;
        /// <summary>
        /// While true, GetEvents yields a ReviewEvent; Save on that event clears it.
        /// </summary>
        private bool isUserReviewNotice;
        private CityEvent userReviewNoticeEvent;
        /// <summary>
        /// Cached civilization point threshold for the technology tutorial. -1 means not computed
        /// yet, and int.MaxValue means no target technology was found.
        /// </summary>
        private int requiredPointTechnologyTutorial = -1;

        /// <summary>
        /// Copies the server records into properties. VirtualMoney throws if possession.money is
        /// negative, so a bad record fails construction here.
        /// </summary>
        public PlayerService(PrivatePerson person, PersonCivilizationState civilizationState, PersonPossession possession, bool isInJapan, bool isUserReviewNotice)
        {
            ID = person.id;
            Name = person.name;
            Level = person.level;
            TitleID = person.title_m_id;
            LastLoginAt = person.last_login_at;
            LastRenamedAt = person.last_renamed_at;
            CreatedAt = person.created_at;
            SnsType = person.sns_type;
            Exp = person.exp;
            Language = person.language;
            OwningTitleMId = person.owning_title_m_id;
            MainCivilizationID = civilizationState.main_civilization_id;
            ChangedCivilizationAt = civilizationState.changed_civilization_at;
            KnownHeroMIds = person.known_hero_m_ids;
            IconHeroMID = person.icon_hero_m_id;
            // 名誉
            HonorPoints = person.honor_points;
            TireClassMId = person.tier_class_m_id;
            TutorialProgress = person.tutorial_progress;
            MatchingChangedCounter = person.matching_changed_counter;
            RemotePushOn = person.remote_push_on;
            DeviceToken = person.device_token;
            ObjectId = person.object_id;

            VirtualMoney = possession.money; //投げ銭
            SocialPoint = possession.social_point; //社会勢力
            ObtainedCivilizationPoint = possession.obtained_civilization_point; //文明勢力
            // Writes the private persistent field directly, bypassing the
            // ConsumedCivilizationPoint setter and its tutorial branch.
            consumedCivilizationPoint = possession.consumed_civilization_point; //消費文明勢力
            Resource = new ResourceSet(possession);
            IsInJapan = isInJapan;

            // Repeats the possession assignments above and also sets ProofPoint, which only
            // UpdatePossession fills.
            UpdatePossession(possession);
            this.isUserReviewNotice = isUserReviewNotice;
        }
        public int ID { get; private set; }
        public string Name { get; private set; }
        public string IconGraphic
        {
            // Resolved from the hero master on every read, so it follows IconHeroMID after
            // UpdateIconHero.
            get { return G.unitMRepos.GetHeroMaster(this.IconHeroMID).SpriteName; }
        }

        public int HeroLevelMID { get; private set; }
        public int TitleID { get; private set; }
        public long LastLoginAt { get; private set; }
        public long LastRenamedAt { get; private set; } // 最後にリネームした時間
        public long CreatedAt { get; private set; }

        public SnsType SnsType { get; private set; }
        public string SnsID { get; private set; }
        public string SnsToken { get; private set; }
        public TutorialProgress TutorialProgress { get; private set; }

        public bool RemotePushOn { get; private set; }
        public string DeviceToken { get; private set; }
        public string ObjectId { get; private set; }
        public bool HasObjectId { get{ return !string.IsNullOrEmpty(this.ObjectId); } }
        public bool HasDeviceToken { get{ return !string.IsNullOrEmpty(this.DeviceToken); } }

        //プレイヤー経験値
        public int Exp { get; private set; }

        public int NextExp
        {
            get
            {
                // Experience still needed for the next level, or -1 when no master exists for
                // Level + 1. Example: Level 5, level_exp of the level 6 master 1200, Exp 1000
                // gives 200.
                PersonLevelMaster nextLevelMaster = G.playerMRepos.GetPersonLevelMaster(Level + 1);
                return nextLevelMaster != null ? G.playerMRepos.GetPersonLevelMaster(Level + 1).level_exp - Exp : -1;
            }
        }

        public LanguageCode Language { get; private set; }

        public IList<int> OwningTitleMId { get; private set; }

        public PersonTitleMaster TitleMaster
        {
            get { return G.playerMRepos.GetPersonTitleMaster(this.TitleID); }
        }

        public string TitleName
        {
            get { return this.TitleMaster.Name; }
        }

        public string TitleText
        {
            get { return this.TitleMaster.Description; }
        }

        public string TitleIconSpriteName
        {
            get { return TitleMaster.grade.ToSpriteName(false); }
        }

        public string TitleLargeIconSpriteName
        {
            get { return TitleMaster.grade.ToSpriteName(true); }
        }

        public string TitleBackgroundSpriteName
        {
            get { return TitleMaster.grade.ToBGSpriteName(); }
        }

        /// <summary>
        /// Builds a new list on each read, with one master per id in OwningTitleMId and in the same
        /// order.
        /// </summary>
        public IList<PersonTitleMaster> OwningTitles
        {
            get
            {
                IList<PersonTitleMaster> owningTitles = new List<PersonTitleMaster>();
                foreach (int titleMId in OwningTitleMId)
                {
                    owningTitles.Add(G.playerMRepos.GetPersonTitleMaster(titleMId));
                }
                return owningTitles;
            }
        }
   
        /// <summary>
        /// Reports the current honor points and tier id as Changes whose before and after values
        /// are equal, so no change is shown.
        /// </summary>
        public DataModel.ITierInformation TierInformation
        {
            // とりあえず、MasterのIDを入れ替えるだけ
            get { return new DataModel.TierResults(new Sisters.Changes(this.HonorPoints, this.HonorPoints),
                new Sisters.Changes(this.TireClassMId, this.TireClassMId), null, 0); }
        }

        public int HonorPoints { get; private set; } // 名誉
        public int TireClassMId { get; private set; } // マスタのティアID
        public int MatchingChangedCounter { get; private set; }
        /// <summary>
        /// Every Tier* property below reads through this lookup, so each call queries the tier
        /// repository again.
        /// </summary>
        public TierClassesMaster TireClassMaster
        {
            get { return G.tireMRepos.GetTireClassesMaster(this.TireClassMId); }
        }

        public string TierText
        {
            get { return this.TireClassMaster.Title; }
        }

        public string TierSpriteName
        {
            get { return this.TireClassMaster.tier_type.ToSpriteName(false); }
        }
        public string TierLargeSpriteName
        {
            get { return this.TireClassMaster.tier_type.ToSpriteName(true); }
        }
        public string TierIconSpriteName
        {
            get { return this.TireClassMaster.tier_type.ToTierIconSpriteName(false); }
        }
        public string TierLargeIconSpriteName
        {
            get { return this.TireClassMaster.tier_type.ToTierIconSpriteName(true); }
        }
        public string TierClassNumber { get { return this.TireClassMaster.class_number.ToString(); } }
        public int TierResourcesBonus { get { return this.TireClassMaster.resources_bonus; } }
        // ティアここまで

        public long RemainingSecondsUntilRenamable // リネームまでの残り時間（秒）
        {
            // Goes to zero or below once DAY_SECS have passed since the last rename; CanUpdateName
            // tests the same expression against zero.
            get { return LastRenamedAt + TimeUtil.DAY_SECS - G.Clock.Now; }
        }
        //チュートリアル終了しているか
        public bool IsTutorialClear
        {
            get
            {
                return TutorialProgress == TutorialProgress.city_tutorial_clear;
            }
        }
        //チュートリアルを受けれるかどうか
        public bool IsReadyTechnologyTutorial
        {
            // Always false once the technology tutorial is finished. On the first other read it
            // scans the tutorial sequence for the first select_technology_cell step that has a
            // target and caches that technology's CivilizationPointToUnlock. The cache is never
            // reset, and if no such step exists the threshold stays int.MaxValue, so the result is
            // always false.
            get
            {
                if (G.personDataService.TechnologyTutorialProgress == TechnologyTutorialProgress.Finished)
                {
                    return false;
                }
                if (requiredPointTechnologyTutorial < 0)
                {
                    TechnologyMaster requiredTechnologyMaster = null;
                    IEnumerable<TutorialSequenceMaster> seqMasters = G.tutorialMRepos.GetTutorialSequenceMaster(G.constant.TECHNOLOGY_TUTORIAL_ID);
                    foreach (TutorialSequenceMaster seqMaster in seqMasters)
                    {
                        if (seqMaster.command == TutorialCommand.select_technology_cell)
                        {
                            if (seqMaster.target_value.HasValue)
                            {
                                requiredTechnologyMaster = G.technologyMRepos.GetTechnologyMaster(seqMaster.target_value.Value);
                                break;
                            }
                        }
                    }
                    requiredPointTechnologyTutorial = requiredTechnologyMaster != null ? requiredTechnologyMaster.CivilizationPointToUnlock : int.MaxValue;
                }
                return CivilizationPoint >= requiredPointTechnologyTutorial;
            }
        }
        //指定したIDの称号が参照済みか
        public bool IsTitleRead(int titleMId)
        {
            List<long> readTitleIds = G.personDataService.readtitles;
            if (readTitleIds != null && readTitleIds.Contains(titleMId))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Creates the list when absent and adds the id only once. The write back to
        /// personDataService is what stores a newly created list.
        /// </summary>
        public void SetTitleRead(int titleMId)
        {
            List<long> readTitleIds = G.personDataService.readtitles;
            if (readTitleIds == null) readTitleIds = new List<long>();
            if (!readTitleIds.Contains(titleMId))
            {
                readTitleIds.Add(titleMId);
                G.personDataService.readtitles = readTitleIds;
            }
        }
        /// <summary>
        /// True as soon as one owned title is unread; false when no titles are owned or all have
        /// been read.
        /// </summary>
        public bool ExistNewTitle
        {
            get
            {
                IList<PersonTitleMaster> titles = OwningTitles;
                foreach (PersonTitleMaster master in titles)
                {
                    if (IsTitleRead(master.id))
                    {
                        continue;
                    }
                    else return true;
                }
                return false;
            }
        }
        //レベル
        public int Level { get; set; }

        //投げ銭
        public int VirtualMoney
        {
            get
            {
                return money;
            }
            // Callers such as BuyResource must check the balance first, because a subtraction
            // below zero throws here instead of clamping.
            set
            {
                if (value < 0) throw new Exception("invalid value");
                money = value;
            }
        }

        //社会勢力
        public int SocialPoint { get; set; }

        //文明勢力
        public int CivilizationPoint
        {
            // Spendable points. Example: obtained 500, persistent consumed 200 and tutorial
            // consumed 50 give 250 while the tutorial is Started, and 300 otherwise, because the
            // tutorial part then stops counting.
            get { return this.ObtainedCivilizationPoint - this.ConsumedCivilizationPoint; }
        }
        //取得文明勢力
        public int ObtainedCivilizationPoint { get; set; }

        //消費文明勢力
        public int ConsumedCivilizationPoint
        {
            get
            {
                if (G.personDataService.TechnologyTutorialProgress == TechnologyTutorialProgress.Started) 
                {
                    return tutorialConsumedCivilizationPoint + consumedCivilizationPoint;
                }
                else
                {
                    return consumedCivilizationPoint;
                }
            }
            // During the tutorial the assigned value is a total, and only the part above the
            // persistent amount is kept as tutorial consumption. Example: persistent 200, set 260,
            // tutorial part becomes 60 and the persistent value stays 200. Outside the tutorial
            // the persistent value is replaced.
            set
            {
                if (G.personDataService.TechnologyTutorialProgress == TechnologyTutorialProgress.Started) 
                {
                    tutorialConsumedCivilizationPoint = value - consumedCivilizationPoint;
                }
                else
                {
                    consumedCivilizationPoint = value;
                }
            }
        }

        //プルーフオブデシジョン
        public int ProofPoint { get; set; }

        /// <summary>
        /// Persistent consumed points as given by the server; UpdatePossession overwrites it.
        /// </summary>
        private int consumedCivilizationPoint{ get; set;} //消費文明勢力
        /// <summary>
        /// Tutorial-only consumed points. They are counted only while the technology tutorial is
        /// Started and are never sent in possession updates.
        /// </summary>
        private int tutorialConsumedCivilizationPoint{ get; set;} //チュートリアル中の消費文明勢力 

        //資源
        public ResourceSet Resource { get; set; }

        //糧
        public int Food
        {
            get { return Resource.Food; }
        }

        //木
        public int Wood
        {
            get { return Resource.Wood; }
        }

        //石
        public int Stone
        {
            get { return Resource.Stone; }
        }

        //金
        public int Gold
        {
            get { return Resource.Gold; }
        }
        public IList<int> KnownHeroMIds { get; set; } // 知っているキャラマスタのID(ユニットがどの書く武勇を知っているか)
        public int IconHeroMID { get; private set; } // 表示しているアイコンヒーローマスタのID
        // 文明変更処理
        public int MainCivilizationID { get; private set; } // 自分が使用している文明ID
        public long? ChangedCivilizationAt { get; private set;} // 自分が使用している文明を最後に採用した日時(1970-1-1からのミリ秒、nullの場合なし)
        public IPlayerCivilization CivilizationInfo { get; private set; } // DBにある、全文明のユーザが持つ進行状況データ
        public bool IsInJapan { get; private set; }
        /// <summary>
        /// True only for players flagged as in Japan whose person data is not marked adult.
        /// </summary>
        public bool IsAdultConfirmRequired { get { return IsInJapan && !G.personDataService.IsAdult ; } }

        /// <summary>
        /// Stores the given list reference as is; OwningTitles and ExistNewTitle read from it.
        /// </summary>
        public void SetOwningTitleMId(IList<int> owning_title_m_id)
        {
            this.OwningTitleMId = owning_title_m_id;
        }

        //タウンでの同時建築可能数
        public int SameTimeBuildNum
        {
            get { return G.city.SameTimeBuildNum; }
        }

        /// <summary>
        /// When both arguments are null the callback runs at once with no request. Otherwise local
        /// values change only after the server responds, and a name change also restarts the rename
        /// wait by setting LastRenamedAt to now.
        /// </summary>
        public void UpdateProfile(string name, int? titleMId, Action callback)
        {
            if (name == null && titleMId == null)
            {
                callback();
                return;
            }

            G.playerServiceRemote.UpdateProfile(name, titleMId, delegate(PersonUpdateProfileResponse response)
            {
                //DB保存の情報を更新
                if (name != null)
                {
                    G.playerService.Name = name;
                    this.LastRenamedAt = G.Clock.Now;
                }
                if (titleMId != null) G.playerService.TitleID = (int)titleMId;

                callback();
            });
        }

        /// <summary>
        /// Replaces every possession-derived value with the server's. The consumed amount goes to
        /// the persistent field, so any tutorial consumption is kept.
        /// </summary>
        public void UpdatePossession(PersonPossession possession)
        {
            VirtualMoney = possession.money;
            SocialPoint = possession.social_point;
            ObtainedCivilizationPoint = possession.obtained_civilization_point;
            consumedCivilizationPoint = possession.consumed_civilization_point;
            ProofPoint = possession.proof_point;
            Resource = new ResourceSet(possession);
        }

        #region レビューイベント
        public int IntervalSeconds
        {
            get { return 1; }
        }

        /// <summary>
        /// Returns null rather than an empty list when no review notice is pending.
        /// </summary>
        public List<CityEvent> GetEvents()
        {
            if (!isUserReviewNotice) return null;
            return new List<CityEvent>()
            {
                new ReviewEvent()   ,
            };
        }

        /// <summary>
        /// Only a ReviewEvent has an effect. Clearing the flag stops GetEvents from offering it
        /// again, and the cleared state is queued for the server.
        /// </summary>
        public void Save(CityEvent cityEvent)
        {
            ReviewEvent review = cityEvent as ReviewEvent;
            if(review != null )
            {
                isUserReviewNotice = false;
                G.commandQueue.UserReviewNotice(isUserReviewNotice, false);
            } 
        }

        /// <summary>
        /// Queues the notice command with true and leaves the local flag unchanged.
        /// </summary>
        public void Reviewed()   {   G.commandQueue.UserReviewNotice(true, false);   }
        #endregion
        #region リモートプッシュ通知

        /// <summary>
        /// Local fields change before the request is sent. Null token or object id keeps the
        /// current local value, but the null is still passed to the remote call.
        /// </summary>
        public void UpdateRemotePushNotification(bool remotePushOn, string deviceToken ,string objectId, Action callback)
        {
            this.RemotePushOn = remotePushOn;
            if (deviceToken != null) this.DeviceToken = deviceToken;
            if (objectId != null) this.ObjectId = objectId;
            G.playerServiceRemote.UpdateRemotePushNotification(remotePushOn, deviceToken, objectId, callback);
        }
        #endregion

        /// <summary>
        /// Validation comes before any change, so a failing purchase throws with the status name
        /// and leaves resources and money untouched. Resources are added, the total cost is
        /// deducted, and the purchase is queued with the cost and the converted resource data.
        /// </summary>
        public void BuyResource(ResourceSet resource)
        {
            BuyResourceStatus status = GetStatusBuyResource(resource);
            if (status != BuyResourceStatus.AVAILABLE  ) {   throw new Exception(status.ToString());   }
            G.playerService.Resource += resource;
            int totalCost = resource.TotalBuyingCost;
            G.playerService.VirtualMoney -= totalCost;
            Sisters.ResourceSet r = resource.GetData();
            G.commandQueue.BuyResource(totalCost, r, false);
        }

        public bool CanUpdateName()
        {
            return LastRenamedAt + TimeUtil.DAY_SECS - G.Clock.Now <= 0;
        }

        /// <summary>
        /// Sums reward points for levels before+1 through after, stopping at the first level with
        /// no master. Example: before 3, after 5 adds the rewards of levels 4 and 5. The result is
        /// 0 when after is not above before.
        /// </summary>
        public int GetObtainedCivilizationPointByLevel(int before, int after)
        {
            int result = 0;
            for (int i = before + 1; i <= after; i++)
            {
                PersonLevelMaster master = G.playerMRepos.GetPersonLevelMaster(i);
                if (master == null) break;
                //ここもマスターから
                result += master.reward_civilization_point;
            }
            return result;
        }

        /// <summary>
        /// Only Facebook is handled, and any other type throws. A failed login calls back without
        /// changing the SNS binding.
        /// </summary>
        public void LoginSns(SnsType snsType, Action callback)
        {
            if (snsType == SnsType.facebook)
            {
                G.facebookApiRemote.Login(delegate(SnsLoginResponse res)
                {
                    if (res.Succeed)
                        UpdateSns(snsType, res.SnsID, res.SnsToken, () => callback());
                    else
                        callback();
                });
            }
            else
            {
                throw new Exception("invalid sns type");
            }
        }

        public void UnbindSns(Action callback)
        {
            // Binding to no_sns with null id and token removes the link through the same path as a
            // login.
            UpdateSns(SnsType.no_sns, null, null, () => callback());
        }

        /// <summary>
        /// Skips the server when type, id and token all match the current values. Otherwise local
        /// values change only in the response callback.
        /// </summary>
        private void UpdateSns(SnsType snsType, string snsId, string snsToken, Action callback)
        {
            if (snsType == G.playerService.SnsType && snsId == G.playerService.SnsID && snsToken == G.playerService.SnsToken)
            {
                callback();
                return;
            }

            G.playerServiceRemote.UpdateSns(snsType, snsId, snsToken, delegate
            {
                G.playerService.SnsType = snsType;
                G.playerService.SnsID = snsId;
                G.playerService.SnsToken = snsToken;
                callback();
            });
        }

        public void UpdateLanguage(LanguageCode selectedLanguage, Action callback)
        {
            // Only notifies the server; the local Language property is not updated here.
            G.playerServiceRemote.UpdateLanguage(selectedLanguage, () => callback());
        }

        /// <summary>
        /// Rebuilds decks from their sister form, fills the soldier pool with the initial soldier
        /// up to the free vacancy, and queues the clear state before sending the clear request with
        /// the decks. In the response, rewards are recorded with the current time and then read
        /// back as the not-opened list. Each entry becomes a TutorialReward with its graphic. The
        /// local progress is set only after both calls return.
        /// </summary>
        public void EndTutorial(Action<IList<ITutorialReward>> callback)
        {
            var decks = G.deckService.ToSister();
            G.deckService.CreateDeckFromSister(decks);
            G.city.AddSoldiersInPool(G.constant.INITIAL_SOLDIER_ID, G.city.SoldierPoolVacancy);
            G.commandQueue.UpdateTutorialProgress(TutorialProgress.city_tutorial_clear, false);
            G.playerServiceRemote.TutorialClear(new DeckSetRequest(decks), delegate (PersonTutorialClearResponse response) {
                //クライアント上に見せるごとにサーバーから問い合わせていたら効率が悪いので、
                //レスポンスに含まれる報酬は名前と紐付けてここで見ておく
                G.rewardService.SetNotOpenedList(response.rewards, G.Clock.Now);
                G.rewardService.GetNotOpenedList(delegate (List<IRewardElement> res) {
                    IList<ITutorialReward> tutorialRewards = new List<ITutorialReward>();
                    foreach (IRewardElement element in res)
                    {
                        string graphic = G.gameElementDictionary.GetGraphic(element.GameElementType, element.ElementId);
                        tutorialRewards.Add(new TutorialReward(graphic, element.Amount, element.GameElementType));
                    }
                    G.playerService.TutorialProgress = TutorialProgress.city_tutorial_clear;
                    callback(tutorialRewards);
                }, Int32.MaxValue, 0);
            });
        }

        public void GetProfile(int personID, Action<OtherPerson, OtherAlliance, InviteInfo, IArenaPersonInfo> callback, Action onNotFound)
        {
            // The player's own profile is built locally from city, alliance and arena state
            // without a request. Invite info is always null in this case, and alliance is null
            // when the player has none.
            if (personID == this.ID)
            {
                    var person = new OtherPerson(ID, Name, Level, TitleID, G.city.PlayerCivilization.CurrentCivilization.CivilizationID
                                                 , G.city.PlayerCivilization.CurrentCivilization.Age, G.city.PlayerCivilization.CurrentCivilization.Level
                                                 , LastLoginAt, SnsType, IconHeroMID, HonorPoints, TireClassMId);
                    OtherAlliance alliance = null;
                    PrivateAlliance myAlliance = G.allianceService.MyAlliance;
                    if (myAlliance != null)
                    {
                        alliance = new OtherAlliance(myAlliance.ID, myAlliance.Name, myAlliance.Level, myAlliance.MaxMember, myAlliance.MasterPerson,
                            myAlliance.CurrentEmblemID, myAlliance.country_m_id, myAlliance.TotalAlliancePoint, myAlliance.PublicComment,
                            myAlliance.AutoJoin, myAlliance.Rank, myAlliance.MemberCount, myAlliance.PlayStyle, myAlliance.PlayMotivation,
                            myAlliance.ScoutComment, myAlliance.IsScouting);
                    }
                    IArenaPersonInfo arenaPersonInfo = G.arenaBattleService.ArenaInfo;
                    callback(person, alliance, null, arenaPersonInfo);
                    return;
            }
            // PERSON_ID_NOT_FOUND is sent to onNotFound instead of the callback. Missing arena
            // info is passed on as null.
            G.playerServiceRemote.GetProfile(personID, delegate(PersonGetProfileResponse res) {
                callback(res.person, res.alliance, res.invite_info, res.arena_info != null ? new ArenaPersonInfo(res.arena_info) : null);
            }, new Dictionary<ErrorCode, Action> { { ErrorCode.PERSON_ID_NOT_FOUND, onNotFound } });
        }

        public void GetProfileBySns(SnsType snsType, string snsID, Action<OtherPerson, OtherAlliance> callback)
        {
            G.playerServiceRemote.GetProfileBySns(snsType, snsID, delegate (PersonGetProfileBySnsResponse res)
            {
                callback(res.person, res.alliance);
            });
        }

        public void GetPersonsBySnsList(SnsType snsType, List<string> snsIDs, Action<List<SnsPerson>> callback)
        {
            G.playerServiceRemote.GetPersonsBySnsList(snsType, snsIDs, delegate (OtherPersonsBySnsListResponse res)
            {
                callback(res.sns_person_list);
            });
        }

        // 資源とお金のステータスを判定
        public BuyResourceStatus GetStatusBuyResource(ResourceSet resource)
        {
            if (VirtualMoney < resource.TotalBuyingCost) return BuyResourceStatus.INOUGH_MONEY;
            if (!(G.city.Capacity - Resource - resource).valid()) return BuyResourceStatus.CAPACITY_OVER;
            if (!resource.valid()) return BuyResourceStatus.NOT_AVAILABLE;
            return BuyResourceStatus.AVAILABLE;
        }

        public bool IsHighQualityDevice(string person_device)
        {
            // A device counts as high quality only when a master entry exists for its name.
            return G.playerMRepos.GetHighQualityModeDeviceMaster(person_device) == null ? false : true;
        }

        public void UpdateIconHero(IHero hero, Action<OtherPerson> callback)
        {
            // The local icon changes before the request is sent, so IconGraphic shows the new hero
            // even while the server call is pending.
            this.IconHeroMID = hero.levelMaster.HeroMaster.hero_m_id;
            G.playerServiceRemote.UpdateIcon(this.IconHeroMID, delegate(PersonUpdateIconResponse res)
            {
                callback(res.person);
            });
        }

        /// <summary>
        /// Creates a new Hero for each known hero id, using the id from its master.
        /// </summary>
        public IList<IHero> GetKnownHeroes()
        {
            IList<IHero> heroes = new List<IHero>();
            foreach (int heroId in KnownHeroMIds)
            {
                HeroMaster heroMaster = G.unitMRepos.GetHeroMaster(heroId);
                heroes.Add(new Hero(heroMaster.hero_m_id));
            }
            return heroes;
        }
        //情報を近代化システム向けのデータに差し替える
        public PersonPossession GetPersonPossession()
        {
            int obtain_cp = this.ObtainedCivilizationPoint;
            return new PersonPossession(VirtualMoney, SocialPoint, Resource.Wood, Resource.Stone, Resource.Gold, Resource.Food
                                            , G.deckService != null ? G.deckService.MergeSuccessBonus : 0, obtain_cp,
                                            ConsumedCivilizationPoint, ProofPoint);
        }

        /// <summary>
        /// Collects the last command id, buildings, soldiers, possession, items, bonuses,
        /// technologies and civilization state into one Interior snapshot.
        /// </summary>
        public Interior GetInteriorData()
        {
            int maxBuildingId = G.city.MaxBuildingId;
            List<PersonSoldier> person_soldiers = G.city.GetSoldiersData();
            PersonPossession possession = GetPersonPossession();
            return new Interior(G.commandQueue.LastId,
                                maxBuildingId, G.personDataService.Data, person_soldiers, possession, G.city.GetProducingSoldiersData(),
                                G.itemService.GetBuildingItemsData(), G.city.GetBuildingsData(), G.city.GetResourceBonusesData(), G.technologyTree.PersonUnlockedTechnologies,
                                G.playerCivilization.GetCivilizationState());
        }

        public void ConsumeResource(ResourceSet r)
        {
            // Throws when the remainder is not valid, leaving Resource unchanged; only a valid
            // remainder replaces it.
            ResourceSet left = Resource - r;
            if (!left.valid()) throw new Exception("resource not enough");
            Resource = left;
        }
    }

}
