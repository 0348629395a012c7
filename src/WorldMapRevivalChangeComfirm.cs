/*
 * A strong dialog asking for confirmation before a change that costs the battle service's Cost in
 * each of wood, food, gold and stone. Show loads the prefab as a screen and calls SetUp, which
 * shows the cost and the player's holdings, marking any holding below the cost in the warning
 * colour. Pressing OK with enough of every resource closes the dialog and runs the callback.
 * Pressing OK with a shortfall opens a buying dialog for the missing amounts, passing an action
 * that reopens this dialog with the same callback. Cancel and the back key just close it.
 */
using System;
using UnityEngine;
using DataModel;

/// <summary>
/// ワールドマップ上での死亡季節変更を行うことを通知するためのダイアログ
/// </summary>
public class WorldMapRevivalChangeComfirm : UISceneNode
{
    [SerializeField]
    private UILabel costLabel;

    [SerializeField]
    private UILabel currentWoodCost;

    [SerializeField]
    private UILabel currentFoodCost;

    [SerializeField]
    private UILabel currentGoldCost;

    [SerializeField]
    private UILabel currentStoneCost;

    [SerializeField]
    private UILabelAOE currentWoodCostColor;

    [SerializeField]
    private UILabelAOE currentFoodCostColor;

    [SerializeField]
    private UILabelAOE currentGoldCostColor;

    [SerializeField]
    private UILabelAOE currentStoneCostColor;

    [SerializeField]
    private UIButtonAOE okButton;

    [SerializeField]
    private UISmartGrid costGrid;

    [SerializeField]
    private UISmartGrid currentPointGrid;

    private Action callback;
    private int cost;
    /// <summary>
    /// Computed once in SetUp; holdings that change while the dialog stays open are not checked
    /// again here.
    /// </summary>
    private bool hasEnoughResources;

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.StrongDialog;
        }
    }

    public static void Show(Action callback)
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/WorldMap/WorldMapRevivalChangeComfirm",
            new TransitionDialog(),
            Daughters.CategoryEnum.PreBattle,
            go =>
            {
                go.GetComponent<WorldMapRevivalChangeComfirm>().SetUp(callback);
            },
            false);
    }

    public override void OnBackKey()
    {
        CancelButtonClick();
    }

    public void OkButtonClick()
    {
        if(!hasEnoughResources)
        {
            // Each amount is the shortfall for that resource, passed in the order food, wood,
            // stone, gold.
            ResourceSet resourceSet = new ResourceSet(
                PurchaseCalculation(ResourceType.FOOD),
                PurchaseCalculation(ResourceType.WOOD),
                PurchaseCalculation(ResourceType.STONE),
                PurchaseCalculation(ResourceType.GOLD));

            // The action passed here reopens this dialog through Show with the same callback, so a
            // fresh SetUp checks the resources again.
            SimpleBuyingDialog.ShowResource(resourceSet, () => { Show(callback); }, null, null, true);
            return;
        }

        // The screen is removed before the callback runs, so the callback acts with this dialog
        // already gone.
        UISceneManager.Instance.RemoveScreen(false);

        if (callback == null)
        {
            return;
        }

        callback();
    }

    public void CancelButtonClick()
    {
        UISceneManager.Instance.RemoveScreen(false);
    }

    private void SetUp(Action callback)
    {
        this.callback = callback;
        // This single cost value applies to each of the four resources.
        this.cost = Model.Instance.D.BattleService.Cost;

        costLabel.text = cost.ToString();
        // Also fills the holdings labels and their colours. This happens before the grids
        // reposition so that layout uses the final text.
        hasEnoughResources = ValidateCost(cost);


        costGrid.Reposition();
        currentPointGrid.Reposition();
    }

    private bool ValidateCost(int cost)
    {
        IPlayerService playerService = Model.Instance.D.City.Player;

        // リソースの所持数とかを見る
        currentWoodCost.text = playerService.Wood.ToString();
        currentFoodCost.text = playerService.Food.ToString();
        currentGoldCost.text = playerService.Gold.ToString();
        currentStoneCost.text = playerService.Stone.ToString();

        // リソースの所持数が足りているかを見る
        bool isEnoughResource = true;
        // The comparison is strictly greater, so holding exactly the cost counts as enough. For
        // example, with cost 500, wood 500 is brown, while wood 499 turns the warning colour and
        // makes the result false. All four checks run, so every label gets a colour.
        if (cost > playerService.Wood)
        {
            currentWoodCostColor.FontColor = UILabelAOE.FontColorType.Warning;
            isEnoughResource = false;
        }
        else
        {
            currentWoodCostColor.FontColor = UILabelAOE.FontColorType.Brown;
        }

        if (cost > playerService.Food)
        {
            currentFoodCostColor.FontColor = UILabelAOE.FontColorType.Warning;
            isEnoughResource = false;
        }
        else
        {
            currentFoodCostColor.FontColor = UILabelAOE.FontColorType.Brown;
        }

        if (cost > playerService.Gold)
        {
            currentGoldCostColor.FontColor = UILabelAOE.FontColorType.Warning;
            isEnoughResource = false;
        }
        else
        {
            currentGoldCostColor.FontColor = UILabelAOE.FontColorType.Brown;
        }

        if (cost > playerService.Stone)
        {
            currentStoneCostColor.FontColor = UILabelAOE.FontColorType.Warning;
            isEnoughResource = false;
        }
        else
        {
            currentStoneCostColor.FontColor = UILabelAOE.FontColorType.Brown;
        }

        return isEnoughResource;
    }

    private int PurchaseCalculation(ResourceType type)
    {
        IPlayerService playerService = Model.Instance.D.City.Player;
        int hasCount = 0;

        if(type == ResourceType.FOOD)
        {
            hasCount = playerService.Food;
        }
        else if(type == ResourceType.GOLD)
        {
            hasCount = playerService.Gold;
        }
        else if(type == ResourceType.STONE)
        {
            hasCount = playerService.Stone;
        }
        else if(type == ResourceType.WOOD)
        {
            hasCount = playerService.Wood;
        }

        // The shortfall is never negative: with cost 500, a holding of 320 gives 180, and 800
        // gives -300, which is clamped to 0. A type not listed above keeps hasCount 0, so the full
        // cost is returned.
        return Mathf.Clamp(cost - hasCount, 0, int.MaxValue);
    }
}
