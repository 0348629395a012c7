/*
 * Supplies the cells of a scrolling list that shows alliance friend-battle invitations first and
 * then friend-battle results. An index below the invitation count maps to an invitation cell, and
 * any higher index maps to a result cell, offset by that count. Both lists are read in the
 * constructor. RefreshActivityList fetches the invitations again, but nothing here reads the
 * results a second time. Cells are spawned from prefabs under listRoot and handed back to
 * ResourceManager when retired.
 */
using DataModel;
using System.Collections.Generic;
using UnityEngine;
using Chat;

public class ChatFriendBattleListProtocol : JITContentProtocol
{
    GameObject listRoot;
    IList<ISyncBattleResult> resultList;
    IList<ChatMessage> activityList;

    public ChatFriendBattleListProtocol(GameObject listRoot)
    {
        this.listRoot = listRoot;
        activityList = ChatManager.Instance.GetActivityList(Sisters.ChatType.alliance, ChatActivityType.FriendBattleInvitation);
        resultList = Model.Instance.D.FriendBattleService.ResultList;
    }

    public override int Len
    {
        get
        {
            // The length is the sum of both lists, so 3 invitations and 2 results give 5 rows.
            return activityList.Count + resultList.Count;
        }
    }

    public override UIWidget CellAt(int index)
    {
        // An out-of-range index gives null instead of throwing.
        if (index < 0 || index >= Len)
        {
            return null;
        }
        GameObject cell = null;
        if (index < activityList.Count)
        {
            cell = SpawnInvitationCell(index, activityList[index]);
        }
        else
        {
            // Subtracting the invitation count maps the index into the result list: with 3
            // invitations, index 3 reads resultList[0].
            cell = SpawnResultCell(index, resultList[index - activityList.Count]);
        }
        return cell.GetComponent<UIWidget>();
    }

    public override void Retire(UIWidget cell)
    {
        ResourceManager.Unspawn(cell.gameObject);
    }

    public void RefreshActivityList()
    {
        // Call this after invitations change, so that Len and CellAt use the new list.
        activityList = ChatManager.Instance.GetActivityList(Sisters.ChatType.alliance, ChatActivityType.FriendBattleInvitation);
    }

    GameObject SpawnResultCell(int index, ISyncBattleResult result)
    {
        // check if preload
        if (!ResourceManager.ReserveIfContains("Prefabs/Chat/FriendBattleResultCell"))
        {
            ResourceManager.AddLoadRequest("Prefabs/Chat/FriendBattleResultCell", Daughters.PriorityEnum.Synchronous);
        }

        // create 
        var go = ResourceManager.Spawn("Prefabs/Chat/FriendBattleResultCell", listRoot.transform, Daughters.CategoryEnum.Chat);
        var cell = go.GetComponent<FriendBattleResultCell>();
        cell.Index = index;
        cell.Setup(result);
        return go;
    }

    GameObject SpawnInvitationCell(int index, ChatMessage message)
    {
        // check if preload
        if (!ResourceManager.ReserveIfContains("Prefabs/Chat/FriendBattleInvitationCell"))
        {
            ResourceManager.AddLoadRequest("Prefabs/Chat/FriendBattleInvitationCell", Daughters.PriorityEnum.Synchronous);
        }

        var go = ResourceManager.Spawn("Prefabs/Chat/FriendBattleInvitationCell", listRoot.transform, Daughters.CategoryEnum.Chat);
        var cell = go.GetComponent<FriendBattleInvitationCell>();
        cell.Index = index;
        // The as-cast gives null for any message that is not a FriendBattleInviteMessage.
        cell.Setup(message as FriendBattleInviteMessage);
        return go;
    }
}
