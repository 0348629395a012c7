/*
 * Adapts a news list to a just-in-time list. Len reports the item count. CellAt spawns a NewsCell
 * prefab under the list root, initialises it with the news at that index and wires the click
 * handler. Retire unspawns a cell's game object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewsListProtocol : JITContentProtocol
{
    private GameObject listRoot;
    private List<Sisters.SpecialNews> newsList;
    private Action<Sisters.SpecialNews> onClicked;

    public NewsListProtocol(List<Sisters.SpecialNews> newsList, GameObject listRoot, Action<Sisters.SpecialNews> onClicked)
    {
        this.newsList = newsList;
        this.listRoot = listRoot;
        this.onClicked = onClicked;
    }

    public override int Len
    {
        get
        {
            return this.newsList.Count;
        }
    }

    public override UIWidget CellAt(int index)
    {
        // An index outside the list gives null instead of a cell.
        if (index < 0 || index >= this.newsList.Count)
        {
            return null;
        }

        GameObject cell = ResourceManager.Spawn("Prefabs/Information/NewsCell", this.listRoot.transform, Daughters.CategoryEnum.Default);
        NewsCell infoCell = cell.GetComponent<NewsCell>();
        infoCell.Init(this.newsList[index]);
        // Set after Init, so the handler is in place before any click reaches the cell.
        infoCell.HandleClicked = this.onClicked;
        return cell.GetComponent<UIWidget>();
    }

    public override void Retire(UIWidget cell)
    {
        ResourceManager.Unspawn(cell.gameObject);
    }
}
