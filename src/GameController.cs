/*
 * Runs one sliding-block puzzle scene for single player and for a multiplayer match. SetPuzzle
 * turns the static GameBoard into one sprite object per block, block 0 being the player, and also
 * encodes the layout as text: the Sender_Create, Sender_init_pos and Sender_init_scl strings. In
 * multiplayer the opponent's board is rebuilt from such text in three ordered steps:
 * CreateMultiBoard, then SetMultiPosition, then InitialMultiPosi, with UpdateMultiPosi applying
 * later moves. Hints come from GetSolution, which solves on a worker thread and hands its result
 * to SetHint; SetHint compares the next solution step with GetBoard's current blocks. Undo and
 * hint state live in shared static fields, and match counters live in MultiPlayerMode.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using System.Globalization;

public class GameController : MonoBehaviour
{
	public enum Difficulty{Easy,Medium,Hard}
	/// <summary>
	/// Static, so the choice survives scene loads; every branch of GetPuzzle makes the same
	/// Puzzle.GetBoard call, and only MaxLevel reads a list per difficulty.
	/// </summary>
	public static Difficulty currDifficulty = Difficulty.Easy;
	public static bool isSinglePlayer = true;

	public float boxSize = 76f;
	public Sprite PlayerSprite;
	public Sprite Hori3Sprite,Vert3Sprite,Hori2Sprite,Vert2Sprite,HintSprite;
	public GameObject HintArrow;
	public GameObject previousbtn,Nextbtn,currLevelText,CurrMovelbl,Homebtn,reloadbtn,hintbtn,undobtn,LevelClearobj,Solvingobj, LevelFailobj;
	/// <summary>
	/// Rows are picked by DecidedRank-1 and columns by MultiPlayerMode.IndexNo, so with 5 rows and
	/// 3 columns DecidedRank must lie in 1..5 and IndexNo in 0..2; each value is a level number
	/// passed to GetPuzzle.
	/// </summary>
	public int[,] PredefinedBoards = {{24,39,52},
										{22,36,49},
										{7,27,33},
										{5,23,30},
										{3,21,29} };
	/// <summary>
	/// One-based level number; GetPuzzle is called with currLevel itself rather than with the
	/// argument given to SetNewLevel.
	/// </summary>
	public static int currLevel = 1;
	public static bool HintMode;
	public static int TotalMove = 0;
	public static int BestMoves = 0;
	public Vector2 LeftTopPos;
	public GameObject Charactor;
	public static Vector2 LeftTopPositon;
	public static float BoxSize;
	public static Board GameBoard;
	public static GameObject[] gameObjs;
	/// <summary>
	/// Undo stack of moves: Undo pops the last entry, and it is cleared whenever a board is rebuilt
	/// or a paid hint starts, so undo never reaches into an earlier board.
	/// </summary>
	public static List<blockdata>	blockpositionList = new List<blockdata>();
	public static Vector3[]	MultiPosi,MultiScale;
	public static BoardSolution sln = null;
	Coroutine solver;
	public static GameObject hintObj;
	/// <summary>
	/// Searches the scene by name on every access, so an object named "GameController" carrying
	/// this component must exist.
	/// </summary>
	public static GameController GameControllerObj { get{return GameObject.Find("GameController").GetComponent<GameController>();}}

	public static int MultiPlayerPackNo;
	public static int DecidedRank = 0;
	public static bool opponent_success = false;
	public static bool reply_from_opponent = false;

	//Multiplayer
	public static string Sender_Create;
	public static string Sender_init_pos;
	public static string Sender_init_scl;
	public static string Sender_update;
	public static string Receiver_Create;
	public static string Receiver_init_pos;
	public static string Receiver_init_scl;
	
	public static GameController Obj;

	/// <summary>
	/// Both arrays are indexed by MultiPlayerMode.MatchCount, one slot per board of the match.
	/// </summary>
	public TextMesh[] Mymoves,OppMoves = new TextMesh[3];
	public GameObject MainStar,OppStar,MainStarLf,OppStarLf;
	public GameObject[] Gamethemes = new GameObject[5];
	public GameObject[] ThemesExit = new GameObject[5];
	public Sprite[] ThemeObjects= new Sprite[5];
	public GameObject[] Mystars= new GameObject[3]; 
	public GameObject[] Oppstars= new GameObject[3];
	public static int OppRank,MyRank;
	public GameObject MyFlag;
	public GameObject OppFlag;
	public TextMesh HintCount;
	public TextMesh NoHintText;

	public string GameWin;
	public GameObject MatchBoard;
	public GameObject youwon;
	public GameObject youLoose;

	/// <summary>
	/// Fixed 50-slot buffers for the layout text; BlockString[0] holds the block count, [1] holds
	/// "P" and later slots hold orientation/length pairs. Null slots concatenate as empty strings.
	/// </summary>
	private string[] BlockName = new string[50];
	private string[] BlockString = new string[50];
	/// <summary>
	/// Holds an "x&lt;i&gt;_" and a "y&lt;i&gt;_" entry per block plus a closing "x&lt;n&gt;_", so
	/// 2n+1 slots are needed and a board may have at most 24 blocks.
	/// </summary>
	private string[] BlockPosi = new string[50];
	private string[] Blockscale = new string[50];

	private string sendcreatedlevel = string.Empty;

	public List<GameObject> MultiObjs = new List<GameObject>();
	/// <summary>
	/// Maps the opponent's coordinates into the small mirrored board as (value + offset) *
	/// multiplier; e.g. x 1.00 and y 2.00 become (-0.3458, 6.764).
	/// </summary>
	private Vector3 offset = new Vector3(-1.455f,6.9f,0f);
	private float multiplier = 0.76f;
	
	void Awake()
	{
		// Clears the multiplayer handshake state before Start's coroutines begin polling it, so
		// flags left over from the previous board cannot release them early.
		if(!isSinglePlayer)
		{
			opponent_success = false;
			reply_from_opponent = false;
			DecidedRank = 0;
			OppRank = 0;
			MyRank = 0;
			MsgManager.OpponentDataString = string.Empty;
			MsgManager.ResetOpponentBoard = false;
			MyRank = MultiProfilePopUp.rank;
			// Sends the opponent this player's rank; CreateMine waits for the matching reply in
			// OppRank.
			GPGMultiplayerUI.mee.sendMyMessage("MyRank",MultiProfilePopUp.Obj.calculateRank().ToString());
		}
		Obj = this;
		BGSoundManager.Instance.PlayAudioClip(AllSounds.Instance.BGSounds[1]);
	}
	
	void Start()
	{
		if(!isSinglePlayer)
		{
			// The local board waits for the opponent's rank and the mirror waits for the
			// opponent's layout; both coroutines poll independently.
			StartCoroutine(CreateMine());
			StartCoroutine(CreateOpponent());
			CheckMystarAndOppStar();
			CheckMyMovesAndOppMoves();
		}
		else
		{
			RunningStartCode();
			HintCount.text = PlayerPrefs.GetInt(WorldSelection.HintUnlocked).ToString();
		}
	}

	private void CheckMystarAndOppStar()
	{
		ShowMyStars();
		ShowOppStars();
	}

	private void ShowMyStars()
	{
		for(int i =0;i<Mystars.Length;i++)
		{
			Mystars[i].gameObject.SetActive(MultiPlayerMode.MystarCount[i]);
		}
	}

	private void ShowOppStars()
	{
		for(int i =0;i<Oppstars.Length;i++)
		{
			Oppstars[i].gameObject.SetActive(MultiPlayerMode.OppStarCount[i]);
		}
	}

	IEnumerator CreateMine()
	{
		// OppRank was reset to 0 in Awake and is polled every 0.2 s; the board can be built only
		// once it is known, because DecidedRank needs both ranks. If it never arrives, this loop
		// never ends.
		while(OppRank == 0)
		{
			yield return new WaitForSeconds(0.2f);
		}
		RunningStartCode();
	}

	IEnumerator CreateOpponent()
	{
		// Waits for the opponent's layout string, which createOpponentBoard then turns into the
		// mirrored board.
		while(opponent_success != true)
		{
			yield return new WaitForSeconds(0.2f);
		}

		MsgManager.obj.createOpponentBoard(MsgManager.OpponentDataString);
	}
	
	public void RunningStartCode()
	{
		if(!isSinglePlayer)
		{
			MultiProfilePopUp.Obj.ShowMyFlag(MyFlag);
			GPGMultiplayerUI.mee.sendMyMessage("SendOppFlagCode",MultiProfilePopUp.countryCODE);
		}
		if(isSinglePlayer)
		{
			for(int i= 0; i<Gamethemes.Length; i++)
			{
				Gamethemes[i].gameObject.SetActive(false);
				ThemesExit[i].gameObject.SetActive(false);
			}
			// SetTheme reads only PlayerPrefs, so both calls return the same index, and both
			// arrays need at least 5 entries.
			Gamethemes[SetTheme()].gameObject.SetActive(true);
			ThemesExit[SetTheme()].gameObject.SetActive(true);
		}

		HintMode = false;
		TotalMove= 0;

		BoxSize = boxSize;
		LeftTopPositon = LeftTopPos;

		blockpositionList.Clear();
		currLevelText.GetComponent<TextMesh>().text = currLevel.ToString();
		CurrMovelbl.GetComponent<TextMesh>().text = TotalMove.ToString();

		// The decrement is what picks the board, because SetNewLevel loads from currLevel
		// directly; the guard keeps currLevel at 1 or more.
		previousbtn.GetComponent<Button>().OnButtonClick = () =>
		{
			if(currLevel>1)
			{
				currLevel--;
				
				SetNewLevel(currLevel-1);
			}
		};

		Nextbtn.GetComponent<Button>().OnButtonClick = () =>
		{
			// MaxLevel is the number of puzzles for the current difficulty, so currLevel stays
			// within 1..MaxLevel.
			if(currLevel<MaxLevel)
			{
				currLevel++;
				SetNewLevel(currLevel-1);
			}
		};

		Homebtn.GetComponent<Button>().OnButtonClick = ()=>
		{
			ShowQuitPopup();
		};

		reloadbtn.GetComponent<Button>().OnButtonClick = () =>
		{
			// Stops a running solve so a stale solution is not applied to the reloaded board; a
			// paid one, whose overlay still shows, starts again on it from the first hint step,
			// as the hint button does.
			if(solver!=null)
				StopCoroutine(solver);
			SetNewLevel(currLevel-1);
			if(Solvingobj.activeSelf)
			{
				SetCurrMove();
				solver = StartCoroutine(GetSolution());
			}
		};

		hintbtn.GetComponent<Button>().OnButtonClick = () =>
		{
			// A paid hint needs a stored count above zero and no hint already active. TotalMove is
			// reset and then raised to 1 by SetCurrMove, so SetHint compares the board with
			// solution step 1.
			if (!HintMode && PlayerPrefs.GetInt(WorldSelection.HintUnlocked)>0)
			{
				Solvingobj.SetActive(true);
				TotalMove = 0;
				blockpositionList.Clear();
				SetCurrMove();
				solver = StartCoroutine(GetSolution());
				// The stored count is spent only after the solve has started.
				PlayerPrefs.SetInt(WorldSelection.HintUnlocked,PlayerPrefs.GetInt(WorldSelection.HintUnlocked)-1);
				HintCount.text= PlayerPrefs.GetInt(WorldSelection.HintUnlocked).ToString(); 
			}
			else if (!HintMode && PlayerPrefs.GetInt(WorldSelection.HintUnlocked)<1)
			{
				NoHintText.gameObject.SetActive(true);
				// Refreshes CountTimer.RemainTime before it goes into the message, which hides
				// itself after 1.5 s.
				CountTimer.TimeDifferenceInHours();
				NoHintText.text = "Wait "+CountTimer.RemainTime+" Hours For Free Hints";
				Invoke("HideNoHintText",1.5f);
			}
		};
		undobtn.GetComponent<Button>().OnButtonClick = () =>
		{
			Undo();
		};

		if (isSinglePlayer)
			GameBoard = GetPuzzle(currLevel);
		else
		{
			// On the first board of a match, a run and a loss are recorded up front; OppMatchLoose
			// takes that loss back if this player wins the match.
			if(MultiPlayerMode.IndexNo == 0)
			{
				PlayerPrefs.SetInt(MultiProfilePopUp.MultiTotalRuns,		PlayerPrefs.GetInt(MultiProfilePopUp.MultiTotalRuns   ) + 1);
				PlayerPrefs.SetInt(MultiProfilePopUp.MultiLoses,PlayerPrefs.GetInt(MultiProfilePopUp.MultiLoses) + 1);
			}

			// Takes the higher of the two ranks, which must be 1..5 to pick a row of
			// PredefinedBoards.
			DecidedRank = CalculateMinRank(MyRank,OppRank);
			GameBoard = GetPuzzle(PredefinedBoards[DecidedRank-1,MultiPlayerMode.IndexNo]);
		}
		SetPuzzle(GameBoard);
		if(isSinglePlayer)
		{
			// Unlike GetSolution, this BFS runs on the main thread; its move count becomes the par
			// that BestMoves holds.
			BestMoves = Puzzle.FindSolutionBFS(GameBoard).Moves.Count;
		}

		// When the stored unlocked level is exactly 1, a single-player board starts with the
		// solver running and shows hints without spending any.
		if(PlayerPrefs.GetInt(WorldSelection.Levelunlocked)==1 && isSinglePlayer && !HintMode)
		{
			TotalMove = 0;
			SetCurrMove();
			solver = StartCoroutine(GetSolution());
		}
		gameConfigs.mee.runActions(gameConfigs.INGAME_page);
	}

	private void HideNoHintText()
	{
		NoHintText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps the unlocked level to a theme in 20-level bands: 1-20 gives 0, 21-40 gives 1, through
	/// 81 and above giving 4.
	/// </summary>
	private int SetTheme()
	{
		// Values of 0 or less match no band and come back unchanged, so 0 maps to theme 0.
		int theme = PlayerPrefs.GetInt(WorldSelection.Levelunlocked);
		if(theme>0 && theme<=20)
			theme = 0;
		else if(theme>20 && theme<=40)
			theme = 1;
		else if(theme>40 && theme<=60)
			theme = 2;
		else if(theme>60 && theme<=80)
			theme = 3;
		else if(theme>80)
			theme = 4;
		return theme;
	}

	public void SetPuzzle(Board b)
	{
		// Every block object is tagged "Game", so this clears the previous board; HintArrow must
		// already be moved off any block or it goes with it.
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Game") ;

		foreach(GameObject g in objects)
		{
			Destroy(g);
		}

		if(hintObj!=null)
			Destroy(hintObj);
		// The ghost showing a hint's target is built with block 0's shape and parked off-screen at
		// (500,500); SetHintObjArrows later reshapes and moves it.
		hintObj= InstantiateBlock(HintSprite,b._blocks[0]);
		hintObj.transform.position = new Vector3(500,500,1);
		hintObj.GetComponent<SpriteRenderer>().sortingOrder=2;
		gameObjs = new GameObject[b._blocks.Length];

		// The count is written in decimal ahead of "P"; CreateMultiBoard reads it back as the text
		// before the first "P". A board of player, H2 and V3 encodes as "3PH2V3".
		BlockString[0]= b._blocks.Length.ToString();

		int ts = 2;

		int pos = 0;
		for(int i =0;i<b._blocks.Length;i++)
		{
			GameObject g ;
			GameObject cha;
			if(i==0)
				{
					// The player block keeps its sprite only for size and position; the renderer
					// is hidden and the character child, offset by (0.95,-0.5), is what shows.
					g = InstantiateBlock(PlayerSprite,b._blocks[i]);
					cha = Instantiate(Charactor) as GameObject;
					cha.transform.parent = g.transform;
					g.GetComponent<SpriteRenderer>().enabled = false;
					g.GetComponent<SpriteRenderer>().sortingOrder=1;
					cha.transform.localPosition = new Vector3(0.95f,-0.5f,0);
					BlockString[i+1]= "P";
					BlockName[0] = "p";
				}
			else
			{
				if(b.Blocks[i].Orientation == Orientation.Horizontal)
				{
					if(b.Blocks[i].Length==2)
					{
						g = InstantiateBlock(Hori2Sprite,b._blocks[i]);
						g.GetComponent<SpriteRenderer>().sortingOrder=1;
						if(isSinglePlayer)
						{
							// In single player every non-player block shows the theme sprite,
							// whatever its orientation or length; scale was already set from the
							// shape sprite.
							g.GetComponent<SpriteRenderer>().sprite = ThemeObjects[SetTheme()];
						}
						BlockString[ts]= "H";
						BlockString[ts+1]= "2";
						ts +=2;
						BlockName[i] = "M"+i;
					}
					else
					{
						g = InstantiateBlock(Hori3Sprite,b._blocks[i]);
						g.GetComponent<SpriteRenderer>().sortingOrder=1;
						if(isSinglePlayer)
						{
							g.GetComponent<SpriteRenderer>().sprite = ThemeObjects[SetTheme()];
						}
						BlockString[ts]= "H";
						BlockString[ts+1]= "3";
						ts +=2;
						BlockName[i] = "M"+i;
					}
				}
				else
				{
					if(b.Blocks[i].Length==2)
					{
						g = InstantiateBlock(Vert2Sprite,b._blocks[i]);
						g.GetComponent<SpriteRenderer>().sortingOrder=1;
						if(isSinglePlayer)
						{
							g.GetComponent<SpriteRenderer>().sprite = ThemeObjects[SetTheme()];
						}
						BlockString[ts]= "V";
						BlockString[ts+1]= "2";
						ts +=2;
						BlockName[i] = "M"+i;
					}
					else
					{
						g = InstantiateBlock(Vert3Sprite,b._blocks[i]);
						g.GetComponent<SpriteRenderer>().sortingOrder=1;
						if(isSinglePlayer)
						{
							g.GetComponent<SpriteRenderer>().sprite = ThemeObjects[SetTheme()];
						}
						BlockString[ts]= "V";
						BlockString[ts+1]= "3";
						ts +=2;
						BlockName[i] = "M"+i;
					}
				}
			}
			g.AddComponent<BlockMovement>();
			// BlockMovement gets the model block and its index; the object's name is also the
			// index as text, which matches the "M<i>" naming on the receiving side.
			g.GetComponent<BlockMovement>().thisBlock = b.Blocks[i];
			g.GetComponent<BlockMovement>().thisblockId = i;
			g.GetComponent<BlockMovement>().startPos = LeftTopPos;
			g.name = i.ToString();
			g.tag = "Game";
			gameObjs[i] = g;
			
			// Each coordinate is formatted "00.00" with the invariant culture, e.g. 1.5 becomes
			// "01.50" and -2 becomes "-02.00", so the receiver's float.Parse reads it regardless
			// of locale.
			BlockPosi[pos] = "x"+i+"_"+g.transform.position.x.ToString("00.00",CultureInfo.InvariantCulture);
			Blockscale[pos] = "x"+i+"_"+g.transform.localScale.x.ToString("00.00",CultureInfo.InvariantCulture);
			pos++;
			BlockPosi[pos] = "y"+i+"_"+g.transform.position.y.ToString("00.00",CultureInfo.InvariantCulture);
			Blockscale[pos] = "y"+i+"_"+g.transform.localScale.y.ToString("00.00",CultureInfo.InvariantCulture);
			pos++;
		}
		// The closing "x<n>_" marker bounds the last block's y value when SetMultiPosition
		// searches up to "x<i+1>_".
		BlockPosi[pos] = "x"+b._blocks.Length+"_";
		Blockscale[pos] = "x"+b._blocks.Length+"_";
		Sender_Create = string.Empty;
		for(int jk= 0; jk<BlockString.Length;jk++)
			Sender_Create+= BlockString[jk];
		Sender_init_pos = string.Empty;
		Sender_init_scl = string.Empty;
		
		for(int jk =0;jk<BlockPosi.Length;jk++)
		{
			Sender_init_pos +=BlockPosi[jk];
			Sender_init_scl +=Blockscale[jk];
		}
		if(!isSinglePlayer)
		{
			// The three parts are joined with "$" and resent by SendCreateMess.
			sendcreatedlevel = Sender_Create+"$"+Sender_init_pos+"$"+ Sender_init_scl;
			StartCoroutine(SendCreateMess());
		}
	}
	
	IEnumerator SendCreateMess()
	{
		// Resends every 0.5 s until the opponent replies, because any single message may arrive
		// before the other side is ready to build its mirror.
		while(!reply_from_opponent)
		{
			GPGMultiplayerUI.mee.sendMyMessage("CreateLevel",sendcreatedlevel);
			yield return new WaitForSeconds(0.5f);
		}
	}
	/// <summary>
	/// Refreshes only the position buffer from the live objects; Sender_init_pos is not rebuilt
	/// here.
	/// </summary>
	public void GetBlocksPositions()
	{
		int s =0;
		int t =0;
		foreach(GameObject g in gameObjs)
		{
			BlockPosi[s] = "x"+t+"_"+g.transform.position.x.ToString("00.00",CultureInfo.InvariantCulture);
			s++;
			BlockPosi[s] = "y"+t+"_"+g.transform.position.y.ToString("00.00",CultureInfo.InvariantCulture);
			s++;
			t++;
		}
	}

	public string GetString(string s, string firstChar,string secondChar)
	{
		int pos = s.IndexOf(firstChar);
		int pos2 = s.IndexOf(secondChar);
		int output = pos2  - pos;
		if(output >0)
		{
			return s.Substring(pos+1,(pos2-2));
		}
		else
			return string.Empty;
	}

	public string FindString(string s, string firstChar,string secondChar)
	{

		// Returns the text between the first firstChar and the next secondChar after it, e.g.
		// ("x0_01.50y0_02.00", "x0_", "y0_") gives "01.50". An empty firstChar matches at 0, so
		// CreateMultiBoard gets everything before the first "P".
		int pos = s.IndexOf(firstChar);
		if(pos>=0)
			s = s.Substring(pos+firstChar.Length);
		else
			return string.Empty;
		int pos2 = s.IndexOf(secondChar);
		// It returns empty when secondChar is missing or directly follows firstChar, and
		// float.Parse on that empty result throws a FormatException.
		if(pos2>0)
		{
			s= s.Substring(0,pos2);
			return s;
		}
		else
			return string.Empty;
	}
	
	/// <summary>
	/// CreateMultiBoard must run first, since it sets MultiLength; InitialMultiPosi then reads xx,
	/// yy, xscale and yscale by the same index.
	/// </summary>
	public void SetMultiPosition(string posi, string scale)
	{
		MultiPosi = new Vector3[MultiLength];
		MultiScale= new Vector3[MultiLength];
		int i = 0;
		xx = new float[MultiLength];
		yy = new float[MultiLength];
		xscale = new float[MultiLength];
		yscale = new float[MultiLength];
		for(;i<MultiLength;i++)
		{
			xx[i] = float.Parse(FindString(posi, "x"+i+"_","y"+i+"_"),CultureInfo.InvariantCulture);
			xscale[i] = float.Parse(FindString(scale, "x"+i+"_","y"+i+"_"),CultureInfo.InvariantCulture);
			
			int ss = i+1;
			
			// The y value ends where the next block's x tag begins, which for the last block is
			// the closing marker written by SetPuzzle.
			yy[i]= float.Parse(FindString(posi, "y"+i+"_","x"+ss+"_"),CultureInfo.InvariantCulture);
			yscale[i]= float.Parse(FindString(scale, "y"+i+"_","x"+ss+"_"),CultureInfo.InvariantCulture);
		}

	}
	private int MultiLength;
	private float[] xx, yy,xscale,yscale;
	
	private void ClearData()
	{
		// Destroys the mirrored opponent objects and reopens the handshake flags, so the next
		// board waits for a fresh reply and layout.
		for(int i =0;i<MultiObjs.Count;i++)
		{
			Destroy(MultiObjs[i].gameObject);
		}
		MultiObjs.Clear();
		opponent_success = false;
		reply_from_opponent = false;
		MsgManager.OpponentDataString = string.Empty;
		MsgManager.ResetOpponentBoard = false;
	}

	private void ResetData()
	{
		MultiPlayerPackNo = 0;
		MultiPlayerMode.IndexNo = 0;
		// -2 resets both level selections held by GPGMultiplayerUI.
		GPGMultiplayerUI.mee.CurrentPlayerSelectedLevel = -2;
		GPGMultiplayerUI.mee.OpponentPlayerSelectedLevel= -2;
		ClearData();
	}


	public void CreateMultiBoard(string code)
	{
		Debug.Log("code:="+code);
		ClearData();
		MultiLength = int.Parse(FindString(code,string.Empty,"P"));
		GameObject g;
		int tst;
		// The first orientation/length pair starts after the count digits and "P": e.g. "6P…"
		// starts at index 2 and "12P…" at index 3. Counts of 100 or more do not fit this rule.
		if (MultiLength<10)
			tst = 2;
		else
			tst = 3;
		// The player is built with an empty orientation and length 2, so only InstaMultiObj's
		// isplayer branch sets its transform.
		g = InstaMultiObj(PlayerSprite,string.Empty,2,true);
	    g.GetComponent<SpriteRenderer>().enabled = false;
		
		GameObject cha = Instantiate(Charactor) as GameObject;
		cha.transform.parent = g.transform;
		cha.transform.localPosition = new Vector3(0.95f,-0.5f,0);
					
		MultiObjs.Add(g);
		
		for(int i = 0;i<MultiLength-1;i++)
		{
		    string ori = code.Substring(tst,1);
			if(ori!= string.Empty)
			{
				// Each length is a single digit; any value other than 2 builds a length-3 piece.
				int leng = int.Parse(code.Substring(tst+1,1));
				if(ori == "V")
				{
					if(leng == 2)
					{
						g = InstaMultiObj(Vert2Sprite,ori, leng);
						MultiObjs.Add(g);
					}
					else
					{
						g = InstaMultiObj(Vert3Sprite,ori ,leng);
						MultiObjs.Add(g);
					}
				}
				else if(ori == "H")
				{
					if(leng == 2)
					{
						g = InstaMultiObj(Hori2Sprite,ori,leng );
						MultiObjs.Add(g);
					}
					else
					{
						g = InstaMultiObj(Hori3Sprite,ori ,leng);
						MultiObjs.Add(g);
					}
				}
				tst+=2;
			}
		}

		// Names follow list order, M0 being the player, so UpdateMultiPosi's index points at the
		// same block as on the sender's board.
		for(int i =0;i<MultiObjs.Count;i++)
		{
			MultiObjs[i].name = "M"+i;
		}
	}

	private GameObject InstaMultiObj(Sprite _Sprite, string ori, int len, bool isplayer = false)
	{
		
		GameObject block = new GameObject();
		SpriteRenderer bSprite = block.AddComponent<SpriteRenderer>();
		bSprite.sprite = _Sprite;
		
		if(ori=="H")
		{
			block.transform.localRotation = Quaternion.Euler(Vector3.zero);
			// The scale makes the texture span BoxSize*len pixels; with BoxSize 76, a 2-cell block
			// on a 152-pixel texture gets x scale 1.0.
			block.transform.localScale = new Vector3(BoxSize*len/bSprite.sprite.texture.width,BoxSize/bSprite.sprite.texture.height,1);
		}
		else if(ori=="V")
		{
			// The vertical sprite is drawn horizontally and turned by this rotation, so its length
			// still lies along local x.
			block.transform.localRotation = Quaternion.Euler(new Vector3(0,180,-90));
			block.transform.localScale = new Vector3(BoxSize*len/bSprite.sprite.texture.width,BoxSize/bSprite.sprite.texture.height,1);
		}
		
		if(isplayer)
		{
			block.transform.localRotation = Quaternion.Euler(Vector3.zero);
			block.transform.localScale = new Vector3(BoxSize*len/bSprite.sprite.texture.width,BoxSize/bSprite.sprite.texture.height,1);
		}
		return block;
	}

	public void InitialMultiPosi()
	{
		for(int i= 0 ; i<MultiObjs.Count;i++)
		{
			// Both position and scale are multiplied, so the mirror is a shrunken copy that keeps
			// the spacing between blocks.
			MultiObjs[i].transform.position = (new Vector3(xx[i],yy[i],0)+offset)*multiplier;
			MultiObjs[i].transform.localScale = new Vector3(xscale[i],yscale[i],1)*multiplier;
		}
	}

	public void UpdateMultiPosi(string update_str)
	{
		// The message has the form "index^orientation^coordinate"; e.g. "3^H^02.28" sets M3's x to
		// (2.28-1.455)*0.76 = 0.627.
		string[] up_arr = update_str.Split('^');
		int index= int.Parse(up_arr[0]);
		string orientation = up_arr[1];
		
		Debug.Log(up_arr[0] + "??"+up_arr[1]+"**"+up_arr[2]);
		
		float pos = float.Parse(up_arr[2],CultureInfo.InvariantCulture);
		Vector3 ps = MultiObjs[index].transform.position;
		// A block moves only along its own axis, so only one coordinate is replaced and the other
		// is kept.
		if(orientation == "H")
		{
			ps.x = (pos + offset.x)*multiplier;
			MultiObjs[index].transform.position = ps;
		}
		else if(orientation=="V")
		{
			ps.y = (pos + offset.y)*multiplier;
			MultiObjs[index].transform.position = ps;
		}
	}

	public static Vector3 GetBlockPosition(Block _block)
	{
		Vector3 pos = Vector3.zero;

		if(_block.Orientation == Orientation.Horizontal)
		{
			// The anchor is the block's top-left cell: each column steps right and each row steps
			// down by BoxSize/100 units. With 76, column 2 row 1 gives LeftTopPositon + (1.52,
			// -0.76).
			pos = new Vector3(LeftTopPositon.x+_block.Column*(BoxSize/100),LeftTopPositon.y - _block.Row*(BoxSize/100),0);
		}
		else
		{
			pos = new Vector3(LeftTopPositon.x+_block.Column*(BoxSize/100),LeftTopPositon.y - _block.Row*(BoxSize/100),0);
		}

		return pos;
	}
	
	public static GameObject InstantiateBlock(Sprite _Sprite, Block block, bool Changeobj= false, GameObject ObjtoChange= null)
	{
		GameObject blockobj;
		SpriteRenderer bSprite ;
		
		
		// With Changeobj set, the object passed in is reshaped and moved while its sprite is kept;
		// SetHintObjArrows does this to the hint ghost, passing a null sprite.
		if(Changeobj == false)
		{
			blockobj= new GameObject();
			bSprite = blockobj.AddComponent<SpriteRenderer>();
			bSprite.sprite = _Sprite;
		}
		else
		{
			blockobj= ObjtoChange;
			bSprite = blockobj.GetComponent<SpriteRenderer>();
		}
		if(block.Orientation == Orientation.Horizontal)
		{
			blockobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
			blockobj.transform.localScale = new Vector3(BoxSize*block.Length/bSprite.sprite.texture.width,BoxSize/bSprite.sprite.texture.height,1);
		}
		else
		{
			blockobj.transform.localRotation = Quaternion.Euler(new Vector3(0,180,-90));
			blockobj.transform.localScale = new Vector3(BoxSize*block.Length/bSprite.sprite.texture.width,BoxSize/bSprite.sprite.texture.height,1);
		}
		// SetPuzzle overwrites this name with the block index afterwards.
		blockobj.name = bSprite.sprite.name;
		blockobj.transform.position  = GetBlockPosition(block);
		return blockobj;
	}
	
	public void ShowQuitPopup()
	{
		GameObject quit = GameObject.Find("QuitPopup");
		// The popup is slid in to x=0 over 1 s; NoQuitPopup slides it back out to x=10.
		iTween.MoveTo(quit,iTween.Hash("x",0,"time",1,"delay",0));
	}

	public void NoQuitPopup(GameObject Gob)
	{
		Debug.Log("Gob:="+Gob.name);
		Debug.Log("Gob:= 22"+Gob.name);
		iTween.MoveTo(Gob.gameObject,iTween.Hash("x",10,"time",1,"delay",0));
	}

	public IEnumerator GetSolution()
	{
		object lockHandle = new object();
		bool done = false;
		yield return null;	
		// The BFS solve runs on a worker thread so the frame loop keeps rendering the "solving"
		// overlay; the worker keeps its result until the done flag, polled under the same lock
		// each frame, lets this coroutine publish it through the static sln field.
		BoardSolution found = null;
		Thread myThread = new Thread(delegate() {
			found = Puzzle.FindSolutionBFS(GameBoard);
			lock (lockHandle) {
				done = true;						
			}	
		});

		myThread.Start ();
		while(true)
		{
			yield return null;
			lock(lockHandle)
			{
				if(done)
					break;
			}
		}
		// Reached only after the worker has set done; a stopped solve never publishes, so sln
		// holds this board's solution when SetHint reads it.
		sln = found;
		Solvingobj.SetActive(false);
		
		SetHint();
		
		// Once set, the hint button does nothing more, and Undo rewinds to the stored solution
		// step instead of simply decrementing.
		HintMode = true; 
	}
	
	private void UpdateMoves()
	{
		// The slot for the current board is updated in both the label and MultiPlayerMode, so
		// CheckMyMovesAndOppMoves shows it again after the scene reloads.
		Mymoves[MultiPlayerMode.MatchCount].text = TotalMove.ToString();
		MultiPlayerMode.MyMovesCount[MultiPlayerMode.MatchCount] = TotalMove;
	}
	
	private void CheckMyMovesAndOppMoves()
	{
		for(int i =0;i<Mymoves.Length;i++)
		{
			Mymoves[i].text = MultiPlayerMode.MyMovesCount[i].ToString();
			OppMoves[i].text = MultiPlayerMode.OppMovesCount[i].ToString();
		}
	}

	public void UpdateOpponentMoves(string str)
	{
		OppMoves[MultiPlayerMode.MatchCount].text = str;
		MultiPlayerMode.OppMovesCount[MultiPlayerMode.MatchCount] = int.Parse(str);
	}
	
	public void SetCurrMove()
	{
		// Besides counting player moves, the hint flows call this to set TotalMove to 1 before
		// solving; in multiplayer every change is also sent to the opponent.
		TotalMove+=1;
		
		CurrMovelbl.GetComponent<TextMesh>().text = TotalMove.ToString();
		if(!isSinglePlayer)
		{
			UpdateMoves();
			GPGMultiplayerUI.mee.sendMyMessage("OpponentMoves",TotalMove.ToString());
		}
	}
	
	public void SetNewLevel(int LevelNo)
	{
		// HintArrow is moved back under the controller before SetPuzzle destroys the block it may
		// be attached to.
		HintArrow.transform.parent = transform;
		
		HintMode = false;

		HintArrow.transform.position = new  Vector3(500,500,1);
		blockpositionList.Clear();
		
		if(isSinglePlayer)
			GameBoard = GetPuzzle(currLevel);
		else
			GameBoard = GetPuzzle(PredefinedBoards[DecidedRank-1,MultiPlayerMode.IndexNo]);
		
		SetPuzzle(GameBoard);
		if(isSinglePlayer)
			BestMoves = Puzzle.FindSolutionBFS(GameBoard).Moves.Count;
		
		// Reset after SetPuzzle, so a rebuilt board always starts at 0 moves.
		TotalMove = 0;

		currLevelText.GetComponent<TextMesh>().text = currLevel.ToString();
		CurrMovelbl.GetComponent<TextMesh>().text = TotalMove.ToString();
	}

	public void Undo ()
	{
		if(blockpositionList.Count>0)
		{
			blockdata bd = blockpositionList[blockpositionList.Count-1];
			
		    // Restores the block from before the move in three places at once: the sprite
		    // position, the model board and the BlockMovement that drives it.
		    gameObjs[bd.index].transform.position = GetBlockPosition(bd.block); 
			GameBoard._blocks[bd.index] = bd.block;
			gameObjs[bd.index].GetComponent<BlockMovement>().thisBlock = bd.block;
			blockpositionList.RemoveAt(blockpositionList.Count-1);
			
			
			if(HintMode)
			{
				// In hint mode the counter jumps to the solution step saved with the move and the
				// arrow is recomputed; otherwise it drops by one, but not below 0.
				TotalMove = bd.SolutionBoardNo;
				SetHint();
			}
		    else if(TotalMove>0)
				TotalMove-=1;
			CurrMovelbl.GetComponent<TextMesh>().text = TotalMove.ToString();
		}
	}

	public void LevelClear()
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Game") ;

		foreach(GameObject g in objects)
		{
			Destroy(g);
		}

		if(hintObj!=null)
			Destroy(hintObj);

		Debug.Log("LEVEL CLEAR");
		LevelClearobj.SetActive(true);
		// Destroy takes effect only at the end of the frame, so moving the arrow here still saves
		// it from the destroyed block.
		HintArrow.transform.parent = transform;
		ClearData();
		Invoke("ShowLevelComplete",1.5f);
	}

	private void ShowLevelComplete()
	{
		Application.LoadLevel("LevelComplet" );
	}

	public void MultiLevelClear()
	{
		Debug.Log("quarebex MULI LEVEL CLEAR");
		// Runs only while boards remain; MatchCount is the index of the board just cleared.
		if(MultiPlayerMode.MatchCount <Menu.BoardType )
		{
			LevelClearobj.SetActive(true);
			iTween.MoveTo(MainStar,iTween.Hash("x",1.83,"y",6.91,"z",-0.39,"time",0.5,"delay",0.5,"islocal",true));
			iTween.ScaleTo(MainStar,iTween.Hash("x",0,"y",0,"z",0,"time",0.7,"delay",0.6,"islocal",true));
			iTween.ScaleTo(OppStar,iTween.Hash("x",0,"y",0,"z",0,"time",0.7,"delay",0.5,"islocal",true));
			HintArrow.transform.parent = transform;	
			
			MultiPlayerMode.MystarCount[MultiPlayerMode.MatchCount] =true;
			Mystars[MultiPlayerMode.MatchCount].SetActive(true);

			ClearData();
			MultiPlayerMode.MatchCount += 1;

			MultiPlayerMode.WinCount += 1;
			Debug.Log("quarebex MatchCount :="+MultiPlayerMode.MatchCount);
			Debug.Log("quarebex WinCount :="+MultiPlayerMode.WinCount);

			// The match ends when all boards are played or on a second win; e.g. with 3 boards,
			// winning the first two ends it early. A tie in win count goes to the losing branch.
			if(Menu.BoardType == MultiPlayerMode.MatchCount || MultiPlayerMode.WinCount== 2)
			{
				if(MultiPlayerMode.WinCount>MultiPlayerMode.FailCount)
				{
					GameWin = "true";

					OppMatchLoose();
					GPGMultiplayerUI.mee.sendMyMessage("OppMatchWon","WonTheMatch");
				}
				else
				{
					GameWin="Fale";

					OppMatchWon();
					GPGMultiplayerUI.mee.sendMyMessage("OppMatchLoose","GameLoose");
				}

			}
			else
			{
				// Tells the opponent that this board was lost on their side, then moves on to the
				// next board.
				GPGMultiplayerUI.mee.sendMyMessage("GameLoose","LooseGame");
				StartCoroutine(AfterMultiLevelClear());
			}
		}
	}

	public void OppMatchLoose()
	{
		// The win is added and the loss recorded up front in RunningStartCode is taken back.
		PlayerPrefs.SetInt(MultiProfilePopUp.MultiWins,PlayerPrefs.GetInt(MultiProfilePopUp.MultiWins) + 1);

		PlayerPrefs.SetInt(MultiProfilePopUp.MultiLoses,PlayerPrefs.GetInt(MultiProfilePopUp.MultiLoses) - 1);

		GameObject[] objects = GameObject.FindGameObjectsWithTag("Game") ;

		foreach(GameObject g in objects)
		{
			Destroy(g);
		}

		if(hintObj!=null)
			Destroy(hintObj);

		LevelClearobj.SetActive(true);
		iTween.MoveTo(MainStar,iTween.Hash("x",1.83,"y",6.91,"z",-0.39,"time",0.5,"delay",0.5,"islocal",true));
		iTween.ScaleTo(MainStar,iTween.Hash("x",0,"y",0,"z",0,"time",0.7,"delay",0.6,"islocal",true));
		iTween.ScaleTo(OppStar,iTween.Hash("x",0,"y",0,"z",0,"time",0.7,"delay",0.5,"islocal",true));
		
		MultiPlayerMode.MatchCount = 0;
		MultiPlayerMode.WinCount = 0;
		MultiPlayerMode.FailCount = 0;
		ResetData();
		Invoke("AfterMatchWin",1.5f);
	}

	private void AfterMatchWin()
	{
		LevelClearobj.SetActive(false);
		youwon.SetActive(true);
		MatchBoard.SetActive(true);
		youLoose.SetActive(false);
		
		gameConfigs.mee.runActions(gameConfigs.LEVELCOMPLETE_page);
	}

	public void OppMatchWon()
	{
		// The opponent's star is marked before MatchCount is reset to 0.
		Oppstars[MultiPlayerMode.MatchCount].SetActive(true);
		MultiPlayerMode.OppStarCount[MultiPlayerMode.MatchCount]=true;

		GameObject[] objects = GameObject.FindGameObjectsWithTag("Game") ;

		foreach(GameObject g in objects)
		{
			Destroy(g);
		}

		if(hintObj!=null)
			Destroy(hintObj);

		LevelFailobj.SetActive(true);
		iTween.MoveTo(OppStarLf,iTween.Hash("x",1.83,"y",6.91,"z",-0.39,"time",0.5,"delay",0.5,"islocal",true));
		iTween.ScaleTo(OppStarLf,iTween.Hash("x",0,"y",0,"z",0,"time",0.7,"delay",0.5,"islocal",true));
		iTween.ScaleTo(MainStarLf,iTween.Hash("x",0,"y",0,"z",0,"time",0.7,"delay",0.5,"islocal",true));
		
		MultiPlayerMode.MatchCount = 0;
		MultiPlayerMode.FailCount = 0;
		MultiPlayerMode.WinCount = 0;
		
		ResetData();

		// The match-lost panel appears after 1 s and the ad hook runs after 2 s.
		Invoke("ShowAd",2.0f);
		Invoke("AfterMatchLoose",1.0f);
	}
	private void AfterMatchLoose()
	{
		LevelFailobj.SetActive(false);
		MatchBoard.SetActive(true);
		youLoose.SetActive(true);
		youwon.SetActive(false);
	}

	private void ShowAd()
	{
		gameConfigs.mee.runActions(gameConfigs.LEVELFAIL_page);
	}

	public void LooseGame()
	{
		// Called when the opponent clears the board first: the board counts as a fail and play
		// moves to the next board.
		Oppstars[MultiPlayerMode.MatchCount].SetActive(true);
		MultiPlayerMode.OppStarCount[MultiPlayerMode.MatchCount]=true;
		
		MultiPlayerMode.FailCount +=1;
		MultiPlayerMode.MatchCount += 1;
		ClearData();
		LevelFailobj.SetActive(true);
		iTween.MoveTo(OppStarLf,iTween.Hash("x",1.83,"y",6.91,"z",-0.39,"time",0.5,"islocal",true));
		iTween.ScaleTo(OppStarLf,iTween.Hash("x",0,"y",0,"z",0,"time",0.7,"islocal",true));
		iTween.MoveTo(MainStarLf,iTween.Hash("x",-1.15,"y",-7.17,"z",-0.39,"time",0.5,"islocal",true));
		iTween.ScaleTo(MainStarLf,iTween.Hash("x",0,"y",0,"z",0,"time",0.7,"islocal",true));

		StartCoroutine(AfterMultiLevelClear());
	}
	
	public IEnumerator AfterMultiLevelClear()
	{
		ClearData();
		yield return new WaitForSeconds(1.0f);
		// Waits 3 s in total so the star animations finish before the scene reloads.
		yield return new WaitForSeconds(2.0f);
				
		if(isSinglePlayer)
			currLevel++;
		else
			MultiPlayerMode.IndexNo++;

		LevelClearobj.SetActive(false);
		LevelFailobj.SetActive(false);

		Application.LoadLevel("MultiPlayer");
	}
	
	private IEnumerator AfterLevelClear()
	{
		yield return new WaitForSeconds(2.0f);

		LevelClearobj.SetActive(false);

		// At the last level the same board is reloaded instead of moving past MaxLevel.
		if(currLevel < MaxLevel)
		{
			currLevel++;
			SetNewLevel(currLevel-1);
		}
		else
			SetNewLevel(currLevel-1);
		
	}

	public void SetHint()
	{
		Block newBlock,oldBlock;
		// Except gives the block present in solution step TotalMove but not on the board (its
		// target) and, below, the block on the board but not in that step (its current place). If
		// the board already matches the step, no hint is shown. sln must be set and TotalMove must
		// be below Moves.Count.
		IEnumerable<Block> temp = sln.Moves.ToArray()[TotalMove]._blocks.Except(GameBoard._blocks);
		if(temp.Count()>0)
		{
			newBlock = temp.ElementAt(0);
			oldBlock = GameBoard._blocks.Except(sln.Moves.ToArray()[TotalMove]._blocks).ElementAt(0);
			SetHintObjArrows(newBlock,oldBlock);
		}
	}
	private void SetHintObjArrows(Block _newBlock, Block _oldBlock)
	{

		// Finds the object sitting at the old block's anchor; Unity's Vector3 == is an approximate
		// comparison, so tiny float differences still match.
		IEnumerable<GameObject> temp = gameObjs.Where (g => g.transform.position == GetBlockPosition(_oldBlock));
		if(temp.Count()>0)
		{
			GameObject thisobj= temp.ElementAt(0);

			foreach(GameObject g in gameObjs)
			{
				// Only one object is marked as the current hint target at a time.
				g.GetComponent<BlockMovement>().isthiscurrHintObj = false;
			}
			thisobj.GetComponent<BlockMovement>().isthiscurrHintObj = true;
			InstantiateBlock(null,_newBlock,true,hintObj);
			HintArrow.transform.position = thisobj.renderer.bounds.center + new Vector3(0,0,-1);
			// Detaching first makes the rotation and scale set below world values before the arrow
			// is parented to the block, so it follows the block as it is dragged.
			HintArrow.transform.parent = null;

			if(_newBlock.Orientation == Orientation.Horizontal)
			{
				// Rotations: 0 points right, 180 points left, 90 points up, and (0,180,270) points
				// down.
				if(GetBlockPosition(_newBlock).x >GetBlockPosition(_oldBlock).x)
				{
					HintArrow.transform.localRotation = Quaternion.Euler(Vector3.zero);
				}
				else 
				{
					HintArrow.transform.localRotation = Quaternion.Euler(new Vector3(0,0,180));
				}
			}
			else
			{
				if(GetBlockPosition(_newBlock).y >GetBlockPosition(_oldBlock).y)
				{
					HintArrow.transform.localRotation = Quaternion.Euler(new Vector3(0,0,90));
					
				}
				else 
				{
				    HintArrow.transform.localRotation = Quaternion.Euler(new Vector3(0,180,270));
				}
				
			}
			HintArrow.transform.localScale =Vector3.one;
			HintArrow.transform.parent = thisobj.transform;
		}
	}

	private Board GetPuzzle(int levelno)
	{
		Board returnBoard = new Board();
		// Every difficulty calls the same Puzzle.GetBoard, so levelno alone picks the board.
		if(currDifficulty == Difficulty.Easy)
		{
			returnBoard = Puzzle.GetBoard(levelno);
		}
		else if(currDifficulty == Difficulty.Medium)
		{
			returnBoard = Puzzle.GetBoard(levelno);
		}
		else
		{
			returnBoard = Puzzle.GetBoard(levelno);
		}

		return returnBoard;
	}	
	int MaxLevel
	{
		get{
			if(currDifficulty == Difficulty.Easy)
			{
				return Puzzle.EasyPuzzles().Count();
			}
			else if(currDifficulty == Difficulty.Medium)
			{
				return Puzzle.MediumPuzzles().Count();
			}
			else
			{
				return Puzzle.HardPuzzles().Count();
			}
		}
	}

	/// <summary>
	/// One undo record: the block's index, its Block before the move, and the solution step to
	/// return to in hint mode.
	/// </summary>
	public struct blockdata
	{
		public int index;
		public Block block;
		public int SolutionBoardNo;
		public blockdata(int _index, Block _previousblock, Block _nextblock, int _SolutionBoardNo)
		{
			index = _index;
			block = _previousblock;
			SolutionBoardNo = _SolutionBoardNo;
		}
	}

	/// <summary>
	/// Returns the higher of the two ranks despite the name, e.g. (2,2) gives 2 and (2,4) gives 4.
	/// </summary>
	public int CalculateMinRank(int myrank = 5,int opprank = 5)
	{
		// Equal ranks keep myrank.
		int result = myrank;
		
		if(myrank>opprank)
		{
			result = myrank;
		}
		else if(myrank<opprank)
		{
			result = opprank;
		}
		return result;
	}
}
