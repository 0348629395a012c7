/*
 * Embassy menu parts that switch between an alliance-creation layout and a joined-alliance layout,
 * based on IsJoinedAlliance as copied from the preload by HomeBuildMenuUI. InitializeCommon hides
 * the description, info node and badge, so normal initialization shows only its own layout's
 * parts. The alliance button uses the same flag to open either the creation dialog or the profile
 * screen. Search and both alliance actions remove this screen before opening the next UI.
 */
using System.Collections.Generic;
using UnityEngine;
using Sisters;
using DataModel;
using Home;

public class HomeEmbassyBuildMenuParts : HomeBuildMenuPartsBase
{
    [SerializeField] UISprite allianceButtonSprite;     //「創設するか同盟画面を開く」のラベル
    [SerializeField] UILabel allianceButtonLabel;       //どちらを表示するかは作成時に切り替わる
    [SerializeField] GameObject allianceBadgeNode;      //同盟画面の場合のみ、通知バッジ表示Nodeを出す

    //作成UIの場合
    [SerializeField] UILabel descriptionLabel;              //説明テキスト部分(同盟に加入していない場合のみ表示)

    //同盟UIの場合
    [SerializeField] GameObject allianceInfoNode;           //同盟情報画面に表示する部分、まとめて非表示にできるように設定
    [SerializeField] UISprite allianceEmblem;               //エンブレム
    [SerializeField] UILabel allianceNameLabel;             //同盟名
    [SerializeField] UILabel allianceLvLabel;               //同盟Lv
    [SerializeField] UILabel allianceMemberCountLabel;      //同盟参加人数

    protected override string BuildingInfoTitleLocalizeKey
    {
        get { return "CITY_BUILDING_MENU_BUILD_TIME"; }
    }

    // テンプレートから呼ばれる用
    public void OnSearchClick()
    {
        // The build menu is removed before the scout board opens, so the two are not stacked.
        UISceneManager.Instance.RemoveScreen();
        BasicAllianceListUI.ShowAllianceScoutBoard();
    }

    public void OnAllianceClick()
    {
        if (IsJoinedAlliance)       //同盟UI表示の場合、参加している同盟画面を開く
        {
            OnShowAllianceProfile();
        }
        else                        //同盟作成UI表示の場合、同盟作成ダイアログを開く
        {
            OnMakeAlliance();
        }
    }

    public void OnShortenClick()
    {
        ExecShorten(ShortenType.Building);
    }

    public override void OnDetailClick()
    {
        OpenDetailWindow<HomeDecorationDetailParts>();
    }

    protected override void InitializeCommon()
    {
        // Base setup runs first; the three nodes are then hidden so each layout starts from a
        // known state.
        base.InitializeCommon();

        //初期化時は非表示状態に再設定
        descriptionLabel.gameObject.SetActive(false);
        allianceInfoNode.SetActive(false);
        allianceBadgeNode.SetActive(false);
    }

    protected override void InitializeBuilding()
    {
        UpdateHandler = CreateUpdateTimeLabelHandler(BuildingStatus.UNDER_CONSTRUCTION);

        base.InitializeBuilding();
    }

    protected override void InitializeNormal()
    {
        //同盟に参加しているかどうか
        if (IsJoinedAlliance)
        {
            //同盟に参加している場合の動作
            InitializeJoined();
        }
        else
        {
            //同盟に参加していない場合の動作
            InitializeNoJoined();
        }

        base.InitializeNormal();
    }

    private void InitializeNoJoined()
    {
        //ボタンラベルに同盟をつくる表記を適応する
        allianceButtonSprite.spriteName = "icon-building-found-alliance";
        // The button label text comes from the UI dictionary by key.
        allianceButtonLabel.text = Model.Instance.D.UIDicMapping.Get("CITY_BUILDING_MENU_MAKE_ALLIANCE_BTN");
        
        //キャンペーンの文言を表示する。
        descriptionLabel.gameObject.SetActive(true);
    }

    private void InitializeJoined()
    {
        //ボタンラベルに同盟を見るボタンの表記を適応する
        allianceButtonSprite.spriteName = "icon-building-alliance";
        allianceButtonLabel.text = Model.Instance.D.UIDicMapping.Get("CITY_BUILDING_MENU_ALLIANCE_BTN");

        //通知バッジ回り
        var allianceService = Model.Instance.D.AllianceService;
        // The badge appears when new board and activity posts add up to more than zero, for
        // example 0 + 2 = 2 shows it.
        int badgeCount = allianceService.NewBbsPostCount + allianceService.NewActivityPostCount;
        allianceBadgeNode.SetActive(0 < badgeCount);

        //同盟情報回り
        Model.Instance.D.AllianceService.GetAllianceInfo((allianceInfo, memberInfo) =>
        {
            allianceNameLabel.text = allianceInfo.Name;
            allianceLvLabel.text = allianceInfo.Level.ToString();
            allianceMemberCountLabel.text = memberInfo.Count.ToString();
            allianceEmblem.spriteName = allianceInfo.CurrentEmblem.graphic;

            allianceInfoNode.SetActive(true);
        });
    }

    private void OnMakeAlliance()
    {
        IAllianceFunctionControl funcCtrl = Model.Instance.D.AllianceService.GetAllianceFunctionControl;
        // A null control object lets creation proceed; only an explicit CanEstablish of false
        // shows the error and keeps this screen open.
        if (funcCtrl != null && funcCtrl.CanEstablish == false)
        {
            BasicAllianceWidget.ShowFunctionCtrlErrorDialog(funcCtrl.ErrorMessage);
            return;
        }

        UISceneManager.Instance.RemoveScreen();
        AllianceEstablishDialog.Show();
    }

    private void OnShowAllianceProfile()
    {
        UISceneManager.Instance.RemoveScreen();

        AllianceProfileCtrl.Show();
    }

    public override object GetTarget()
    {
        // Same five-slot shape as the other parts, with only the first building button filled.
        return new List<object>
        {
            BuildingButtons.Count > 0 ? BuildingButtons[0] : null,
            null,
            null,
            null,
            null,
        };
    }
}
