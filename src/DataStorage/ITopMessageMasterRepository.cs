/*
 * Read access to top message masters, either the whole set or one by id.
 */
using System.Collections;
using System.Collections.Generic;
using Sisters;

namespace DataStorage
{
	public interface ITopMessageMasterRepository
	{
        IEnumerable<TopMessageMaster> GetAllTopMessageMasters();
        
        TopMessageMaster GetTopMessageMasterById (int id);
	}
};
