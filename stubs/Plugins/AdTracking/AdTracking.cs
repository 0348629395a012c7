// Stand-in for the ad-tracking SDKs that src/ reports to (Party Track's Partytrack, Tenjin).
// There is no tracking service: the calls are accepted and nothing is sent.
public static class Partytrack
{
	public const string ClientID = "client_id";

	public static void start(int appId, string appKey) { }

	public static void setConfigure(string key, string value) { }

	public static void sendPayment(string itemName, int itemNum, string currency, double price) { }
}

public class Tenjin
{
	static Tenjin instance;

	public static Tenjin getInstance(string apiKey)
	{
		return instance ?? (instance = new Tenjin());
	}

	public void Connect() { }

	public void Transaction(string productId, string currencyCode, int quantity, double unitPrice) { }
}
