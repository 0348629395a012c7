/*
 * Shows a full-screen effect when the player's current civilization advances an age. It fills the
 * title, description, icon and background, and lists each of the civilization's effects with its
 * previous-age and current-age values. It then plays tweens and accepts a tap to close once the
 * fades end. AgeAdvancedEffectSpawner creates the prefab under the UI root and stretches it to all
 * four edges; the caller then calls Setup, which registers the single Instance that OnClick and
 * OnDestroy clear. On close, if the current civilization is the only one at the maximum age, the
 * garrison and building unlock dialogs run in turn before HandleUnspawn fires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataModel;

public class AgeAdvancedEffect : MonoBehaviour {

    /// <summary>
    /// Set by Setup and cleared by OnClick and OnDestroy; a second Setup while it is set throws.
    /// </summary>
    public static AgeAdvancedEffect Instance;
    /// <summary>
    /// Invoked after the effect closes and any unlock dialogs finish, then nulled so the same
    /// handlers cannot fire again.
    /// </summary>
    public event Action HandleUnspawn;

    public void Setup() {
        if (Instance != null) {
            throw new UnityException("Already exist AgeAdvancedEffect.");
        }

        Instance = this;

        this.civilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
        this.showTechnologyUnlock = false;

        // Unlock dialogs are needed only when the current civilization is the first to reach the
        // top age. Example: maxAge 3 with the current civilization at age 3; if one other
        // civilization is also at age 3 the count is 2 and no dialogs show. If maxAge is 1 the
        // check is skipped.
        int maxAge = Model.Instance.D.City.PlayerCivilization.MaxAge;
        if (maxAge > 1 && civilization.Age == maxAge) {
            int civCntInTheAge = 0;
            foreach (ICivilization civ in Model.Instance.D.City.PlayerCivilization.GetPlayerCivilizationList(CivilizationSortType.NO_SORT)) {
                if (civ.Age == maxAge) {
                    ++civCntInTheAge;
                }
            }
            this.showTechnologyUnlock |= civCntInTheAge == 1;
        }

        // The title is the mapped text, a space and the age as a Roman numeral; the description's
        // {0} placeholder gets the same numeral.
        titleLabel.text = DMUtility.GetDicMappedString(TitleFormatKey) + " " + DMUtility.AgeToRomanNum(civilization.Age);
        string description = DMUtility.GetDicMappedString(DescriptionFormatKey);
        string formattedDescription = string.Format(description, DMUtility.AgeToRomanNum(civilization.Age));
        this.description.text = formattedDescription;

        // Must run before PlayForward, because it fills goAnimTarget, the list of widgets that
        // PlayForward fades in.
        SetMeritTexts(civilization);

        string spriteBaseName = DMUtility.CivilizationToIconName(civilization.CivilizationID, LergeIconSize);
        this.icon.spriteName = spriteBaseName;
        this.background.mainTexture = LoadBackgroundHelper.Get(civilization, Daughters.CategoryEnum.Home);
        this.background.Compute();
        // The tap hint stays hidden and taps are ignored until OnTweenAlphaFinished runs.
        tapText.gameObject.SetActive(false);
        this.effectFinished = false;
        this.PlayForward();
    }

    public void OnClick() {
        if (!this.effectFinished) {
            return;
        }

        // Instance is cleared before the unspawn so a later Setup does not throw.
        AgeAdvancedEffect.Instance = null;
        ResourceManager.Unspawn(this.gameObject);

        if (this.showTechnologyUnlock == false) {
            if (this.HandleUnspawn != null) {
                this.HandleUnspawn();
                this.HandleUnspawn = null;
            }
        } else {
            // The order is garrison dialog, then building dialog, then HandleUnspawn; each step
            // starts from the previous step's callback.
            this.ShowGarrionLevelUnlockDialog(() => {
                this.ShowBuildingLevelUnlockDialog(() => {
                    if (this.HandleUnspawn != null) {
                        this.HandleUnspawn();
                        this.HandleUnspawn = null;
                    }
                });
            });
        }
    }

    /// <summary>
    /// If no garrison technology unlocks at this age, the callback runs at once so the chain
    /// continues.
    /// </summary>
    private void ShowGarrionLevelUnlockDialog(Action callback) {
        ITechnology t = Model.Instance.D.City.TechnologyTree.GetAutoUnlockGarrisonLevelTechnology(this.civilization.Age);
        if (t != null) {
            TechnologyAutoUnlockSingleResultDialog.ShowAgeUnlockDialog(t, Daughters.CategoryEnum.Civilization, () => {
                if (callback != null) {
                    callback();
                }
            });
        } else {
            if (callback != null) {
                callback();
            }
        }
    }

    /// <summary>
    /// A null or empty list skips the dialog and continues the chain directly.
    /// </summary>
    private void ShowBuildingLevelUnlockDialog(Action callback) {
        List<ITechnology> tList = Model.Instance.D.City.TechnologyTree.GetAutoUnlockBuildingLevelLimitTechnologies(this.civilization.Age);
        if (tList != null && tList.Count > 0) {
            TechnologyAutoUnlockResultDialog.Show(tList, () => {
                if (callback != null) {
                    callback();
                }
            });
        } else {
            if (callback != null) {
                callback();
            }
        }
    }

    /// <summary>
    /// Each tween is reset before playing so a reused prefab starts from its first frame. Alpha
    /// widgets are forced to 0 so they do not flash visible before their tween begins.
    /// </summary>
    private void PlayForward() {
        foreach (TweenColor color in this.tweenColors) {
            color.ResetToBeginning();
            color.PlayForward();
        }
        foreach (TweenScale scale in this.tweenScales) {
            scale.ResetToBeginning();
            scale.PlayForward();
        }
        foreach (TweenAlpha alpha in this.tweenAlphas) {
            alpha.ResetToBeginning();
            alpha.GetComponent<UIWidget>().alpha = 0.0f;
            alpha.PlayForward();
        }
        foreach (TweenRotation rotation in this.tweenRotations) {
            rotation.ResetToBeginning();
            rotation.PlayForward();
        }

        // Every target fades from 0 to 1 over 0.5s after a 5.5s delay. Only the last one gets the
        // finish callback, because they all end at the same moment. If goAnimTarget is empty, no
        // fade runs, so the finish handler is called directly and taps can close the effect.
        if (this.goAnimTarget.Count == 0) {
            this.OnTweenAlphaFinished();
        }
        for (int i = 0, iMax = this.goAnimTarget.Count; i < iMax; ++i) {
            if (i == iMax - 1) {
                this.SetAnimation(
                    UIAnimationUtil.AlphaFromTo(this.goAnimTarget[i], 0.0f, 1.0f, 0.5f, 5.5f, GoEaseType.Linear, this.OnTweenAlphaFinished)
                    );
            } else {
                this.SetAnimation(
                    UIAnimationUtil.AlphaFromTo(this.goAnimTarget[i], 0.0f, 1.0f, 0.5f, 5.5f, GoEaseType.Linear, null)
                    );
            }
        }
    }

    /// <summary>
    /// Completes and destroys the stored fade tweens and empties goAnimTarget, so a later Setup
    /// starts with an empty target list.
    /// </summary>
    private void OnTweenAlphaFinished() {
        this.effectFinished = true;
        this.tapText.gameObject.SetActive(true);
        this.ClearAnimation();
        this.goAnimTarget.Clear();
    }

    /// <summary>
    /// Pairs effect i of the previous age with effect i of the current age. Example: with 3
    /// controls and 2 previous-age effects, controls 0 and 1 are shown and queued for fading, and
    /// control 2 is hidden.
    /// </summary>
    private void SetMeritTexts(ICivilization civilization) {
        var oldAgeEffects = civilization.GetEffects(civilization.Age - 1);
        var curAgeEffects = civilization.GetEffects(civilization.Age);

        for (int i = 0; i < this.effectCtrls.Length; ++i) {
            CivilizationEffectCtrl effectCtrl = this.effectCtrls[i];
            if (oldAgeEffects.Count <= i) {
                effectCtrl.gameObject.SetActive(false);
                continue;
            }
            effectCtrl.Setup(oldAgeEffects[i], curAgeEffects[i]);
            effectCtrl.gameObject.SetActive(true);
            this.goAnimTarget.Add(effectCtrl.Widget);
        }
        // The table re-lays out its rows because their active states have just changed.
        this.meritTable.repositionNow = true;

        // The technology label is shown, and faded in, only when advancing into this age brings
        // new technology.
        if (civilization.HasNewTechnologyByAdvancingAge(civilization.Age)) {
            this.technologyLabel.gameObject.SetActive(true);
            this.goAnimTarget.Add(this.technologyLabel);
        } else {
            this.technologyLabel.gameObject.SetActive(false);
        }
    }

    private void OnDestroy() {
        AgeAdvancedEffect.Instance = null;
    }

    #region Animation
    /// <summary>
    /// Null tweens are ignored, and the list is created on first use.
    /// </summary>
    private void SetAnimation(AbstractGoTween tween) {
        if (tween == null) {
            return;
        }
        if (this.goTweens == null) {
            this.goTweens = new List<AbstractGoTween>();
        }
        this.goTweens.Add(tween);
    }

    /// <summary>
    /// Each tween is completed first, then destroyed, and the list is emptied for the next run.
    /// </summary>
    private void ClearAnimation() {
        if (this.goTweens == null || this.goTweens.Count == 0) {
            return;
        }

        for (int i = 0, max = this.goTweens.Count; i < max; ++i) {
            this.goTweens[i].complete();
            if (this.goTweens[i] != null) {
                this.goTweens[i].destroy();
            }
        }

        this.goTweens.Clear();
    }

    #endregion
    #region Fields
    private const string AgeSpriteName = "txt-advance-num00{0}";
    private const string AgeEffectSpriteName = "txt-advance-num00{0}-light";
    private const string TitleFormatKey = "AGE_EVOLVE_TITLE";
    private const string DescriptionFormatKey = "AGE_EVOLVE_TEXT";
    private const int LergeIconSize = 1;

    private ICivilization civilization;

    [SerializeField]
    private UITextureBackground background;
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel description;
    [SerializeField]
    private UITable meritTable;
    [SerializeField]
    private CivilizationEffectCtrl[] effectCtrls;
    [SerializeField]
    private UILabel technologyLabel;
    [SerializeField]
    private UILabel tapText;

    [SerializeField]
    private List<TweenAlpha> tweenAlphas;
    [SerializeField]
    private List<TweenScale> tweenScales;
    [SerializeField]
    private List<TweenRotation> tweenRotations;
    [SerializeField]
    private List<TweenColor> tweenColors;

    // tap to close に変わる前にtapされた対策
    // 演出が完全に終了したか
    private bool effectFinished;

    /// <summary>
    /// Decided in Setup; selects whether OnClick chains the unlock dialogs before HandleUnspawn.
    /// </summary>
    private bool showTechnologyUnlock;

    private IList<AbstractGoTween> goTweens;

    /// <summary>
    /// Filled by SetMeritTexts and cleared in OnTweenAlphaFinished.
    /// </summary>
    private IList<UIWidget> goAnimTarget = new List<UIWidget>();
    #endregion
}

public static class AgeAdvancedEffectSpawner {

    /// <summary>
    /// Returns the component without calling Setup, so the caller has to call Setup. The panel is
    /// anchored to the UI root's left, right, bottom and top edges so it covers the whole screen.
    /// </summary>
    public static AgeAdvancedEffect Spawn() {
        // UI Root生成
        Transform parent = NGUIToolsAOE.GetUIRoot().transform;

        // 生成
        GameObject go = ResourceManager.Spawn("Prefabs/Civilization/AgeAdvancedEffect", parent, Daughters.CategoryEnum.Civilization);
        UIPanel panel = go.GetComponent<UIPanel>();

        NGUIToolsAOE.SetAnchors(panel, new List<NGUIToolsAOE.AnchorSetting>() {
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left),
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right),
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom),
			new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top),
		});
        return go.GetComponent<AgeAdvancedEffect>();
    }
}
