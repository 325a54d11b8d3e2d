/*
 * Sets up the main menu. Awake starts Google Play billing, hooks its purchase and inventory
 * callbacks, asks whether the player owns the no-ads product, plays the intro animation and music,
 * and marks a first level as unlocked. Ownership is saved as a string flag in PlayerPrefs, and
 * checkLocks hides the no-ads button once that flag reads true. BuyNoAds, ShowAndHideSettingPage
 * and ShowMoreButton are the public entry points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour {
	
	public static Menu Obj;
	
	public GameObject Char;
	public GameObject Multiplayer_Title;
	public GameObject FB_Btn;
	public GameObject Multiplayer_Btn;
	public GameObject SinglePlayr_btn;
	public GameObject Unblock_Title;
	public GameObject MG_Btn;
	public GameObject LB_Btn;
	public GameObject Achv_Btn;
	public GameObject Settings_Btn;
	public bool IsHideBtns ;
	public GameObject SettingPage;
	/// <summary>
	/// Static, so the chosen board size survives scene loads; Awake resets it to 3.
	/// </summary>
	public static int BoardType=3;
	
	public GameObject[] MoreButtons = new GameObject[4];
	/// <summary>
	/// Set while a purchase is pending so that repeated taps start only one purchase; the success
	/// and failure callbacks both clear it.
	/// </summary>
	bool onTimeclick;
	public GameObject noadsbtn;
	bool isMoreButton;
	public GameObject Indicator;

	void Awake ()
	{
		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			
		GoogleIAB.init( key );
	
		// Handlers are attached before queryInventory runs, so its result reaches
		// queryInventorySucceededEvent.
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		
			onTimeclick = false;
			
			string[] skus = new string[] { "com.timuzsolutions.unblockmultiplayer.noads", };
			// A throw from the billing plugin is only logged, and the menu still finishes setting
			// up.
			try
			{
				GoogleIAB.queryInventory( skus );
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.Log("kk Exception in queryInventory"+e);
			}
			
			checkLocks();
		MenuTweens();
		BoardType =3;
		Obj = this;
		isMoreButton = false;
		BGSoundManager.Instance.PlayAudioClip(AllSounds.Instance.BGSounds[0]);
		gameConfigs.mee.runActions(gameConfigs.MENU_page);
		// New players start with level 1 unlocked; an existing value is left as is.
		if(!PlayerPrefs.HasKey(WorldSelection.Levelunlocked))
			PlayerPrefs.SetInt(WorldSelection.Levelunlocked,1);
		
	}
	
	IEnumerator playMenuSounds(float waiTime)
	{
		SoundManager.Instance.PlayAudioClip (AllSounds.Instance.OtherSounds[4]);
		// The second clip plays only after the first has run its full length.
		yield return new WaitForSeconds(AllSounds.Instance.OtherSounds[4].length);
		SoundManager.Instance.PlayAudioClip (AllSounds.Instance.OtherSounds[3]);
	}
	void MenuTweens()
	{
		 StartCoroutine(playMenuSounds(0.0f)); 
		// The reveal is sequenced by delays from 0 to 1.8 seconds; the multiplayer title takes
		// three moves, at 0.3, 0.6 and 1.2 seconds.
		iTween.MoveTo (Unblock_Title.gameObject, iTween.Hash ("x", -0.89, "islocal", true, "time", 0.5, "delay", 0.0 ));
		iTween.MoveTo (Multiplayer_Title.gameObject, iTween.Hash ("x", -1.3, "islocal", true, "time", 0.5, "delay", 0.3 ));
		iTween.MoveTo (Multiplayer_Title.gameObject, iTween.Hash ("y", 2.3, "islocal", true, "time", 0.5, "delay", 0.6 ));
		iTween.MoveTo (Char.gameObject, iTween.Hash ("x", 1.8, "y", 2.31, "z", 0.048, "islocal", true, "time", 1, "delay", 0.8 ));
		iTween.RotateTo(Char.gameObject,iTween.Hash("x",0, "y",0,"z",322.65,"islocal",true, "time",1, "delay",1.0));
		iTween.MoveTo (Multiplayer_Title.gameObject, iTween.Hash ("x", -1.3, "y", 3.15, "islocal", true, "time", 0.5, "delay", 1.2 ));
		iTween.ScaleTo (Multiplayer_Btn, iTween.Hash ("x", 1, "y", 1, "z", 1, "time", 0.5, "delay", 1.5 ));				
		iTween.MoveTo (Multiplayer_Btn, iTween.Hash ("y", -1.935, "time", 0.5, "delay", 1.5 ,"easetype",iTween.EaseType.easeOutBounce));		
		iTween.ScaleTo (SinglePlayr_btn, iTween.Hash ("x", 1, "y", 1, "z", 1, "time", 0.5, "delay", 1.8 ));				
		iTween.MoveTo (SinglePlayr_btn, iTween.Hash ("x", -0.031, "y", -1.08, "time", 0.5, "delay", 1.8, "easetype",iTween.EaseType.easeOutBounce));
	}

	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		onTimeclick = false;
		
		// Only the no-ads product is handled; any other product only clears the pending flag and
		// rechecks the button.
		if (purchase.productId == "com.timuzsolutions.unblockmultiplayer.noads") {
			PlayerPrefs.SetString(gameConfigs.NoAdsDone, "true");
			noadsbtn.gameObject.SetActive(false);
		}
		checkLocks();
		
		
	}
	

	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		
		UnityEngine.Debug.Log( string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );
		// Each owned no-ads purchase sets the saved flag, so ownership is restored from the
		// store's records as well as from a purchase made now.
		foreach (GooglePurchase purchase in purchases) {
			
			 if (purchase.productId == "com.timuzsolutions.unblockmultiplayer.noads") {
				PlayerPrefs.SetString(gameConfigs.NoAdsDone, "true");
			}
		}
		
		
		
		checkLocks();
	}

	void purchaseFailedEvent( string error, int errorCode )
	{
		onTimeclick = false;

		
		{
			// A failed purchase starts a fresh inventory query, so a product the account already
			// owns is still recorded through queryInventorySucceededEvent.
			string[] skus = new string[] { "com.timuzsolutions.unblockmultiplayer.noads", };
			try
			{
				GoogleIAB.queryInventory( skus );
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.Log("kk Exception in queryInventory"+e);
			}
		}
		
	}


	void queryInventoryFailedEvent( string error )
	{
		
	}
	
	void checkLocks()
	{
		// The activeInHierarchy test makes this do nothing once the button, or any of its parents,
		// is inactive.
		if (PlayerPrefs.GetString(gameConfigs.NoAdsDone)=="true" && noadsbtn.activeInHierarchy) {
			this.noadsbtn.gameObject.SetActive(false);
		}
		
	}

		
	public void BuyNoAds()
	{
		if(onTimeclick)
			return;
		onTimeclick = true;
		GoogleIAB.purchaseProduct("com.timuzsolutions.unblockmultiplayer.noads");
	}

	public void ShowAndHideSettingPage(float yy)
	{
		iTween.MoveTo(SettingPage,iTween.Hash("y",yy,"time",1,"delay",0.3));
		
	}
	/// <summary>
	/// Toggles the button tray. The first call slides MoreButtons to x 3.55 with delays 0, 0.1, 0.2
	/// and 0.3 for four entries, turns Indicator to -90 and nudges go 0.1 left. The next call
	/// slides them back to x 4.8, turns Indicator to 90 and moves go 0.1 right.
	/// </summary>
	public void ShowMoreButton(GameObject go)
	{
		if(!isMoreButton){
			isMoreButton=true;
			for(int i=0;i<MoreButtons.Length;i++)
			{
				iTween.MoveTo (MoreButtons[i], iTween.Hash ("x", 3.55, "time", 0.5, "delay", 0.1*i));
			}
			iTween.RotateTo(Indicator,iTween.Hash("z",-90,"time",1, "delay",0,"islocal",true)); 
			Indicator.transform.localPosition = new Vector3(Indicator.transform.localPosition.x,-0.02f,Indicator.transform.localPosition.z);
			go.transform.position = go.transform.position-new Vector3(0.1f,0.0f,0.0f); 
		}
		else
		if(isMoreButton)
		{
			isMoreButton=false;
			for(int i=0;i<MoreButtons.Length;i++)
			{
				iTween.MoveTo (MoreButtons[i], iTween.Hash ("x", 4.8, "time", 0.5, "delay", 0.1*i,"easetype",iTween.EaseType.easeOutBack));
			}
			iTween.RotateTo(Indicator,iTween.Hash("z",90,"time",1, "delay",0,"islocal",true)); 
			Indicator.transform.localPosition = new Vector3(Indicator.transform.localPosition.x,0.07f,Indicator.transform.localPosition.z);
			go.transform.position = go.transform.position+new Vector3(0.1f,0.0f,0.0f); 
		}
	}
	
}
