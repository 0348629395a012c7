using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chat;
using ChatServerStandIn;
using DataModelImplements;
using Sisters;
using Xunit;

/// <summary>
/// The chat after the game's start and login, against the chat server's stand-in in the server
/// stand-in's process; another device's user speaks the stand-in's own protocol.
/// </summary>
public class ChatTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "ChatTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;

	public void Dispose()
	{
		if (ChatManager.IsInstanceAlive) ChatManager.Instance.Terminate();
		LoginFixture.Stop(server, dir);
	}

	// The game's chat (of the device's second account) and another user share the player's world
	// channel: each says two things and the other reads them with their author; the next start
	// reads them again.
	[Fact]
	public void TalksReachTheOtherMemberOfTheChannel()
	{
		server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
		int member = G.playerService.ID;
		long keep = AllianceTests.Establish("Keep", true);
		ServiceTests.NewAccount("Player");
		string channel = G.chatService.KMSWorldChannelId;
		var other = ChatServer.Connect(AppConfig.KmsAppCode, "other", new byte[] { 2 });
		var heard = new List<StoredTalk>();
		other.TalksReceived += talks => { lock (heard) heard.AddRange(talks); };
		other.LoadChannels(new[] { channel });

		string ready = null;
		ChatManager chat = ChatManager.Instance;
		chat.OnChannelInitialized += id => ready = id;
		chat.Initialize();
		Assert.True(LoginFixture.RunUntil(() => ready != null), "channel ready");
		Assert.Equal(channel, ready);

		chat.Talk(ChatType.world, "hello");
		chat.Talk(ChatType.world, "anyone?");
		Assert.True(LoginFixture.RunUntil(() => { lock (heard) return heard.Count == 2; }), "the other heard both");
		Assert.All(heard, t => Assert.Equal(G.playerService.ID.ToString(), t.UserId));
		Assert.Contains("anyone?", heard[1].Body);

		other.Talk(channel, "hi there");
		other.Talk(channel, "me");
		Assert.True(LoginFixture.RunUntil(() => chat.GetTalkList(ChatType.world).Count(m => m.UserId == "other") == 2), "the game heard both");
		string[] said = { "hello", "anyone?", "hi there", "me" };
		Assert.Equal(said, chat.GetTalkList(ChatType.world).Select(m => m.Message));
		other.Close();

		// The player joins another's alliance (the first account's): the alliance info, fetched again
		// as the chat screen does on opening, gives the chat its alliance channel, where the two
		// members hear each other.
		Assert.Equal("joined", AllianceTests.Apply(keep));
		G.allianceService.ClearAllianceCache();
		string world = ready;
		G.allianceService.GetAllianceInfo((alliance, members) => chat.RefreshChannel(ChatType.alliance));
		Assert.True(LoginFixture.RunUntil(() => ready != world), "alliance channel initialized");
		Assert.NotEmpty(chat.GetChatChannelId(ChatType.alliance));
		Assert.Equal(chat.GetChatChannelId(ChatType.alliance), ready);
		var mate = ChatServer.Connect(AppConfig.KmsAppCode, member.ToString(), new byte[] { 3 });
		var mateHeard = new List<StoredTalk>();
		mate.TalksReceived += talks => { lock (mateHeard) mateHeard.AddRange(talks); };
		mate.LoadChannels(new[] { ready });
		chat.Talk(ChatType.alliance, "to arms");
		Assert.True(LoginFixture.RunUntil(() => { lock (mateHeard) return mateHeard.Count == 1; }), "the member heard it");
		mate.Talk(ready, "coming");
		Assert.True(LoginFixture.RunUntil(() => chat.GetTalkList(ChatType.alliance).Any(m => m.Message == "coming")), "the game heard the member");
		mate.Close();

		// At the next start the title's login starts the chat again, which loads the talks kept.
		LoginFixture.Restart();
		LoginFixture.OpenMaster();
		Assert.True(LoginFixture.RunUntil(() => ChatManager.IsInstanceAlive && ChatManager.Instance.GetTalkList(ChatType.world).Select(m => m.Message).SequenceEqual(said)), "the talks kept");
	}
}
