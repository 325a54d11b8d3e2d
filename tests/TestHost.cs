using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene through Player's builders on a fresh engine, as the game starts.
static class Play
{
	// No test reaches a web service unless it sets WWW_REDIRECT itself: port 9 on this machine refuses.
	public static void Scene(string name, params (string key, object value)[] prefs)
	{
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:9");
		Environment.SetEnvironmentVariable("LOCATION", null);
		EngineHost.Reset();
		Scenes.RegisterAll();
		foreach (var (key, value) in prefs)
		{
			if (value is int i) PlayerPrefs.SetInt(key, i);
			else PlayerPrefs.SetString(key, (string)value);
		}
		EngineHost.LoadScene(name);
	}

	public static bool Logged(string text) => EngineHost.Log().Any(l => l.Contains(text));

	public static void NoErrors() => Assert.DoesNotContain(EngineHost.Log(), l => l.StartsWith("Exception") || l.StartsWith("Error"));

	public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}
