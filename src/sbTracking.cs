// The analytics service these events went to is absent from this project: each event is only
// written to the log.
using UnityEngine;

/// <summary>
/// The game's tracking events. Nothing is sent anywhere; each call logs its event.
/// </summary>
public static class sbTracking
{
	public static void SendLevelStartEvent()
	{
		Log("level_start", sbGameData.Instance.currentWorldId + "-" + sbGameData.Instance.currentLevelName);
	}

	public static void SendLevelLoseEvent()
	{
		Log("level_lose", sbGameData.Instance.currentWorldId + "-" + sbGameData.Instance.currentLevelName);
	}

	public static void SendLevelQuitEvent()
	{
		Log("level_quit", sbGameData.Instance.currentWorldId + "-" + sbGameData.Instance.currentLevelName);
	}

	public static void SendContinueBuyEvent()
	{
		Log("continue_buy", sbGameData.Instance.currentWorldId + "-" + sbGameData.Instance.currentLevelName);
	}

	public static void SendStorePopupOpenedEvent()
	{
		Log("store_opened", string.Empty);
	}

	public static void SendStorePackClickedEvent(string productId, string value)
	{
		Log("store_pack_clicked", productId + " " + value);
	}

	public static void SendStorePackBuyEvent(string productId, string value)
	{
		Log("store_pack_buy", productId + " " + value);
	}

	private static void Log(string eventName, string data)
	{
		Debug.Log("Tracking: " + eventName + " " + data);
	}
}
