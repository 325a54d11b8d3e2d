using UnityEngine;

public class AllSounds : MonoBehaviour {

	// sound related stuffs
	public AudioClip[] BGSounds;

	// All other sounds
	public AudioClip[] OtherSounds;

	// Singleton Instance
	private static AllSounds _instance;

	/// <summary>
	/// Constructor for Singleton.
	/// </summary> 
	public AllSounds() {
	}
	
	/// <summary>
	/// Get Instance of the AllSounds. There is no need to call it directly. Other scripts go via this get property.
	/// </summary>
	public static AllSounds Instance {
		get {
			// Looks up an active AllSounds in the scene on first use and returns null if none
			// exists.
			if (_instance == null)
				_instance = FindObjectOfType(typeof(AllSounds)) as AllSounds;
			return _instance;
		}
	}


    // Use this for initialization
    void Awake () {
		// Keeps these clips available across scene loads.
		DontDestroyOnLoad (gameObject);
	}
				
}
