/*
 * Checks the sliding-block solver: the 100 easy levels are distinct and their BFS move counts
 * never fall from one level to the next, and a small hand-built board solves in exactly three
 * moves.
 */
using System.Linq;
using Xunit;

public class PuzzleTests
{
	[Fact]
	public void EveryLevelSolvesEasiestFirst()
	{
		Board[] levels = Puzzle.EasyPuzzles().ToArray();
		Assert.Equal(100, levels.Distinct().Count());
		int[] counts = Enumerable.Range(1, 100).Select(n => Puzzle.FindSolutionBFS(Puzzle.GetBoard(n)).MoveCount).ToArray();
		Assert.True(counts[0] > 0);
		// Counts equal their sorted copy only when they never decrease, so 1,2,2 passes but 2,1
		// fails.
		Assert.Equal(counts.OrderBy(c => c), counts);
	}

	[Fact]
	public void SmallBoardShortestSolutionInOrder()
	{
		// The vertical blocker can only leave row 2 downwards, once the long block under it has slid left.
		Block player = new Block(Orientation.Horizontal, 2, 2, 0);
		Block blocker = new Block(Orientation.Vertical, 3, 0, 3);
		Block bottomLeft = new Block(Orientation.Horizontal, 3, 5, 0);
		Board start = new Board(new[] { player, blocker, new Block(Orientation.Horizontal, 3, 5, 3) });
		BoardSolution sln = Puzzle.FindSolutionBFS(start);
		Board[] moves = sln.Moves.ToArray();
		Assert.Equal(3, sln.MoveCount);
		// Moves includes the start board, so three moves give four boards.
		Assert.Equal(4, moves.Length);
		Assert.Equal(start, moves[0]);
		Assert.Equal(new Board(new[] { player, blocker, bottomLeft }), moves[1]);
		Assert.Equal(new Board(new[] { player, new Block(Orientation.Vertical, 3, 3, 3), bottomLeft }), moves[2]);
		Assert.Equal(4, moves[3].Blocks[0].Column);
	}
}
