/*
 * Turns the built-in level strings into Board objects and finds a shortest solution by
 * breadth-first search. Parse reads one string into Block values with 'A' always block 0, and
 * GetBoard and the three sequences call it; the sequences do so lazily, so each enumeration parses
 * again. FindSolutionBFS takes neighbouring boards from NextBoards, which builds each one through
 * Moved, and links BoardMove nodes back to the start. One set of seen boards serves the whole
 * search, so duplicates are detected by Board's own equality.
 */
using System.Collections.Generic;
using System.Linq;

public static class Puzzle
{
	// The 100 levels, easiest first: rows top to bottom, '.' empty, 'A' the player, any other letter one block.
	static readonly string[] Levels =
	{
		".B.....BCC.DAA...D..................",
		"..........B.AA..B.CC..........DDEEE.",
		"..........BCAA..BC............DDD...",
		"..BB.....C..AA.C..........DD........",
		"..B.....B.C.AAB.C.............DDD...",
		"..B.....B..CAAB..C............DDD...",
		"..BC....BC.DAABC.D..................",
		".....B....CBAA..CB.DDDEE............",
		"..B.....B.CDAAB.CD......EEE.........",
		".....B....CBAA..CB..............DDEE",
		".....B...CDBAA.CDB.EEEFF............",
		"..B..C..B.DCAAB.DC.EE.FF............",
		"....B...C.B.AAC.B..D.....DE....DEFFF",
		"....BC..D.BCAAD.BC.E.....E.....EFFF.",
		".....B....CB..AACD...E.D...EFF...E..",
		"B..C..B..C..BAAC....D.....DEEE......",
		"....BC..D.BCAAD.BC.E.....EF....EFGGG",
		"..B.....B..CAAB..C.....DEEE..D......",
		"B.C...B.C.DDAAC..EFFF..E.....E......",
		"....B.....BC.AA.DC..EFD...EFD...EFGG",
		"..B.....B.CDAAB.CD.....EFFF..E......",
		".BC....BC.DEAAC.DE.....FGGG..F......",
		"B.C...B.C.DEAAC.DE.....FGGG..F......",
		"..B.....B.CDAAB.CD.....EFFF..EGGG...",
		"..B.....BCDEAABCDE.....FGGG..F......",
		"........B..CAAB..C..BDDEFFFG.E...G..",
		"BCC...B..D..BAAD..EEFD....FGGG......",
		".B...C.B..DC.EAADC.EFFD..EG.....GHHH",
		"........B..C..BAACDDDEFC..GEF...GEHH",
		"..BCCC..BD.EAABD.E.....FGGG..F.HH...",
		"BBCCDDEEFGG.AAF...HIIJJKH....KLLLMMK",
		"BBCCCDEEFFFDAAGH..IIGHJJKKKLL.MMMNN.",
		"BCDDEEBC.FG.HAAFGIHJJFKILL..KMNNNOOM",
		"BCDDEEBC.FFGHCAAIGHJJKI.HLLKM.NNOOM.",
		"BCDDEEBCFGGHAAF.IHJJF.IK.LL.MKNNOOM.",
		"BBCCDDEEFGG.AAF...HIIJJKHLL..KMMMNNK",
		"BCDDEEBC....FCAAGHFIIJGHFKKJLMNNOOLM",
		"BCDDEEBC....FCAAGHFIIJGHKK.JLMNNOOLM",
		"BCDDEEBC.FF.GCAAHIGJJKHIGLLKMNOOPPMN",
		".BCCDD.BEFGGAAEFHI.JEFHI.J..KLMMNNKL",
		"BCDDEEBCFGHHAAFGIJKKFGIJ.LL.M.NNOOM.",
		".BCCDD.BEFGGAAEFHIJJEFHI.KK.LMNNOOLM",
		"BCDDEEBCFGHHAAFGIJKKFGIJ....LMNNOOLM",
		"BCDDEEBCFGHHAAFGIJKKFGIJ.LL.MNOOPPMN",
		".BCDEE.BCDF..BAAFG.HHIIG..JKLLMMJK..",
		"BBB.CD.EE.CDAAF..GH.FIIGH.JJKKLLMMNN",
		"BBC.DD..CEEE.AAF...GGFHHIIIJJK.....K",
		"..BCCCDDBEFFGAAE..G..EHHIIJJ.KLLLMMK",
		"BCCCDEB.F.DEAAF.GHIJKKGHIJ....LLLMM.",
		"B..CC.B.DDEEAAF..GH.F.IGHJJJIKLLMMMK",
		"BBCDDD..CEEE.AAF...GGFHHIIIJJKLLLMMK",
		"BCCDEEBFFD..AAG...HIGJJ.HIKKL.MMNNL.",
		"B.CCC.B.DDD.AA.EF.GGGEF.HHIIJ.KKLLJ.",
		"BBB..C.DE..C.DEAACFFF.G..HIIG..HJJKK",
		"..BCDDEEBCFGH.AAFGHIIJJGH..KLLMMMK..",
		"B.CCDDB.EEFFAAG..HI.G.JHIKKKJLMMM..L",
		"B.CDEEB.CDFGH.AAFGHIIJJG...K..LLLK..",
		"B.CCDDB.EEFFAAG..HI.G.JHIKKKJLMMNNNL",
		"B.CCDDB.EEFFAAG..HI.G.JHIKKKJLMMNN.L",
		"BBB.CDEF..CDEFAACGHIJKKGHIJLLL......",
		"BBBCCDEEEFFD..GAAHI.GJJHI..KLL.MMKNN",
		"BBCC.DEEEFFDAAG..H..G.IHJKK.I.JLLLMM",
		"B.CCDDBEEE.FAAG..FH.GIIJHKKKLJMMM.L.",
		".BC.DD.BC..EAAC..EFGGHHEF..IJ.KKKIJ.",
		"B..CCCBDDEEFAAG..F..GHIJKKKHIJLLMMNN",
		"BCCDEEBFFDGHB.AAGH..IJJH..IKLLMMMKNN",
		".BC.DD.BCEEF.BAA.FGGHI.F..HIJJ.KKLL.",
		"...BCCDEEB.FDAAG.FH.IG.JH.IKKJLLMMM.",
		"BCCDEEBFFDG.B.AAG.HHI.G...IJJJKKLL..",
		"BCCDE.B.FDE.AAFD..GGGHH.IIIJJ.KKLL..",
		".BC....BC.DDAAC..EFGGHHEFIIJ.EKKKJ..",
		"BCCDDEB.FGGEAAFH..IJ.HKKIJLLM.NNOOM.",
		"..BCDDE.BCFGEAA.FGHHIIFJ.KLLLJ.K....",
		".BC....BCDEFAACDEFGHHIIFGJJK..LLLK..",
		".BC.DD.BC.EEAAC..FGHHIIFGJJK.FLLLK..",
		"B.CDEEB.CDFGHAA.FGHIIJJGKK.L..MMML..",
		"BCCC.DB..E.D.AAE.DFFGH....GHII.JJJKK",
		".BCCCDEB..FDEGAAFH.GIIFH..JKKKLLJ...",
		"B..CCCB.DDEEAAF..GHHFIJGKKKIJL.....L",
		"BCCDE.B.FDE.AAFD...GGGHHIIIJJKLLMM.K",
		".BCCCDEB..FDEGAAFHIGJJFHI.KLLLMMK...",
		"..BCDDE.BCFGEAA.FGHHIIFJ.KLLLJ.KMMM.",
		"B..CCCB.DDEEAAF..GHHFIJGKKKIJLMMM..L",
		".BBBC.DDDECFAAGECFH.GIIFHJJK.....K..",
		"...B....CBDDAACBEFGG..EFHIIIJKHLLLJK",
		"...BCC..DBEEAADFGHII.FGHJKKKGLJ....L",
		"BCCCDEBFFFDEAAGHIEJJGHI....KLL...K..",
		"BCCCDEBFFFDEAAGHDIJJGH.I...KLL...K..",
		"B...CDBEEECDAAFGHIJJFGHI...KLL...KMM",
		"...BCC..DBEEAADFGHII.FGHJKKKLMJ...LM",
		"BCCDEEB.FD.GAAF.HGIIJJHG......KKKLL.",
		"BCCCDEBFFFDEAAGHDIJJGH.I...KLL...KMM",
		"BBBCD.EEECD.FAAGD.F.HGII..HJJK.....K",
		"BBBC....DCEEAAD..FG.DHHFGIII.JKKLL.J",
		"...BCC..DBEEAADFGHII.FGHJKKKGLJ.MM.L",
		"...BCC..DBEEAADFGHII.FGHJKKKLMJ.NNLM",
		"BBB..C..DEECAAD..FG.DHHFGIIIJ.KKLLJ.",
		"BCCD..BEFDGGHEFAAIHJJJ.IKK...LMMM..L",
		".BC.DD.BC..EAAC..EFGGHHEFIIJK.LLLJK.",
		"BB.C..D..CEEDFAAGHDFIIGHJJK.GLMMKNNL"
	};

	/// <summary>
	/// n counts from 1, so GetBoard(1) parses Levels[0]; an n of 0 or above 100 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static Board GetBoard(int n)
	{
		return Parse(Levels[n - 1]);
	}

	public static IEnumerable<Board> EasyPuzzles()
	{
		return Levels.Select(Parse);
	}

	/// <summary>
	/// Levels 41 to the last, overlapping HardPuzzles, which starts at level 71.
	/// </summary>
	public static IEnumerable<Board> MediumPuzzles()
	{
		return Levels.Skip(40).Select(Parse);
	}

	public static IEnumerable<Board> HardPuzzles()
	{
		return Levels.Skip(70).Select(Parse);
	}

	// Block 0 is 'A', the others follow in order of first appearance; a block is horizontal when its cells share a row.
	static Board Parse(string level)
	{
		// Adding 'A' by hand and filtering it out of the scan keeps it at index 0 exactly once,
		// even when other letters come first in the string.
		List<char> ids = new List<char> { 'A' };
		ids.AddRange(level.Where(c => c != '.' && c != 'A').Distinct());
		Block[] blocks = new Block[ids.Count];
		for(int i = 0; i < ids.Count; i++)
		{
			int first = level.IndexOf(ids[i]);
			int last = level.LastIndexOf(ids[i]);
			// A block is one straight run of its letter, so its first and last index fix it. In
			// level 1 with Board.Size 6, 'B' at 1 and 7 spans rows 0 and 1, giving a vertical
			// block of length (7 - 1) / 6 + 1 = 2 at row 0, column 1. 'C' at 8 and 9 shares row 1,
			// giving a horizontal block of length 2.
			bool horizontal = first / Board.Size == last / Board.Size;
			int length = horizontal ? last - first + 1 : (last - first) / Board.Size + 1;
			blocks[i] = new Block(horizontal ? Orientation.Horizontal : Orientation.Vertical, length, first / Board.Size, first % Board.Size);
		}
		return new Board(blocks);
	}

	// Shortest solution, breadth-first; one move slides one block any distance. Null when there is none.
	public static BoardSolution FindSolutionBFS(Board board)
	{
		Board start = new Board((Block[])board._blocks.Clone());
		Queue<BoardMove> queue = new Queue<BoardMove>();
		// KnownBoards is one set handed on to every child node, so a board is queued at most once
		// across the whole search.
		queue.Enqueue(new BoardMove { Board = start, KnownBoards = new HashSet<Board> { start } });
		while(queue.Count > 0)
		{
			BoardMove move = queue.Dequeue();
			// Solved is tested on dequeue, and nodes leave the queue in order of MoveCount, so the
			// first solved board found has the fewest moves.
			if(move.Board.IsSolved)
			{
				Stack<Board> moves = new Stack<Board>();
				// Pushing boards from the goal back to the start leaves the start on top, so
				// popping replays play order; the stack holds MoveCount + 1 boards.
				for(BoardMove m = move; m != null; m = m.PreviousMove)
					moves.Push(m.Board);
				return new BoardSolution { MoveCount = move.MoveCount, Moves = moves };
			}
			foreach(Board next in NextBoards(move.Board))
			{
				// Add is false for a board already seen, which drops repeats and cycles such as
				// sliding a block out and straight back.
				if(move.KnownBoards.Add(next))
					queue.Enqueue(new BoardMove { Board = next, MoveCount = move.MoveCount + 1, PreviousMove = move, KnownBoards = move.KnownBoards });
			}
		}
		return null;
	}

	// Every board one move away: each block slid back or forth by each free distance.
	static IEnumerable<Board> NextBoards(Board board)
	{
		for(int i = 0; i < board._blocks.Length; i++)
		{
			Block b = board._blocks[i];
			bool horizontal = b.Orientation == Orientation.Horizontal;
			int pos = horizontal ? b.Column : b.Row;
			foreach(int p in Extensions.ReverseRange(pos - 1, pos))
			{
				// Sliding back only uncovers the new front cell p; the first cell IsFree rejects
				// ends this direction, so no position beyond a blocker is offered.
				if(!board.IsFree(horizontal ? b.Row : p, horizontal ? p : b.Column, i))
					break;
				yield return Moved(board, i, p);
			}
			// Sliding forward to p uncovers the far cell p + Length - 1. With Board.Size 6, a
			// horizontal length-2 block at column 0 tries p = 1 to 4, checking columns 2 to 5 and
			// stopping at the first occupied one.
			for(int p = pos + 1; p + b.Length <= Board.Size; p++)
			{
				int end = p + b.Length - 1;
				if(!board.IsFree(horizontal ? b.Row : end, horizontal ? end : b.Column, i))
					break;
				yield return Moved(board, i, p);
			}
		}
	}

	/// <summary>
	/// A horizontal block keeps its row and takes pos as its column; a vertical one keeps its
	/// column and takes pos as its row. Orientation and length stay the same.
	/// </summary>
	static Board Moved(Board board, int index, int pos)
	{
		Block b = board._blocks[index];
		bool horizontal = b.Orientation == Orientation.Horizontal;
		Block moved = new Block(b.Orientation, b.Length, horizontal ? b.Row : pos, horizontal ? pos : b.Column);
		return new Board(board._blocks.ReplaceElement(index, moved));
	}
}
