/*
 * Builds cells for the talk list of the world or alliance chat and shows the stored messages in
 * reverse order. The constructor asks ChatTab for the tab's chat type and throws when there is
 * none, so this protocol serves only the world and alliance tabs. Each message's runtime type
 * chooses one of three prefabs. Any other message type throws.
 */
using UnityEngine;
using Chat;
using System.Collections.Generic;

public class ChatListProtocol : JITContentProtocol
{
    GameObject listRoot;
    List<ChatMessage> talkList;

    public ChatListProtocol(GameObject listRoot, ChatTab.TabType type)
    {
        this.listRoot = listRoot;
        var chatType = ChatTab.GetChatType(type);
        if (chatType != null)
        {
            // The null check above guarantees a value, so the cast unwraps the nullable.
            talkList = ChatManager.Instance.GetTalkList((Sisters.ChatType)chatType);
        }
        else
        {
            throw new System.NotImplementedException("shouldn't use this protocol while tab is :"+ type);
        }
    }

    public override int Len
    {
        get
        {
            return talkList.Count;
        }
    }

    public override UIWidget CellAt(int index)
    {
        if (index < 0 || index >= Len)
        {
            return null;
        }
        GameObject cell = null;

        // get reverse index
        var realIndex = Len - index - 1;
        var message = talkList[realIndex];
        var normalMessage = message as NormalMessage;
        var infoMessage = message as LocalSystemMessage;
        var friendBattlleInviteMessage = message as FriendBattleInviteMessage;
        if (normalMessage != null)
        {
            cell = SpawnNormalMessage(index, normalMessage);
        }
        else if (infoMessage != null)
        {
            cell = SpawnLocalSystemMessage(index, infoMessage);
        }
        else if (friendBattlleInviteMessage != null)
        {
            cell = SpawnFriendBattleInviteMessage(index, friendBattlleInviteMessage);
        }
        else
        {
            // A new message subtype needs its own branch here, or showing it throws.
            throw new System.NotImplementedException("not recognized message with message id: " + message.MessageId);
        }
        return cell.GetComponent<UIWidget>();
    }

    public override void Retire(UIWidget cell)
    {
        ResourceManager.Unspawn(cell.gameObject);
    }

    GameObject SpawnNormalMessage(int index, NormalMessage message)
    {
        // check if preload
        if (!ResourceManager.ReserveIfContains("Prefabs/Chat/ChatCell"))
        {
            ResourceManager.AddLoadRequest("Prefabs/Chat/ChatCell", Daughters.PriorityEnum.Synchronous);
        }

        var go = ResourceManager.Spawn("Prefabs/Chat/ChatCell", listRoot.transform, Daughters.CategoryEnum.Chat);
        var cell = go.GetComponent<ChatCell>();
        // The cell keeps the display index, not the reversed list position.
        cell.Index = index;
        cell.Setup(message);
        return go;
    }

    GameObject SpawnLocalSystemMessage(int index, LocalSystemMessage message)
    {
        // check if preload
        if (!ResourceManager.ReserveIfContains("Prefabs/Chat/ChatInfoCell"))
        {
            // The prefab is loaded synchronously when it is not already held, so that the Spawn
            // below can find it.
            ResourceManager.AddLoadRequest("Prefabs/Chat/ChatInfoCell", Daughters.PriorityEnum.Synchronous);
        }

        var go = ResourceManager.Spawn("Prefabs/Chat/ChatInfoCell", listRoot.transform, Daughters.CategoryEnum.Chat);
        var cell = go.GetComponent<ChatInfoCell>();
        cell.Index = index;
        cell.Setup(message);
        return go;
    }

    GameObject SpawnFriendBattleInviteMessage(int index, FriendBattleInviteMessage message)
    {
        // check if preload
        if (!ResourceManager.ReserveIfContains("Prefabs/Chat/FriendBattleInvitationCell"))
        {
            ResourceManager.AddLoadRequest("Prefabs/Chat/FriendBattleInvitationCell", Daughters.PriorityEnum.Synchronous);
        }

        var go = ResourceManager.Spawn("Prefabs/Chat/FriendBattleInvitationCell", listRoot.transform, Daughters.CategoryEnum.Chat);
        var cell = go.GetComponent<FriendBattleInvitationCell>();
        cell.Index = index;
        cell.Setup(message);
        return go;
    }
}
