/*
 * Sets up the game services plugin on mobile builds, records a successful sign-in in the static
 * isSignG flag, and unlocks up to five achievements based on saved level progress. Start
 * subscribes the sign-in handler and OnDisable removes it. Both steps, and the achievement check,
 * only run when gameConfigs.ForMobile is set.
 */
using UnityEngine;

public class GSConfig : MonoBehaviour {
	
	public static bool isSignG=false;

	public static string LB_1= "YOUR_LEADERBOARD_ID";
	public static string ACH_1= "YOUR_ACHIEVEMENT_ID_1";
	public static string ACH_2= "YOUR_ACHIEVEMENT_ID_2";
	public static string ACH_3= "YOUR_ACHIEVEMENT_ID_3";
	public static string ACH_4= "YOUR_ACHIEVEMENT_ID_4";
	public static string ACH_5= "YOUR_ACHIEVEMENT_ID_5";

	void Start () {

		if(gameConfigs.ForMobile)
		{
			PlayGameServices.init("YOUR_PLAY_GAMES_APP_ID",true,true,true);
			
			Debug.Log("kk PlayGame Services init...");
			GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;	
		}


	}

	void Update () {
		
	}

	void OnDisable()
	{
		if(gameConfigs.ForMobile)
		{
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		}
	}

	private void authenticationSucceededEvent(string param) 
	{
		Debug.Log ("kk authenticationSucceededEvent: "+param);
		// Once set, this stays true for the rest of the run, because nothing shown clears it.
		isSignG=true;
	}

	public static void checkAchievments()
	{
		if(gameConfigs.ForMobile)
		{


		// Each threshold is checked on its own. A stored value of 8 unlocks ACH_1 to ACH_3, and a
		// missing key reads as 0 and unlocks none.
		if(PlayerPrefs.GetInt(WorldSelection.Levelunlocked)>=2){
			
			PlayGameServices.unlockAchievement(GSConfig.ACH_1,true);
			
		}
		if(PlayerPrefs.GetInt(WorldSelection.Levelunlocked)>=5){

			PlayGameServices.unlockAchievement(GSConfig.ACH_2,true);
		}
		if(PlayerPrefs.GetInt(WorldSelection.Levelunlocked)>=8){
			
			PlayGameServices.unlockAchievement(GSConfig.ACH_3,true);
		}
		if(PlayerPrefs.GetInt(WorldSelection.Levelunlocked)>=15){
			
			PlayGameServices.unlockAchievement(GSConfig.ACH_4,true);
		}
		if(PlayerPrefs.GetInt(WorldSelection.Levelunlocked)>=25){
			
			PlayGameServices.unlockAchievement(GSConfig.ACH_5,true);
		}
		}
	}
}
