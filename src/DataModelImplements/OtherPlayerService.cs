/*
 * Requests another person's city data from the remote interior service and hands the callback an
 * OtherCity built from the response's person, city and civilization data.
 */
using System;
using DataModel;

namespace DataModelImplements
{
	public class OtherPlayerService : IOtherPlayerService
	{
		public OtherPlayerService()
		{
		}

        public void GetOtherCityData (int target_person_id, System.Action<IOtherCity> callback)
        {
			G.interiorServiceRemote.GetOtherCityData (target_person_id, (Sisters.GetOtherCityDataResponse res) =>
			{
				callback(new OtherCity(res.person, res.city_data, res.civilization_data));
			});
        }
			
	}
}
