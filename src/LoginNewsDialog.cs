/*
 * Shows a strong dialog listing login news. The static Show spawns the dialog prefab and, in the
 * spawn callback, hands it the news service's login news list and a close callback. When the
 * dialog is shown, that list feeds a just-in-time list through NewsListProtocol. Clicking a cell
 * closes the dialog and opens the information screen for that news, while OK and the back key only
 * close. Closing removes screens back to the root and fires the close callback at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginNewsDialog : UISceneNode
{
    [SerializeField]
    private GameObject listRoot;
    [SerializeField]
    private UIJITContent jitContent;
    
    private List<Sisters.SpecialNews> newsList;

    private Action onClose;

    public override string Name
    {
        get
        {
            return "LoginNews";
        }
    }

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.StrongDialog;
        }
    }

    public static void Show(Action onClose)
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/Startup/LoginNewsDialog", new TransitionDialog(), Daughters.CategoryEnum.Information, (GameObject go) =>
            {
                LoginNewsDialog dialog = go.GetComponent<LoginNewsDialog>();
                DataModel.INewsService service = Model.Instance.D.NewsService;
                dialog.Setup(service.LoginNewses, onClose);
            });
    }

    public void Setup(List<Sisters.SpecialNews> newsList, Action onClose)
    {
        this.newsList = newsList;
        this.onClose = onClose;
    }

    public void OnCellClicked(Sisters.SpecialNews news)
    {
        // Closing comes first, so onClose has already run and the stack is back at the root before
        // the information screen is added.
        this.CloseDialog();
        UISceneManager.Instance.AddScreen(
            "Prefabs/Information/InformationTop", new TransitionFade(), Daughters.CategoryEnum.Information, (GameObject go) =>
            {
                InformationTop top = go.GetComponent<InformationTop>();
                top.InitWithNews(news);
            });
    }

    public void OnOkButtonClicked()
    {
        this.CloseDialog();
    }

    public override void OnBackKey()
    {
        this.OnOkButtonClicked();
    }

    private void SetupJITContent()
    {
        // newsList must already be set by Setup when this runs, because the protocol keeps this
        // list reference for its cells.
        this.jitContent.proto = new NewsListProtocol(this.newsList, this.listRoot, this.OnCellClicked);
        this.jitContent.Populate(0, 1.0f, 0f);
    }

    private void CloseDialog()
    {
        UISceneManager.Instance.RemoveUntilRoot();
        if (this.onClose != null)
        {
            this.onClose();
            // Cleared after the call so a later close does not run the callback again.
            this.onClose = null;
        }
    }

    protected override void OnShowing()
    {
        base.OnShowing();

        this.SetupJITContent();
    }
}
