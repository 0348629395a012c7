/*
 * Carries the result of a store purchase: a result code, a message and the list of skipped
 * transaction ids. All three are read and written under the same keys.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class AppStoreResult : IDLiteBase {
	public StoreResultCode result_code;
	public string message;
	public List<string> skipped_transaction_ids;

	public AppStoreResult (StoreResultCode result_code, string message, List<string> skipped_transaction_ids) {
		this.result_code = result_code;
		this.message = message;
		this.skipped_transaction_ids = skipped_transaction_ids;
	}

	public AppStoreResult (Dictionary<string, object> dict) {
		// The code arrives as an int and is cast to StoreResultCode; Serialize casts it back to
		// int, so both directions use the numeric form.
		result_code = (StoreResultCode)ParseInt(GetItem(dict, "result_code"));
		message = ParseString(GetItem(dict, "message"));
		// Each list element is converted with ParseString.
		skipped_transaction_ids = GetList(dict, "skipped_transaction_ids", o => ParseString(o));
	}

	public override string ToString () {
		return "AppStoreResult(" +
			"result_code=" + result_code +
			", message=" + message +
			", skipped_transaction_ids=" + skipped_transaction_ids +
			")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "result_code", (int)result_code },
			{ "message", message },
			{ "skipped_transaction_ids", skipped_transaction_ids },
		};
	}
}
}
