/*
 * Finds the player's country and loads its names, coordinates and flag texture. Locate is the
 * coroutine that drives the search. It uses a given code directly, otherwise a saved code from
 * PlayerPrefs, then the device location sent to geonames, then an IP lookup on geoplugin, with
 * "XX" as the last resort. LoadData then fills the public fields from CountryData and picks a
 * flag. done and success are set last, so other components can poll them each frame. Every lookup
 * writes straight into countryCode, lng and lat, so two Locate coroutines running at once
 * overwrite each other.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Unity keeps a CountryData on the same GameObject, which Awake falls back to when the field is
/// left unassigned.
/// </summary>
[RequireComponent (typeof(CountryData))]
public class CountryDetection : MonoBehaviour {
	public CountryData countryData;
	public bool autoStart;
	/// <summary>
	/// Added to the geonames request as the username parameter only when non-empty.
	/// </summary>
	public string geonamesUsername = string.Empty;
	
	public string countryCode = string.Empty;
	public string countryName = string.Empty;
	public string continentName = string.Empty;
	
	/// <summary>
	/// When true, a successful code is written to the PlayerPrefs key "CountryCode", and Locate()
	/// reads it back through LoadSavedCountryCode instead of detecting again.
	/// </summary>
	public bool saveCountryCode;
	
	/// <summary>
	/// Not reset by Locate, so coordinates from an earlier run stay until the table, GPS or IP
	/// lookup replaces them.
	/// </summary>
	public float lng;
	public float lat;
	
	public Texture2D flagTexture;
	public string flagPath = "flags/";
	public Vector2 flagDimensions = new Vector2(56, 42);
	
	/// <summary>
	/// Stays false until LoadData has run at the end of Locate; success then holds LoadData's
	/// result.
	/// </summary>
	public bool done = false;
	public bool success = false;
	public string statusMessage = string.Empty;
	
	void Awake() {
		if (countryData==null) countryData = gameObject.GetComponent<CountryData>();
		if (autoStart) StartCoroutine(Locate());
	}
	
	/// <summary>
	/// Starts the search without yielding, for callers that cannot wait on a coroutine; like
	/// Locate() it allows the saved code.
	/// </summary>
	public void LocateNow() {
		StartCoroutine(Locate(string.Empty, true));
	}
	
	public IEnumerator Locate() {
		yield return StartCoroutine(Locate(string.Empty, true));
	}

	public IEnumerator Locate(string useCountryCode) {
		yield return StartCoroutine(Locate(useCountryCode, false));
	}
	
	public IEnumerator Locate(string useCountryCode, bool loadSavedData) {
		Debug.Log("Locate: "+(string.IsNullOrEmpty(countryCode) ? "Current Location" : countryCode)+", "+((loadSavedData) ? "allowed to load saved location" : "ignoring saved data"));
		statusMessage = "Locating...";
		
		// Results of the previous run are cleared first, so done and success read false while the
		// search is in progress.
		countryCode = useCountryCode;
		countryName = string.Empty;
		continentName = string.Empty;
		flagTexture = null;
		statusMessage = string.Empty;
		done = false;
		success = false;

		// we're given a countrycode, let's determine a longitude/latitude for this country
		if (!string.IsNullOrEmpty(countryCode)) {
			// "UK" is rewritten to "GB" before the table lookup, so both spellings reach the same
			// entry and the same stored code.
			if (countryCode == "UK") countryCode = "GB";
			int cid = countryData.GetCountryID(countryCode);
			// A negative ID means no table entry, and lng and lat then keep their previous values.
			if (cid >= 0) {
				lng = countryData.countryInfo[cid].lng;
				lat = countryData.countryInfo[cid].lat;
			}
		}
	
		// check if we don't have a saved location yet (or LoadSavedCountryCode is not enabled)
		// or if no countryCode was specified
		if (!loadSavedData || !LoadSavedCountryCode() || string.IsNullOrEmpty(useCountryCode)) {
			
			// get countrycode based on the location of the device (see http://docs.unity3d.com/Documentation/ScriptReference/Input.html)
			if (countryCode == string.Empty) yield return StartCoroutine(GetCountryCodeViaGPS());
			
			// Get countryCode based on locating the ip (see http://www.geoplugin.net/webservices/json)
			if ((countryCode == string.Empty) || (countryCode == "XX")) yield return StartCoroutine(GetCountryCodeViaIP());
			
			// in case everything failed :-( fake it
			if ((countryCode == string.Empty) || (countryCode == "XX")) {
				// "XX" marks failure: LoadData then returns false and loads the XX flag.
				statusMessage = "Could not determine Location";
				countryCode = "XX";
			}
		}
		
		// LoadData runs even for "XX", so names and the fallback flag are always filled from the
		// same place.
		success = LoadData(countryCode);
		done = true;
		
		Debug.Log("CountryDetection.Locate: "+(success ? "Located!" : "Could not locate.")+" - "+countryCode+", "+countryName+", "+continentName);
		// Only successful codes are stored, so a saved value is never "XX".
		if (success && saveCountryCode) PlayerPrefs.SetString("CountryCode", countryCode);
	}
	
	/// <summary>
	/// Returns false without touching countryCode when saving is off or nothing is stored.
	/// Otherwise countryCode takes the saved value, and Locate skips GPS and IP because the code is
	/// no longer empty.
	/// </summary>
	public bool LoadSavedCountryCode() {
		if (!saveCountryCode) return false;
		if (PlayerPrefs.HasKey("CountryCode")) {
			countryCode = PlayerPrefs.GetString("CountryCode");
			return true;
		}
		return false;
	}
	
	public bool LoadData(string useCountryCode) {
		countryCode = useCountryCode;
		continentName = countryData.GetContinentName(useCountryCode);
		countryName = countryData.GetCountryName(useCountryCode);
		// A saved code comes without coordinates: the table gives them.
		int cid = countryData.GetCountryID(useCountryCode);
		if (cid >= 0 && lng == 0f && lat == 0f) {
			lng = countryData.countryInfo[cid].lng;
			lat = countryData.countryInfo[cid].lat;
		}
		// Resources.Load gives null for a missing asset, so a code without its own image falls
		// back to the XX flag.
		flagTexture = LoadFlag(useCountryCode);
		if (flagTexture==null) flagTexture = LoadFlag("XX");
		// Success needs both names and a real code, so "XX" returns false even if the table has
		// names for it.
		if ((continentName!=string.Empty) && (countryName!=string.Empty) && (countryCode!=string.Empty) && (countryCode!="XX")) return true;
		else return false;		
	}
	
	public Texture2D LoadFlag (string cc) {
		// With ResourcePath "200percent/", flagPath "flags/" and cc "DE", the path is
		// "200percent/flags/DE", so flags follow ScreenCtrl's resolution level.
		return Resources.Load(ScreenCtrl.instance.ResourcePath+flagPath+cc, typeof(Texture2D)) as Texture2D;
	}
		
	// -------------------
	// LOCATION DETECTION
	// -------------------
	private IEnumerator GetCountryCodeViaGPS() {
		// Leaves countryCode empty when location is disabled by the user, so Locate falls through
		// to the IP lookup.
		if (!Input.location.isEnabledByUser) yield break;
		
		Input.location.Start();
		
		// Wait until service initializes
		int maxWait = 20;
		// Polls once a second for up to 20 seconds while the service starts.
		while ((Input.location.status == LocationServiceStatus.Initializing) && (maxWait > 0)) {
			yield return new WaitForSeconds(1);
			maxWait--;
		}
		// On timeout or failure countryCode stays empty, which sends Locate on to the IP lookup.
		if (maxWait < 1) {
			Debug.Log("LocationService timed out");
			Input.location.Stop();
			yield break;
		}

		if (Input.location.status == LocationServiceStatus.Failed) {
			Debug.Log("Unable to determine device location");
			Input.location.Stop();
			yield break;
		}

		// coordinates found
		Debug.Log("Location found: "+Input.location.lastData.latitude+" "+Input.location.lastData.longitude+" "+Input.location.lastData.altitude+" "+Input.location.lastData.horizontalAccuracy+" "+Input.location.lastData.timestamp);
		lng = Input.location.lastData.longitude;
		lat = Input.location.lastData.latitude;
					
		Input.location.Stop();
			
		// A fix of exactly 0,0 counts as no fix and leaves countryCode empty.
		if (lng!=0f || lat!=0f) {
			Debug.Log("lng: "+lng+", lat: "+lat);
			// Clamped to valid ranges and formatted with the invariant culture, so the decimal
			// separator is a dot on every device locale.
			string gpsURL = "http://ws.geonames.org/countryCode?lat="+Mathf.Clamp(lat, -90.0f, 90.0f).ToString(System.Globalization.CultureInfo.InvariantCulture)+"&lng="+Mathf.Clamp(lng, -180.0f, 180.0f).ToString(System.Globalization.CultureInfo.InvariantCulture); // http
			if (geonamesUsername.Length>0) gpsURL+="&username="+geonamesUsername;
			Debug.Log(gpsURL);
			WWW gpswww = new WWW(gpsURL);
			float gpswwwStartTime = Time.time;
			
			// Polls every 0.2 seconds and stops after about 8 seconds or on an error; the checks
			// after the loop treat an unfinished request as failure.
			while (!gpswww.isDone) {
				if (gpswww.error!=null || (Time.time-gpswwwStartTime>8.0f)) break;
				yield return new WaitForSeconds(0.2f);
			}
			
			if (gpswww.error!=null) Debug.Log(gpswww.error);
			
			if ( (gpswww.isDone) && (gpswww.error==null) && (gpswww.text!=null)) {
				if (gpswww.text.Length>=2) {
					// The first two characters of the reply become the code; a reply starting "<!"
					// is logged in full.
					countryCode = gpswww.text.Substring(0,2);
					if (countryCode=="<!") Debug.Log(gpswww.text);
				}				
				else countryCode = "XX";
			}
			else countryCode = "XX";
		}
	}
	
	public IEnumerator GetCountryCodeViaIP () {
		string url = "http://www.geoplugin.net/json.gp";
		WWW www = new WWW(url);
		float startTime = Time.time;
		
		while (!www.isDone) {
			if (www.error!=null || (Time.time-startTime>8.0f)) break;
			yield return new WaitForSeconds(0.2f);
		}
		
		if (www.error!=null) Debug.Log(www.error);
		
		if ( (www.isDone) && (www.error==null) && (www.text!=null)) {
			// 11 is the length of "countryCode" and 3 skips the closing quote, colon and opening
			// quote, so for text containing "countryCode":"DE" the two characters taken are DE.
			countryCode = www.text.Substring(www.text.IndexOf("countryCode")+11+3, 2);
			Debug.Log("CountryCode from IP: "+countryCode);
			// Same scheme with 9 for "longitude". The end index is the next comma minus one, which
			// drops the closing quote, so llen minus lpos is the number's length; a failed parse
			// gives zero.
			int lpos = www.text.IndexOf("longitude")+9+3;
			int llen = www.text.IndexOf(',', lpos)-1;
			if (!Single.TryParse(www.text.Substring(lpos, llen-lpos), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out lng)) lng = 0f;
			
			// 8 is the length of "latitude"; these values replace any coordinates set earlier by
			// GPS or the table.
			lpos = www.text.IndexOf("latitude")+8+3;
			llen = www.text.IndexOf(',', lpos)-1;
			if (!Single.TryParse(www.text.Substring(lpos, llen-lpos), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out lat)) lat = 0f;
		}
		else countryCode = "XX";
	}
}
