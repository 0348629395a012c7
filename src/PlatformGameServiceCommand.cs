/*
 * Wraps the platform game service for data linking and achievement reporting. Authentication
 * starts a 20-second watchdog coroutine alongside the service call, and the success and failure
 * callbacks registered in the constructor stop it. On success the player's shared data is loaded,
 * given a GUID passcode if it has none, and passed to OnAuthSuccess with the player identifier. If
 * the watchdog fires first, it can mark authentication as skipped so that late callbacks are
 * ignored. Achievements are reported one at a time, each waiting for the previous one to succeed.
 */
using Sisters;
using System;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Jackpot.Social.GameService;
using UnityEngine;

/// <summary>
/// プラットフォームゲームサービスの処理をまとめたラッパークラス
/// </summary>
public class PlatformGameServiceCommand : DataLinkableServiceCommandBase, IPlatformAchievementService
{
    /// <summary>
    /// Key of the shared-data record that holds the passcode read by LoadSharedData and written by
    /// SaveSharedData.
    /// </summary>
    public const string SharedDataKey = "AoEDataLink";
    public const string PasscodeKey = "passcode";

    private static bool IsAuthenticateSuccess = false;

    /// <summary>
    /// Static, so a skip chosen in the timeout dialog also silences callbacks from any later
    /// instance until ServiceAuthenticate resets it.
    /// </summary>
    private static bool isSkipAuthenticate = false;
    private Coroutine StopAuthCoroutine;
    private GameServiceSharedData SharedData;
    
    /// <summary>
    /// プラットフォームゲームサービスクラスのラップを行う。
    /// </summary>
    public PlatformGameServiceCommand() : base()
    {
        // Registers this instance's callbacks; SocialServiceManager replaces the instance when it
        // reinitializes with force.
        PlatformGameService.Instance.Initialize(_OnSuccessAuth, _OnFailAuth, true, true);
    }

    private static bool IsAlreadyAuthenticated = false;

    public override PrefKey IDPrefKey
    {
        get
        {
            return PrefKey.GOOGLE_PLAY_ID;
        }
    }

    public override DataLinkServiceType ServiceType
    {
        get
        {
            return DataLinkServiceType.google_play;
        }
    }
    
    /// <summary>
    /// [public] プラットフォームゲームサービスにサインインしているか
    /// </summary>
    /// 
    /// <returns>
    /// サインインしていれば<c>true</c>
    /// </returns>
    public bool IsSignedIn
    {
        get
        {
            return PlatformGameService.Instance.IsSignedIn();
        }
    }

    // 認証をスキップしたか
    public bool IsSkipAuthenticate
    {
        get
        {
            return isSkipAuthenticate;
        }
    }
    
    /// <summary>
    /// [派生クラス用] 認証処理
    /// 認証完了時の処理は<code>OnAuthSuccess</code>、
    /// 認証に失敗したときの処理は<code>OnAuthFail()</code>を使うこと
    /// </summary>
    protected override void ServiceAuthenticate()
    {
        isSkipAuthenticate = false;

        // The watchdog starts before Authenticate, so a callback that arrives synchronously can
        // still find it and stop it.
        StopAuthCoroutine = Game.Instance.StartCoroutine(StopAuth());
        PlatformGameService.Instance.Authenticate();
    }

    /// <summary>
    /// 認証時にインディケータ表示が終わらない場合を想定した
    /// 20秒で強制的に認証処理を終わらせるコルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator StopAuth()
    {
        yield return new WaitForSeconds(20);

        // Cleared first so that the auth callbacks do not try to stop a coroutine that has already
        // finished.
        StopAuthCoroutine = null;

        bool isForceNextStep = false;
        StopIndicator();

        // 認証に失敗しており、初期開始ならtrue
        if (DeviceInfo.Instance.PersonId <= 0)
        {
            isForceNextStep = true;
        }

        // 強制的に次のステップへ進める場合
        if (isForceNextStep)
        {
            string msg = "DATA_LINK_TUTORIAL_ERROR_DIALOG_ANDROID_DES";

            UICommonDialog.Show(DMUtility.GetDicMappedString(msg),
            UICommonDialog.ButtonStyle.Negative,
            DMUtility.GetDicMappedString("DATA_LINK_TUTORIAL_ERROR_DIALOG_CANCEL"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("DATA_LINK_TUTORIAL_ERROR_DIALOG_OK"),
            (int index) =>
            {
                // このままinitializeへ進む
                // DLを完了できないユーザはDLを凍結しない方針になった。
                if (index == 0) 
                {
                    // Button 0 continues without authentication: the static flags record a
                    // finished, failed attempt, and the skip flag makes later service callbacks
                    // return early.
                    isSkipAuthenticate = true;
                    IsAlreadyAuthenticated = true;
                    IsAuthenticateSuccess = false;
                    
                    OnAuthFail();
                }
                // Openingに戻りアプリを再起動、リトライ
                else
                {
                    Game.Instance.ChangeScene(SceneName.Opening);
                }
            });
        }
        // 強制的に次のステップへ進めない場合のエラーダイアログの表示を行います
        else
        {
            string msg = "DATA_LINK_FIRST_IOS_ERROR_DIALOG_ANDROID_DES";
            UICommonDialog.Show(DMUtility.GetDicMappedString(msg),
            UICommonDialog.ButtonStyle.Hide, string.Empty,
            (int s) => {});
        }
    }

    /// <summary>
    /// 失敗時のコールバック
    /// </summary>
    /// <param name="error">発生エラー情報</param>
    private void _OnFailAuth(GameServiceError error)
    {
        // Once authentication has been skipped, a late failure must not call OnAuthFail a second
        // time.
        if (isSkipAuthenticate)
        {
            return;
        }

        if (StopAuthCoroutine != null)
        {
            Game.Instance.StopCoroutine(StopAuthCoroutine);
            StopAuthCoroutine = null;
        }

        IsAlreadyAuthenticated = true;
        IsAuthenticateSuccess = false;
        
        OnAuthFail();
    }

    /// <summary>
    /// 成功時のコールバック
    /// </summary>
    private void _OnSuccessAuth()
    {
        if (isSkipAuthenticate)
        {
            return;
        }

        if (StopAuthCoroutine != null)
        {
            Game.Instance.StopCoroutine(StopAuthCoroutine);
            StopAuthCoroutine = null;
        }

        IsAlreadyAuthenticated = true;
        IsAuthenticateSuccess = true;

        // With the ServiceType shown here, this branch loads shared data; the else branch serves
        // only a subclass that overrides ServiceType.
        if (ServiceType == DataLinkServiceType.google_play)
        {
            LoadSharedData();
        }
        else
        {
            OnAuthSuccess(PlatformGameService.Instance.PlayerIdentifier(), null);            
        }
    }
    
    private void LoadSharedData()
    {
        PlatformGameService.Instance.LoadSharedData(
            SharedDataKey,
            (GameServiceSharedData data)
            =>
            {   
                SharedData = data;
                
                // An existing passcode is reused; only a record without one gets a new GUID
                // through SaveSharedData.
                if (data.Dictionary.ContainsKey(PasscodeKey))
                {
                    OnAuthSuccess(PlatformGameService.Instance.PlayerIdentifier(), (string)data.Dictionary[PasscodeKey]);
                }
                else
                {
                    SaveSharedData();
                }
            }, 
            (GameServiceError error)
            =>
            {
                _OnFailAuth(error);
            });
    }
    
    private void SaveSharedData()
    {
        // Relies on SharedData having been set by LoadSharedData's success callback.
        SharedData.Dictionary[PasscodeKey] = Guid.NewGuid().ToString();
        
        SharedData.Save(
            ()
            =>
            {
                OnAuthSuccess(PlatformGameService.Instance.PlayerIdentifier(), (string)SharedData.Dictionary[PasscodeKey]);
            }, 
            (GameServiceError error)
            =>
            {
                // A save failure goes through the same path as an authentication failure.
                _OnFailAuth(error);
            });
    }

    /// <summary>
    /// [派生クラス用] サインアウト処理を行う
    /// </summary>
    protected override void ServiceLogOut()
    {
        if (ServiceType == DataLinkServiceType.google_play)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        }
    }
    /// <summary>
    /// [DM interface] アチーブメントを解除する
    /// </summary>
    /// <param name="masters">解除対象のアチーブメントマスタリスト</param>
    /// <param name="onFinish">通信結果を受け取るコールバック。送信に成功したIDのリストを返す</param>
    public void UnlockAchievement(IList<AchievementMaster> masters, System.Action<List<int>> onFinish)
    {
        // Without a data link nothing is reported and onFinish is not called.
        if (IsPersonDataLinked)
        {
            UnlockAchievementAt(0, masters, onFinish, new List<int>());
        }
    }

    private void UnlockAchievementAt(int position, IList<AchievementMaster> masters, System.Action<List<int>> onFinish, List<int> reportedIds)
    {
        // End of the chain: after the last master, or at once for an empty list, onFinish receives
        // every ID reported so far.
        if (position >= masters.Count)
        {
            onFinish(reportedIds);
            return;
        }

        AchievementMaster master = masters[position];
        int achievementId = master.achievement_m_id;
        string googlePlayId = master.google_play_id;

        ReportAchievementContext
            .CreateUnlockContext(googlePlayId)
            .OnSuccessReport (()=>
            {
                reportedIds.Add(achievementId);
                // Recursion happens only from the success callback, so the reports run strictly in
                // order.
                UnlockAchievementAt(position + 1, masters, onFinish, reportedIds);
            })
            .OnFailureReport(error =>
            {
                // The first failure ends the chain: with three masters and a failure on the
                // second, onFinish receives only the first ID.
                onFinish(reportedIds);
            })
            .Execute();
    }
}
