using Sisters;
using System.Collections.Generic;
using System;

namespace DataModel
{
  /// <summary>
  /// Client-side facade for everything alliance-related: membership, invitations and applications,
  /// donations, the scout board, the bulletin board, rankings and revenge battles. Server calls
  /// report their result through callbacks. Each distinct server refusal has its own Action
  /// parameter, so a caller must supply a handler for every failure it can receive, not just the
  /// success callback. Because it extends IBattleSortiedSoldiersData, revenge battles share the
  /// same sortie list as the other battle services.
  /// </summary>
  public interface IAllianceService : IBattleSortiedSoldiersData
  {
    /// <summary>
    /// アライアンス加入時に取得する情報をクリアする
    /// </summary>
    void ClearAllianceCache();

    /// <summary>
    /// 新規加入者数を取得する
    /// </summary>
    /// <value>The alliance newest member count.</value>
    int AlliancNewestMemberCount { get; }

    /// <summary>
    /// 申請中の人数を取得する
    /// </summary>
    /// <value>The alliance join application count.</value>
    int AllianceJoinApplicationCount { get; }

    /// <summary>
    /// 訪問者リストを取得する
    /// </summary>
    /// <returns>訪問者リスト</returns>
    IList<ICityVisitor> GetCityVisitorList();

    /// <summary>
    /// 訪問者リストを取得する
    /// </summary>
    /// <param name="callback">リスト</param>
    void GetCityVisitorList(Action<IList<ICityVisitor>> callback);

    /// <summary>
    /// 訪問者の探索回数を取得する
    /// </summary>
    /// <returns></returns>
    int GetCurrentVisitorExploreCount();

    /// <summary>
    /// 訪問者の探索回数の上限を取得する
    /// </summary>
    /// <returns></returns>
    int GetVisitorLimitExplore();

    /// <summary>
    /// アライアンス宝探し依頼の状態を取得
    /// </summary>
    TreasureRequestStatus GetTreasureRequestStatus(PersonVisitor target, bool isClockNow = true);

    /// <summary>
    /// アライアンスを設立
    /// </summary>
    /// <param name="alliance_name">アライアンス名</param>
    /// <param name="public_comment">告知文</param>
    /// <param name="recruit_comment">募集文</param>
    /// <param name="play_style">プレイスタイル</param>
    /// <param name="play_motivation">モチベーション</param>
    /// <param name="is_auto_join">自動加入許可</param>
    /// <param name="is_recruit">募集許可</param>
    /// <param name="country_id">国籍ID</param>
    /// <param name="callback">正常完了</param>
    /// <param name="onAllianceJoined">既にアライアンスに所属済み</param>
    /// <param name="onFunctionLock">機能がとじられている</param>
    void EstablishAlliance(
      string alliance_name, string public_comment, string recruit_comment,
      AlliancePlayStyle play_style, AlliancePlayMotivation play_motivation, bool is_auto_join, bool is_recruit, int country_id,
      Action<PrivateAlliance, IList<AllianceMemberWithPersonInfo>> callback,
      Action onAllianceJoined,
      Action onFunctionLock);

    /// <summary>
    /// アライアンスの解散
    /// </summary>
    /// <param name="callback">正常完了</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNotMasterOfAlliance">アライアンスの元首ではない</param>
    /// <param name="onFunctionLock">機能がとじられている</param>
    void DissolveAlliance(
      Action callback, Action onNotInAlliance, Action onNotMasterOfAlliance, Action onFunctionLock);
    /// <summary>
    /// アライアンスの設定
    /// </summary>
    /// <param name="callback">正常完了</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNotMasterOfAlliance">アライアンスの元首ではない</param>
    /// <param name="onNameShort">アライアンス名が短すぎる</param>
    /// <param name="onNameChangeCoolingDown">アライアンス名の変更間隔が短すぎる</param>
    /// <param name="onNGWord">NGワード</param>
    /// <param name="immediate">変更内容を即時反映させるか</param>
    /// <param name="alliance_name">アライアンス名</param>
    /// <param name="public_comment">告知文</param>
    /// <param name="auto_join">自動加入許可</param>
    /// <param name="alliance_emblem_m_id">紋章ID</param>
    /// <param name="country_id">国籍ID</param>
    void AllianceConfiguration(
      Action callback, Action onNotInAlliance, Action onNotMasterOfAlliance, Action onNameShort, Action onNameChangeCoolingDown, Action onNGWord, bool immediate,
      string alliance_name = null, string public_comment = null, bool? auto_join = null, int? alliance_emblem_m_id = null, int? country_id = null);

    /// <summary>
    /// アライアンス加入への招待
    /// </summary>
    /// <param name="to_person_id">招待先</param>
    /// <param name="callback">正常完了</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onAlreadyJoin">アライアンス加入済み</param>
    /// <param name="onAllianceMaxApplication">申請数が上限に達している</param>
    /// <param name="onAllianceMaxMember">人数上限に達している</param>
    void SendInvite(int to_person_id,
      Action callback, Action onNotInAlliance,
      Action onAlreadyJoin, Action onAllianceMaxApplication, Action onAllianceMaxMember);
    /// <summary>
    /// アライアンス加入の応答
    /// 他人に招待メッセージから加入する如何問わず使用できる
    /// </summary>
    /// <param name="to_alliance_id">招待先アライアンスのアライアンスID</param>
    /// <param name="callback">正常完了</param>
    /// <param name="onAllianceNotFound">招待先のアライアンスが見つからない</param>
    /// <param name="onAllianceMasterTransfer">アライアンス加入申請後に元首譲渡完了を待たなければならない</param>
    /// <param name="onAllianceMaxApplication">アライアンスの申請数が上限に達している</param>
    /// <param name="onAllianceMaxMember">アライアンスの人数上限に達している</param>
    /// <param name="onNoEmbassy">大使館がない</param>
    /// <param name="onTransferCoolingDown">元首譲渡のクールダウン中</param>
    /// <param name="onFunctionLock">機能がとじられている</param>
    void SendJoinApplication(
      long to_alliance_id,
      Action<AllianceJoinAppWithAllianceInfo> callback,
      Action onAllianceNotFound, Action onAllianceMasterTransfer,
      Action onAllianceMaxApplication, Action onAllianceMaxMember, Action onNoEmbassy,
      Action onTransferCoolingDown,
      Action onFunctionLock);

    /// <summary>
    /// アライアンス加入申請の応諾
    /// </summary>
    /// <param name="applicant_id">申請者</param>
    /// <param name="callback">正常完了</param>
    /// <param name="onAllianceApplicationNotFound">申請者の申請が見つからない</param>
    /// <param name="onAllianceMaxMember">アライアンスの人数上限に達している</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNotMasterOfAlliance">アライアンスの元首ではない</param>
    /// <param name="onFunctionLock">機能がとじられている</param>
    void AcceptJoinApplication(
      int applicant_id,
      Action<AllianceMemberWithPersonInfo> callback,
      Action onAllianceApplicationNotFound, Action onAllianceMaxMember,
      Action onNotInAlliance, Action onNotMasterOfAlliance,
      Action onFunctionLock);

    /// <summary>
    /// アライアンス加入申請の拒絶
    /// </summary>
    /// <param name="applicant_id">申請者</param>
    /// <param name="callback">正常完了</param>
    /// <param name="onAllianceApplicationNotFound">申請者の申請が見つからない</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNotMasterOfAlliance">アライアンスの元首ではない</param>
    void RejectJoinApplication(
      int applicant_id,
      Action callback, Action onAllianceApplicationNotFound,
      Action onNotInAlliance, Action onNotMasterOfAlliance);

    /// <summary>
    /// アライアンス加入申請の取り下げ
    /// </summary>
    /// <param name="callback">正常完了</param>
    /// <param name="onAllianceApplicationNotFound">申請者の申請が見つからない</param>
    void WithdrawJoinApplication(
      Action callback, Action onAllianceApplicationNotFound);

    /// <summary>
    /// アライアンス脱退までの残り時間
    /// </summary>
    /// <value>秒</value>
    long CanLeaveRemainTime { get; }

    /// <summary>
    /// アライアンス脱退
    /// </summary>
    /// <param name="callback">正常完了</param>
    /// <param name="onAllianceMasterLeave">元首譲渡が完了していない</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onTransferCoolingDown">元首譲渡のクールダウン中（交代せず強制脱退）</param>
    /// <param name="onFunctionLock">機能がとじられている</param>
    void LeaveAlliance(
      Action callback, Action onAllianceMasterLeave, Action onNotInAlliance, Action onTransferCoolingDown,
      Action onFunctionLock);

    /// <summary>
    /// アライアンスからメンバーを追放
    /// </summary>
    /// <param name="callback">正常完了</param>
    /// <param name="target_person_id">追放対象のメンバー</param>
    /// <param name="onAllianceMemberExpel">自分自身を追放できない</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNotMasterOfAlliance">アライアンスの元首ではない</param>
    /// <param name="onFunctionLock">機能がとじられている</param>
    void ExpelAllianceMember(
      int target_person_id,
      Action callback, Action onAllianceMemberExpel, Action onNotInAlliance, Action onNotMasterOfAlliance,
      Action onFunctionLock);

    /// <summary>
    /// 自分が所属するアライアンスのアライアンス情報を取得する
    /// </summary>
    /// <param name="callback">アライアンス情報</param>
    void GetAllianceInfo(Action<PrivateAlliance, IList<AllianceMemberWithPersonInfo>> callback);
    /// <summary>
    /// 自分が所属するアライアンスのメンバー情報を取得する
    /// </summary>
    /// <param name="callback">メンバーリスト</param>
    void GetAllianceMemberList(Action<IList<AllianceMemberWithPersonInfo>> callback);

    /// <summary>
    /// 任意のアライアンス情報を取得する
    /// </summary>
    /// <param name="id">アライアンスID</param>
    /// <param name="callback">アライアンス情報</param>
    /// <param name="onAllianceNotFound">アライアンスが見つからなかった</param>
    void GetOtherAllianceInfo(long id, Action<OtherAlliance> callback, Action onAllianceNotFound);

    /// <summary>
    /// 任意のアライアンスのメンバー情報を取得する
    /// </summary>
    /// <param name="id">アライアンスID</param>
    /// <param name="callback">メンバー情報リスト</param>
    /// <param name="onAllianceNotFound">アライアンスが見つからなかった</param>
    void GetOtherAllianceMemberInfo(long id, Action<IList<AllianceMemberWithPersonInfo>> callback, Action onAllianceNotFound);

    /// <summary>
    /// 自分のアライアンスの加入申請一覧を取得する
    /// </summary>
    /// <param name="callback">加入申請一覧</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNotMasterOfAlliance">アライアンスの元首ではない</param>
    void GetAllianceJoinApplicationList(Action<IList<AllianceJoinAppWithPersonInfo>> callback, Action onNotInAlliance, Action onNotMasterOfAlliance);

    /// <summary>
    /// 自分が申請中のアライアンスを取得する
    /// </summary>
    /// <returns>申請しているアライアンス情報（なければnull）</returns>
    AllianceJoinAppWithAllianceInfo GetAllianceApplicationFromMe();

    /// <summary>
    /// 国籍一覧を取得する
    /// </summary>
    /// <returns>国籍リスト</returns>
    IList<ICountry> GetCountryList();

    /// <summary>
    /// デフォルトの国籍を取得
    /// </summary>
    /// <returns></returns>
    ICountry GetDefaultCountry();

    /// <summary>
    /// アライアンスの元首を譲渡
    /// </summary>
    /// <param name="callback">正常完了</param>
    /// <param name="target_person_id">新元首の候補者</param>
    /// <param name="onNotAllianceMasterCandidate">新元首の候補者が、その資格を持たない</param>
    /// <param name="onAllianceMemberBanned">新元首の候補者が、BANされている</param>
    /// <param name="onPersonNotFound">新元首の候補者が、見つからない</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNotMasterOfAlliance">アライアンスの元首ではない</param>
    void TransferLeadership(
      int target_person_id,
      Action callback, Action onNotAllianceMasterCandidate, Action onAllianceMemberBanned, Action onPersonNotFound,
      Action onNotInAlliance, Action onNotMasterOfAlliance);

    /// <summary>
    /// 資源からアライアンスポイントの値を算出する
    /// </summary>
    /// <param name="food"></param>
    /// <param name="wood"></param>
    /// <param name="gold"></param>
    /// <param name="stone"></param>
    /// <returns></returns>
    int CalcAlliancePointFromResource(int food = 0, int wood = 0, int gold = 0, int stone = 0);

    /// <summary>
    /// アライアンスに寄付をする
    /// </summary>
    /// <param name="callback">正常完了</param>
    /// <param name="food">寄付する食料</param>
    /// <param name="wood">寄付する木材</param>
    /// <param name="gold">寄付する鉄鋼</param>
    /// <param name="stone">寄付する石材</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNotEnoughResource">資源が足りない</param>
    void ContributeToAlliance(
      Action<PrivateAlliance, IList<AllianceMemberWithPersonInfo>> callback,
      Action onNotInAlliance, Action onNotEnoughResource,
      int food = 0, int wood = 0, int gold = 0, int stone = 0);

    /// <summary>
    /// ギフトログを取得する
    /// </summary>
    /// <param name="callback"></param>
    void GetContributeLogs(Action<IList<IAllianceContributeLog>> callback);

    /// <summary>
    /// ギフト設定可能までの残り時間
    /// </summary>
    /// <value>秒</value>
    long CanScoutConfigRemainTime { get; }

    /// <summary>
    /// ギフト設定を変更する
    /// </summary>
    /// <param name="callback">正常完了</param>
    /// <param name="scout_comment">アライアンス告知文</param>
    /// <param name="play_style">プレイスタイル</param>
    /// <param name="play_motivation">モチベーション</param>
    /// <param name="is_scouting">ギフト状態</param>
    /// <param name="onAllianceScoutCoolingDown">クールタイム中</param>
    /// <param name="onNotInAlliance">ギフト未加入</param>
    /// <param name="onNotMasterOfAlliance">アライアンスの元首ではない</param>
    /// <param name="onCommentShort">アライアンス告知がない</param>
    /// <param name="onNGWord">G名NGワード</param>
    void AllianceScoutConfiguration(
      Action callback, Action onAllianceScoutCoolingDown, Action onNotInAlliance, Action onNotMasterOfAlliance, Action onCommentShort, Action onNGWord,
      bool is_scouting, AlliancePlayStyle? play_style = null, AlliancePlayMotivation? play_motivation = null, string scout_comment = null);

    /// <summary>
    /// 次のアライアンススカウト掲示板を取得する
    /// </summary>
    /// <param name="callback">アライアンス情報</param>
    /// <param name="play_style">プレイスタイル</param>
    /// <param name="play_motivation">モチベーション</param>
    /// <param name="auto_join">自動加入までのタイプ</param>
    void GetNextAllianceScoutBoard(Action<IList<AllianceScoutBoardWithAllianceInfo>> callback,
      AlliancePlayStyle? play_style = null, AlliancePlayMotivation? play_motivation = null, bool? auto_join = null);

    /// <summary>
    /// 最新のアライアンススカウト掲示板を取得する
    /// </summary>
    /// <param name="callback">アライアンス情報</param>
    /// <param name="play_style">プレイスタイル</param>
    /// <param name="play_motivation">モチベーション</param>
    /// <param name="auto_join">自動加入までのタイプ</param>
    void GetLatestAllianceScoutBoard(Action<IList<AllianceScoutBoardWithAllianceInfo>> callback,
      AlliancePlayStyle? play_style = null, AlliancePlayMotivation? play_motivation = null, bool? auto_join = null);

    /// <summary>
    /// 次のアライアンース名に部分一致するギフト検索一覧を取得する
    /// </summary>
    /// <param name="alliance_name">アライアンス名</param>
    /// <param name="callback">アライアンス情報</param>
    void GetNextAllianceScoutByAllianceName(string alliance_name, Action<IList<AllianceScoutBoardWithAllianceInfo>> callback);

    /// <summary>
    /// 最新のアライアンス名に部分一致するギフト検索一覧を取得する
    /// </summary>
    /// <param name="alliance_name">アライアンス名</param>
    /// <param name="callback">アライアンス情報</param>
    void GetLatestAllianceScoutByAllianceName(string alliance_name, Action<IList<AllianceScoutBoardWithAllianceInfo>> callback);

    /// <summary>
    /// アライアンススカウト掲示板の下限にあるかどうか
    /// </summary>
    bool IsAllianceScoutBottomPage { get; }

    /// <summary>
    /// ギフト検索の下限にあるかどうか
    /// </summary>
    bool IsAllianceScoutSearchBottomPage { get; }

    /// <summary>
    /// アライアンス掲示板の未読
    /// </summary>
    int NewBbsPostCount { get; }
    /// <summary>
    /// 戦況報告の未読
    /// </summary>
    int NewActivityPostCount { get; }
    /// <summary>
    /// 掲示板の続きを読み込むか
    /// </summary>
    bool HasNextBbsMessageList { get; }
    /// <summary>
    /// 戦況報告の続きを読み込むか
    /// </summary>
    bool HasNextActivityList { get; }
    /// <summary>
    /// アライアンス掲示板の次のページを取得(上方向)
    /// </summary>
    /// <param name="callback">アライアンス掲示板</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    void GetNextBbsMessageList(Action<IList<AllianceBbs>> callback, Action onNotInAlliance);
    /// <summary>
    /// 戦況報告の次のページを取得(上方向)
    /// </summary>
    /// <param name="callback">戦況報告</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    void GetNextActivityList(Action<IList<AllianceBbs>> callback, Action onNotInAlliance);
    /// <summary>
    /// アライアンス掲示板の最新ページを取得(下方向)
    /// </summary>
    /// <param name="callback">アライアンス掲示板</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    void GetLatestBbsMessageList(Action<IList<AllianceBbs>> callback, Action onNotInAlliance);
    /// <summary>
    /// 戦況報告の最新ページを取得(下方向)
    /// </summary>
    /// <param name="callback">戦況報告</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    void GetLatestActivityList(Action<IList<AllianceBbs>> callback, Action onNotInAlliance);

    /// <summary>
    /// 救援要請がクールダウン中かどうか
    /// </summary>
    /// <returns>クールダウン中ならtrue</returns>
    bool IsAssistRequestCoolingDown();
    /// <summary>
    /// 救援要請に必要な素材があるかどうか
    /// </summary>
    /// <param name="bbs">対象の掲示板メッセージ</param>
    /// <returns>不足なならtrue</returns>
    bool IsAssistResourceEnough(AllianceBbs bbs);
    /// <summary>
    /// 掲示板に新規メッセージを書き込む
    /// </summary>
    /// <param name="message">本文</param>
    /// <param name="callback">アライアンス掲示板</param>
    /// <param name="activity_id">アライアンスの戦況。</param>
    /// <param name="resource">アライアンスで救援が必要な資源。</param>
    /// <param name="onAllianceAssistCoolingDown">アライアンス救援クールタイム</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNGWord">NGワードだった</param>
    /// <param name="onMessageShort">文章が短すぎる</param>
    /// <param name="onMessageLong">文章が長すぎる</param>
    void SendBbsMessage(string message, AllianceActivity activity_id, GameElementType? resource,
      Action<IList<AllianceBbs>> callback, Action onAllianceAssistCoolingDown, Action onNotInAlliance,
      Action onNGWord, Action onMessageShort, Action onMessageLong);
    /// <summary>
    /// 掲示板のメッセージを削除する
    /// </summary>
    /// <param name="bbs">削除するメッセージ</param>
    /// <param name="callback">アライアンス掲示板</param>
    /// <param name="onAllianceBbsNotFound">アライアンス掲示板が見つからない</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    void DeleteBbsMessage(AllianceBbs bbs,
      Action<IList<AllianceBbs>> callback, Action onAllianceBbsNotFound, Action onNotInAlliance);
    /// <summary>
    /// アライアンスのメンバーを救援する
    /// </summary>
    /// <param name="bbs">対象の掲示板メッセージ</param>
    /// <param name="callback">アライアンス掲示板</param>
    /// <param name="onAllianceBbsNotFound">アライアンス掲示板が見つからない</param>
    /// <param name="onAllianceMemberAssisted">アライアンスメンバーは救援ずみ</param>
    /// <param name="onAllianceAssistRequestExpired">アライアンス救援要請の期限が切れている</param>
    /// <param name="onNotAllianceMember">対象の救援者がアライアンスのメンバーでない</param>
    /// <param name="onNotInAlliance">アライアンス未加入</param>
    /// <param name="onNotEnoughResource">資源が足りない</param>
    void AssistAllianceMember(AllianceBbs bbs,
      Action<IList<AllianceBbs>> callback,
      Action onAllianceBbsNotFound,
      Action onAllianceMemberAssisted,
      Action onAllianceAssistRequestExpired,
      Action onNotAllianceMember,
      Action onNotInAlliance,
      Action onNotEnoughResource);
    /// <summary>
    /// アライアンス救援要請が、ゲームサーバーから返却された期限を超えていないか判定
    /// </summary>
    /// <param name="BbsSentAt">アライアンス救援要請の有効期限</param>
    /// <returns>期限が切れていたらtrue</returns>
    bool IsAssistRequestExpired(long BbsSentAt);

    /// <summary>
    /// アライアンスランキングの次のページを取得する（上方向）
    /// </summary>
    /// <param name="callback">アライアンス情報</param>
    void GetNextAllianceRankingPage(Action<IList<OtherAlliance>, int, int> callback);
    /// <summary>
    /// アライアンスランキングの前のページを取得する（下方向）
    /// </summary>
    /// <param name="callback">アライアンス情報</param>
    void GetPrevAllianceRankingPage(Action<IList<OtherAlliance>, int, int> callback);
    /// <summary>
    /// アライアンスランキングの先頭ページを取得する
    /// </summary>
    /// <param name="callback">アライアンス情報</param>
    void GetTopAllianceRankingPage(Action<IList<OtherAlliance>, int, int> callback);
    /// <summary>
    /// アライアンスランキングの自分のページを取得する
    /// </summary>
    /// <param name="callback">アライアンス情報</param>
    void GetMyAllianceRankingPage(Action<IList<OtherAlliance>, int, int> callback);
    /// <summary>
    /// アライアンスランキングの上限にあるかどうか
    /// </summary>
    bool IsAllianceRankingTopPage { get; }
    /// <summary>
    /// アライアンスランキングの下限にあるかどうか
    /// </summary>
    bool IsAllianceRankingBottomPage { get; }

    /// <summary>
    /// ギフト検索件数の上限
    /// </summary>
    int MaxScoutSearchCount { get; }

    /// <summary>
    /// アライアンスの情報が入る
    /// </summary>
    PrivateAlliance MyAlliance { get; }

    /// <summary>
    /// アライアンスのメンバー情報一覧が入る
    /// </summary>
    IList<AllianceMemberWithPersonInfo> MyAllianceMemberList { get; }

    /// <summary>
    /// 大使館があるかどうか
    /// </summary>
    bool HasEmbassy();

    /// <summary>
    /// 何秒後に救援要請を出せるか (負数は出せる状態)
    /// </summary>
    long GetAssistRequestCoolingDown();

    /// <summary>
    /// アライアンス名変更可能な状態かどうか
    /// </summary>
    bool CanRename { get; }

    /// <summary>
    /// アライアンス名変更が可能な残り時間
    /// </summary>
    int CanRenameRemainTime { get; }

    /// <summary>
    /// 未読リベンジの取得
    /// </summary>
    int NewRevengeCount { get; }

    /// <summary>
    /// リベンジ一覧取得
    /// </summary>
    /// <param name="onResponse"></param>
    void GetRevengeList(Action<IList<IAllianceRevengeInformation>> onResponse);

    /// <summary>
    /// リベンジ情報取得
    /// </summary>
    /// <param name="onResponse"></param>
    void LoadRevengeInfo(long revenge_id, Action onResponse);

    /// <summary>
    /// リベンジ情報取得
    /// マーカー座標更新も既読化も必要ない場合
    /// </summary>
    /// <param name="onResponse"></param>
    void LoadRevengeInfoOnly(long revenge_id, Action onResponse);

    /// <summary>
    /// 選択しているマップ情報を取得
    /// </summary>
    BattleMapMaster SelectedMap { get; }

    /// <summary>
    /// リベンジ処理開始
    /// </summary>
    /// <param name="mapId"></param>
    /// <param name="itemMIds"></param>
    /// <param name="onResponse"></param>
    /// <param name="onSoldierNotEnoughError"></param>
    /// <param name="onInBattleError"></param>
    /// <param name="onTimeoutError"></param>
    /// <param name="onRestrictedBattleError"></param>
    /// <param name="onNotInAllianceError"></param>
    void RevengeReportStart(long revenge_id, int mapId, IList<int> itemMIds, Action onResponse, Action onSoldierNotEnoughError, Action onInBattleError, Action onTimeoutError, Action onRestrictedBattleError, Action onNotInAllianceError);

    /// <summary>
    /// リベンジ結果情報を取得する
    /// </summary>
    AllianceRevengeFinishResponse FinishResponse { get; }

    /// <summary>
    /// 攻撃終了
    /// </summary>
    /// <param name="finishType"></param>
    /// <param name="damageRatio"></param>
    /// <param name="onResponse"></param>
    void RevengeReportFinish(BattleFinishReason finishType, long damageRatio, System.Action onResponse);

    /// <summary>
    /// 相手プレイヤーの簡易情報を取得する
    /// </summary>
    AllianceRevengeInfoResponse RevengeInfo { get; }

    /// <summary>
    /// 略奪可能資源を取得
    /// </summary>
    /// <returns></returns>
    ResourceSet GetRevengeResourceSet();

    /// <summary>
    /// リベンジが可能かどうか
    /// リベンジ発生から72時間かつ前回の戦闘から1時間が過ぎている場合はリベンジ禁止を決める
    /// </summary>
    bool CanRevengeBattleStatus { get; }

    /// <summary>
    /// アライアンス機能についての開放条件を確認するクラスのインターフェース取得
    /// </summary>
    IAllianceFunctionControl GetAllianceFunctionControl { get; }
  }
}
