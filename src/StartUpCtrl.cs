/*
 * Shows the heroes held in the pre-data model as a result list with cell clicks ignored and no
 * sort dialog. The right button closes this screen and then opens the tutorial clear screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;


public class StartUpCtrl : HeroListCtrlBase
{
    public StartUpCtrl()
        : base()
    {
    }


    public override string Name
    {
        get
        {
            return "HERO_GET_HEADLINE";
        }
    }

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot;
        }
    }

    public override string CenterTitleText
    {
        get
        {
            // The title reports how many heroes GetHeroes returns, which builds and sorts a new
            // list each time this is read.
            return String.Format(DMUtility.GetDicMappedString("HERO_GET_RESULT"), GetHeroes().Count);
        }
    }

    public override bool IsStatusShow
    {
        get
        {
            return true;
        }
    }

    public override bool RightButtonEnable
    {
        get
        {
            return true;
        }
    }

    public override string RightButtonKey
    {
        get
        {
            return "HERO_GET_FIRST_TIME_OK";
        }
    }

    public override string RightButtonSpriteName
    {
        get
        {
            return "icon-footer-decision";
        }
    }

    public override void SetUp(EmptyListNotification emptyNotification, UIWidget emptyRoot)
    {
        base.SetUp(emptyNotification, emptyRoot);
        this.heroListInfo = new HeroSelectCtrl(HeroSelectCtrl.SceneType.StartupSelect, GetHeroes(), GetBaseHero(), GetCurrentInDecksHeroes(), false);
    }

    public override IList<IHero> GetHeroes()
    {
        var heroes = new List<IHero>(Model.Instance.PreDataModel.HeroList);
        // Sorts by rarity descending, ties by person_hero_id descending: (rarity 5, id 10), (3,
        // 20), (5, 12) becomes (5, 12), (5, 10), (3, 20).
        heroes.Sort((a, b) => a.Rarity == b.Rarity ? b.person_hero_id.CompareTo(a.person_hero_id) : b.Rarity.CompareTo(a.Rarity));
        return heroes;
    }

    public override void OnCellClick(HeroListCell cellItem)
    {
        return;
    }

    public override void OnRightButtonClick()
    {
        UISceneManager.Instance.RemoveScreen(false);
        TutorialClearScreen.Show(null);
    }

    public override MultipleSelectedColumn[] CreateSortDialogContents()
    {
        // Null here means this list offers no sort columns.
        return null;
    }
}
