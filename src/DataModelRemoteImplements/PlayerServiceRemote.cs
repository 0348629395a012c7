/*
 * Sends updates for the person's profile, device, SNS link, tutorial state, language and icon,
 * plus profile lookups, through G.CallAPI. Optional values are left out of the parameter map
 * rather than sent empty, and enums go as integers. TutorialClear drains the shared command queue
 * and objective statistics much like InteriorServiceRemote.Save. It also advances the same
 * synchronize counter, so queued commands travel with the clear request.
 */
using System;
using System.Collections.Generic;
using DataModelRemote;
using Sisters;
using MiniJSON;
using DataModelImplements;

namespace DataModelRemoteImplements
{
	public class PlayerServiceRemote : IPlayerServiceRemote
	{
		public PlayerServiceRemote()
		{
		}

		public void UpdateProfile(string name, Nullable<Int32> titleMId, Action<PersonUpdateProfileResponse> callback)
		{
			var param = new Dictionary<string, string>();
			// Only non-null fields are sent, so a call can change the name alone or the title
			// alone; an empty-string name is still sent.
			if ( name != null ) 		param.Add("name", name);
			if ( titleMId != null ) 	param.Add("title_m_id", ((Int32)titleMId).ToString() );

			G.CallAPI(
				"/person/update_profile",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new PersonUpdateProfileResponse(data));
				}
			);
		}

		public void UpdateRemotePushNotification( bool remotePushOn, string deviceToken, string objectId, Action callback )
		{
			var param = new Dictionary<string, string>();
			// The flag is sent as "1" or "0", and the device token and object id are added below
			// only when they are non-empty.
			param.Add("remote_push_on", (remotePushOn ? 1 : 0).ToString());

			if (!string.IsNullOrEmpty(deviceToken)) {
				param.Add("device_token", deviceToken);
			}
			if (objectId != null && !string.IsNullOrEmpty(objectId)) {
				param.Add("object_id", objectId);
			}
			G.CallAPI(
				"/person/update_device",
				param,
				(Dictionary<string, object> data) =>
				{
					callback();
				}
			);
		}

		public void UpdateSns(SnsType snsType, string snsID, string snsToken, Action callback )
		{
			var param = new Dictionary<string, string>();
			param.Add("sns_type", ((Int32)snsType).ToString());
			// Choosing SnsType.no_sns sends only the type, without id or token; any other type sends
			// both even if they are null.
			if( snsType != SnsType.no_sns )
			{
				param.Add("sns_id", snsID);
				param.Add("sns_token", snsToken);
			}

			G.CallAPI(
				"/person/update_sns",
				param,
				(Dictionary<string, object> data) =>
				{
					callback();
				}
			);
		}

		public void UpdateTutorialProgress(TutorialProgress tutorialProgress, Action<PersonUpdateTutorialProgressResponse> callback)
		{
			var param = new Dictionary<string, string>(){
				{"tutorial_progress", ((Int32)tutorialProgress).ToString()},
			};

			G.CallAPI(
				"/person/update_tutorial_progress",
				param,
				(Dictionary<string, object> data) =>
				{
					callback( new PersonUpdateTutorialProgressResponse(data) );
				}
			);
		}
				
		public void TutorialClear(DeckSetRequest deckRequest, Action<PersonTutorialClearResponse> callback)
		{
			// Each deck becomes a dictionary, and then {"decks": [...]} is serialized into one
			// JSON string under decks_json.
			var decks = new List<Dictionary<string, Object>>();
			foreach (PersonBattleDeck deck in deckRequest.Decks)
			{
				decks.Add(deck.Serialize());
			}
			var deck_param = new Dictionary<string, Object>();
			deck_param.Add("decks", decks);

			// Unlike Save, the queue is popped even when it is empty, and there is no IsSaving
			// check.
			var commands = G.commandQueue.PopAll ();

			//フラグ初期化
	
			var objectiveParams = G.objectiveService.GetStatisticRequestParam ();

			G.objectiveService.Updated = false;

			// Post-increment means the request carries the counter's old value, and the next save
			// gets the value after it.
			int SynchronizeCount = G.commandQueue.SynchronizeCount++;

			var param = new Dictionary<string, string>
			{
				{"decks_json", MiniJSON.Json.Serialize(deck_param)},
				{"synchronize_count", MiniJSON.Json.Serialize( SynchronizeCount )},
				{"commands", MiniJSON.Json.Serialize( commands )},
			};

			// Indexer assignment means a statistic key equal to an existing key overwrites that
			// entry.
			foreach (var kvp in objectiveParams) {
				param [kvp.Key] = kvp.Value;
			}

			G.CallAPI(
				"/person/tutorial_clear",
				param,
				(Dictionary<string, object> data) =>
				{
					callback( new PersonTutorialClearResponse(data) );
				}
			);
		}

		public void UpdateLanguage(LanguageCode selectedLanguage, Action callback)
		{
			var param = new Dictionary<string, string>(){
				{"language", ((Int32)selectedLanguage).ToString()},
			};

			G.CallAPI(
				"/person/update_language",
				param,
				(Dictionary<string, object> data) =>
				{
					callback();
				}
			);
		}

		public void UpdateIcon(Int32 heroMId, Action<PersonUpdateIconResponse> callback)
		{
			var param = new Dictionary<string, string>(){
				{"icon_hero_m_id", heroMId.ToString()},
			};

			G.CallAPI(
				"/person/update_icon",
				param,
				(Dictionary<string, object> data) =>
				{
					callback( new PersonUpdateIconResponse(data) );
				}
			);
		}

		/// <summary>
		/// This is the only method in the class that forwards an error-callback map.
		/// </summary>
		public void GetProfile(Int32 personID, Action<PersonGetProfileResponse> callback, Dictionary<ErrorCode, Action> errorCallback)
		{
			var param = new Dictionary<string, string>(){
				{"person_id", personID.ToString()},
			};

			G.CallAPI(
				"/person/profile",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new PersonGetProfileResponse(data));
				},
				errorCallback
			);
		}

		public void GetProfileBySns(SnsType snsType, string snsID, Action<PersonGetProfileBySnsResponse> callback)
		{
			// A null snsID makes snsID.ToString() throw before any request is sent.
			var param = new Dictionary<string, string>(){
				{"sns_id", snsID.ToString()},
				{"sns_type", ((Int32)snsType).ToString()},
			};

			G.CallAPI(
				"/person/profile_by_sns",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new PersonGetProfileBySnsResponse(data));
				}
			);
		}

		public void GetPersonsBySnsList(SnsType snsType, List<string> snsIDs, Action<OtherPersonsBySnsListResponse> callback)
		{
			// All ids go as one JSON array, for example ["a","b"].
			var param = new Dictionary<string, string>(){
				{"sns_type", ((Int32)snsType).ToString()},
				{"sns_ids", MiniJSON.Json.Serialize(snsIDs)},
			};

			G.CallAPI(
				"/person/persons_by_sns_list",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new OtherPersonsBySnsListResponse(data));
				}
			);
		}
	}
}
