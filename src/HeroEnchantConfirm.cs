/*
 * Shows a modal confirmation screen for an enchant, with the hero's icon, the items it will use up
 * with their counts, and four resource costs. Show asks the scene manager to add the prefab. Once
 * the prefab exists, Show sets the item atlas and then calls Setup, because item cells read that
 * atlas while they spawn. Setup fills two grids and records every cell so that hiding the screen
 * can unspawn them all. OnConfirm closes the screen and then runs the stored callback, while
 * cancel and the back key only close it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DataModelImplements;
using DataModel;
using Daughters;

public class HeroEnchantConfirm : UISceneNode
{
	[SerializeField]
	public UISprite headIcon;
	[SerializeField]
	public UISmartGrid spentGird;
	[SerializeField]
	public UISmartGrid costSpentGird;
	[SerializeField]
	public UIAtlas iconAltas ;

	/// <summary>
	/// Setup stores this and only OnConfirm runs it; when it is null, confirming just closes the
	/// screen.
	/// </summary>
	private System.Action onConfirmCallBack = null;
	/// <summary>
	/// Holds the spawned cells from both grids so RemoveAllCell can return every one of them to the
	/// pool when the screen hides.
	/// </summary>
	private List<GameObject> gameObjs = new List<GameObject>();
	public UIAtlas ItemAtlas {
		get;
		set;
	}

	public static void Show(System.Action confirm, IHero heroModel, ResourceSet set, IList<IMyItem>  itemsCost, UIAtlas itemAtlas)
	{
		UISceneManager.Instance.AddScreen("Prefabs/HeroEnchant/HeroEnchantConfirm",new TransitionDialog(), CategoryEnum.Compose, obj=> {
			var ctroller = obj.GetComponent<HeroEnchantConfirm>();
			ctroller.ItemAtlas = itemAtlas;
			obj.GetComponent<HeroEnchantConfirm>().Setup(confirm, heroModel, set, itemsCost);
		});
	}

	public void Setup(System.Action confirm, IHero heroModel, ResourceSet set, IList<IMyItem>  itemsCost)
	{
		onConfirmCallBack = confirm;

		this.headIcon.atlas = LoadThumbnailHelper.Get(heroModel.SpriteName, CategoryEnum.Compose);
		this.headIcon.spriteName = heroModel.SpriteName;

		// These loads are synchronous, so the Spawn calls in AddItemCell and AddResourceCell can
		// create the cell prefabs straight away.
		ResourceManager.AddLoadRequest("Prefabs/HeroEnchant/SpentCell", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		ResourceManager.AddLoadRequest("Prefabs/HeroEnchant/SpentResourceCell", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		

		MergeEnchantItems ownMergeItems = Model.Instance.D.ItemService.GetMergeEnchantItems();

		// This counts list entries per item ID, not their Amount. Three cost entries that share
		// one ID give 3, and the label reads "x 3".
		IDictionary<int, int> useItemCounts = new Dictionary<int, int>(); // ItemMID, count
		foreach (var item in itemsCost)
		{
			if( useItemCounts.ContainsKey( item.ItemMID ) )
			{
				useItemCounts[ item.ItemMID ] += 1;
			}
			else
			{
				useItemCounts[ item.ItemMID ] = 1;
			}
		}

		// Each cell takes its Graphic from the player's owned items. Owned items that are not in
		// the cost list get no cell, and the cell index is the item's position in the owned list.
		for (int i = 0; i < ownMergeItems.OwnedItems.Count; i++)
		{
			if( useItemCounts.ContainsKey( ownMergeItems.OwnedItems[i].ItemMID ) )
				AddItemCell(ownMergeItems.OwnedItems[i].Graphic, string.Format("x {0}", useItemCounts[ownMergeItems.OwnedItems[i].ItemMID]), i);
		}


		// Resource cells use the serialized iconAltas, while item cells use the ItemAtlas that
		// Show sets.
		AddResourceCell("icon-wood", set.Wood.ToString(),0);
		AddResourceCell("icon-food", set.Food.ToString(),1);
		AddResourceCell("icon-gold", set.Gold.ToString(),2);
		AddResourceCell("icon-stone", set.Stone.ToString(),3);
		
		// Both the item grid and the resource grid are repositioned here.
		spentGird.Reposition();
		costSpentGird.Reposition();
		
	}

	public override string Name 
	{ 
		get
		{
			return "Confirm Enchan";
		}
	}
	
	public override UISceneAttributes Attributes 
	{ 
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	private void AddResourceCell(string sprName,string wordtxt, int index)
	{
		HeroSpentCell cell = ResourceManager.Spawn("Prefabs/HeroEnchant/SpentResourceCell", costSpentGird.transform, CategoryEnum.Compose).GetComponent<HeroSpentCell>();
		cell.gameObject.name = string.Format("{0}rescell",index);
		cell.Setup(this.iconAltas, sprName, wordtxt);
		gameObjs.Add(cell.gameObject);
	}

	private void AddItemCell(string sprName, string wordTxt, int index)
	{
		HeroSpentCell cell = ResourceManager.Spawn("Prefabs/HeroEnchant/SpentCell", spentGird.transform, CategoryEnum.Compose).GetComponent< HeroSpentCell >();
		cell.gameObject.name = string.Format("{0}spendcell",index);
		cell.Setup(this.ItemAtlas, sprName, wordTxt);
		gameObjs.Add(cell.gameObject);
	}

	protected override void OnHiding()
	{
		base.OnHiding ();
		RemoveAllCell();
	}

	private void RemoveAllCell()
	{
		foreach (var item in gameObjs)
		{
			ResourceManager.Unspawn(item);
		}
		gameObjs.Clear();
	}

	public void OnConfirm()
	{
		// The screen is removed before the callback runs, so the callback finds the dialog already
		// closed.
		UISceneManager.Instance.RemoveScreen();
		if(onConfirmCallBack != null)			
			onConfirmCallBack();
	}
    public void OnCancel()
	{
		UISceneManager.Instance.RemoveScreen();
	}

	public override void OnBackKey ()
	{
		OnCancel ();	
	}
}
