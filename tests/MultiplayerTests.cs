using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	// The opponent: listens on a free loopback port, one message a line.
	sealed class Opp : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system choose a free port, which the constructor then publishes to the
		/// game.
		/// </summary>
		readonly TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		TcpClient c;
		StreamWriter w;
		public readonly ConcurrentQueue<string> Q = new ConcurrentQueue<string>();
		public string Flag;
		public volatile bool Closed;

		public Opp()
		{
			// Reset before any scene connects, so that state from an earlier match does not carry
			// over.
			GPGMultiplayer.resetForTest();
			l.Start();
			Environment.SetEnvironmentVariable("MATCH_PORT", ((IPEndPoint)l.LocalEndpoint).Port.ToString());
		}

		public void Join()
		{
			// No frames meanwhile: the game joins on its own thread, and its clock must not run ahead.
			var t = l.AcceptTcpClientAsync();
			// Blocks the test thread for up to 15 seconds without pumping frames.
			Assert.True(t.Wait(15000));
			c = t.Result;
			w = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\n" };
			var r = new StreamReader(c.GetStream());
			// Each line received is queued, and end of stream or a read error sets Closed, which
			// the leave test waits for.
			new Thread(() => { try { for (string s; (s = r.ReadLine()) != null;) Q.Enqueue(s); } catch (Exception) { } Closed = true; }) { IsBackground = true }.Start();
		}

		public void Send(string m) => w.WriteLine(m);

		public string Get(string prefix)
		{
			string s = null;
			// Every queued line without the prefix is discarded, so a later Get cannot see lines
			// skipped here.
			Until(() => { while (Q.TryDequeue(out s)) if (s.StartsWith(prefix)) return true; return false; });
			return s.Substring(prefix.Length);
		}

		// One round's start: ranks, then the game's board acknowledged.
		public string Round(int rank = 5)
		{
			Get("MyRank_");
			Send("MyRank_" + rank);
			Flag = Get("SendOppFlagCode_");
			string level = Get("CreateLevel_");
			Send("SUCCESS_DATA_got data");
			return level;
		}

		public void Dispose() { c?.Dispose(); l.Stop(); }
	}

	/// <summary>
	/// Uses the same layout the game sends: the block count, P, the orientation and length of each
	/// block after the first, then $-separated coordinate lists.
	/// </summary>
	const string OppBoard = "3PV2H3$x0_-02.28y0_00.38x1_00.76y1_01.14x2_-02.28y2_-01.90x3_$x0_01.00y0_01.00x1_01.00y1_01.00x2_01.00y2_01.00x3_";

	static void Until(Func<bool> f)
	{
		Stopwatch t = Stopwatch.StartNew();
		while (!f())
		{
			Assert.True(t.ElapsedMilliseconds < 15000, "timed out");
			EngineHost.Frame();
			Thread.Sleep(1);
		}
	}

	static bool On(string name) => GameObject.Find(name) != null;

	// From the lobby's QuickPlay to the game scene.
	static Opp Match(params (string, object)[] prefs)
	{
		Opp o = new Opp();
		MultiProfilePopUp.countryCODE = "DE";
		Play.Scene("MultiplayerMode", prefs);
		EngineHost.Click("QuickPlay");
		o.Join();
		Until(() => Application.loadedLevelName == "MultiPlayer");
		return o;
	}

	// Plays the shortest solution of the board in play by dragging the blocks.
	static void Solve()
	{
		// The BFS move list begins with the start board, so steps start at index 1. Rows grow
		// downward, which is why the y offset is the old row minus the new one, times the 0.76
		// cell.
		Board[] m = Puzzle.FindSolutionBFS(GameController.GameBoard).Moves.ToArray();
		for (int k = 1; k < m.Length; k++)
			for (int i = 0; i < m[k]._blocks.Length; i++)
			{
				Block a = m[k - 1]._blocks[i], b = m[k]._blocks[i];
				if (a != b)
					EngineHost.Drag(i.ToString(), (b.Column - a.Column) * .76f, (a.Row - b.Row) * .76f);
			}
	}

	static string Tex(string n) => GameObject.Find(n).GetComponent<Renderer>().material.mainTexture?.name;

	static int Pref(string k) => PlayerPrefs.GetInt(k);

	[Fact]
	public void LobbyChoicesProfileAndLoadingBar()
	{
		using Opp o = new Opp();
		Play.Scene("Menu");
		EngineHost.Run(2);
		Assert.True(EngineHost.Click("Multiplayer_Btn"));
		Assert.Equal("MultiplayerMode", Application.loadedLevelName);
		// Each board size sets BoardType and moves the check mark to its button.
		foreach (var (n, x) in new[] { (5, -0.19f), (7, 1.01f), (3, -1.19f) })
		{
			EngineHost.Click("Match" + n);
			Assert.Equal(n, MultiPlayerMode.BoardType);
			Assert.Equal(x, GameObject.Find("RightMark").transform.position.x, 3);
		}
		EngineHost.Click("Profile");
		EngineHost.Run(1.5f);
		Assert.Equal(0.42f, GameObject.Find("ProfilePage").transform.position.y, 3);
		EngineHost.Click("ProfileClose");
		EngineHost.Run(1.5f);
		Assert.Equal(20f, GameObject.Find("ProfilePage").transform.position.y, 3);
		Assert.False(On("LoadingBar"));
		EngineHost.Click("QuickPlay");
		o.Join();
		Until(() => On("LoadingBar"));
		// A rank that reaches the lobby is neither answered nor fatal; the board after it marks its delivery.
		GameController.OppRank = 0;
		o.Send("MyRank_3");
		o.Send("CreateLevel_" + OppBoard);
		Thread.Sleep(200);
		Until(() => !o.Q.IsEmpty);
		Assert.Equal("MultiplayerMode", Application.loadedLevelName);
		Assert.StartsWith("SUCCESS_DATA", Assert.Single(o.Q));
		Assert.Equal(0, GameController.OppRank);
		Until(() => Application.loadedLevelName == "MultiPlayer");
		Assert.False(GameController.isSinglePlayer);
		Play.NoErrors();
	}

	[Fact]
	public void ProfileShowsPlayerAndRank()
	{
		Environment.SetEnvironmentVariable("PLAYER_NAME", "Ann");
		MultiProfilePopUp.countryCODE = "JP";
		Play.Scene("MultiplayerMode", ("MultiWins", 30), ("MultiTotalRuns", 45), ("MultiLoses", 15));
		string T(string n) => Play.Find<TextMesh>(n).text;
		// 30 wins gives rank 3, which is 20 short of the 50 wins rank 2 needs, and only medal 3
		// shows.
		Assert.Equal(new[] { "Ann", "JP", "45", "30", "15", "Bashing Brain" }, new[] { "name", "CountryName", "TotalRuns", "TotalWins", "TotalLoses", "Rank" }.Select(T));
		Assert.Equal("Win 20 More times to Become \nPuzzle Knight", T("NextAchievement"));
		Assert.Equal("JP", Tex("Flag"));
		Assert.Equal(new[] { 3 }, Enumerable.Range(1, 5).Where(i => On("Medal" + i)));
	}

	[Fact]
	public void MatchStartBoardsAndFlags()
	{
		// Rank 4 here, 2 there: the first board of rank 4 is level 5.
		using Opp o = Match(("MultiWins", 10));
		string sent = o.Round(2);
		Board b = Puzzle.GetBoard(5);
		Assert.Equal(b, GameController.GameBoard);
		// The sent board starts with the block count, P, and the orientation and length of every
		// block after the first, matching level 5.
		Assert.StartsWith(b._blocks.Length + "P" + string.Concat(b._blocks.Skip(1).Select(k => (k.Orientation == Orientation.Horizontal ? "H" : "V") + k.Length)) + "$x0_", sent);
		// Resent until acknowledged, then no more.
		Until(() => GameController.reply_from_opponent);
		// The sleeps let lines already in flight land before the queue is cleared and checked.
		Thread.Sleep(50);
		o.Q.Clear();
		EngineHost.Run(1.5f);
		Thread.Sleep(50);
		Assert.DoesNotContain(o.Q, l => l.StartsWith("CreateLevel"));
		o.Send("CreateLevel_" + OppBoard);
		o.Get("SUCCESS_DATA_");
		Until(() => On("M2"));
		Assert.False(On("M3"));
		Vector3 p = GameObject.Find("M1").transform.position;
		// Block 1's coordinates from the board message, 0.76 and 1.14, are shifted by -1.455 and
		// +6.9 and then scaled by 0.76.
		Assert.Equal((0.76f - 1.455f) * .76f, p.x, 3);
		Assert.Equal((1.14f + 6.9f) * .76f, p.y, 3);
		Assert.Equal("DE", o.Flag);
		o.Send("SendOppFlagCode_JP");
		Until(() => Tex("OppFlag") == "JP");
		Assert.Equal("DE", Tex("MyFlag"));
		Play.NoErrors();
	}

	[Fact]
	public void MovesReachTheOtherBoard()
	{
		// This side writes decimal commas; the messages keep points both ways.
		CultureInfo was = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			using Opp o = Match();
			// Even under the comma culture, the board the game sends contains no commas.
			Assert.DoesNotContain(",", o.Round());
			// A reload before the opponent's board arrives still builds it.
			EngineHost.Click("reloadbtn");
			o.Send("CreateLevel_" + OppBoard);
			Until(() => On("M2"));
			// Both messages are in before the next frame.
			o.Send("MoveUpdate_1^V^01.90");
			o.Send("OpponentMoves_1");
			Thread.Sleep(300);
			Until(() => Play.Find<TextMesh>("OppMoves1").text == "1");
			Vector3 p = GameObject.Find("M1").transform.position;
			Assert.Equal((0.76f - 1.455f) * .76f, p.x, 3);
			Assert.Equal((1.90f + 6.9f) * .76f, p.y, 3);
			EngineHost.Drag("1", 0, .76f);
			// A one-cell upward drag of block 1 sends the move count and the block's new y of
			// 01.90 in the same format.
			Assert.Equal("1", o.Get("OpponentMoves_"));
			Assert.Equal("1^V^01.90", o.Get("MoveUpdate_"));
			Assert.Equal("1", Play.Find<TextMesh>("Mymoves1").text);
			Play.NoErrors();
		}
		finally
		{
			CultureInfo.CurrentCulture = was;
		}
	}

	[Fact]
	public void RoundsAndMatchEndOnBothSides()
	{
		// Won: rounds 1 and 2 cleared here.
		using (Opp o = Match())
		{
			o.Round();
			Solve();
			Assert.True(On("Mystar1") && On("LevelClearobj"));
			o.Get("GameLoose_");
			o.Round();
			// The second round's board is level 21.
			Assert.Equal(Puzzle.GetBoard(21), GameController.GameBoard);
			Solve();
			o.Get("OppMatchWon_");
			EngineHost.Run(2);
			Assert.True(On("youwon") && !On("youLoose"));
			// Order: total runs, wins, losses.
			Assert.Equal(new[] { 1, 1, 0 }, new[] { Pref("MultiTotalRuns"), Pref("MultiWins"), Pref("MultiLoses") });
		}
		// Lost 2-1: the opponent clears rounds 1 and 3, and both its stars show.
		using (Opp o = Match(("MultiTotalRuns", 1), ("MultiWins", 1)))
		{
			o.Round();
			// The opponent's GameLoose message means this side lost the round, so the opponent's
			// star shows.
			o.Send("GameLoose_LooseGame");
			Until(() => On("Oppstar1") && On("LevelFailobj"));
			o.Round();
			Solve();
			o.Get("GameLoose_");
			o.Round();
			o.Send("OppMatchWon_WonTheMatch");
			Until(() => On("youLoose"));
			Assert.False(On("youwon"));
			Assert.True(On("Oppstar1") && On("Mystar2") && On("Oppstar3"));
			// The earlier win carries over: 2 runs, 1 win, 1 loss.
			Assert.Equal(new[] { 2, 1, 1 }, new[] { Pref("MultiTotalRuns"), Pref("MultiWins"), Pref("MultiLoses") });
		}
		Play.NoErrors();
	}

	[Fact]
	public void OpponentLeavingReturnsToLobby()
	{
		Opp o = Match();
		// Closing the socket sends the game back to the lobby and marks it disconnected.
		o.Dispose();
		Until(() => Application.loadedLevelName == "MultiplayerMode");
		Assert.False(GPGMultiplayer.isConnected);
		Play.NoErrors();
	}

	[Fact]
	public void LeavingByYesClosesTheRoom()
	{
		using Opp o = Match();
		o.Round();
		EngineHost.Click("Homebtn");
		EngineHost.Run(1.1f);
		EngineHost.Click("Yes");
		Assert.Equal("Menu", Application.loadedLevelName);
		// Closed is set by the reader thread once the game drops the connection.
		Until(() => o.Closed);
		Assert.False(GPGMultiplayer.isConnected);
		Play.NoErrors();
	}

	[Fact]
	public void RanksAndPositionStrings()
	{
		string[] names = { "Mastermind", "Puzzle Knight", "Bashing Brain", "Awesome Amateur", "Junior Spark" };
		// Win thresholds are 10, 20, 50 and 100 for ranks 4 to 1: 19 is one short of 20, and 99 is
		// one short of 100.
		foreach (var (wins, rank, more) in new[] { (0, 5, 10), (19, 4, 1), (20, 3, 30), (99, 2, 1), (100, 1, 0), (250, 1, 0) })
		{
			Play.Scene("MultiplayerMode", ("MultiWins", wins));
			Assert.Equal(rank, MultiProfilePopUp.Obj.calculateRank());
			Assert.Equal(names[rank - 1], Play.Find<TextMesh>("Rank").text);
			Assert.Equal(rank == 1 ? "Congrats you are the number 1 now" : "Win " + more + " More times to Become \n" + names[rank - 2], Play.Find<TextMesh>("NextAchievement").text);
		}
		GameController g = new GameController();
		// Returns the larger rank number of the two, which is the lower rank, and 5 when called
		// with no arguments.
		Assert.Equal(new[] { 4, 4, 2, 5 }, new[] { g.CalculateMinRank(4, 2), g.CalculateMinRank(2, 4), g.CalculateMinRank(2, 2), g.CalculateMinRank() });
	}
}
