/*
 * Single view of the local player: profile, SNS binding, push settings, title and tier display
 * data, resources and currencies. Read-only properties describe current state. Asynchronous
 * methods change profile, language, login binding, icon hero or tutorial state, and report back
 * through System.Action callbacks.
 */
using Sisters;
using System.Collections.Generic;

namespace DataModel
{
    public interface IPlayerService
    {
        int ID { get; }
        string Name { get; }
        int Level { get; }
        string IconGraphic { get; }
        int IconHeroMID { get; }
        int HeroLevelMID { get; }
        int TitleID { get; }
        int MainCivilizationID { get; }
        long LastLoginAt { get; }
        long LastRenamedAt { get; }
        SnsType SnsType { get; }
        TutorialProgress TutorialProgress { get; }
        string SnsID { get; }
        string SnsToken { get; }
        /// <summary>
        /// HasObjectId and HasDeviceToken let callers check presence before using ObjectId and
        /// DeviceToken.
        /// </summary>
        bool RemotePushOn { get; }
        string DeviceToken { get; }
        string ObjectId { get; }
        bool HasObjectId { get; }
        bool HasDeviceToken { get; }

        int Exp { get; } // 次のレベルまでの残り経験値

        int NextExp { get; }
        int CivilizationPoint { get; }
        /// <summary>
        /// Nullable, so callers must handle the case where no change time is held.
        /// </summary>
        long? ChangedCivilizationAt { get; }

        LanguageCode Language { get; }

        /// <summary>
        /// These title IDs are the kind that IsTitleRead and SetTitleRead take.
        /// </summary>
        IList<int> OwningTitleMId { get; }
        /// <summary>
        /// TitleName through TitleLargeIconSpriteName give text and sprites for the displayed
        /// title. Only TitleBackgroundSpriteName is documented as null when no title is held.
        /// </summary>
        string TitleName { get; }
        string TitleText { get; }
        string TitleIconSpriteName { get; }
        string TitleLargeIconSpriteName { get; }

        /// <summary>
        /// 称号を持っていない時はnull
        /// </summary>
        string TitleBackgroundSpriteName { get; }

        /// <summary>
        /// 所有している称号のリストを返す
        /// </summary>
        IList<PersonTitleMaster> OwningTitles { get;}

        /// <summary>
        /// 名誉ポイントを返す
        /// </summary>
        int HonorPoints { get; }

        int MatchingChangedCounter { get; }

        /// <summary>
        /// TierInformation groups tier data. The Tier properties below give text and sprites at
        /// several sizes for display.
        /// </summary>
        ITierInformation TierInformation { get; }

        /// <summary>
        /// TireClassMId is spelled as declared, and implementers must match that name exactly.
        /// </summary>
        int TireClassMId { get; }

        string TierText { get; }

        string TierSpriteName { get; }

        string TierLargeSpriteName { get; }

        string TierIconSpriteName { get; }

        string TierLargeIconSpriteName { get; }

        /// <summary>
        /// TierClassNumber is a string, so callers display it rather than calculate with it.
        /// </summary>
        string TierClassNumber { get; }

        /// <summary>
        /// 資源生産量/周期のランクボーナス値
        /// </summary>
        int TierResourcesBonus { get; }

        /// <summary>
        /// 次にリネーム可能になるまでの残り秒数
        /// </summary>
        long RemainingSecondsUntilRenamable { get; }

        /// <summary>
        /// チュートリアルがクリア済みかどうか
        /// ・TutorialProgress.ESTABLISH以上に達していたらtrueを返す
        /// ・それ以外はfalseを返す
        /// </summary>
        bool IsTutorialClear { get; }

        /// <summary>
        /// 研究のチュートリアル完了状態
        /// (情報パネルの研究の吹き出しを出す必要が有るかどうか)
        /// trueの時 = 平原->山岳、突撃研究をしていない
        /// falseの時 = それ以外
        /// </summary>
        bool IsReadyTechnologyTutorial { get; }

        /// <summary>
        /// Both take a title master ID, such as one listed in OwningTitleMId.
        /// </summary>
        bool IsTitleRead(int titleMId);
        void SetTitleRead(int titleMId);
        bool ExistNewTitle { get; }

        /// <summary>
        /// Resource totals are plain ints, while GetStatusBuyResource and BuyResource work with a
        /// ResourceSet instead.
        /// </summary>
        int Food { get; }
        int Wood { get; }
        int Stone { get; }
        int Gold { get; }

        /// <summary>
        /// Currency balances are held as ints alongside the resources.
        /// </summary>
        int VirtualMoney { get; }
        int SocialPoint { get; }
        int ProofPoint { get; }

        /// <summary>
        /// 同時建設数
        /// </summary>
        int SameTimeBuildNum { get; }

        /// <summary>
        /// プレイヤーが合成でモーションを持っている武将マスタの一覧
        /// </summary>
        IList<int> KnownHeroMIds { get; set; }

        /// <summary>
        /// 成人確認が必要かどうか
        /// </summary>
        bool IsAdultConfirmRequired { get; }

        /// <summary>
        /// プレイヤー名と表示する称号を変更。
        /// 呼び出すと、ローカルのpersonとbackupを更新する。
        /// </summary>
        /// <param name="name">新しい名前。nullなら、今の名前のままで更新しない。</param>
        /// <param name="titleMId">更新する称号ID。nullなら今の表示称号のままで更新しない。</param>
        void UpdateProfile(string name, int? titleMId, System.Action callback);

        /// <summary>
        /// プレイヤー名が変更できるかどうか
        /// </summary>
        bool CanUpdateName();

        /// <summary>
        /// 文明ポイントの獲得値のチェック
        /// </summary>
        int GetObtainedCivilizationPointByLevel(int before, int after);

        /// <summary>
        /// 指定したSNSでログインする
        /// </summary>
        void LoginSns(SnsType snsType, System.Action callback);

        /// <summary>
        /// ログイン情報をリセットしゲストにする
        /// </summary>
        void UnbindSns(System.Action callback);

        /// <summary>
        /// 選択した言語を更新する
        /// </summary>
        void UpdateLanguage(LanguageCode selectedLanguage, System.Action callback);

        /// <summary>
        /// プッシュ通知ON/OFF
        /// OFFの場合、端末トークン、オブジェクトIDはクリアされます
        /// </summary>
        void UpdateRemotePushNotification(bool remotePushOn, string deviceToken, string objectId, System.Action callback);

        /// <summary>
        /// 他プレイヤーの情報を取得（onNotFound は nullable）
        /// </summary>
        void GetProfile(int personID, System.Action<OtherPerson, OtherAlliance, InviteInfo, IArenaPersonInfo> callback, System.Action onNotFound);

        /// <summary>
        /// Unlike GetProfile, this lookup by SNS ID takes no not-found callback and returns only
        /// the person and alliance.
        /// </summary>
        void GetProfileBySns(SnsType snsType, string snsID, System.Action<OtherPerson, OtherAlliance> callback);

        /// <summary> リストを元にソーシャルフレンドの情報を取得</summary>
        void GetPersonsBySnsList(SnsType snsType, List<string> snsIDs, System.Action<List<SnsPerson>> callback);

        /// <summary>
        /// チュートリアルを終える処理
        /// </summary>
        void EndTutorial(System.Action<IList<ITutorialReward>> callback);

        /// <summary>
        /// 現在プレイヤーが保持している資源の値の状態
        /// </summary>
        BuyResourceStatus GetStatusBuyResource(ResourceSet resource);

        /// <summary>
        /// バックアップ用の資源使用
        /// </summary>
        void BuyResource(ResourceSet resource);

        /// <summary>
        ///  端末のパフォーマンス情報
        /// </summary>
        bool IsHighQualityDevice(string person_device);


        /// <summary>
        /// アイコンの武将を変更
        /// </summary>
        void UpdateIconHero(IHero hero, System.Action<OtherPerson> callback);

        /// <summary>
        /// プレイヤー所持武将リスト返す
        /// </summary>
        /// <returns></returns>
        IList<IHero> GetKnownHeroes();
    }
}
