// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): the events are logged, not
// sent. Its enums (GAErrorSeverity and others) are in src/GameAnalyticsSDK/.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName)
		{
			Debug.Log("[analytics] design event " + eventName);
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			Debug.Log("[analytics] error event " + severity + ": " + message);
		}
	}
}
