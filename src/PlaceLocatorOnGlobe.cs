/*
 * Turns a locator around its parent, a globe, so it points at the coordinates found by a
 * CountryDetection. Start waits frame by frame until detection is done, then places it. PlaceAt
 * sets the target rotation. Update re-places the locator when coordinates change and eases it
 * toward the target when smoothing is on.
 */
using UnityEngine;
using System.Collections;

public class PlaceLocatorOnGlobe : MonoBehaviour {
	public CountryDetection countryDetection;
	public bool updateAutomatically;	
	public bool smoothMovement;
	
	private Vector3 targetEulerAngles = Vector3.zero;
	private Vector3 currentEulerAngles = Vector3.zero;
	
	private float savedLng;
	private float savedLat;
	
	IEnumerator Start() {
		currentEulerAngles = transform.localEulerAngles;
		
		while (!countryDetection.done) {
			yield return null;
		}
		
		Debug.Log("PlaceLocator: Country Detected, Rotating Locator!");
		// Placement is skipped when either coordinate is exactly zero.
		if ((countryDetection.lat!=0f) && (countryDetection.lng!=0f)) {
			PlaceAt (countryDetection.lng, countryDetection.lat);
		}
	}
	
	public void PlaceAt (float lng, float lat) {
		// Latitude becomes a turn about X and longitude a turn about Y, so lng 10, lat 50 gives
		// (-50, -10, 0).
		targetEulerAngles = new Vector3(-lat, -lng, 0.0f);

		if (!smoothMovement) {
			transform.localEulerAngles = targetEulerAngles;
			// After the orbit rotation, LookAt turns the locator to face its parent's origin.
			transform.LookAt(transform.parent);
		}
		
		// Stored so Update can tell when detection reports new coordinates.
		savedLat = lat;
		savedLng = lng;
	}
	
	void Update() {
		if (updateAutomatically) {
			if ((savedLat!=countryDetection.lat) || (savedLng!=countryDetection.lng)) {
				PlaceAt(countryDetection.lng, countryDetection.lat);
			}
		}
		
		if (smoothMovement) {
			// Easing stops once the squared gap in Euler angles is 10 or less, about 3 degrees;
			// each frame closes a share of the gap of twice the smoothed frame time.
			if ((transform.localEulerAngles-targetEulerAngles).sqrMagnitude>10.0f) {
				currentEulerAngles = new Vector3( Mathf.Lerp(currentEulerAngles.x, targetEulerAngles.x, 2.0f*Time.smoothDeltaTime), Mathf.Lerp(currentEulerAngles.y, targetEulerAngles.y, 2.0f*Time.smoothDeltaTime), 0.0f);
				transform.localEulerAngles = currentEulerAngles;
				transform.LookAt(transform.parent);
			}
		}		
	}
}
