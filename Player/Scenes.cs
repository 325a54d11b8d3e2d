using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part of each scene: objects, components with their inspector fields, blank
/// placeholder art, and each button's click joined to the method or scene it belongs to.
/// </summary>
public static class Scenes
{
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("Menu", MenuScene);
		EngineHost.RegisterScene("Menu1", Menu1Scene);
		EngineHost.RegisterScene("WorldSelection", WorldScene);
		EngineHost.RegisterScene("UnblockMe", () => GameScene(false));
		EngineHost.RegisterScene("MultiPlayer", () => GameScene(true));
		EngineHost.RegisterScene("LevelComplet", LevelCompleteScene);
		EngineHost.RegisterScene("MultiplayerMode", LobbyScene);
	}

	// ---- helpers ----
	static GameObject Obj(string name, GameObject parent, float x, float y)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static GameObject Btn(string name, GameObject parent, float x, float y, Action click)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Button>().OnButtonClick = click;
		return go;
	}

	static TextMesh Text(string name, GameObject parent, float x, float y, string text = "")
	{
		TextMesh t = Obj(name, parent, x, y).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	static Sprite Spr(int w, int h, string name = "sprite")
	{
		Texture2D tex = new Texture2D(w, h);
		tex.name = name;
		Sprite s = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	static Sprite[] Sprs(int n, int w, int h, string name)
	{
		Sprite[] s = new Sprite[n];
		for(int i = 0; i < n; i++)
			s[i] = Spr(w, h, name+i);
		return s;
	}

	// An object drawn with a blank sprite.
	static GameObject Pic(string name, GameObject parent, float x, float y, int w = 100, int h = 100)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<SpriteRenderer>().sprite = Spr(w, h, name);
		return go;
	}

	// An object drawn with a material (flags show a texture on a quad).
	static GameObject Quad(string name, GameObject parent, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static AudioClip Clip(string name, float len)
	{
		return AudioClip.Create(name, (int)(len*44100), 1, 44100, false);
	}

	static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static void MainCamera()
	{
		GameObject go = Obj("Main Camera", null, 0, 0);
		go.transform.position = new Vector3(0, 0, -10);
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = 5;
	}

	// The scene's camera, and the objects kept across loads (made by whichever scene is built first).
	static void EnsureKept()
	{
		MainCamera();
		if(AllSounds.Instance == null)
		{
			AllSounds all = Obj("AllSounds", null, 0, 0).AddComponent<AllSounds>();
			all.BGSounds = new AudioClip[] { Clip("MenuMusic", 30), Clip("GameMusic", 30) };
			all.OtherSounds = new AudioClip[] { Clip("Move", 0.3f), Clip("Whoosh", 0.5f), Clip("Click", 0.2f), Clip("MenuTheme", 1.5f), Clip("MenuIntro", 1) };
		}
		if(BGSoundManager.Instance == null)
		{
			GameObject go = Obj("BGSoundManager", null, 0, 0);
			go.AddComponent<AudioSource>();
			go.AddComponent<BGSoundManager>();
		}
		if(SoundManager.Instance == null)
		{
			GameObject go = Obj("SoundManager", null, 0, 0);
			go.AddComponent<AudioSource>();
			go.AddComponent<SoundManager>();
		}
		if(DisplayCountry.mee == null)
		{
			GameObject go = Obj("DisplayCountry", null, 0, 0);
			CountryData data = go.AddComponent<CountryData>();
			CountryDetection detection = go.AddComponent<CountryDetection>();
			detection.countryData = data;
			detection.saveCountryCode = true;
			detection.flagPath = "flags/";
			go.AddComponent<DisplayCountry>().countryDetection = detection;
			go.AddComponent<ScreenCtrl>();
			Object.DontDestroyOnLoad(go);
		}
	}

	// The multiplayer connection, kept across loads.
	static void EnsureMultiplayer()
	{
		if(GPGMultiplayerUI.mee == null)
		{
			GameObject go = Obj("GPGMultiplayerUI", null, 0, 0);
			go.AddComponent<GPGMultiplayerUI>();
			go.AddComponent<MsgManager>();
		}
	}

	// Leaving a match or the lobby's search closes the room, so that the other side is sent back to its lobby.
	static void LeaveToMenu()
	{
		GPGMultiplayer.leaveRoom();
		Application.LoadLevel("Menu");
	}

	// ---- scenes ----
	static void MenuScene()
	{
		EnsureKept();
		Pic("Background", null, 0, 0, 480, 800);
		Menu m = Obj("Menu", null, 0, 0).AddComponent<Menu>();
		Obj("GSConfig", null, 0, 0).AddComponent<GSConfig>();

		// Titles, character and the two play buttons start off-screen (buttons at scale 0) and tween in.
		m.Unblock_Title = Pic("Unblock_Title", null, -7, 3.9f, 300, 80);
		m.Multiplayer_Title = Pic("Multiplayer_Title", null, 7, 1.5f, 300, 60);
		m.Char = Pic("Char", null, 6, 2.31f, 120, 160);
		m.SinglePlayr_btn = Btn("SinglePlayr_btn", null, -0.031f, -7, () =>
		{
			GameController.isSinglePlayer = true;
			Application.LoadLevel("WorldSelection");
		});
		m.Multiplayer_Btn = Btn("Multiplayer_Btn", null, 0, -7, () => Application.LoadLevel("MultiplayerMode"));
		m.SinglePlayr_btn.transform.localScale = Vector3.zero;
		m.Multiplayer_Btn.transform.localScale = Vector3.zero;

		// Side buttons behind "More": off-screen at x 4.8, ShowMoreButton slides them to 3.55.
		m.LB_Btn = Btn("LB_Btn", null, 4.8f, 2.6f, () => PlayGameServices.showLeaderboard(GSConfig.LB_1));
		m.Achv_Btn = Btn("Achv_Btn", null, 4.8f, 1.7f, () => PlayGameServices.showAchievements());
		m.Settings_Btn = Btn("Settings_Btn", null, 4.8f, 0.8f, () => Menu.Obj.ShowAndHideSettingPage(0));
		m.FB_Btn = Btn("FB_Btn", null, 4.8f, -0.1f, () => GameConfigs2015.shareNew());
		m.MoreButtons = new GameObject[] { m.LB_Btn, m.Achv_Btn, m.Settings_Btn, m.FB_Btn };
		GameObject more = null;
		more = Btn("More_Btn", null, 2.6f, -4.2f, () => Menu.Obj.ShowMoreButton(more));
		m.Indicator = Pic("Indicator", more, 0, 0.07f, 30, 30);
		m.noadsbtn = Btn("noadsbtn", null, -2.4f, -4.2f, () => Menu.Obj.BuyNoAds());

		// Settings page waits above the screen; Settings_Btn drops it to y 0, SettingClose sends it back.
		m.SettingPage = Pic("SettingPage", null, 0, 12, 400, 500);
		Btn("SettingClose", m.SettingPage, 1.6f, 2.2f, () => Menu.Obj.ShowAndHideSettingPage(12));

		// More games button with its pulsing icon and two sparks running round it.
		m.MG_Btn = Pic("MG_Btn", null, 0, -3.1f, 230, 80);
		type3Script t3 = m.MG_Btn.AddComponent<type3Script>();
		t3.type3Spark1 = Pic("type3Spark1", m.MG_Btn, -1.18f, 0.35f, 16, 16);
		t3.type3Spark2 = Pic("type3Spark2", m.MG_Btn, 1.13f, 0.35f, 16, 16);
		t3.MGIcon = Pic("MGIcon", m.MG_Btn, -0.8f, 0, 60, 60);

		// Decorations: a board with a sliding arrow, a flipping tile, an animated tile, turning rays.
		GameObject t1 = Pic("type1", null, -1.6f, 0.5f, 100, 100);
		type1Script s1 = t1.AddComponent<type1Script>();
		s1.arrowImg = Pic("arrowImg", t1, 1.08f, 0, 40, 20);
		s1.type1SpirteList = Sprs(4, 100, 100, "type1_");
		Pic("type2", null, 0, 0.5f, 100, 100).AddComponent<type2script>();
		Pic("type4", null, 1.6f, 0.5f, 100, 100).AddComponent<type4Script>().type4SpirteList = Sprs(5, 100, 100, "type4_");
		Pic("Rays", null, 1.8f, 2.31f, 300, 300).AddComponent<RotateIndicator>().Speed = 1;

		// Sign-in splash: a spinner with its text and the Google logo (hidden after 2 s).
		GameObject splash = Obj("Loading", null, 0, -4.5f);
		loadRotater lr = Pic("LoadingSpinner", splash, -1, 0, 40, 40).AddComponent<loadRotater>();
		lr.bg = Pic("LoadingBG", splash, 0, 0, 480, 60);
		lr.loadingTxt = Text("LoadingText", splash, 0, 0, "Loading.");
		lr.GoogleLogo = Pic("GoogleLogo", splash, 1, 0, 60, 60);
	}

	static void Menu1Scene()
	{
		EnsureKept();
		GameObject go = Obj("Menu1", null, 0, 0);
		go.AddComponent<Menu1>().username_style = new GUIStyle();
		go.AddComponent<SingleGUIStyle>().style = new GUIStyle();
	}

	static void WorldScene()
	{
		EnsureKept();
		GameObject go = Obj("WorldSelection", null, 0, 0);
		WorldSelection ws = go.AddComponent<WorldSelection>();
		go.AddComponent<CountTimer>();

		ws.Title_SelectWorld = Pic("Title_SelectWorld", null, -10.36f, 4.5f, 300, 60);
		ws.Board = Pic("Board", null, 0, -10, 460, 700);
		ws.LevelText = Text("Title_SelectLevel", ws.Board, 0, 4, "Select Level");
		ws.LockImg = Spr(100, 100, "Lock");

		// Worlds wait below the screen (InitialTween raises them); worlds 2-5 carry a lock until unlocked.
		Action[] tweens = { () => WorldSelection.Obj.BeginnerTween(), () => WorldSelection.Obj.IntermediateTween(),
			() => WorldSelection.Obj.AdvancedTween(), () => WorldSelection.Obj.ExpertTween(), () => WorldSelection.Obj.MasterTween() };
		for(int i = 0; i < 5; i++)
		{
			GameObject world = null;
			Action tween = tweens[i];
			world = Btn("World"+(i+1), null, 0, -8 - 1.3f*i, () =>
			{
				// The lock sprite lies in front and takes the press while it is there.
				if(world.transform.FindChild("lock") == null)
					tween();
			});
			world.AddComponent<SpriteRenderer>().sprite = Spr(400, 110, "World"+(i+1));
			if(i > 0)
				Pic("lock", world, 1.5f, 0, 50, 60);
			ws.AllModes[i] = world;
		}

		// 20 level buttons in a 4x5 grid on a strip that scrolls sideways; WorldSelection shrinks them until a world is picked.
		ws.LevelsBoard = Obj("LevelsBoard", null, 0, 0);
		ws.LevelsBoard.AddComponent<LevelSelection>();
		Sprite unlock = Spr(100, 100, "Unlock");
		for(int i = 0; i < 20; i++)
		{
			GameObject level = Obj("Level"+(i+1), ws.LevelsBoard, -1.8f + 1.2f*(i%4), 2.6f - 1.2f*(i/4));
			level.AddComponent<SpriteRenderer>().sprite = ws.LockImg;
			level.AddComponent<BoxCollider>();
			LevelLock ll = level.AddComponent<LevelLock>();
			ll.LockImg = ws.LockImg;
			ll.UnLockImg = unlock;
			Text("LevelText", level, 0, 0);
			ws.AllLevels[i] = level;
		}

		ws.BackBtn = Btn("BackBtn", null, 8.2f, -4.3f, () => WorldSelection.Obj.OnBackButtton());
		ws.Loading = Pic("Loading", null, 0, 0, 480, 800);
		Text("LoadingText", ws.Loading, 0, 0, "Loading...");
	}

	// UnblockMe (single player) and MultiPlayer share the board scene.
	static void GameScene(bool multi)
	{
		EnsureKept();
		if(multi)
		{
			EnsureMultiplayer();
			// Built straight away (tests), there is no profile from the lobby to rank the player.
			if(ReferenceEquals(MultiProfilePopUp.Obj, null))
				ProfilePage(null);
		}
		GameObject go = Obj("GameController", null, 0, 0);
		GameController gc = go.AddComponent<GameController>();
		gc.boxSize = 76;
		gc.LeftTopPos = new Vector2(-2.28f, 1.9f);
		gc.PlayerSprite = Spr(152, 76, "Player");
		gc.Hori2Sprite = Spr(152, 76, "Hori2");
		gc.Vert2Sprite = Spr(152, 76, "Vert2");
		gc.Hori3Sprite = Spr(228, 76, "Hori3");
		gc.Vert3Sprite = Spr(228, 76, "Vert3");
		gc.HintSprite = Spr(76, 76, "Hint");
		gc.ThemeObjects = Sprs(5, 152, 76, "Theme");

		GameObject cha = Pic("Charactor", null, 0, 0, 120, 120);
		EngineHost.MakePrefab(cha);
		gc.Charactor = cha;

		gc.HintArrow = Pic("HintArrow", go, 500, 500, 60, 40);
		gc.currLevelText = Text("currLevelText", null, -1.5f, 3.6f).gameObject;
		gc.CurrMovelbl = Text("CurrMovelbl", null, 1.5f, 3.6f).gameObject;
		gc.HintCount = Text("HintCount", null, 0.6f, -3.6f);
		gc.NoHintText = Inactive(Text("NoHintText", null, 0, -2.8f).gameObject).GetComponent<TextMesh>();
		gc.previousbtn = Btn("previousbtn", null, -2.2f, 2.9f, null);
		gc.Nextbtn = Btn("Nextbtn", null, 2.2f, 2.9f, null);
		gc.Homebtn = Btn("Homebtn", null, -2.2f, -4.2f, null);
		gc.reloadbtn = Btn("reloadbtn", null, -0.8f, -4.2f, null);
		gc.hintbtn = Btn("hintbtn", null, 0.6f, -4.2f, null);
		gc.undobtn = Btn("undobtn", null, 2.0f, -4.2f, null);

		// One background and exit per world theme, the first shown; RunningStartCode shows the unlocked one.
		for(int i = 0; i < 5; i++)
		{
			gc.Gamethemes[i] = Pic("Gametheme"+(i+1), null, 0, 0, 480, 800);
			gc.ThemesExit[i] = Pic("ThemesExit"+(i+1), null, 2.4f, 0.38f, 40, 76);
			gc.Gamethemes[i].SetActive(i == 0);
			gc.ThemesExit[i].SetActive(i == 0);
		}

		gc.LevelClearobj = Inactive(Pic("LevelClearobj", null, 0, 0, 480, 300));
		gc.MainStar = Pic("MainStar", gc.LevelClearobj, -0.6f, 0, 60, 60);
		gc.OppStar = Pic("OppStar", gc.LevelClearobj, 0.6f, 0, 60, 60);
		gc.LevelFailobj = Inactive(Pic("LevelFailobj", null, 0, 0, 480, 300));
		gc.MainStarLf = Pic("MainStarLf", gc.LevelFailobj, -0.6f, 0, 60, 60);
		gc.OppStarLf = Pic("OppStarLf", gc.LevelFailobj, 0.6f, 0, 60, 60);
		gc.Solvingobj = Inactive(Pic("Solvingobj", null, 0, 0, 300, 100));

		// Match score: moves and stars of each round for both players, the flags, the final board.
		gc.Mymoves = new TextMesh[3];
		gc.OppMoves = new TextMesh[3];
		for(int i = 0; i < 3; i++)
		{
			gc.Mymoves[i] = Text("Mymoves"+(i+1), null, -2.4f + 0.5f*i, 4.4f, "0");
			gc.OppMoves[i] = Text("OppMoves"+(i+1), null, 1.4f + 0.5f*i, 4.4f, "0");
			gc.Mystars[i] = Inactive(Pic("Mystar"+(i+1), null, -2.4f + 0.5f*i, 4.0f, 30, 30));
			gc.Oppstars[i] = Inactive(Pic("Oppstar"+(i+1), null, 1.4f + 0.5f*i, 4.0f, 30, 30));
		}
		gc.MyFlag = Quad("MyFlag", null, -2.6f, 3.6f);
		gc.OppFlag = Quad("OppFlag", null, 2.6f, 3.6f);
		gc.MatchBoard = Inactive(Pic("MatchBoard", null, 0, 0, 400, 400));
		gc.youwon = Inactive(Pic("youwon", null, 0, 1, 300, 80));
		gc.youLoose = Inactive(Pic("youLoose", null, 0, 1, 300, 80));
		if(multi)
			Obj("MultiplayerPosi", null, 1.5f, -2.6f).AddComponent<MultiplayerPosi>();

		// Quit popup waits off-screen at x 10; Homebtn slides it to x 0.
		GameObject quit = Pic("QuitPopup", null, 10, 0, 360, 240);
		quit.AddComponent<PopUp>().TransBG = Pic("TransBG", null, 500, 500, 480, 800);
		Btn("Yes", quit, -0.8f, -0.6f, LeaveToMenu);
		Btn("No", quit, 0.8f, -0.6f, () => GameController.Obj.NoQuitPopup(quit));
	}

	static void LevelCompleteScene()
	{
		EnsureKept();
		LevelComplete lc = Obj("LevelComplete", null, 0, 0).AddComponent<LevelComplete>();
		lc.LCBoard = Pic("LCBoard", null, 0, -10, 440, 500);
		lc.Tittle = Pic("Tittle", null, -8, 3.9f, 300, 70);
		lc.Stars = new GameObject[3];
		for(int i = 0; i < 3; i++)
		{
			lc.Stars[i] = Pic("Star"+(i+1), null, -1 + i, 2.6f, 70, 70);
			lc.Stars[i].transform.localScale = Vector3.zero;
		}
		lc.BestMove = Text("BestMove", null, 0.8f, 1.6f);
		lc.MovesDone = Text("MovesDone", null, 0.8f, 1.1f);
		lc.Perfect = Text("Perfect", null, 0.8f, 0.4f);
		lc.ThreeStar = Text("ThreeStar", null, 0.8f, -0.1f);
		lc.TwoStar = Text("TwoStar", null, 0.8f, -0.6f);
		lc.OneStar = Text("OneStar", null, 0.8f, -1.1f);

		// Buttons grow in from scale 0; share buttons rise from below.
		lc.Home = Btn("Home", null, -1.6f, -2.4f, () =>
		{
			LevelComplete.Obj.ShowLoading();
			Application.LoadLevel("WorldSelection");
		});
		lc.Retry = Btn("Retry", null, 0, -2.4f, () =>
		{
			LevelComplete.Obj.ShowLoading();
			GameController.currLevel--;
			Application.LoadLevel("UnblockMe");
		});
		// After the last level there is no next one: PlayBtn opens WorldSelection, as Home does.
		lc.PlayBtn = Btn("PlayBtn", null, 1.6f, -2.4f, () =>
		{
			LevelComplete.Obj.ShowLoading();
			Application.LoadLevel(GameController.currLevel > Puzzle.EasyPuzzles().Count() ? "WorldSelection" : "UnblockMe");
		});
		lc.Mg = Pic("Mg", null, 0, -3.2f, 80, 80);
		foreach(GameObject b in new[] { lc.Home, lc.Retry, lc.PlayBtn, lc.Mg })
			b.transform.localScale = Vector3.zero;
		string share = "I solved a level of this sliding-block puzzle, try it: http://share.example/";
		lc.Fb = Btn("Fb", null, -1.2f, -7, () => gameConfigs.mee.shareFBMessenger(share+"fm/"));
		lc.Tw = Btn("Tw", null, 0, -7, () => gameConfigs.mee.shareTwitter(share+"tw/"));
		lc.Wtup = Btn("Wtup", null, 1.2f, -7, () => gameConfigs.mee.shareWhatsapp(share+"wa/"));

		lc.LoadingBar = Pic("LoadingBar", null, 0, 0, 480, 800);
		Text("LoadingText", lc.LoadingBar, 0, 0, "Loading...");
	}

	static void LobbyScene()
	{
		EnsureKept();
		EnsureMultiplayer();
		MultiPlayerMode mm = Obj("MultiPlayerMode", null, 0, 0).AddComponent<MultiPlayerMode>();
		mm.Board = Pic("Board", null, 0, -10, 460, 700);
		mm.Tittle = Pic("Tittle", null, -8, 4.3f, 300, 70);

		// Board size choice: the tick sits under the chosen one.
		mm.SelectMatch = Obj("SelectMatch", null, 0, 0);
		foreach(int n in new[] { 3, 5, 7 })
		{
			string match = "Match"+n;
			Btn(match, mm.SelectMatch, n == 3 ? -1.19f : n == 5 ? -0.19f : 1.01f, 3.53f, () => MultiPlayerMode.Obj.UpdateRightmark(match));
		}
		mm.RightMark = Pic("RightMark", null, -1.19f, 3.53f, 30, 30);
		mm.RightMark.transform.position = new Vector3(-1.19f, 3.53f, -1.57f);

		// Lobby buttons rise from below, Home and Profile slide in from the sides.
		mm.QuickPlay = Btn("QuickPlay", null, 0, -7, () => GPGMultiplayerUI.mee.QuickPlay());
		mm.PlayWithFrnds = Btn("PlayWithFrnds", null, 0, -8, () => GPGMultiplayerUI.mee.PlayWithFrnds());
		mm.Invitation = Btn("Invitation", null, 0, -9, () => GPGMultiplayerUI.mee.Invitation());
		mm.Home = Btn("Home", null, -5, -3.6f, LeaveToMenu);
		mm.Profile = Btn("Profile", null, 5, -3.6f, () => MultiPlayerMode.Obj.ShowProfile());

		// Shown while waiting for the match to load, with a spinner drawn by LoadingIndicator.
		mm.LoadingBar = Pic("LoadingBar", null, 0, 0, 480, 800);
		mm.LoadingText = Text("LoadingText", mm.LoadingBar, 0, -1, "Connecting...").gameObject;
		LoadingIndicator li = Obj("LoadingIndicator", mm.LoadingBar, 0, 0).AddComponent<LoadingIndicator>();
		Texture2D tex = new Texture2D(32, 32);
		tex.name = "loading";
		li.loadingIndicatorTex = tex;
		li.on = true;

		mm.ProfilePage = ProfilePage(mm);

		// A globe turned to the camera, with the locator on the detected country.
		GameObject globe = Pic("Globe", null, 0, -1.6f, 200, 200);
		globe.AddComponent<LookAtCam>();
		Pic("Locator", globe, 0, 0, 20, 20).AddComponent<PlaceLocatorOnGlobe>().countryDetection =
			Object.FindObjectOfType(typeof(CountryDetection)) as CountryDetection;
	}

	// The profile popup (off-screen at y 20 until ShowProfile); mm is null when built for the game scene.
	static GameObject ProfilePage(MultiPlayerMode mm)
	{
		GameObject page = Pic("ProfilePage", null, 0, 20, 440, 600);
		MultiProfilePopUp pp = page.AddComponent<MultiProfilePopUp>();
		pp.name = Text("name", page, 0, 2.4f);
		pp.Country = Text("Country", page, 0, 1.9f);
		pp.CountryName = Text("CountryName", page, 0.8f, 1.9f);
		pp.TotalRuns = Text("TotalRuns", page, 0.8f, 1.2f);
		pp.TotalWins = Text("TotalWins", page, 0.8f, 0.7f);
		pp.TotalLoses = Text("TotalLoses", page, 0.8f, 0.2f);
		pp.Rank = Text("Rank", page, 0.8f, -0.4f);
		pp.NextAchievement = Text("NextAchievement", page, 0, -2.4f);
		pp.PopUp = Pic("PopUp", page, 0, 0, 440, 600);
		pp.Flag = Quad("Flag", page, -1.2f, 1.9f);
		pp.AllMedals = Obj("AllMedals", page, 0, -1.4f);
		for(int i = 0; i < 5; i++)
			pp.Medals[i] = Pic("Medal"+(i+1), pp.AllMedals, 0, 0, 80, 80);
		if(mm != null)
			Btn("ProfileClose", page, 1.8f, 2.7f, () => MultiPlayerMode.Obj.HideProfile());
		return page;
	}
}
