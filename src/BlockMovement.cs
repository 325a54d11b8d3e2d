using UnityEngine;

/// <summary>
/// Drags a block along its axis between the nearest blocks or board edges and snaps it to a cell on
/// release; a move to another cell is counted, recorded for undo and sent to the opponent.
/// </summary>
public class BlockMovement : MonoBehaviour
{
	public Block thisBlock;
	public int thisblockId;
	public Vector2 startPos;
	public bool isthiscurrHintObj;

	bool dragging;
	Vector3 pointerStart, objStart;
	// Free range of the block's first cell along its axis (column if horizontal, row if vertical).
	int minCell, maxCell;

	float Cell { get { return GameController.BoxSize/100; } }
	bool Horizontal { get { return thisBlock.Orientation == Orientation.Horizontal; } }

	void Awake()
	{
		if(GetComponent<Collider2D>() == null)
			gameObject.AddComponent<BoxCollider2D>();
	}

	void OnMouseDown()
	{
		dragging = false;
		// No moves while a round's result is showing, nor by any block but the hinted one in hint mode.
		GameController gc = GameController.Obj;
		if(gc.LevelClearobj.activeInHierarchy || gc.LevelFailobj.activeInHierarchy)
			return;
		if(GameController.HintMode && !isthiscurrHintObj)
			return;
		pointerStart = PointerWorld();
		objStart = transform.position;
		FindRange();
		dragging = true;
	}

	void OnMouseDrag()
	{
		if(!dragging)
			return;
		Vector3 delta = PointerWorld() - pointerStart;
		Vector3 p = objStart;
		if(Horizontal)
			p.x = Mathf.Clamp(objStart.x + delta.x, startPos.x + minCell*Cell, startPos.x + maxCell*Cell);
		else
			p.y = Mathf.Clamp(objStart.y + delta.y, startPos.y - maxCell*Cell, startPos.y - minCell*Cell);
		transform.position = p;
	}

	void OnMouseUp()
	{
		if(!dragging)
			return;
		dragging = false;
		Block before = thisBlock;
		Block after;
		if(Horizontal)
			after = new Block(before.Orientation, before.Length, before.Row, Mathf.Clamp(Mathf.RoundToInt((transform.position.x - startPos.x)/Cell), minCell, maxCell));
		else
			after = new Block(before.Orientation, before.Length, Mathf.Clamp(Mathf.RoundToInt((startPos.y - transform.position.y)/Cell), minCell, maxCell), before.Column);
		transform.position = GameController.GetBlockPosition(after);
		if(after == before)
			return;

		// The move number is stored before SetCurrMove advances it, so undo in hint mode goes back
		// to the solution step shown before this move.
		GameController.blockpositionList.Add(new GameController.blockdata(thisblockId, before, after, GameController.TotalMove));
		GameController.GameBoard._blocks[thisblockId] = after;
		thisBlock = after;
		GameController.Obj.SetCurrMove();
		Debug.Log("Move "+GameController.TotalMove+": block "+thisblockId+" to row "+after.Row+" column "+after.Column);

		if(!GameController.isSinglePlayer)
		{
			// The opponent maps this world coordinate onto its small board as InitialMultiPosi does.
			string coord = Horizontal ? "^H^"+transform.position.x.ToString("00.00",System.Globalization.CultureInfo.InvariantCulture) : "^V^"+transform.position.y.ToString("00.00",System.Globalization.CultureInfo.InvariantCulture);
			GPGMultiplayerUI.mee.sendMyMessage("MoveUpdate", thisblockId+coord);
		}

		if(thisblockId == 0 && GameController.GameBoard.IsSolved)
		{
			if(GameController.isSinglePlayer)
				GameController.Obj.LevelClear();
			else
				GameController.Obj.MultiLevelClear();
		}
		else if(GameController.HintMode)
		{
			// SetHint reads solution step TotalMove; past the last step the hint is over.
			if(GameController.sln != null && GameController.TotalMove < GameController.sln.Moves.Count)
				GameController.Obj.SetHint();
			else
				GameController.HintMode = false;
		}
	}

	Vector3 PointerWorld()
	{
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}

	void FindRange()
	{
		int at = Horizontal ? thisBlock.Column : thisBlock.Row;
		minCell = at;
		while(minCell > 0 && IsFree(minCell - 1))
			minCell--;
		maxCell = at;
		while(maxCell + thisBlock.Length < 6 && IsFree(maxCell + thisBlock.Length))
			maxCell++;
	}

	// Whether the cell at that place along the block's row or column is covered by no other block.
	bool IsFree(int along)
	{
		return GameController.GameBoard.IsFree(Horizontal ? thisBlock.Row : along, Horizontal ? along : thisBlock.Column, thisblockId);
	}
}
