/*
 * Starts country detection once on Awake, keeps its object across scene loads and exposes itself
 * through the static mee. Each GUI pass copies the detected code into
 * MultiProfilePopUp.countryCODE once detection is done, and does nothing more after that field is
 * non-empty.
 */
using UnityEngine;

public class DisplayCountry : MonoBehaviour {
	public static string countryCODE=string.Empty;
	public CountryDetection countryDetection;
	public Vector2 offset = new Vector2(10, 10);
	public TouchScreenKeyboard keyboard;
	public static DisplayCountry mee;
	void Awake()
	{
		mee=this;
		DontDestroyOnLoad(this.gameObject);
		// countryDetection must be assigned in the inspector before Awake runs.
		StartCoroutine(countryDetection.Locate());
	}
	
	void OnGUI() {
		
		if(MultiProfilePopUp.countryCODE != string.Empty)
			return;
		GUI.matrix = ScreenCtrl.instance.matrix;
	
		if (countryDetection.done) {
			MultiProfilePopUp.countryCODE = countryDetection.countryCode;
			Debug.Log("CountryCode:="+MultiProfilePopUp.countryCODE);
		}
	}
}
