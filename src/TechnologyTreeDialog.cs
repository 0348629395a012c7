/*
 * Fills the detail dialog for a technology that is not yet unlocked, listing its unlock conditions
 * and whether each one is met. SetDialogData hides every condition group, then SetCondition picks
 * the groups for the technology's kind (campaign, age-triggered, or point-based with optional
 * civilization and age rules) and sets labels, check marks and the point row's position before the
 * base dialog takes over. Chosen groups are collected in needToDisplayList and activated only in
 * OnDialogScaleFinish: first transparent, then made opaque with the table repositioned one frame
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Sisters;
using DataModel;

/// <summary>
/// テクノロジーダイアログクラス：解放済み以外
/// </summary>
public class TechnologyTreeDialog : TechnologyTreeDialogBase
{
    /// <summary>文字列表示</summary>
    [SerializeField]
    private UILabel pointLabel;
    /// <summary>文字列表示：文明</summary>
    [SerializeField]
    private UILabel unlockAssignedLabel;
    /// <summary>文字列表示：文明外</summary>
    [SerializeField]
    private UILabel unlockUnassignedLabel;
    /// <summary>文字列表示：キャンペーン</summary>
    [SerializeField]
    private UILabel unlockCampaignLabel;

    /// <summary>アンロック条件文明文字配列</summary>
    [SerializeField]
    private List<UILabel> civiLabelList;
    /// <summary>アンロック条件文明アイコン配列</summary>
    [SerializeField]
    private List<UISprite> civiIconList;

    /// <summary>チェックマーク：文明点</summary>
    [SerializeField]
    private UISprite checkTechPoint;
    /// <summary>チェックマーク：文明</summary>
    [SerializeField]
    private UISprite checkAssigned;
    /// <summary>チェックマーク（文明文字なし）</summary>
    [SerializeField]
    private UISprite checkUnassigned;
    /// <summary>チェックマーク：キャンペーン</summary>
    [SerializeField]
    private UISprite checkCampaign;

    /// <summary>文明文字オブジェクト群</summary>
    [SerializeField]
    private List<GameObject> civiList;

    /// <summary>その他文字列**兄弟GameObject</summary>
    [SerializeField]
    private GameObject parentTechPoint;
    /// <summary>文明の文字列**兄弟GameObject</summary>
    [SerializeField]
    private GameObject parentAssigned;
    /// <summary>文明**は紀元文字列**兄弟GameObject</summary>
    [SerializeField]
    private GameObject parentUnassigned;
    /// <summary>キャンペーン文字列の兄弟GameObject</summary>
    [SerializeField]
    private GameObject parentCampaign;

    /// <summary>
    /// The table holding the condition rows; it is repositioned one frame after the rows are
    /// activated.
    /// </summary>
    [SerializeField]
    private UITable technologyPointTable;

    /// <summary>表示対象のGameObject一覧（NGUIの更新用）</summary>
    private List<GameObject> needToDisplayList = new List<GameObject>();
    /// <summary>
    /// ダイアログを生成
    /// </summary>
    /// <param name="techIconTransform">配置する下地の情報</param>
    /// <param name="yOffset">表示する際に配置を補正する値</param>
    /// <param name="tech">配置する下地の情報</param>
    public override void SetDialogData(Transform techIconTransform, int yOffset, ITechnology tech)
    {
        // Unlocked technologies are refused, because TechnologyTreeCtrl sends them to the unlock
        // dialog.
        if (tech.UnlockStatus == TechnologyUnlockStatus.ALREADY_UNLOCKED)
        {
            throw new UnityException("already unlocked!");
        }
        // The dialog comes from ResourceManager.Spawn and is returned with Unspawn, so content
        // from an earlier technology is cleared before the new one is set.
        ResetContent();
        SetCondition(tech);

        // The base class is called only after the content is prepared.
        base.SetDialogData(techIconTransform, yOffset, tech);
    }

    /// <summary>
    /// ダイアログを生成完了時処理
    /// </summary>
    public override void OnDialogScaleFinish()
    {
        base.OnDialogScaleFinish();
        // Rows are activated at zero alpha so they stay invisible until the table has been laid
        // out.
        foreach (var go in needToDisplayList)
        {
            go.SetActive(true);
            var rect = go.GetComponent<UIRect>();
            if (rect != null)
            {
                rect.alpha = 0f;
            }
        }

        Game.Instance.Launcher.Launch(delayReposition());
    }

    private System.Collections.IEnumerator delayReposition()
    {
        // Waits one frame, then shows the rows and asks the table to reposition them.
        yield return null;
        foreach (var go in needToDisplayList)
        {
            var rect = go.GetComponent<UIRect>();
            if (rect != null)
            {
                rect.alpha = 1f;
            }
        }
        technologyPointTable.repositionNow = true;
    }
    /////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 表示内容のリセット
    /// </summary>
    private void ResetContent()
    {
        needToDisplayList.Clear();

        parentTechPoint.SetActive(false);
        parentAssigned.SetActive(false);
        parentUnassigned.SetActive(false);
        parentCampaign.SetActive(false);

        SetCheckIcon(checkTechPoint, false);
        SetCheckIcon(checkAssigned, false);
        SetCheckIcon(checkUnassigned, false);
        SetCheckIcon(checkCampaign, false);

        for (int i = 0, imax = civiList.Count; i < imax; i++)
        {
            civiList[i].SetActive(false);
        }
    }
    /// <summary>
    /// 表示内容を設定
    /// </summary>
    /// <param name="tech">情報</param>
    private void SetCondition(ITechnology tech)
    {
        // Campaign and age-triggered technologies return early and show only their own group. In
        // every check below, a mark is shown when the status flag is absent: a status containing
        // UNLOCK_CAMPAIGN gives a dot.
        if (tech.IsCampaignTechnology)
        {
            var scenario = tech.CampaignScenario;
            if (scenario == null)
            {
                throw new System.Exception("technology campaign is not found...");
            }
            var difficulty = scenario.Status.Value;
            unlockCampaignLabel.text = string.Format(DMUtility.GetDicMappedString("TECHNOLOGY_TREE_DIALOG_SCENARIO_TRIGGER"), scenario.Subject, DMUtility.ToLocalizedString(difficulty));
            //キャンペーンチェックを規定値に
            SetCheckIcon(checkCampaign, (tech.UnlockStatus & TechnologyUnlockStatus.UNLOCK_CAMPAIGN) != TechnologyUnlockStatus.UNLOCK_CAMPAIGN);
            needToDisplayList.Add(parentCampaign);

            // The point row is positioned even though it stays hidden in this branch.
            parentTechPoint.transform.localPosition = new Vector3(0, 52, 0);
            return;
        }
        if (tech.IsAgeUnlockTechnology)
        {
            //年代文字列を挿入
            unlockUnassignedLabel.text = string.Format(DMUtility.GetDicMappedString("TECHNOLOGY_TREE_DIALOG_AGE_TRIGGER"), DMUtility.AgeToRomanNum(tech.Age));
            // The age check is shown when INSUFFICIENT_AGE_AUTO is absent from the status.
            SetCheckIcon(checkUnassigned, (tech.UnlockStatus & TechnologyUnlockStatus.INSUFFICIENT_AGE_AUTO) != TechnologyUnlockStatus.INSUFFICIENT_AGE_AUTO);
            needToDisplayList.Add(parentUnassigned);
            parentTechPoint.transform.localPosition = new Vector3(0, 52, 0);
            return;
        }

        // For ordinary technologies the civilization-point row is always shown, with a check when
        // points are not short.
        pointLabel.text = tech.CivilizationPointToUnlock.ToString();
        needToDisplayList.Add(parentTechPoint);

        SetCheckIcon(checkTechPoint, (tech.UnlockStatus & TechnologyUnlockStatus.CIVILIZATION_POINT_SHORTAGE) != TechnologyUnlockStatus.CIVILIZATION_POINT_SHORTAGE);

        //獲得済みの場合は文明・**炊・年代は非表示
        if (tech.IsEverUnlocked)
        {
            //アイコンの**置を調整
            parentTechPoint.transform.localPosition = new Vector3(0, 21, 0);
        }
        else
        {   
            // Technologies for all civilizations show one combined line; age 1 uses a fixed string
            // and other ages insert the roman numeral.
            if (tech.IsBelongsToAllCivilizations)
            {//文明設定がall civilization
                if (tech.Age == 1)
                {//ageが1の場合は全文明にしか文字列が表示されない
                    unlockUnassignedLabel.text = DMUtility.GetDicMappedString("TECHNOLOGY_TREE_DIALOG_ALL_CIV_AGE_1");
                }
                else
                {
                    unlockUnassignedLabel.text = string.Format(DMUtility.GetDicMappedString("TECHNOLOGY_TREE_DIALOG_ALL_CIV_AGE"), DMUtility.AgeToRomanNum(tech.Age));                
                }
                needToDisplayList.Add(parentUnassigned);

                // Both the civilization and the age requirement must be met for the check to
                // appear.
                SetCheckIcon(checkUnassigned, (tech.UnlockStatus & TechnologyUnlockStatus.CIVILIZATION_DISCREPANCY) != TechnologyUnlockStatus.CIVILIZATION_DISCREPANCY
                             &&
                             (tech.UnlockStatus & TechnologyUnlockStatus.INSUFFICIENT_AGE) != TechnologyUnlockStatus.INSUFFICIENT_AGE);
                //アイコンの**置を調整
                parentTechPoint.transform.localPosition = new Vector3(0, 21, 0);
            }
            else
            { //文明設定がall civilization以外は必要文明と年代を表示
                //年代文字列を挿入
                unlockAssignedLabel.text = string.Format(DMUtility.GetDicMappedString("TECHNOLOGY_TREE_DIALOG_CIV_AGE"), DMUtility.AgeToRomanNum(tech.Age));



                // Slots are filled only up to civiList.Count, but targetIndex keeps counting, so
                // it ends equal to the civilization count; civiIconList and civiLabelList are
                // indexed with it too. With six civilizations and five slots, five are shown and
                // the point row moves to 52; with three it goes to 36.
                var techCivilizationMaster = tech.BelongsToCivilizationMasters;
                //設定文明分だけ文字を表示する。
                int targetIndex = 0;
                for (int i = 0, imax = techCivilizationMaster.Count; i < imax; i++)
                {
                    if (targetIndex < civiList.Count)
                    {
                        CivilizationMaster civilizationMaster = techCivilizationMaster[i];
                        needToDisplayList.Add(civiList[targetIndex]);
                        civiIconList[targetIndex].spriteName = DMUtility.CivilizationToIconName(civilizationMaster.ID);
                        civiLabelList[targetIndex].text = civilizationMaster.Name;
                    }
                    targetIndex++;
                }

                //アンロック条件が満たされているのかチェック
                needToDisplayList.Add(parentAssigned.gameObject);
                SetCheckIcon(checkAssigned, (tech.UnlockStatus & TechnologyUnlockStatus.CIVILIZATION_DISCREPANCY) != TechnologyUnlockStatus.CIVILIZATION_DISCREPANCY
                             &&
                             (tech.UnlockStatus & TechnologyUnlockStatus.INSUFFICIENT_AGE) != TechnologyUnlockStatus.INSUFFICIENT_AGE);

                //アイコンの**置を調整
                parentTechPoint.transform.localPosition = new Vector3(0, targetIndex > 4 ? 52 : 36, 0);
            }
        }
    }

    /// <summary>
    /// チェックアイコンのフラグを設定
    /// </summary>
    private void SetCheckIcon(UISprite target,bool isCheck)
    {
        // True shows the check sprite; false shows the dot sprite.
        target.spriteName = isCheck ? "icon-check" : "icon-dot";
    }

}
