// Stand-in for the ads/config/share SDK (host plugin, headless): logs the ad a page shows and the shares; the ad network and share sheet are the phone's.
using UnityEngine;

public class gameConfigs {
	static gameConfigs instance;
	public static gameConfigs mee { get { return instance ?? (instance = new gameConfigs()); } }
	public static bool ForMobile = true;
	public static string MENU_page = "MenuPage";
	public static string INGAME_page = "InGamePage";
	public static string LEVELCOMPLETE_page = "LevelCompletePage";
	public static string LEVELFAIL_page = "LevelFailPage";
	public static string NoAdsDone = "NoAdsDone";

	public void runActions(string page) {
		if (PlayerPrefs.GetString(NoAdsDone) == "true") return;
		string ad = page == LEVELCOMPLETE_page || page == LEVELFAIL_page ? "interstitial" : "banner";
		Debug.Log("Ad: " + ad + " on " + page);
	}

	public void shareWhatsapp(string text) { Debug.Log("Share via WhatsApp: " + text); }
	public void shareTwitter(string text) { Debug.Log("Share via Twitter: " + text); }
	public void shareFBMessenger(string text) { Debug.Log("Share via FB Messenger: " + text); }
}

public static class GameConfigs2015 {
	public static void shareNew() { Debug.Log("Share via Facebook: the game's store link"); }
}
