/*
 * Drives the single-player puzzle scene through clicks and drags. It checks board state, block
 * positions, the move counter, undo, level changes, hints, the level-complete scene with its stars
 * and unlocks, and the quit popup. The helpers find objects by name, map a row and column to a
 * world position, and fail the test when a click or drag hits nothing. Game sets the static level
 * and single-player flag before loading the scene with seeded prefs, and Solve pumps frames until
 * the hint search ends.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class GameTests
{
	static GameObject G(string n) => GameObject.Find(n);
	static string T(string n) => Play.Find<TextMesh>(n).text;
	static Vector3 P(string n) => G(n).transform.position;
	/// <summary>
	/// Cells are 0.76 apart and row 0, column 0 sits at (-2.28, 1.9), so Cell(1, 3) is (0, 1.14)
	/// and Cell(2, 4) is (0.76, 0.38).
	/// </summary>
	static Vector3 Cell(int r, int c) => new Vector3(-2.28f + c * 0.76f, 1.9f - r * 0.76f, 0);
	static void Click(string n) => Assert.True(EngineHost.Click(n));
	static void Drag(string n, float dx, float dy) => Assert.True(EngineHost.Drag(n, dx, dy));
	static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 0.01f, a + " != " + b);

	// Level 1: B(1) V2 r0 c1, C(2) H2 r1 c2, D(3) V2 r1 c5 in front of the player (0) on row 2.
	static void Game(int level, int unlocked, int hints = 3)
	{
		GameController.isSinglePlayer = true;
		GameController.currLevel = level;
		// Setting the hint timer to now keeps the daily hint bonus from being granted when the
		// scene loads.
		Play.Scene("UnblockMe", (WorldSelection.Levelunlocked, unlocked), (WorldSelection.HintUnlocked, hints), (CountTimer.DateTimeString, DateTime.Now.ToString()));
		EngineHost.Frame();
	}

	static void Solve()
	{
		// Up to 3000 frames with 1 ms sleeps; once the solving object is hidden again, the search
		// is known to be over.
		for (int i = 0; i < 3000 && !GameController.HintMode; i++) { EngineHost.Frame(); Thread.Sleep(1); }
		Assert.True(GameController.HintMode);
		Assert.False(GameController.Obj.Solvingobj.activeSelf);
	}

	[Fact]
	public void OpenLevelFromWorld()
	{
		Play.Scene("WorldSelection", (WorldSelection.Levelunlocked, 25));
		EngineHost.Run(2);
		// World 2, level 3 opens level 23, because worlds hold 20 levels each.
		Click("World2");
		EngineHost.Run(1);
		Click("Level3");
		Assert.Equal("UnblockMe", Application.loadedLevelName);
		EngineHost.Frame();
		Assert.Equal("23", T("currLevelText"));
		Assert.Equal("0", T("CurrMovelbl"));
		Assert.Equal(Puzzle.GetBoard(23), GameController.GameBoard);
		for (int i = 0; i < GameController.gameObjs.Length; i++)
			Near(GameController.gameObjs[i].transform.position, GameController.GetBlockPosition(GameController.GameBoard._blocks[i]));
		Assert.True(G("Gametheme2") && G("ThemesExit2") && !G("Gametheme1") && !G("Gametheme3"));
		Play.NoErrors();
	}

	[Fact]
	public void DragSlidesSnapsAndCounts()
	{
		Game(1, 5);
		// Moving left is blocked by block B in column 1, and a 0.3 drag is under half a cell and
		// snaps back, so no move is counted.
		Drag("2", -0.76f, 0);
		Drag("2", 0.3f, 0);
		Near(P("2"), Cell(1, 2));
		Assert.Equal("0", T("CurrMovelbl"));
		// 0.9 rounds to one cell, so the block lands in column 3 and one move is counted.
		Drag("2", 0.9f, 0);
		Near(P("2"), Cell(1, 3));
		Assert.Equal("1", T("CurrMovelbl"));
		Assert.Equal(3, GameController.GameBoard._blocks[2].Column);
		Play.NoErrors();
	}

	[Fact]
	public void BlocksStopAtBlocksAndEdges()
	{
		Game(1, 5);
		// A long drag stops at the last free cell: block 2 spans columns 3 and 4 and halts against
		// block 3 in column 5.
		Drag("2", 9, 0);
		Near(P("2"), Cell(1, 3));
		Drag("3", 0, -9);
		Near(P("3"), Cell(4, 5));
		Drag("3", 0, 9);
		Near(P("3"), Cell(0, 5));
		// Block 3 goes from rows 0-1 down to rows 2-3, which blocks row 2, so the player then
		// stops at column 3.
		Drag("3", 0, -1.52f);
		Drag("0", 9, 0);
		Near(P("0"), Cell(2, 3));
		Drag("0", -9, 0);
		Near(P("0"), Cell(2, 0));
		// Each drag that ends on a new cell counts once, however far it went, so these six drags
		// give 6.
		Assert.Equal("6", T("CurrMovelbl"));
		Assert.False(GameController.Obj.LevelClearobj.activeSelf);
	}

	[Fact]
	public void UndoTakesBackLastMove()
	{
		Game(1, 5);
		// Undo with no moves made leaves the count at 0.
		Click("undobtn");
		Assert.Equal("0", T("CurrMovelbl"));
		Drag("3", 0, -1.52f);
		Drag("2", 0.76f, 0);
		// Undo restores block 2 on screen, in its component and in the board, and lowers the count
		// from 2 to 1.
		Click("undobtn");
		Near(P("2"), Cell(1, 2));
		Assert.Equal(2, G("2").GetComponent<BlockMovement>().thisBlock.Column);
		Assert.Equal(Puzzle.GetBoard(1).Blocks[2], GameController.GameBoard._blocks[2]);
		Assert.Equal("1", T("CurrMovelbl"));
		Near(P("3"), Cell(3, 5));
		Click("undobtn");
		// The first undo takes back block 3's move and the second has nothing left, so the board
		// equals the start board.
		Click("undobtn");
		Assert.Equal(Puzzle.GetBoard(1), GameController.GameBoard);
		Assert.Equal("0", T("CurrMovelbl"));
		Play.NoErrors();
	}

	[Fact]
	public void ReloadAndChangeLevel()
	{
		Game(1, 5);
		// Previous on level 1 stays on level 1.
		Click("previousbtn");
		Assert.Equal("1", T("currLevelText"));
		Click("Nextbtn");
		Assert.Equal("2", T("currLevelText"));
		Assert.Equal(Puzzle.GetBoard(2), GameController.GameBoard);
		Drag("1", 0, 0.76f);
		Click("reloadbtn");
		Assert.Equal(Puzzle.GetBoard(2), GameController.GameBoard);
		Near(P("1"), Cell(1, 4));
		Assert.Equal("0", T("CurrMovelbl"));
		// A reload in the frame after a paid solve starts solves the reloaded board.
		Click("hintbtn");
		Play.Find<Button>("reloadbtn").OnButtonClick();
		Solve();
		Assert.NotEqual(500, P("Hint").x);
		GameObject h = GameController.gameObjs.Single(g => g.GetComponent<BlockMovement>().isthiscurrHintObj);
		Vector3 to = P("Hint"), d = to - h.transform.position;
		Drag(h.name, d.x, d.y);
		Near(h.transform.position, to);
		Click("Nextbtn");
		// After a level change, BestMoves holds the length of the shortest solution that BFS finds
		// for the new board.
		Assert.Equal(Puzzle.FindSolutionBFS(Puzzle.GetBoard(3)).Moves.Count, GameController.BestMoves);
		// From 99, two Next clicks end on 100, so the level number goes no higher than 100.
		GameController.currLevel = 99;
		Click("Nextbtn");
		Click("Nextbtn");
		Assert.Equal("100", T("currLevelText"));
		Assert.Equal(100, GameController.currLevel);
		Play.NoErrors();
	}

	[Fact]
	public void HintsSolveTheLevel()
	{
		Game(3, 5, 0);
		Click("hintbtn");
		// With zero hints the click shows a countdown instead of solving; two seconds later the
		// text is gone and hint mode stays off.
		Assert.Matches(@"^Wait \d+:\d+:\d+ Hours For Free Hints$", T("NoHintText"));
		EngineHost.Run(2);
		Assert.Null(G("NoHintText"));
		Assert.False(GameController.HintMode);
		PlayerPrefs.SetInt(WorldSelection.HintUnlocked, 2);
		Click("hintbtn");
		// With hints left, the click shows the solving indicator, and one hint is spent in both
		// the label and the prefs.
		Assert.True(GameController.Obj.Solvingobj.activeSelf);
		Solve();
		Assert.Equal("1", T("HintCount"));
		Assert.Equal(1, PlayerPrefs.GetInt(WorldSelection.HintUnlocked));
		// Each pass drags the highlighted block onto the marker, following the hint one step at a
		// time, for at most 50 steps.
		for (int i = 0; i < 50 && !GameController.Obj.LevelClearobj.activeSelf; i++)
		{
			GameObject b = GameController.gameObjs.Single(g => g.GetComponent<BlockMovement>().isthiscurrHintObj);
			Assert.Same(b.transform, G("HintArrow").transform.parent);
			Vector3 d = P("Hint") - b.transform.position;
			Drag(b.name, d.x, d.y);
		}
		Assert.True(GameController.Obj.LevelClearobj.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void UndoInHintModeRestoresStep()
	{
		Game(1, 5);
		Drag("2", 0.76f, 0);
		Click("hintbtn");
		Solve();
		Near(P("Hint"), Cell(0, 5));
		// In hint mode a block that is not the hinted one will not move, so block 2 stays put and
		// the count stays at 1.
		Drag("2", -0.76f, 0);
		Near(P("2"), Cell(1, 3));
		Assert.Equal("1", T("CurrMovelbl"));
		Drag("3", 0, 0.76f);
		Assert.Equal("2", T("CurrMovelbl"));
		Near(P("Hint"), Cell(2, 4));
		// Undo takes back the hinted step: block 3 returns to row 1, the marker returns, and block
		// 3 is again the hinted block.
		Click("undobtn");
		Near(P("3"), Cell(1, 5));
		Near(P("Hint"), Cell(0, 5));
		Assert.Equal("1", T("CurrMovelbl"));
		Assert.True(G("3").GetComponent<BlockMovement>().isthiscurrHintObj);
		// A second undo does not go back past the point where the hint began, so block 2 stays in
		// column 3.
		Click("undobtn");
		Near(P("2"), Cell(1, 3));
		Assert.Equal("1", T("CurrMovelbl"));
		Play.NoErrors();
	}

	[Fact]
	public void TutorialShowsSolution()
	{
		// With only level 1 unlocked the solve starts by itself and spends no hint, so the count
		// stays at 3.
		Game(1, 1);
		Solve();
		Near(P("Hint"), Cell(0, 5));
		Assert.Same(G("3").transform, G("HintArrow").transform.parent);
		Assert.Equal("3", T("HintCount"));
		Play.NoErrors();
	}

	[Fact]
	public void ClearingLevelCompletes()
	{
		Game(2, 2);
		// Two moves clear level 2. About 1.6 seconds later the complete scene raises the unlock
		// and level to 3, and a best of 3 against 2 made earns the third star.
		Drag("1", 0, 0.76f);
		Drag("0", 9, 0);
		Assert.True(G("LevelClearobj"));
		Assert.True(Play.Logged("LEVEL CLEAR"));
		EngineHost.Run(1.6f);
		Assert.Equal("LevelComplet", Application.loadedLevelName);
		EngineHost.Run(3);
		Assert.Equal(3, PlayerPrefs.GetInt(WorldSelection.Levelunlocked));
		Assert.Equal(3, GameController.currLevel);
		Assert.Equal("3", T("BestMove"));
		Assert.Equal("2", T("MovesDone"));
		Assert.Equal(1f, G("Star3").transform.localScale.x);
		Play.NoErrors();
	}

	[Fact]
	public void StarThresholdsAndUnlock()
	{
		// With a best of 10: 14 moves earns three stars, 15 earns two and 20 earns one. The unlock
		// stays at 9 because level 4 is below it.
		foreach (var (moves, stars) in new[] { (14, 3), (15, 2), (20, 1) })
		{
			GameController.currLevel = 4;
			GameController.BestMoves = 10;
			GameController.TotalMove = moves;
			Play.Scene("LevelComplet", (WorldSelection.Levelunlocked, 9));
			EngineHost.Run(3);
			Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => G("Star" + i).transform.localScale.x == 1));
			Assert.Equal(5, GameController.currLevel);
			Assert.Equal(9, PlayerPrefs.GetInt(WorldSelection.Levelunlocked));
		}
		// The labels show the best plus 5 and the best plus 10.
		Assert.Equal("15 Moves", T("ThreeStar"));
		Assert.Equal("20 Moves", T("TwoStar"));
	}

	[Fact]
	public void AfterTheLastLevel()
	{
		GameController.isSinglePlayer = true;
		GameController.currLevel = 100;
		Play.Scene("LevelComplet", (WorldSelection.Levelunlocked, 100));
		EngineHost.Run(2);
		// Completing level 100 raises the unlock to 101.
		Assert.Equal(101, PlayerPrefs.GetInt(WorldSelection.Levelunlocked));
		Click("PlayBtn");
		Assert.Equal("WorldSelection", Application.loadedLevelName);
		EngineHost.Run(2);
		Click("World5");
		EngineHost.Run(1);
		Click("Level20");
		EngineHost.Frame();
		Assert.Equal(Puzzle.GetBoard(100), GameController.GameBoard);
		Assert.True(G("Gametheme5") && G("ThemesExit5"));
		Play.NoErrors();
	}

	[Fact]
	public void QuitPopup()
	{
		Game(1, 5);
		Click("Homebtn");
		EngineHost.Run(1.1f);
		// The popup sits at x 0 while shown and moves back to x 10 when hidden.
		Assert.Equal(0, P("QuitPopup").x);
		Click("No");
		EngineHost.Run(1.1f);
		Assert.Equal(10, P("QuitPopup").x);
		Click("Homebtn");
		EngineHost.Run(1.1f);
		Click("Yes");
		Assert.Equal("Menu", Application.loadedLevelName);
		Play.NoErrors();
	}
}
