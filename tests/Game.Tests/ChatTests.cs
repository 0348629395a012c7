using System;
using System.Collections.Generic;
using System.Linq;
using Chat;
using Sisters;
using ChatServerStandIn;
using DataModelImplements;
using UnityEngine;
using Xunit;

public class ChatTests
{
	// The game's chat (player 1) and another player (2) on the chat server stand-in share the
	// world channel: what player 1 says reaches player 2, and player 2's reply reaches the
	// game's talk list with its author.
	[Fact]
	public void TalkReachesTheOtherMemberOfTheChannel()
	{
		EngineHost.Reset();
		DeviceInfo.Destroy();
		ApiEndPoint.server = ApiEndPoint.Server.Localhost;
		DeviceInfo.Instance.PersonId = 1;
		DeviceInfo.Instance.Token = "token-1";
		new GameObject("Game").AddComponent<Model>().InitConnection();
		string channel = "world_" + new System.Random().Next(1, int.MaxValue);
		G.chatService = new ChatService(new ChatConnectionInfo(0, channel, null));

		var other = ChatServer.Connect(AppConfig.KmsAppCode, "2", new byte[] { 2 });
		var heard = new List<StoredTalk>();
		other.TalksReceived += talks => heard.AddRange(talks);
		other.LoadChannels(new[] { channel });

		string ready = null;
		var chat = ChatManager.Instance;
		chat.OnChannelInitialized += id => ready = id;
		chat.Initialize();
		Assert.True(ApiServer.Run(() => ready != null));
		Assert.Equal(channel, ready);

		chat.Talk(ChatType.world, "hello");
		Assert.True(ApiServer.Run(() => heard.Count > 0));
		Assert.Equal("1", heard[0].UserId);
		Assert.Contains("hello", heard[0].Body);

		other.Talk(channel, "hi there");
		Assert.True(ApiServer.Run(() => chat.GetTalkList(ChatType.world).Any(m => m.UserId == "2")));
		Assert.Equal(new[] { "hello", "hi there" }, chat.GetTalkList(ChatType.world).Select(m => m.Message));
		chat.Terminate();
		other.Close();
	}
}
