/*
 * Declares saving of interior data, with state readable between calls, a fetch of another person's
 * city data and a reward/information count fetch.
 */
using Sisters;
using System;

namespace DataModelRemote
{
    public interface IInteriorServiceRemote
    {
        /// <summary>
        /// LastSaveTime and IsSaving expose save state without a call.
        /// </summary>
        long LastSaveTime { get; }
        bool IsSaving { get; }
        
        /// <summary>
        /// isForce defaults to false when omitted.
        /// </summary>
        void Save(Action callback, bool isForce = false);
        void GetOtherCityData(int target_person_id, Action<GetOtherCityDataResponse> callback);
        /// <summary>
		/// いじる/おたより のカウントを取得
		/// </summary>
		/// <param name="callback">Callback.</param>
        void GetLatestRewardAndInformationCount(Action<GetLatestRewardAndInformationResponse> callback);
    }
}
