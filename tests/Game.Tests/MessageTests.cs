using System.Collections.Generic;
using MiniJSON;
using Sisters;
using Xunit;

public class MessageTests
{
	// A reply as MiniJSON gives it (long, double, string numbers, null, missing keys) read into a
	// generated message, then written back with Serialize() and read again unchanged.
	[Fact]
	public void MessageReadsJsonValuesAndRoundTrips()
	{
		var json = "{\"id\":7,\"name\":\"Ann\",\"last_login_at\":4102444800000,\"exp\":\"12\",\"level\":3.0," +
			"\"remote_push_on\":1,\"known_hero_m_ids\":[3,4.0],\"language\":2,\"device_token\":null}";
		var p = new PrivatePerson((Dictionary<string, object>)Json.Deserialize(json));
		Assert.Equal(7, p.id);
		Assert.Equal("Ann", p.name);
		Assert.Equal(4102444800000L, p.last_login_at);
		Assert.Equal(12, p.exp);
		Assert.Equal(3, p.level);
		Assert.True(p.remote_push_on);
		Assert.Equal(new List<int> { 3, 4 }, p.known_hero_m_ids);
		Assert.Equal(LanguageCode.ja, p.language);
		Assert.Null(p.device_token);
		Assert.Null(p.object_id);
		Assert.Equal(0, p.title_m_id);
		Assert.Empty(p.owning_title_m_id);

		string written = Json.Serialize(p.Serialize());
		var again = new PrivatePerson((Dictionary<string, object>)Json.Deserialize(written));
		Assert.Equal(written, Json.Serialize(again.Serialize()));
		Assert.Equal(p.ToString(), again.ToString());
	}
}
