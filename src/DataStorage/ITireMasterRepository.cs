/*
 * A single lookup that returns a TierClassesMaster for an id.
 */
using Sisters;

namespace DataStorage
{
	public interface ITireMasterRepository
	{
		TierClassesMaster GetTireClassesMaster(int id);
	}
}
