/*
 * Tests whether a block covers a cell and gives blocks value equality, so BlockMovement can detect
 * a drop back onto the same cell and Board can compare block arrays.
 */
using System;

// One block on the 6x6 grid: Row and Column are its top-left cell. Immutable, compared by value.
public struct Block : IEquatable<Block>
{
	public Orientation Orientation { get; }
	public int Length { get; }
	public int Row { get; }
	public int Column { get; }

	public Block(Orientation orientation, int length, int row, int column)
	{
		Orientation = orientation;
		Length = length;
		Row = row;
		Column = column;
	}

	public bool Covers(int row, int col)
	{
		if(Orientation == Orientation.Horizontal)
			return row == Row && col >= Column && col < Column + Length;
		// Vertical blocks extend downward, so Row 1 with Length 3 covers rows 1 to 3 of its
		// column.
		return col == Column && row >= Row && row < Row + Length;
	}

	public bool Equals(Block other)
	{
		return Orientation == other.Orientation && Length == other.Length && Row == other.Row && Column == other.Column;
	}

	public override bool Equals(object obj)
	{
		return obj is Block && Equals((Block)obj);
	}

	public override int GetHashCode()
	{
		// For Length 3, Row 2 and Column 4, the shifted fields are 6, 16 and 256, ORed with the
		// orientation's value.
		return (int)Orientation | Length << 1 | Row << 3 | Column << 6;
	}

	public static bool operator ==(Block a, Block b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(Block a, Block b)
	{
		return !a.Equals(b);
	}
}
