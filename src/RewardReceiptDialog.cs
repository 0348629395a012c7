/*
 * Shows the result of a reward retrieval in a strong dialog, then steps through any hero limit
 * breaks before closing. Setup stores the result. When the dialog becomes active, it populates its
 * list view through a nested protocol that was created in Awake and reads that result for its row
 * count and row content. When FailedExistence is set, a warning row comes first. Closing by button
 * or back key opens each hero limit break dialog in turn, chained through completion callbacks,
 * then empties the view and removes the screen; hiding clears the stored result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DataModel;
using Daughters;

public class RewardReceiptDialog : UISceneNode
{
    [SerializeField]
    UIJITContent contentsView;
    IRewardRetrieveResult result;
    public IRewardRetrieveResult Result
    {
        get { return result; }
    }

    public override string Name { get { return "reward receipt dialog";}}

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.StrongDialog;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        contentsView.proto = new RewardReceiptDialogProtocol(this, contentsView);
    }
    public void Setup(IRewardRetrieveResult result)
    {
        this.result = result;
    }

    public void OnCloseButtonTap()
    {
        var enumerator = result.HeroLimitBreakList.GetEnumerator();
        if (enumerator.MoveNext())
        {
            // The enumerator is advanced once here so that Current is valid when the first limit
            // break dialog opens.
            ShowHeroLimitBreak(enumerator, OnFinished);
        }
        else
        {
            OnFinished();
        }
    }

    public override void OnBackKey()
    {
        OnCloseButtonTap();
    }

    protected override void OnActive()
    {
        base.OnActive();
        Populate();
    }

    protected override void OnHiding()
    {
        base.OnHiding();
        // With the result cleared, a later activation populates nothing until Setup is called
        // again.
        result = null;
    }

    void Populate() {
        if (result == null) {
            return;
        }

        contentsView.Populate();
    }

    /// <summary>
    /// The recursion runs inside each dialog's completion callback, so only one limit break dialog
    /// is open at a time. When MoveNext returns false, the final callback runs.
    /// </summary>
    void ShowHeroLimitBreak(IEnumerator<IHeroLimitBreak> i, Action onFinished)
    {
        HeroLimitBreakDialog.Show(i.Current, Category, () =>
        {
            if (i.MoveNext())
            {
                ShowHeroLimitBreak(i, onFinished);
            }
            else
            {
                onFinished();
            }
        });
    }

    void OnFinished()
    {
        contentsView.Empty();
        UISceneManager.Instance.RemoveScreen();
    }

    class RewardReceiptDialogProtocol: JITContentProtocol
    {
        public override int Len
        {
            // One extra row is reserved for the warning: 3 retrieved rewards with FailedExistence
            // set give 4 rows.
            get { return parent.Result.Retrieved.Count + (parent.Result.FailedExistence ? 1 : 0);  }
        }

        RewardReceiptDialog parent;
        UIJITContent listView;
        public RewardReceiptDialogProtocol(RewardReceiptDialog parent, UIJITContent listView)
        {
            this.parent = parent;
            this.listView = listView;
        }

        public override UIWidget CellAt(int index)
        {
            if (parent.Result == null || Len <= index || index < 0)
            {
                return null;
            }

            var line = ResourceManager.Spawn("Prefabs/Reward/RewardReceiptLine", listView.transform, CategoryEnum.Reward);
            RewardReceiptLine lineCtrl = line.GetComponent<RewardReceiptLine>();

            // Shifts indexes past the warning row. With the warning present, index 0 maps to -1
            // and becomes the warning line, and index 1 maps to Retrieved[0].
            var i = index - (parent.Result.FailedExistence ? 1 : 0);
            if (i < 0)
            {
                lineCtrl.SetupWarningText();
            }
            else
            {
                lineCtrl.SetupRewardElement(parent.Result.Retrieved[i]);
            }

            return line.GetComponent<UIWidget>();
        }

        public override void Retire(UIWidget cell)
        {
            ResourceManager.Unspawn(cell.gameObject);
        }
    }
}
