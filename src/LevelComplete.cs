/*
 * Runs the level-complete screen: Start animates the board and buttons in with staggered iTween
 * delays, advances the level counter, saves a newly unlocked level and fills the move labels.
 * After 1.1 seconds, one to three stars pop in. The star count and the labels use the same
 * thresholds taken from GameController.BestMoves, so the targets shown match what is awarded. An
 * ad action runs two seconds after Start.
 */
using UnityEngine;
using System.Collections;

public class LevelComplete : MonoBehaviour
{
	/// <summary>
	/// Needs at least three entries, since ShowStars indexes up to the awarded count, which can
	/// reach three.
	/// </summary>
	public GameObject[] Stars;
	public GameObject LoadingBar;
	
	public TextMesh BestMove;
	public TextMesh MovesDone;
	public TextMesh Perfect;
	public TextMesh ThreeStar;
	public TextMesh TwoStar;
	public TextMesh OneStar;

	public GameObject LCBoard;
	public GameObject Tittle;
	public GameObject Mg;
	public GameObject Fb;
	public GameObject Tw;
	public GameObject Wtup;
	public GameObject Home;
	public GameObject Retry;
	public GameObject PlayBtn;
	
	/// <summary>
	/// Base of one star; collectedStars raises this field by up to two and returns it.
	/// </summary>
	int defaultStars=1;

	public static LevelComplete Obj;
	void Start ()
	{
		Obj = this;
		LoadingBar.SetActive(false);
		StartCoroutine(PlayLevelCompleteSound(0.0f));
		iTween.MoveTo (LCBoard.gameObject, iTween.Hash ("y", 0.95, "islocal", true, "time", 1));
		iTween.MoveTo (Tittle.gameObject, iTween.Hash ("x", 0.24, "islocal", true, "time", 1, "delay", 0.3));
		iTween.ScaleTo (Home.gameObject, iTween.Hash ("x", 1.21, "y", 1.21, "z", 1.21, "islocal", true, "time", 1, "delay", 0.4));
		iTween.ScaleTo (Mg.gameObject, iTween.Hash ("x", 1.44, "y", 1.44, "z", 1.6, "islocal", true, "time", 1, "delay", 0.5));
		iTween.ScaleTo (Retry.gameObject, iTween.Hash ("x", 1.1, "y", 1.1, "z", 1.14, "islocal", true, "time", 1, "delay", 0.6));
		iTween.ScaleTo (PlayBtn.gameObject, iTween.Hash ("x", 1.07, "y", 1.07, "z", 1.07, "islocal", true, "time", 1, "delay", 0.7));
		iTween.MoveTo (Tw.gameObject, iTween.Hash ("y", -3.9, "islocal", true, "time", 1, "delay", 0.8));		
		iTween.MoveTo (Fb.gameObject, iTween.Hash ("y", -3.85, "islocal", true, "time", 1, "delay", 0.9));
		iTween.MoveTo (Wtup.gameObject, iTween.Hash ("y", -3.86, "islocal", true, "time", 1, "delay", 1.0));		
		StartCoroutine(ShowStars(1.1f));
		
		// Only finishing the highest unlocked level unlocks the next. Example: stored unlock 4 and
		// currLevel 4 give currLevel 5 and a stored 5; currLevel 2 gives 3, and the stored value
		// stays 4.
		if(GameController.currLevel == PlayerPrefs.GetInt(WorldSelection.Levelunlocked))
		{
			GameController.currLevel++;
			PlayerPrefs.SetInt(WorldSelection.Levelunlocked,GameController.currLevel);
			GSConfig.checkAchievments();
		}
		else {
			GameController.currLevel++;
		}
		
		Invoke("ShowAd",2.0f);
		
		BestMove.text = GameController.BestMoves.ToString();
		MovesDone.text = GameController.TotalMove.ToString();
		Perfect.text = GameController.BestMoves+ " Moves";
		OneStar.text = "- - Moves";
		// The two-star target is BestMoves+10 and the three-star target BestMoves+5, the same
		// bounds collectedStars tests; the one-star line shows no target because at least one star
		// is given.
		TwoStar.text = GameController.BestMoves+10 +" Moves";
		ThreeStar.text = (GameController.BestMoves+5)+" Moves";
	}
	
	void ShowAd()
	{
		gameConfigs.mee.runActions(gameConfigs.LEVELCOMPLETE_page);
	}
	IEnumerator ShowStars(float wait)
	{
		yield return new WaitForSeconds(wait);
		int gotStars = collectedStars();
		for(int i=0;i<gotStars;i++)
		{
			// Each earned star scales to 1 with an elastic ease, 0.3 seconds after the previous
			// one.
			iTween.ScaleTo (Stars [i].gameObject, iTween.Hash ("x", 1, "y", 1, "islocal", true, "time", 0.5,"easetype",iTween.EaseType.easeOutElastic));
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	int collectedStars()
	{
		
		// Both tests are strict less-than: with BestMoves 20, 22 moves give 3 stars, 27 give 2,
		// and 30 or more give 1.
		if(GameController.TotalMove < GameController.BestMoves+10)
		{
			defaultStars++;
		}
		if(GameController.TotalMove < GameController.BestMoves+5)
		{
			defaultStars++;
		}
		return defaultStars;
	}
	
	IEnumerator PlayLevelCompleteSound(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
	}
	
	public void ShowLoading(){
		LoadingBar.SetActive(true);
	}
}
