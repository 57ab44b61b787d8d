// Stand-in for the Appodeal ads SDK (rewarded video), written for this project: a rewarded video
// is always loaded, and one that is shown reports to the listener the game set, on the next frame,
// that it was shown, finished with a reward of 1 and closed.
using StandIn;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded(bool isPrecache);
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(double amount, string name);
		void onRewardedVideoClosed(bool finished);
	}
}

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int REWARDED_VIDEO = 128;
		static IRewardedVideoAdListener rewardedVideoListener;

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedVideoListener = listener; }

		public static bool isLoaded(int adTypes) { return (adTypes & REWARDED_VIDEO) != 0; }

		public static bool show(int adTypes)
		{
			if (!isLoaded(adTypes)) return false;
			IRewardedVideoAdListener listener = rewardedVideoListener;
			Engine.Post(() =>
			{
				if (listener == null) return;
				listener.onRewardedVideoShown();
				listener.onRewardedVideoFinished(1, "reward");
				listener.onRewardedVideoClosed(true);
			});
			return true;
		}
	}
}
