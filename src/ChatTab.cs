/*
 * Drives the three chat tab toggles. It maps tab types to chat types and back, sets which toggle
 * is on, and forwards clicks to callbacks that other code can assign. Each click handler fires
 * only while its own toggle is on. FriendBattle has no chat type, so GetChatType returns null for
 * it, and GetTabType throws for any chat type other than world and alliance.
 */
using System;
using UnityEngine;

public class ChatTab : MonoBehaviour
{
    public enum TabType
    {
        WorldChat,
        AllianceChat,
        FriendBattle
    }

    [SerializeField]
    UITab worldChatTab;
    [SerializeField]
    UITab allianceChatTab;
    [SerializeField]
    UITab friendBattleTab;

    public Action WorldChatTabClicked;
    public Action AllianceChatTabClicked;
    public Action FriendBattleTabClicked;

    public static Sisters.ChatType? GetChatType(TabType tabType)
    {
        switch (tabType)
        {
            case TabType.WorldChat:
                return Sisters.ChatType.world;
            case TabType.AllianceChat:
                return Sisters.ChatType.alliance;
            default:
                // A null result tells callers, such as ChatListProtocol, that the tab has no chat
                // list.
                return null;
        }
    }

    public static TabType GetTabType(Sisters.ChatType chatType)
    {
        switch (chatType)
        {
            case Sisters.ChatType.world:
                return TabType.WorldChat;
            case Sisters.ChatType.alliance:
                return TabType.AllianceChat;
            default:
                throw new NotImplementedException(String.Format("can't convert TabType. chatType={0}", chatType));
        }
    }

    public void Select(TabType type)
    {
        // Every toggle is assigned, so for any defined TabType exactly one ends up on.
        worldChatTab.Value = (TabType.WorldChat == type);
        allianceChatTab.Value = (TabType.AllianceChat == type);
        friendBattleTab.Value = (TabType.FriendBattle == type);
    }

    public void Reset()
    {
        worldChatTab.Value = false;
        allianceChatTab.Value = false;
        friendBattleTab.Value = false;
    }

    public void OnWorldChatTabClicked()
    {
        // If this tab's toggle is off, the click raises nothing.
        if (!worldChatTab.Value)
        {
            return;
        }

        // Callbacks are optional, and an unassigned one is skipped.
        if (WorldChatTabClicked != null)
        {
            WorldChatTabClicked();
        }
    }

    public void OnAllianceChatTabClicked()
    {
        if (!allianceChatTab.Value)
        {
            return;
        }
        if (AllianceChatTabClicked != null)
        {
            AllianceChatTabClicked();
        }
    }

    public void OnFriendBattleTabClicked()
    {
        if (!friendBattleTab.Value)
        {
            return;
        }
        if (FriendBattleTabClicked != null)
        {
            FriendBattleTabClicked();
        }
    }
}
