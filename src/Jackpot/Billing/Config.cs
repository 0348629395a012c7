/*
 * Holds a process-wide receipt-refresh retry limit that the static constructor sets to 3 and any
 * code may reassign later.
 */
namespace Jackpot.Billing
{
	public class Config
	{
		private const int DefaultMaxRetryRefreshReceiptCount = 3;

		public Config()
		{
		}

		static Config()
		{
			FillDefault ();
		}

		public static int MaxRetryRefreshReceiptCount {
			get;
			set;
		}

		private static void FillDefault()
		{
			MaxRetryRefreshReceiptCount = DefaultMaxRetryRefreshReceiptCount;
		}
	}
}
