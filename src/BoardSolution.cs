/*
 * Pairs a move count with a stack of Boards, holding no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardSolution
{
	public int MoveCount { get; set; }
	public Stack<Board> Moves { get; set; }
}
