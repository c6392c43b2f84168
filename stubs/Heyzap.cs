// Stand-in for the Heyzap ad service: no ads are served here; calls are printed.
namespace Heyzap
{
	public static class HZInterstitialAd
	{
		/// <summary>
		/// Whether an interstitial is ready; only a test sets it false.
		/// </summary>
		public static bool available = true;

		public static bool IsAvailable() => available;
		public static void Show() => System.Console.WriteLine("HZInterstitialAd.Show");
	}

	public static class HZVideoAd
	{
		public static void Fetch() => System.Console.WriteLine("HZVideoAd.Fetch");
	}
}
