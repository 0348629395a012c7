/*
 * Sends deck, hero merge and hero sale requests through G.CallAPI. Three of the four methods first
 * call interiorServiceRemote.Save and make their request only inside the lambda passed to it.
 * Those requests therefore happen only if and when Save invokes that lambda, while DeckSet calls
 * G.CallAPI at once.
 */
using System;
using System.Collections.Generic;

using DataModelRemote;
using DataModelImplements;
using Sisters;
using DataModel.TroopsClasses;
using MiniJSON;

namespace DataModelRemoteImplements
{
	public class DeckServiceRemote : IDeckServiceRemote
	{
		/// <summary>
		/// Each deck's Serialize result is collected under a single "decks" key, and that whole
		/// object becomes the decks_json string, shaped like {"decks":[...]}.
		/// </summary>
		public void DeckSet(DeckSetRequest request, List<int> preAchievedIds, Action<DeckSetResponse> callback)
		{
			var decks = new List<Dictionary<string, object>> ();
			foreach (var deck in request.Decks) {
				decks.Add (deck.Serialize ());
			}
			var set_request = new Dictionary<string, object>();
			set_request.Add("decks", decks);

			G.CallAPI (
				"/deck/set",
				new Dictionary<string, string> (){
					{ "decks_json", Json.Serialize (set_request) },
					{ "objective_ids", Json.Serialize (preAchievedIds) },
				},
				data =>{

					callback (new Sisters.DeckSetResponse (data));
		
				}
			);
		}

        public void DeckBuyEnablePage(DeckBuyEnablePageRequest request, Action<Sisters.DeckBuyEnablePageResponse> callback)
        {
            DataModelImplements.G.interiorServiceRemote.Save(() =>
            {
                G.CallAPI(
                    "/deck/buy_enable_page",
                    new Dictionary<string, string> { },
                    data => {

                        callback(new Sisters.DeckBuyEnablePageResponse(data));

                    }
                );
            });
        }

        public void MergeEnchant(MergeEnchantRequest request, Action<DataModel.TroopsClasses.MergeEnchantResponse> callback, Dictionary<Sisters.ErrorCode, Action> errorCallback)
        {
            DataModelImplements.G.interiorServiceRemote.Save(() =>
            {
                // args is built inside the lambda, so request's fields are read when Save invokes
                // it, not when MergeEnchant is called. Any change to request in between is what
                // gets sent.
                var args = new Dictionary<string, string>()
			    {
				    {"person_hero_id", request.BaseHeroId.ToString ()},
				    {"item_ids", Json.Serialize(request.ItemIds)},
				    {"is_event", (request.IsEventNow ? "1" : "0")},
				    {"objective_ids", Json.Serialize(request.preAchievedIds)}
			    };
                G.CallAPI(
                        "/merge/enchant",
                        args,
                        data => {
                            // The Sisters response built from data is wrapped again in the
                            // TroopsClasses MergeEnchantResponse, which is the type the callback
                            // expects.
                            callback(new DataModel.TroopsClasses.MergeEnchantResponse(new Sisters.MergeEnchantResponse(data)));
                        },
                        errorCallback
                );
            });
		}

        public void SellHero(SellHeroRequest request, Action<Sisters.HeroSellResponse> callback)
        {
            DataModelImplements.G.interiorServiceRemote.Save(() =>
            {
                // Hero ids go out as one JSON string under hero_ids_json, and no error map is
                // passed.
                G.CallAPI(
                        "/hero/sell",
                        new Dictionary<string, string> {
                            {"hero_ids_json", Json.Serialize(request.PersonHeroIds)},
                        },
                        data => {
                            callback(new Sisters.HeroSellResponse(data));
                        }
                );
            });
        }
    }
}
