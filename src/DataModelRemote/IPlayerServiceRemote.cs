/*
 * Declares player calls that update profile, SNS, tutorial progress, language, icon and push
 * settings, and that look up profiles by id or SNS id.
 */
using Sisters;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DataModelRemote
{
    public interface IPlayerServiceRemote
    {
        /// <summary>
        /// titleMId is nullable, so the name can be sent with no title id.
        /// </summary>
        void UpdateProfile(string name, int? titleMId, Action<PersonUpdateProfileResponse> callback);
        void UpdateSns(SnsType snsType, string snsID, string snsToken, Action callback);
        /// <summary>
        /// TutorialClear sends a DeckSetRequest along with the clear.
        /// </summary>
        void UpdateTutorialProgress(TutorialProgress tutorialProgress, Action<PersonUpdateTutorialProgressResponse> callback);
        void TutorialClear(DeckSetRequest deckRequest, Action<PersonTutorialClearResponse> callback);
        void UpdateLanguage(LanguageCode selectedLanguage, Action callback);
        void UpdateIcon(int heroMId, Action<PersonUpdateIconResponse> callback);
        /// <summary>
        /// GetProfile is the only call here with an error dictionary.
        /// </summary>
        void GetProfile(int personID, Action<PersonGetProfileResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void GetProfileBySns(SnsType snsType, string snsID, Action<PersonGetProfileBySnsResponse> callback);
        /// <summary>
        /// A single call looks up many persons by a list of SNS id strings.
        /// </summary>
        void GetPersonsBySnsList(SnsType snsType, List<string> snsIDs, Action<OtherPersonsBySnsListResponse> callback);
        void UpdateRemotePushNotification(bool remotePushOn, string deviceToken, string objectId, Action callback);
    }

}
