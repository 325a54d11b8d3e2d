/*
 * Links a Board and move count to a prior BoardMove and a Board set.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardMove
{
	public Board Board { get; set; }
	public int MoveCount { get; set; }
	public BoardMove PreviousMove { get; set; }
	public HashSet<Board> KnownBoards { get; set; }
}
