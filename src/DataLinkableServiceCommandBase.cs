/*
 * Runs one external-service account link from sign-in to a linked person record on the server,
 * driven by subclasses that supply the sign-in and sign-out. A subclass's ServiceAuthenticate must
 * end in OnAuthSuccess or OnAuthFail; DataLink then either confirms an existing link, checks an
 * unregistered device, or asks the server to link and opens confirm dialogs on a conflict. Each
 * outcome ends in OnLinkSuccess, Fail, OnTransferSuccess or OnOverwriteSuccess, which clear the
 * running flag, with the linked ID stored in PlayerPrefs on success. The running and
 * isShowIndicator flags are shared across these callbacks so one flow runs at a time and the
 * loading indicator is started and stopped once.
 */
using System;
using Sisters;
using DataModelImplements;

public abstract class DataLinkableServiceCommandBase
{
    public bool IsPersonDataLinked
    {
        get
        {
            // True only when this device has a person, the server-side service reports the link,
            // and the ID signed in now equals the one stored locally; after Unlink, ServiceID is
            // null and this turns false.
            return DeviceInfo.Instance.PersonId > 0
                && Model.Instance.D.DataLinkService.IsPersonDataLinked(ServiceType)
                && ServiceID == LinkedServiceID;
        }
    }

    public string ServiceID { get; private set; }
    public string Passcode { get; private set; }

    public string LinkedServiceID
    {
        get { return PlayerPrefs.GetString(IDPrefKey); }
        // Saved right away so the stored ID survives the relaunch or reboot that follows a
        // transfer or overwrite.
        private set
        {
            PlayerPrefs.SetString(IDPrefKey, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Built in OnAuthSuccess; the later Check, Link, Overwrite and Transfer calls all send this
    /// object.
    /// </summary>
    public PersonDataLink LinkedData;

    private Action onFinish;
    private Action onTransferred;
    private bool running;
    private bool isShowIndicator;

    public abstract PrefKey IDPrefKey { get; }
    public abstract Sisters.DataLinkServiceType ServiceType { get; }

    protected abstract void ServiceAuthenticate();
    protected abstract void ServiceLogOut();

    /// <summary>
    /// Clears both flags without stopping a shown indicator, so an interrupted flow can be
    /// restarted.
    /// </summary>
    public void ResetFlag()
    {
        this.running = false;
        this.isShowIndicator = false;
    }

    /// <summary>
    /// The callbacks are replaced before the running check, so a second call during a flow gets its
    /// onFinish run at once and cleared, and the first flow's later Finish finds nothing to call.
    /// </summary>
    public void Authenticate(Action onFinish, Action onTransferred, bool isSyncronized)
    {
        this.onFinish = onFinish;
        this.onTransferred = onTransferred;

        if (running)
        {
            Finish();
        }
        else
        {
            running = true;

            // A null ServiceID means no sign-in yet in this instance; otherwise the earlier ID and
            // LinkedData are reused without signing in again.
            if (ServiceID == null)
            {
                // The indicator here is optional; DataLink starts it anyway if a server round trip
                // is needed.
                if (isSyncronized)
                {
                    StartIndicator();
                }
                ServiceAuthenticate();
            }
            else
            {
                DataLink();
            }
        }
    }

    public void Unlink(Action OnSuccess)
    {
        // ServiceID is cleared only after the server unlink succeeds, so the next Authenticate
        // signs in again.
        Model.Instance.D.DataLinkService.Unlink(ServiceType, () =>
        {
            ServiceLogOut();
            ServiceID = null;
            OnSuccess();
        });
    }

    protected void OnAuthSuccess(string serviceID, string passcode)
    {
        ServiceID = serviceID;
        Passcode = passcode;
        LinkedData = new PersonDataLink(ServiceType, ServiceID, passcode);
        DataLink();
    }

    protected void OnAuthFail()
    {
        Fail();
    }

    private void DataLink()
    {
        if (IsPersonDataLinked)
        {
            OnLinkSuccess();
            Model.Instance.D.DataLinkService.AchieveAll();
        }
        else
        {
            StartIndicator();
            // A device without a person only checks the link; an existing account found that way
            // is copied through OnTransferAccepted.
            if (DeviceInfo.Instance.PersonId <= 0)
            {
                DataModelImplements.DataLinkService.Check(LinkedData, OnLinkSuccess, OnTransferAccepted);
            }
            else
            {
                // 機種変更で別端末からデータ連携を行おうとした。
                Model.Instance.D.DataLinkService.Link(LinkedData, false, OnLinkSuccess, (LinkedPerson linkedPerson) =>
                {
                    OnOverwriteRequired(linkedPerson);
                });
            }
        }
    }

    /// <summary>
    /// The indicator is stopped first because the dialog waits for the user. Cancelling either
    /// follow-up dialog reopens this one, so the user loops here until choosing overwrite or
    /// relink.
    /// </summary>
    private void OnOverwriteRequired(LinkedPerson linkedPerson)
    {
        // データ連携で別データを検出
        // データ連携を上書きするか確認
        StopIndicator();
        LinkDeviceConfirmDialog.Show(linkedPerson.id, linkedPerson.name, linkedPerson.level,
            () =>
            {
                OnOverwriteConfirm(linkedPerson, () =>
                {
                    OnOverwriteRequired(linkedPerson);
                });
            },
            () =>
            {
                // リンク解除を行うためのユーザー確認
                OnRelinkConfirm(() =>
                {
                    OnOverwriteRequired(linkedPerson);
                });
            });
    }

    private void OnOverwriteConfirm(LinkedPerson linkedPerson, System.Action onCancel)
    {
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("DATA_LINK_OVERWRITE_CONFIRM"),
            UICommonDialog.ButtonStyle.Negative,
            DMUtility.GetDicMappedString("DATA_LINK_OVERWRITE_CONFIRM_NO"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("DATA_LINK_OVERWRITE_CONFIRM_YES"),
            (index) =>
            {
                // Index 1 is the second button given, the YES label; any other index counts as
                // cancel.
                if (index == 1)
                {
                    OnOverwriteAccepted(linkedPerson);
                }
                else
                {
                    onCancel();
                }
            });
    }

    private void OnRelinkConfirm(System.Action onCancel)
    {
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("DATA_LINK_OVERWRITE_DELETE_CONFIRM"),
            UICommonDialog.ButtonStyle.Negative,
            DMUtility.GetDicMappedString("DATA_LINK_OVERWRITE_DELETE_CONFIRM_NO"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("DATA_LINK_OVERWRITE_DELETE_CONFIRM_YES"),
            (index) =>
            {
                if (index == 1)
                {
                    OnRelinkAccepted();
                }
                else
                {
                    onCancel();
                }
            });
    }

    /// <summary>
    /// The server account found for this service is copied onto the device, which ends in a
    /// relaunch.
    /// </summary>
    private void OnTransferAccepted(LinkedPerson linkedPerson)
    {
        // ユーザー情報をコピー
        StartIndicator();
        var accountService = new AccountService();
        accountService.Transfer(OnTransferSuccess, LinkedData, linkedPerson);
    }

    private void OnOverwriteAccepted(LinkedPerson linkedPerson)
    {
        // データ連携情報の上書きを指示
        StartIndicator();
        // The copy starts only after the overwrite succeeds, and ends in OnOverwriteSuccess
        // instead of the transfer path.
        Model.Instance.D.DataLinkService.Overwrite(LinkedData, linkedPerson.id, () =>
        {

            // ユーザー情報をコピー
            var accountService = new AccountService();
            accountService.Transfer(OnOverwriteSuccess, LinkedData, linkedPerson);
        });
    }

    private void OnRelinkAccepted()
    {
        // 強制的にリンク
        StartIndicator();
        // Passing true forces the link; if the server still returns a conflicting person, the flow
        // fails instead of asking again.
        Model.Instance.D.DataLinkService.Link(LinkedData, true, OnLinkSuccess, (LinkedPerson linkedPerson) =>
        {
            Fail();
        });
    }

    private void OnTransferSuccess()
    {
        this.running = false;
        // 連携情報をローカルに反映
        this.LinkedServiceID = ServiceID;
        // アプリ再起動をかける
        StopIndicator();

        // The game is relaunched; onTransferred runs once after loading finishes and onFinish is
        // not called on this path.
        Game.Instance.Launcher.Launch(
            UISceneManager.Instance.WaitForLoadingFinish(() =>
            {
                if (onTransferred != null)
                {
                    onTransferred();
                    onTransferred = null;
                }
            })
        );
    }

    private void OnOverwriteSuccess()
    {
        this.running = false;
        // 連携情報をローカルに反映
        this.LinkedServiceID = ServiceID;
        // 再起動案内
        StopIndicator();
        UICommonDialog.Show(
            DMUtility.GetDicMappedString("START_UP_GAME_RELOAD_CONFIRM"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("START_UP_GAME_RELOAD_CONFIRM_OK"),
            (i) =>
            {
                // The dialog has one button, so any answer reboots and onFinish is not called.
                RebootController.Execute(true);
            });
    }

    private void OnLinkSuccess()
    {
        this.running = false;
        // 連携情報をローカルに反映
        this.LinkedServiceID = ServiceID;
        // 後続処理へ
        Finish();
    }

    private void Fail()
    {
        this.running = false;
        Finish();
    }

    /// <summary>
    /// Does not clear running; the callers that end a flow clear it before calling this.
    /// </summary>
    private void Finish()
    {
        StopIndicator();
        if (onFinish != null)
        {
            onFinish();
            onFinish = null;
        }
    }

    protected void StopIndicator()
    {
        if (isShowIndicator)
        {
            isShowIndicator = false;
            UISceneManager.StopIndicator();
        }
    }

    /// <summary>
    /// The flag keeps repeated starts from stacking, so one StopIndicator hides it.
    /// </summary>
    private void StartIndicator()
    {
        if (!isShowIndicator)
        {
            isShowIndicator = true;
            UISceneManager.StartIndicator(true);
        }
    }
}
