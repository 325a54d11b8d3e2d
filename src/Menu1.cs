/*
 * Draws the main menu as immediate-mode GUI buttons at fixed pixel positions. The buttons load the
 * store scene, send share messages through gameConfigs.mee, open a promo-code prompt through a
 * static Java plugin call, or call GameConfigs2015.shareNew.
 */
using UnityEngine;
using System.Xml.Serialization;


public class Menu1 : MonoBehaviour {
	
	public GUIStyle username_style;
	
		void Start () {
	
		gameConfigs.mee.runActions (gameConfigs.MENU_page);
		print ("this");
	}


	void Update () {
	
	}
	
	void OnGUI(){


		// OnGUI runs for several events per frame, but GUI.Button returns true only on the event
		// that completes a click, so each action fires once per click.
		if (GUI.Button(new Rect(400,470,200,100),"Go Store")){
			Application.LoadLevel ("store");
		}

		if (GUI.Button(new Rect(200,600,200,100),"Whatsapp")){
			gameConfigs.mee.shareWhatsapp ("I am Playing Unblock Multiplayer, Try Here; http://share.example/unblock/wa/");
		}
		if (GUI.Button(new Rect(10,600,150,100),"Twitter")){
			gameConfigs.mee.shareTwitter("I am Playing Unblock Multiplayer, Try Here; http://share.example/unblock/tw/");
		}
		
		if (GUI.Button(new Rect(10,700,150,100),"FB Messenger")){
			
			gameConfigs.mee.shareFBMessenger("I am Playing Unblock Multiplayer, Try Here; http://share.example/unblock/fm/");
		}

		if (GUI.Button(new Rect(100,470,200,100),"PromoCode")){
			AndroidJavaClass pluginClass = new AndroidJavaClass("com.example.passmsg.MainActivity");
			pluginClass.CallStatic("showPromoCode", "Enter Promo code to Unlock All Levels..",  "2015");
			Debug.Log("Renlatia showPromo clicked.");
		}

		if (GUI.Button(new Rect(100,200,200,100),"FB Share")){
			GameConfigs2015.shareNew();
		}
	}


}
