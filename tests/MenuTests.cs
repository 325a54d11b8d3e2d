/*
 * Checks the main menu, world selection, the share menu and the decorative animations. This covers
 * intro positions and timing, sign-in, ads and the no-ads button depending on whether the no-ads
 * product is owned, the settings and more panels, purchases, achievements tied to unlocked levels,
 * world locks, the daily hint bonus and the level strip drag. Ads counts engine log lines starting
 * with "Ad:", so ad requests are measured from the log. Tests that add owned products clear them
 * in finally, so later tests start unpaid.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Product id that the no-ads button buys and that the menu checks on start.
	/// </summary>
	const string Sku = "com.timuzsolutions.unblockmultiplayer.noads";
	static GameObject G(string n) => GameObject.Find(n);
	static Vector3 P(string n) => G(n).transform.localPosition;
	static void Near(float e, float a) => Assert.InRange(a, e - .01f, e + .01f);
	static int Ads() => EngineHost.Log().Count(l => l.StartsWith("Ad:"));
	static string Txt(string n) => G(n).transform.FindChild("LevelText").GetComponent<TextMesh>().text;
	static bool Music() => BGSoundManager.Instance.GetComponent<AudioSource>().isPlaying;

	[Fact]
	public void MenuStartsUnpaid()
	{
		GSConfig.isSignG = false;
		Play.Scene("Menu");
		// After 2.5 seconds the intro has settled, sign-in has happened, and one ad has been
		// requested because the product is not owned.
		EngineHost.Run(2.5f);
		Assert.True(GSConfig.isSignG);
		Near(-.89f, P("Unblock_Title").x);
		Near(3.15f, P("Multiplayer_Title").y);
		Near(1.8f, P("Char").x);
		Near(322.65f, G("Char").transform.localEulerAngles.z);
		Near(-1.08f, P("SinglePlayr_btn").y);
		Near(-1.935f, P("Multiplayer_Btn").y);
		Assert.Equal(1, G("SinglePlayr_btn").transform.localScale.y);
		Assert.True(Play.Logged("total purchases: 0, total skus: 1"));
		Assert.NotNull(G("noadsbtn"));
		Assert.Equal(1, Ads());
		Play.NoErrors();
	}

	[Fact]
	public void MenuStartsPaid()
	{
		GoogleIAB.addOwnedProductForTest(Sku);
		try
		{
			Play.Scene("Menu");
			EngineHost.Run(1);
			// Owning the product removes the button and no ad is requested.
			Assert.Null(G("noadsbtn"));
			Assert.Equal(0, Ads());
			Play.NoErrors();
		}
		finally { GoogleIAB.clearOwnedProductsForTest(); }
	}

	[Fact]
	public void MenuButtonsWork()
	{
		Play.Scene("Menu");
		EngineHost.Run(1.5f);
		Assert.True(Music());
		Assert.Equal("MenuMusic", BGSoundManager.Instance.GetComponent<AudioSource>().clip.name);
		Assert.True(Play.Logged("Sound: MenuTheme"));
		Assert.Equal(1, PlayerPrefs.GetInt(WorldSelection.Levelunlocked));
		EngineHost.Click("More_Btn");
		EngineHost.Run(1);
		foreach (GameObject b in Menu.Obj.MoreButtons)
			Near(3.55f, b.transform.position.x);
		EngineHost.Click("Settings_Btn");
		EngineHost.Run(1.5f);
		Near(0, P("SettingPage").y);
		EngineHost.Click("SettingClose");
		EngineHost.Run(1.5f);
		Near(12, P("SettingPage").y);
		EngineHost.Click("LB_Btn");
		EngineHost.Click("Achv_Btn");
		Assert.True(Play.Logged("leaderboard " + GSConfig.LB_1) && Play.Logged("achievements unlocked ("));
		EngineHost.Click("More_Btn");
		EngineHost.Run(1);
		Near(4.8f, P("FB_Btn").x);
		Near(2.6f, P("More_Btn").x);
		Play.NoErrors();
	}

	[Fact]
	public void NoAdsButtonBuys()
	{
		GoogleIAB.clearOwnedProductsForTest();
		Play.Scene("Menu");
		EngineHost.Run(.5f);
		EngineHost.Click("noadsbtn");
		// While the product is unpaid, purchase attempts are logged as not paid and the button
		// stays.
		Menu.Obj.BuyNoAds();
		Menu.Obj.BuyNoAds();
		EngineHost.Frame();
		Assert.Equal(2, EngineHost.Log().Count(l => l.Contains("purchase " + Sku + " not paid")));
		Assert.NotNull(G("noadsbtn"));
		GoogleIAB.addOwnedProductForTest(Sku);
		try
		{
			// Once the product is owned, a click removes the button, and a reloaded menu does not
			// show it again.
			EngineHost.Click("noadsbtn");
			Assert.Null(G("noadsbtn"));
			EngineHost.LoadScene("Menu");
			EngineHost.Run(.5f);
			Assert.Null(G("noadsbtn"));
			Assert.Equal(1, Ads());
			Play.NoErrors();
		}
		finally { GoogleIAB.clearOwnedProductsForTest(); }
	}

	[Fact]
	public void AchievementsFollowUnlockedLevels()
	{
		PlayGameServices.unlockedAchievements.Clear();
		GameController.currLevel = 1;
		// Completing level 1 raises the unlock to 2, which meets the first achievement's
		// threshold.
		Play.Scene("LevelComplet", (WorldSelection.Levelunlocked, 1));
		EngineHost.Frame();
		Assert.Equal(2, PlayerPrefs.GetInt(WorldSelection.Levelunlocked));
		Assert.Equal(new[] { GSConfig.ACH_1 }, PlayGameServices.unlockedAchievements);
		string[] ids = { GSConfig.ACH_1, GSConfig.ACH_2, GSConfig.ACH_3, GSConfig.ACH_4, GSConfig.ACH_5 };
		// Achievement thresholds in order: 14 unlocked levels earns the first three (2, 5, 8), and
		// 15 adds the fourth.
		int[] at = { 2, 5, 8, 15, 25 };
		foreach (int n in new[] { 14, 15 })
		{
			PlayGameServices.unlockedAchievements.Clear();
			PlayerPrefs.SetInt(WorldSelection.Levelunlocked, n);
			GSConfig.checkAchievments();
			Assert.Equal(ids.Take(at.Count(a => a <= n)), PlayGameServices.unlockedAchievements);
		}
	}

	[Fact]
	public void WorldSelectionOpensWorldsAndLevels()
	{
		Play.Scene("Menu");
		EngineHost.Run(2);
		EngineHost.Click("SinglePlayr_btn");
		// Entering world selection stops the menu music, and the first visit sets the hints to 3.
		Assert.False(Music());
		EngineHost.Run(2);
		Assert.Equal(3, PlayerPrefs.GetInt(WorldSelection.HintUnlocked));
		EngineHost.Click("World2");
		EngineHost.Run(1);
		// With only level 1 unlocked, world 2 stays locked and its level buttons stay at scale 0.
		Assert.Equal(0, G("Level1").transform.localScale.x);
		EngineHost.Click("World1");
		EngineHost.Run(2.5f);
		// Opening world 1 grows every level button to full size. Only unlocked levels show a
		// number, so level 2 is blank and clicking it keeps the scene.
		Assert.All(WorldSelection.Obj.AllLevels, l => Assert.Equal(1, l.transform.localScale.x));
		Assert.Equal("1", Txt("Level1"));
		Assert.Equal("", Txt("Level2"));
		EngineHost.Click("Level2");
		// The first Back closes the level strip and the second Back returns to the menu.
		EngineHost.Click("BackBtn");
		EngineHost.Run(1.5f);
		Assert.Equal(0, G("Level1").transform.localScale.x);
		Assert.Equal("WorldSelection", Application.loadedLevelName);
		EngineHost.Click("BackBtn");
		Assert.Equal("Menu", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void WorldsUnlockPastEveryTwentyLevels()
	{
		int[] n = { 20, 21, 40, 41, 60, 61, 80, 81 };
		for (int i = 0; i < n.Length; i++)
		{
			Play.Scene("WorldSelection", (WorldSelection.Levelunlocked, n[i]));
			EngineHost.Frame();
			// Four worlds are locked at 20. Each later world opens once the unlock passes the next
			// multiple of 20: 21 leaves 3 locked, 41 leaves 2, 61 leaves 1 and 81 leaves none.
			Assert.Equal(4 - (i + 1) / 2, WorldSelection.Obj.AllModes.Count(w => w.transform.FindChild("lock")));
		}
	}

	[Fact]
	public void HintBonusOnlyPastADay()
	{
		foreach (int h in new[] { 23, 25 })
		{
			// At 23 hours the 5 hints stay. At 25 hours 3 are added and the stamp resets, so the
			// elapsed time reads near 0.
			Play.Scene("WorldSelection", (CountTimer.DateTimeString, DateTime.Now.AddHours(-h).ToString()), (WorldSelection.HintUnlocked, 5));
			EngineHost.Frame();
			Assert.Equal(h < 24 ? 5 : 8, PlayerPrefs.GetInt(WorldSelection.HintUnlocked));
			Assert.InRange(CountTimer.TimeDifferenceInHours(), h < 24 ? 22.9f : 0, h < 24 ? 23.1f : .1f);
		}
		// 4205 seconds is 1.168 hours, and 86400 minus 4205 leaves 82195 seconds, which is
		// 22:49:55.
		PlayerPrefs.SetString(CountTimer.DateTimeString, DateTime.Now.AddSeconds(-4205).ToString());
		Near(1.168f, CountTimer.TimeDifferenceInHours());
		Assert.StartsWith("22:49:5", CountTimer.RemainTime);
	}

	[Fact]
	public void LevelStripDragsBetweenBounds()
	{
		Play.Scene("WorldSelection");
		EngineHost.Run(.5f);
		Transform s = G("LevelsBoard").transform;
		// A short drag moves the strip by about the drag distance, and after settling, long drags
		// end clamped at 50 and at 0.
		EngineHost.Drag("Level2", -2, 0);
		Assert.InRange(s.position.x, 1.6f, 3);
		EngineHost.Drag("Level2", -70, 0);
		EngineHost.Run(1);
		Assert.Equal(50, s.position.x);
		EngineHost.Drag("Level2", 70, 0);
		EngineHost.Run(1);
		Assert.Equal(0, s.position.x);
	}

	[Fact]
	public void Menu1ButtonsShare()
	{
		Play.Scene("Menu1");
		// All six GUI buttons are pressed before one frame. Each share path logs its line, and Go
		// Store logs an error for a level named store while the scene stays Menu1.
		foreach (string b in new[] { "Whatsapp", "Twitter", "FB Messenger", "FB Share", "PromoCode", "Go Store" })
			EngineHost.PressGui(b);
		EngineHost.Frame();
		foreach (string l in new[] { "WhatsApp: I am", "Twitter: I am", "FB Messenger: I am", "Share via Facebook", "MainActivity.showPromoCode(", "Error: Level 'store'" })
			Assert.True(Play.Logged(l), l);
		Assert.Equal("Menu1", Application.loadedLevelName);
	}

	[Fact]
	public void MenuDecorationsAnimate()
	{
		Play.Scene("Menu");
		TextMesh t = Play.Find<TextMesh>("LoadingText");
		// The loading text adds one dot every half second and wraps after three, and the logo is
		// gone by 2.1 seconds.
		EngineHost.Run(1.1f);
		Assert.Equal("Loading..", t.text);
		EngineHost.Run(.5f);
		Assert.Equal("Loading...", t.text);
		Assert.NotNull(G("GoogleLogo"));
		EngineHost.Run(.5f);
		Assert.Equal("Loading.", t.text);
		Assert.Null(G("GoogleLogo"));
		object[] a = Shot(), b;
		EngineHost.Run(.5f);
		b = Shot();
		// Sprite frames, scales and the spark position match fixed values at both times, and the
		// rays and spinner rotations differ, showing that they keep turning.
		Assert.Equal(new object[] { "type1_1", "type4_4", 0f, 1f, -1.18f }, a.Take(5));
		Assert.Equal(new object[] { "type1_2", "type4_0", 1f, .7f, 1.13f }, b.Take(5));
		Assert.NotEqual(a[5], b[5]);
		Assert.NotEqual(a[6], b[6]);
		Play.NoErrors();
	}

	/// <summary>
	/// Rounding to two places lets the animated values be compared exactly.
	/// </summary>
	static float R(string n, Func<Transform, float> f) => MathF.Round(f(G(n).transform), 2);

	static object[] Shot() => new object[] {
		Play.Find<SpriteRenderer>("type1").sprite.name, Play.Find<SpriteRenderer>("type4").sprite.name,
		R("type2", t => t.localScale.y), R("MGIcon", t => t.localScale.x), R("type3Spark1", t => t.position.x),
		R("Rays", t => t.rotation.z), R("LoadingSpinner", t => t.rotation.z) };

	[Fact]
	public void LobbyAndGameDecorationsWork()
	{
		Play.Scene("MultiplayerMode");
		EngineHost.Run(.2f);
		// The globe's forward axis points mostly toward negative z.
		Assert.True((G("Globe").transform.rotation * Vector3.forward).z < -.9f);
		ScreenCtrl sc = ScreenCtrl.instance;
		// The default dpi picks the 100percent resources, and raising the second dpi entry to 150
		// and rerunning Awake picks 200percent.
		Assert.Equal("100percent/", sc.ResourcePath);
		MultiPlayerMode.Obj.ShowLoadingBar(true);
		EngineHost.Frame();
		// The GUI matrix changes between frames while the loading indicator spins, and stays
		// unchanged after Hide.
		float m = GUI.matrix.m01;
		EngineHost.Frame();
		Assert.NotEqual(m, GUI.matrix.m01);
		LoadingIndicator li = Play.Find<LoadingIndicator>("LoadingIndicator");
		Assert.Equal(32, li.loadingIndicatorTex.width);
		li.Hide();
		EngineHost.Frame();
		m = GUI.matrix.m01;
		EngineHost.Frame();
		Assert.Equal(m, GUI.matrix.m01);
		sc.dpi[1] = 150;
		sc.Awake();
		Assert.Equal("200percent/", sc.ResourcePath);

		GameController.isSinglePlayer = true;
		GameController.currLevel = 1;
		Play.Scene("UnblockMe");
		EngineHost.Run(.5f);
		GameObject q = G("QuitPopup");
		BoxCollider2D c = UnityEngine.Object.FindObjectOfType<BoxCollider2D>();
		// Showing the quit popup disables the board collider, and hiding it enables the collider
		// again.
		q.SetActive(false);
		Assert.True(c.enabled);
		q.SetActive(true);
		Assert.False(c.enabled);
		q.SetActive(false);
		Assert.True(c.enabled);
		Play.NoErrors();
	}
}
