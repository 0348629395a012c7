/*
 * Button that moves the battle camera to the player's own objects, cycling through either the
 * player's buildings or the heroes on sortie, as chosen by the serialized focusTarget. Each click
 * rebuilds the target list, picks the entry at index (in hero mode first advancing to the next
 * sortying hero), closes open ring menus and sends a tap to that target's display object.
 * OnSwitchCurrent moves index to a model chosen elsewhere, so the cycle continues from it. In hero
 * mode LateUpdate enables the button only while a sortie hero exists. Initialize must run first,
 * since it loads the battalion and the button.
 */
using System.Collections.Generic;
using Battle.UI;
using BattleModel;

public class BattleUIFocusDisplayObjectButton : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] private FocusObject focusTarget;
    /// <summary>
    /// Cycle position in focusTargetList; -1 means nothing has been chosen yet.
    /// </summary>
    private int index;
    /// <summary>
    /// Rebuilt on every click and every OnSwitchCurrent call, so objects that appeared or
    /// disappeared are picked up.
    /// </summary>
    private List<BattleBasicModel> focusTargetList;
    private BattleBattalionModel battalion;
    private UIButtonAOE button;
    
    public enum FocusObject
    {
        Building
        , Hero
    }


    // Use this for initialization
    private void Awake()
    {
        this.focusTargetList = new List<BattleBasicModel>();
        var buttonEvent = GetComponent<UIButtonEvent>();
        // Clicks reach MoveOwnDisplayObject through the UIButtonEvent on the same object, which
        // Awake requires to be present.
        EventDelegate.Add(buttonEvent.onClick, MoveOwnDisplayObject);
    }


    private void LateUpdate()
    {
        // Only hero mode tracks availability; a building button keeps its configured state.
        if (focusTarget != FocusObject.Hero) {
            return;
        }

        // Also keeps LateUpdate idle until Initialize has set both battalion and button.
        if (this.battalion == null) {
            return;
        }

        bool isExist = this.battalion.ExistSortieHero();
        // Changes the button only when sortie availability flips, not every frame.
        if (this.button.isEnabled == isExist) {
            return;
        }

        this.button.SetBrightnessImmediate(isExist);
        this.button.isEnabled = isExist;
    }

    private void OnPress(bool isPress)
    {
        if (isPress)
        {
            Battle.BattleCamera.EnableNgui(true);
        }
    }

    public void Initialize()
    {
        this.battalion = BattleModel.BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID);
        this.button = GetComponent<UIButtonAOE>();
        this.index = -1;
        if (this.focusTarget != FocusObject.Hero)
        {
            return;
        }
        button.bright = false;      //ここではまだOnMouseOverが走ってないと思われる。状態がDefaultである
        button.isEnabled = false;
    }

    public void OnSwitchCurrent(string modelKey)
    {
        // Resets the cycle to the position of the entry whose ModelKey matches, or to 0 when none
        // does.
        this.focusTargetList.Clear();
        switch (this.focusTarget)
        {
            case FocusObject.Building:
                this.CreateOwnBuildingList();
                if (this.index == -1)
                {
                    this.index = 0;
                }
                break;
            case FocusObject.Hero:
                this.CreateOwnHeroList();
                break;
        }
        this.index = 0;

        var count = this.focusTargetList.Count;
        for (var i = 0; i < count; i++)
        {
            if (this.focusTargetList[i].ModelKey == modelKey)
            {
                this.index = i;
                break;
            }
        }

        // With buildings A, B and C and B current, index becomes 2, so the next click goes to C.
        // With C current it becomes 3, and MoveOwnDisplayObject wraps it to A.
        if (this.focusTarget == FocusObject.Building)
        {
            //次のタップで現在の建物の次に移動するよう、1つ進めておく
            this.index++;
        }
    }

    /// <summary>
    /// 自軍のオブジェクトへ移動
    /// </summary>
    private void MoveOwnDisplayObject()
    {
        this.focusTargetList.Clear();
        switch (this.focusTarget)
        {
            case FocusObject.Building:
                this.CreateOwnBuildingList();
                break;
            case FocusObject.Hero:
                this.CreateOwnHeroList();
                // Hero mode advances to the next sortying hero before focusing. Building mode uses
                // index as it stands, so only OnSwitchCurrent moves it forward.
                this.SelectNextHero();
                break;
        }

        // With nothing to focus, the click is ignored.
        if (this.focusTargetList.Count == 0)
        {
            return;
        }

        // An index past the end, left by the building increment or by a shrunken list, wraps to
        // the first entry.
        if (this.index >= this.focusTargetList.Count)
        {
            this.index = 0;
        }

        if (BuildRingMenu.Menu)
        {
            BuildRingMenu.Menu.Close();            
        }

        if (HeroRingMenu.Menu)
        {
            HeroRingMenu.Menu.Close();
        }

        this.MoveCamera(focusTargetList[index]);
        BattleUIAllChangelAI.Hide();
    }

    private void CreateOwnBuildingList()
    {               
        List<BattleBuildingModel> buildings = BattleBuildingModel.BuildingModels;
        
        var count = buildings.Count;
        for (var i = 0; i < count; i++)
        {
            var building = buildings[i];
            // Only buildings belonging to the player's group are cycled.
            if (!building.IsPlayerGroup())
            {
                continue;
            }
            this.focusTargetList.Add(building);
        }

        if (this.index == -1)
        {
            this.index = 0;
        }
    }

    /// <summary>
    /// 自軍の出撃中のヒーローを取得
    /// n回目のタップまでに取得したいので、ソートを行う
    /// </summary>
    private void CreateOwnHeroList()
    {
        if (this.battalion == null)
        {
            return;
        }
        // The results are later cast to BattleHeroModel in the sort and in SelectNextHero.
        var heroes = this.battalion.GetHeroes(false);

        var count = heroes.Count;
        for (var i = 0; i < count; i++)
        {
            this.focusTargetList.Add(heroes[i]);
        }

        if (this.focusTargetList.Count == 0)
        {
            return;
        }
        // Sorts ascending by hero Index, so Index values 3, 1 and 2 are visited in the order 1, 2,
        // 3.
        this.focusTargetList.Sort((a, b) => ((BattleHeroModel)a).Index - ((BattleHeroModel)b).Index);
    }
    
    /// <summary>
    /// 次のヒーローを選択
    /// </summary>
    private void SelectNextHero()
    {        
        // With no earlier choice, takes the first sortying hero in sorted order; if none is
        // sortying, index stays -1.
        if (this.index == -1)
        {
            var length = this.focusTargetList.Count;
            
            for (int i = 0; i < length; i++)
            {
                if (this.index == -1 && ((BattleHeroModel)this.focusTargetList[i]).IsSortying())
                {
                    this.index = i;
                    break;
                }
            }
            return;
        }
        // Scans at most one full lap, starting after the current index, wrapping to 0 and checking
        // the current hero last. With 4 heroes and index 1 it tests 2, 3, 0 and 1. If none is
        // sortying, index is unchanged.
        var limit = this.focusTargetList.Count;
        var count = 0;
        var nextIndex = this.index + 1;
        while (count < limit)
        {
            if (nextIndex >= limit)
            {
                nextIndex = 0;
            }
            
            if (((BattleHeroModel)this.focusTargetList[nextIndex]).IsSortying())
            {
                this.index = nextIndex;
                break;
            }
            nextIndex++;
            count++;
        }
    }

    private void MoveCamera(BattleBasicModel targetModel)
    {
        // Does nothing until the battle controller and its camera exist.
        if (Battle.BattleBaseCtrl.Instance == null ||
            Battle.BattleBaseCtrl.Instance.BattleCamera == null)
        {
            return;
        }
        var target = Battle.DisplayObject.GetDisplayObject(targetModel);
        var battleCamera = Battle.BattleBaseCtrl.Instance.BattleCamera;
        battleCamera.SendTapMessageToDisplayObject(target);
    }
}
