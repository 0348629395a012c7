/*
 * Three-step progress of the technology tutorial: none, started, finished.
 */
using Sisters;
using DataModel;
using DataModelRemote;

namespace DataModelImplements
{
	public enum TechnologyTutorialProgress
    {
		None,
        Started,
        Finished
    }
}
