/*
 * Runs the multiplayer lobby screen. Start clears the static match counters and per-game arrays
 * and slides the menu pieces in. Public methods pick the match length, toggle the loading bar and
 * show or hide the profile panel. BoardType is static, so the chosen length outlives this scene.
 */
using UnityEngine;

public class MultiPlayerMode : MonoBehaviour {

	public GameObject RightMark;
	Vector3 RightMarkPosi;
	public static MultiPlayerMode Obj;
	public static int IndexNo;
	public GameObject Board;
	public GameObject Tittle;
	public GameObject Invitation;
	public GameObject QuickPlay;
	public GameObject PlayWithFrnds;
	public GameObject Home;
	public GameObject Profile;
	public GameObject SelectMatch;
	public GameObject LoadingBar;
	public GameObject ProfilePage;
	public GameObject LoadingText;
	

	public static int BoardType=3;
	
	public static int MatchCount=0;
	public static int FailCount=0;
	public static int WinCount=0;
	
	/// <summary>
	/// Three slots each, one per game; Start clears every slot of all four arrays together.
	/// </summary>
	public static bool [] MystarCount=new bool[3];
	public static bool [] OppStarCount=new bool[3];
	public static int [] MyMovesCount=new int[3];
	public static int [] OppMovesCount=new int[3];
	void Start ()
	{
		// These statics keep their values across scene loads, so each visit to this screen starts
		// a new series from zero.
		IndexNo=0;
		MatchCount=0;
		FailCount=0;
		WinCount=0;
		
		for(int i=0;i<MystarCount.Length;i++)
		{
			MystarCount[i]=false;
			OppStarCount[i]=false;
			MyMovesCount[i]=0;
			OppMovesCount[i]=0;
		}
		
		LoadingBar.SetActive(false);
		Obj = this;
		RightMarkPosi = new Vector3(-1.19f,3.53f,-1.57f);
		InitialTween();
	}
	void InitialTween()
	{
		iTween.MoveTo(this.Board,iTween.Hash("y",0.5,"time",0.5,"delay",0 ));
		iTween.MoveTo(Tittle,iTween.Hash("x",0,"time",0.5,"delay",0.2 ));
		iTween.MoveTo(QuickPlay,iTween.Hash("y",2.2,"time",0.5,"delay",0.4));
		iTween.MoveTo(PlayWithFrnds,iTween.Hash("y",1.2,"time",0.5,"delay",0.6 ));
		iTween.MoveTo(Invitation,iTween.Hash("y",0.05,"time",0.5,"delay",0.8 ));
		iTween.MoveTo(Home,iTween.Hash("x",-1.7,"time",0.5,"delay",1 ));
		iTween.MoveTo(Profile,iTween.Hash("x",1.65,"time",0.5,"delay",1.2 ));
	}
	public void ShowLoadingBar(bool isActive){
		LoadingBar.SetActive(isActive);
	}
	
	/// <summary>
	/// Maps the match option to BoardType 3, 5 or 7 and shifts the check mark right by 0, 1.0 or
	/// 2.2 from its base; any other string changes nothing.
	/// </summary>
	public void UpdateRightmark(string setmatch)
	{
		if(setmatch == "Match3")
		{
			RightMark.transform.position = RightMarkPosi;
			BoardType =3;
		}
		else if(setmatch == "Match5")
		{
			BoardType =5;
			RightMark.transform.position = new Vector3(RightMarkPosi.x+1.0f,RightMarkPosi.y,RightMarkPosi.z);
		}
		else if(setmatch == "Match7")
		{
			BoardType =7;
			RightMark.transform.position = new Vector3(RightMarkPosi.x+2.2f,RightMarkPosi.y,RightMarkPosi.z);
		}
		
	}
	public void ShowProfile(){
		
		iTween.MoveTo (ProfilePage, iTween.Hash ("y", 0.42, "time", 1, "delay", 0 ));
	}
	public void HideProfile(){
		
		// Moves the panel up to y 20, away from its shown height of 0.42.
		iTween.MoveTo (ProfilePage, iTween.Hash ("y", 20, "time", 1, "delay", 0 ));
	}
	
	void Update () {
	
	}
}
