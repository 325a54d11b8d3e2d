/*
 * Runs the menu scene against a local geolocation server and checks which country the detection
 * component settles on. It also checks how that code is saved to player prefs and reused on the
 * next start, the XX fallback when no lookup answers, the flag and globe locator in the
 * multiplayer profile, and how codes map to flags. Menu resets the engine, points the game's web
 * requests at the server through environment variables, and pumps frames until detection reports
 * done, so each test reads a finished result.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class CountryTests
{
	/// <summary>
	/// With rows false no ranges file is passed, so the server runs but has nothing to match a
	/// request against.
	/// </summary>
	static GeoServer Geo(bool rows = true) => GeoServer.Start(0, rows ? Path.Combine(AppContext.BaseDirectory, "ranges.txt") : null);

	// Detection starts in DisplayCountry.Awake, so the settings come before the scene; sleeps let loopback replies arrive within the game's 8-second limit, also on a cold start.
	static CountryDetection Menu(GeoServer geo, string loc = null)
	{
		// With no server the requests go to loopback port 9 instead, which the fallback test
		// relies on.
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + (geo?.Port ?? 9));
		Environment.SetEnvironmentVariable("LOCATION", loc);
		EngineHost.Reset();
		Scenes.RegisterAll();
		// Cleared so that a code left over from an earlier test cannot satisfy the assertions.
		MultiProfilePopUp.countryCODE = "";
		EngineHost.LoadScene("Menu");
		CountryDetection d = Play.Find<CountryDetection>("DisplayCountry");
		// 2000 tries of 20 ms each allow about 40 seconds in total, frame time aside.
		for (int i = 0; i < 2000 && !d.done; i++) { EngineHost.Frame(); Thread.Sleep(20); }
		Assert.True(d.done);
		Play.NoErrors();
		return d;
	}

	[Fact]
	public void IpDetectionSavedAndUsedNextStart()
	{
		using (GeoServer geo = Geo())
		{
			CountryDetection d = Menu(geo);
			Assert.True(d.success);
			Assert.Equal(("DE", "Germany", "Europe", 10.4f, 51.1f), (d.countryCode, d.countryName, d.continentName, d.lng, d.lat));
			Assert.Equal("DE", MultiProfilePopUp.countryCODE);
			Assert.Equal("DE", PlayerPrefs.GetString("CountryCode"));
		}
		MultiProfilePopUp.countryCODE = "";
		// Second start with only the saved code: one frame is enough, and the coordinates are the
		// code's table values (10.5, 51), not the lookup's (10.4, 51.1).
		Play.Scene("Menu", ("CountryCode", PlayerPrefs.GetString("CountryCode")));
		CountryDetection n = Play.Find<CountryDetection>("DisplayCountry");
		EngineHost.Frame();
		Assert.True(n.success);
		Assert.Equal("DE", MultiProfilePopUp.countryCODE);
		Assert.Equal((10.5f, 51f), (n.lng, n.lat));
	}

	[Fact]
	public void GpsDetection()
	{
		using GeoServer geo = Geo();
		CountryDetection d = Menu(geo, "35.7,139.7");
		Assert.True(d.success);
		Assert.Equal(("JP", "Japan", 139.7f, 35.7f), (d.countryCode, d.countryName, d.lng, d.lat));
	}

	[Fact]
	public void NoAnswerGivesXX()
	{
		using GeoServer empty = Geo(false);
		// A missing server and a server with no rows must give the same fallback.
		foreach (GeoServer geo in new[] { null, empty })
		{
			CountryDetection d = Menu(geo, "35.7,139.7");
			Assert.False(d.success);
			Assert.Equal("XX", d.countryCode);
			Assert.Equal("XX", MultiProfilePopUp.countryCODE);
			Assert.Equal("Could not determine Location", d.statusMessage);
			Assert.Equal("XX", d.flagTexture.name);
			Assert.True(Play.Logged("Could not locate."));
			Assert.False(PlayerPrefs.HasKey("CountryCode"));
		}
	}

	[Fact]
	public void ProfileFlagAndGlobeLocator()
	{
		using GeoServer geo = Geo();
		Menu(geo);
		EngineHost.Click("Multiplayer_Btn");
		EngineHost.Frame();
		Assert.Equal("DE", Play.Find<MeshRenderer>("Flag").material.mainTexture.name);
		Vector3 e = GameObject.Find("Locator").transform.localEulerAngles;
		// The locator turns by 360 minus latitude around x and by 360 minus longitude around y, so
		// 51.1 gives 308.9 and 10.4 gives 349.6.
		Assert.True((e - new Vector3(360 - 51.1f, 360 - 10.4f, 0)).magnitude < 0.01f, e.ToString());
		Play.NoErrors();
	}

	[Fact]
	public void CodeRules()
	{
		CountryDetection d = Menu(null);
		// The lookup for UK completes within this call, as the asserts right after it show, and
		// yields GB.
		d.StartCoroutine(d.Locate("UK"));
		Assert.True(d.done && d.success);
		Assert.Equal(("GB", "United Kingdom", -2f, 54f), (d.countryCode, d.countryName, d.lng, d.lat));
		Assert.Equal("GB", d.flagTexture.name);
		// An unknown code returns false and leaves the XX flag in place.
		Assert.False(d.LoadData("ZZ"));
		Assert.Equal("XX", d.flagTexture.name);
	}
}
