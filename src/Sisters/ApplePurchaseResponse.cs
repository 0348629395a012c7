/*
 * Returned after a store purchase. It holds the person's possessions when present, their items,
 * the limited virtual money counters and the nested store result. Both lists are built element by
 * element through GetList and written back through SerializeList. possession may be absent and
 * stays null both ways, while app_store_result is parsed and serialized unconditionally.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class ApplePurchaseResponse : IDLiteBase {
	public PersonPossession possession;
	public List<PersonItem> items;
	public List<PersonLimitedVirtualMoneyCounter> limited_virtual_money_counter;
	public AppStoreResult app_store_result;

	public ApplePurchaseResponse (PersonPossession possession, List<PersonItem> items, List<PersonLimitedVirtualMoneyCounter> limited_virtual_money_counter, AppStoreResult app_store_result) {
		this.possession = possession;
		this.items = items;
		this.limited_virtual_money_counter = limited_virtual_money_counter;
		this.app_store_result = app_store_result;
	}

	public ApplePurchaseResponse (Dictionary<string, object> dict) {
		// When the "possession" entry is null the field stays null, and Serialize then writes null
		// for that key.
		possession = GetItem(dict, "possession") == null ? null : new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
		items = GetList(dict, "items", o => new PersonItem((Dictionary<string, object>)o));
		limited_virtual_money_counter = GetList(dict, "limited_virtual_money_counter", o => new PersonLimitedVirtualMoneyCounter((Dictionary<string, object>)o));
		// No null check here, so the response must carry a store-result sub-dictionary.
		app_store_result = new AppStoreResult((Dictionary<string, object>)GetItem(dict, "app_store_result"));
	}

	public override string ToString () {
		return "ApplePurchaseResponse(" +
			"possession=" + possession +
			", items=" + items +
			", limited_virtual_money_counter=" + limited_virtual_money_counter +
			", app_store_result=" + app_store_result +
			")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "possession", possession == null ? null : possession.Serialize() },
			{ "items", SerializeList(items) },
			{ "limited_virtual_money_counter", SerializeList(limited_virtual_money_counter) },
			{ "app_store_result", app_store_result.Serialize() },
		};
	}
}
}
