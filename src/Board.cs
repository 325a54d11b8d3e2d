// The blocks on the board; the index is the block id, block 0 is the player (horizontal, row 2).
public class Board
{
	public const int Size = 6;
	public Block[] _blocks;
	public Block[] Blocks { get { return _blocks; } }

	public Board() : this(new Block[0])
	{
	}

	public Board(Block[] blocks)
	{
		_blocks = blocks;
	}

	// The player block has reached the exit on the right of row 2.
	public bool IsSolved { get { return _blocks[0].Column == Size - 2; } }

	// Inside the grid and not covered by any block other than ignoreIndex.
	public bool IsFree(int row, int col, int ignoreIndex)
	{
		if(row < 0 || col < 0 || row >= Size || col >= Size)
			return false;
		for(int i = 0; i < _blocks.Length; i++)
		{
			if(i != ignoreIndex && _blocks[i].Covers(row, col))
				return false;
		}
		return true;
	}

	public override bool Equals(object obj)
	{
		Board other = obj as Board;
		if(other == null || other._blocks.Length != _blocks.Length)
			return false;
		for(int i = 0; i < _blocks.Length; i++)
		{
			if(!_blocks[i].Equals(other._blocks[i]))
				return false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		int h = 17;
		foreach(Block b in _blocks)
			h = h * 31 + b.GetHashCode();
		return h;
	}
}
