/*
 * Three-step progress of the guide objective tutorial: none, started, finished.
 */
using Sisters;
using DataModel;
using DataModelRemote;

namespace DataModelImplements
{
	public enum GuideObjectiveTutorialProgress
	{
		None,
		Started,
		Finished
	}
}
