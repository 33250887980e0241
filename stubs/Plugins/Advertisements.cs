// Stand-in for Unity Ads, a service that is not rebuilt: there is no ad network here, so a shown
// video reports itself finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("Advertisement.Show(" + zoneId + "): no ad network here; the video counts as finished");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
