/*
 * A player's tier standing: points, class name and grades, consecutive-count progress, promotion
 * and demotion points, and top, bottom and waiting flags.
 */
using Sisters;

namespace DataModel
{
	public interface ITierInformation
	{
		int CurrentPoint{ get; }
		string CurrentClassName{ get; }
		TierType CurrentClassGrade{ get; }
		TierType UpperClassGrade{ get; }
		TierType LowerClassGrade{ get; }
		int CurrentConsecutiveCount{ get; }
		int RequiredConsecutiveCount{ get; }
		int PromotionPoint{ get; }
		int DemotionPoint{ get; }
		bool IsTopClass{ get; }
		bool IsBottomClass{ get; }
		bool IsWaitForPromotion{ get; }
	}
}
