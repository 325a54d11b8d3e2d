// Stand-in for Google Play games services (host plugin, headless): the local user signs in, achievements are recorded and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GPGPlayerInfo {
	public string name;
}

public static class GPGManager {
	public static event Action<string> authenticationSucceededEvent;

	internal static void authenticated(string playerName) {
		if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerName);
	}
}

public static class PlayGameServices {
	public static List<string> unlockedAchievements = new List<string>();

	/// <summary>
	/// The three flags are ignored and sign-in always succeeds for the local user, where Play Games
	/// signs in a Google account.
	/// </summary>
	public static void init(string appId, bool a, bool b, bool c) {
		string name = getLocalPlayerInfo().name;
		Debug.Log("PlayGameServices: " + name + " signed in (app " + appId + ")");
		EngineHost.Post(() => GPGManager.authenticated(name));
	}

	public static GPGPlayerInfo getLocalPlayerInfo() {
		string name = EngineHost.Setting("PLAYER_NAME");
		return new GPGPlayerInfo { name = string.IsNullOrEmpty(name) ? Environment.UserName : name };
	}

	public static void unlockAchievement(string id, bool showsCompletionNotification) {
		if (unlockedAchievements.Contains(id)) return;
		unlockedAchievements.Add(id);
		Debug.Log("PlayGameServices: achievement unlocked " + id);
	}

	public static void showLeaderboard(string id) {
		Debug.Log("PlayGameServices: leaderboard " + id);
	}

	public static void showAchievements() {
		Debug.Log("PlayGameServices: achievements unlocked (" + unlockedAchievements.Count + "): " + string.Join(", ", unlockedAchievements));
	}
}
