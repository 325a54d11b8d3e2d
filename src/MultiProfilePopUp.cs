/*
 * Fills a multiplayer profile card on Awake. Win, loss and run counts come from PlayerPrefs, the
 * player's name from PlayGameServices, and the flag from the static countryCODE that
 * DisplayCountry sets. calculateRank supplies the medal, rank title and next-goal text, and the
 * rank is sent to the opponent through GPGMultiplayerUI. ShowMyFlag and ShowOpponentFlag act only
 * in multiplayer and put flag textures on the objects they are given.
 */
using UnityEngine;

public class MultiProfilePopUp : MonoBehaviour {
	
	
	public TextMesh name;
	public TextMesh Country;
	public TextMesh TotalRuns;
	public TextMesh TotalWins;
	public TextMesh TotalLoses;
	public TextMesh Rank;
	public TextMesh NextAchievement;
	public TextMesh CountryName;
	/// <summary>
	/// One medal per rank, indexed by rank minus one, so five entries are needed.
	/// </summary>
	public GameObject[] Medals=new GameObject[5];
	public GameObject PopUp;
	public GameObject Flag;
	public GameObject AllMedals;
	public static string countryCODE=string.Empty;

	// ACHIEVIMENT NAMES----
	string[] achievementNames={"Mastermind","Puzzle Knight","Bashing Brain","Awesome Amateur","Junior Spark"};
 	
	
	// Totalwins need to be calculated
	int totalWins;
	int remainingWins;
	/// <summary>
	/// Static, so the last computed rank is shared by all instances.
	/// </summary>
	public static int rank = 5;
	int NumberOfMaxWins = 250;
	/// <summary>
	/// Targets read by calculateRank: limits[3] for rank 4 up to limits[0] for rank 1.
	/// </summary>
	int [] limits = {250,100,50,20};
	
	/// <summary>
	/// PlayerPrefs key names for the counters read in Awake and calculateRank.
	/// </summary>
	public static string MultiWins = "MultiWins";
	public static string MultiTotalRuns = "MultiTotalRuns";
	public static string MultiLoses = "MultiLoses";

	float [] MedalVal={0.0f,-1.68f,-3.26f,-4.89f,-6.4f};
	public static MultiProfilePopUp Obj;
	bool onpress;
	float xdiff;
	float initx;
	float offset;
	int val;
	public static string OppFlagCode=string.Empty;
	void Awake()
	{
		Obj=this;
		// Cleared each time the card wakes, so a code from an earlier match is not shown.
		OppFlagCode = string.Empty;
		// RESETING ALL MEDALS
		for(int i=0;i<Medals.Length;i++)
			Medals[i].SetActive(false);
		
		NextAchievement.text = "Win "+remainingWins+" More times to Become \n Lord of the Track";
		Medals[calculateRank()-1].SetActive(true);
	
		// *** INITIALISATION OF POP UP WITH  PLAYER HIGH SCORES
		if(!PlayerPrefs.HasKey(MultiWins))
		{PlayerPrefs.SetInt(MultiWins,0);}
		// Missing counters are stored as zero so the reads below find a value.
		if(!PlayerPrefs.HasKey(MultiLoses))
		{PlayerPrefs.SetInt(MultiLoses,0);}

		if(!PlayerPrefs.HasKey(MultiTotalRuns))
		{PlayerPrefs.SetInt(MultiTotalRuns,0);}

		name.text = PlayGameServices.getLocalPlayerInfo().name;
		Debug.Log("elbelor player name "+PlayGameServices.getLocalPlayerInfo().name+">>"+ DisplayCountry.mee);
		CountryName.text = countryCODE;
		// The flag is loaded only when a DisplayCountry exists, since LoadFlag is reached through
		// it.
		if(DisplayCountry.mee)
		{
			Debug.Log("elbelor showing country "+countryCODE);
			Flag.transform.renderer.material.mainTexture = DisplayCountry.mee.countryDetection.LoadFlag(countryCODE);
		}
			
		totalWins = PlayerPrefs.GetInt(MultiWins);
		TotalRuns.text = PlayerPrefs.GetInt(MultiTotalRuns).ToString();
		TotalWins.text = PlayerPrefs.GetInt(MultiWins).ToString();
		TotalLoses.text = PlayerPrefs.GetInt(MultiLoses).ToString();

		print ("calculatedRank is "+calculateRank());
		Rank.text = achievementNames[calculateRank()-1];
		// With rank 3 the next title is index 1, "Puzzle Knight"; rank 1 has no higher title to
		// name.
		if(calculateRank()-2 >=0)
			NextAchievement.text = "Win "+remainingWins+" More times to Become \n"+achievementNames[calculateRank()-2];
		else
			NextAchievement.text = "Congrats you are the number 1 now";
		// The rank goes out as a string under the message name "MyRank".
		GPGMultiplayerUI.mee.sendMyMessage("MyRank",Obj.calculateRank().ToString());
	}
	
	public  void ShowMyFlag(GameObject myflag)
	{
		if(!GameController.isSinglePlayer)
		{
			// The own code is sent under "SendOppFlagCode" before the flag is shown locally.
			GPGMultiplayerUI.mee.sendMyMessage("SendOppFlagCode",countryCODE);
			myflag.transform.renderer.material.mainTexture = DisplayCountry.mee.countryDetection.LoadFlag(countryCODE);
		}
	}
	
	
	public void ShowOpponentFlag(GameObject oppflag)
	{
		if(!GameController.isSinglePlayer)
		{	
			oppflag.transform.renderer.material.mainTexture = DisplayCountry.mee.countryDetection.LoadFlag(OppFlagCode);
		}
	}


public int calculateRank()
	{
		// Ranges: under 10 wins is rank 5, 10 to 19 is 4, 20 to 49 is 3, 50 to 99 is 2, and 100 or
		// more is 1. For example 30 wins gives rank 3 and 50 minus 30, so 20 remaining.
		totalWins = PlayerPrefs.GetInt(MultiWins);
		// The range checks run in sequence and the last match wins; for example 120 wins gives
		// rank 1 with 130 remaining, and 260 wins gives rank 1 with 0.
		if(totalWins < 20 && totalWins > 9)
		{
			rank = 4;
			remainingWins = limits[3] - totalWins;	
		}
		if(totalWins < 50 && totalWins > 19)
		{
			rank = 3;
			remainingWins = limits[2] - totalWins;	
		}
		if(totalWins < 100 && totalWins > 49)
		{
			rank = 2;
			remainingWins = limits[1] - totalWins;	
		}
		if(totalWins < 250 && totalWins > 99)
		{
			rank = 1;
			remainingWins = limits[0] - totalWins;	
		}
		if(totalWins <10)
		{
			rank = 5;
			remainingWins = 10 - totalWins;
		}
		else if(totalWins >= NumberOfMaxWins)
		{
			rank = 1;
			remainingWins = 0;
		}
		return rank;
	}
}
