/*
 * Holds one flag, fixed at construction, saying whether this login should count toward user
 * review.
 */
namespace DataModelRemote
{
	public class LoginRequest
	{
		public LoginRequest(bool shouldCountForUserReview)
		{
			this.shouldCountForUserReview = shouldCountForUserReview;
		}
		public bool shouldCountForUserReview { get; private set; }
	}
}
