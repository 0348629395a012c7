/*
 * Drives the hero list screen for picking the player's profile avatar. Heroes come from the player
 * service's known heroes instead of the sorted and filtered deck query. The current avatar is the
 * known hero whose master id equals the player's icon hero id. Tapping a cell sends the change
 * through UpdateIconHero; its completion closes the screen and passes the returned person to the
 * caller's callback. The hero list and base hero are cached on first use and cleared in Dispose.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;

public class AvatarHeroSelectCtrl : HeroListCtrlBase
{
    /// <summary>
    /// Receives the person returned by the icon update. When it is null, the screen still closes
    /// and nothing else is notified.
    /// </summary>
    private Action<OtherPerson> avatarSelectCallback;
    private IHero baseHero;
    /// <summary>
    /// Filled on the first GetHeroes call. SetUp, GetBaseHero and the cells all see this same list
    /// until Dispose clears it.
    /// </summary>
    private IList<IHero> heros;

    public AvatarHeroSelectCtrl(Action<OtherPerson> avatarSelectCallback) : base()
    {
        this.avatarSelectCallback = avatarSelectCallback;
    }

    public override string Name
    {
        get { return "PROFILE_AVATAR_MAIN_TITLE"; }
    }

    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; }
    }

    public override void SetUp(EmptyListNotification emptyNotification, UIWidget emptyRoot)
    {
        base.SetUp(emptyNotification, emptyRoot);
        // GetCurrentInDecksHeroes is not overridden here, so the base version supplies null as the
        // in-deck set.
        heroListInfo = new HeroSelectCtrl(HeroSelectCtrl.SceneType.AvatarSelect, this.GetHeroes(), this.GetBaseHero(), this.GetCurrentInDecksHeroes());
    }

    public override IList<IHero> GetHeroes()
    {
        if (heros == null)
        {
            heros = Model.Instance.D.PlayerService.GetKnownHeroes();
        }
        return heros;
    }

    public override IHero GetBaseHero()
    {
        // When no known hero matches the icon id, baseHero stays null and the linear search runs
        // again on every call.
        if (baseHero == null)
        {
            var iconHeroMID = Model.Instance.D.PlayerService.IconHeroMID;
            // そんなに多くはないと思うので急造。
            foreach (var hero in this.GetHeroes())
            {
                if (hero.levelMaster.hero_m_id == iconHeroMID)
                {
                    baseHero = hero;
                    break;
                }
            }
        }
        return baseHero;
    }

    public override void OnCellClick(HeroListCell cellItem)
    {
        // StopIndicator is called only inside the completion callback, so the indicator stays up
        // until UpdateIconHero reports back.
        UISceneManager.StartIndicator(true);

        var item = SelectInfo.GetHeroData(cellItem.Index);

        Model.Instance.D.PlayerService.UpdateIconHero(item.Hero, (person) =>
        {
            UISceneManager.StopIndicator();
            UISceneManager.Instance.RemoveScreen(false);
            if (avatarSelectCallback != null)
            {
                avatarSelectCallback(person);
            }
        });
    }

    public override MultipleSelectedColumn[] CreateSortDialogContents()
    {
        // 並び替えなしのリストなのでソートは使わない。
        return null;
    }

    public override void Dispose()
    {
        this.baseHero = null;
        this.heros = null;
        base.Dispose();
    }
}
