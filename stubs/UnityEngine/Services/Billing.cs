// Stand-in-only control of the billing stand-in (not Unity API). Nothing in the game or the host
// calls it: only a test's own call makes the next purchase pay, with the receipt the test gives;
// the game's own receipt check then judges that receipt. No receipt or key is made here.
namespace StandIn
{
	public static class Billing
	{
		static string nextReceipt;

		/// <summary>The next InitiatePurchase calls ProcessPurchase with a product whose receipt is
		/// exactly this string.</summary>
		public static void PayNext(string receipt) { nextReceipt = receipt; }

		internal static string TakeReceipt()
		{
			string receipt = nextReceipt;
			nextReceipt = null;
			return receipt;
		}
	}
}
