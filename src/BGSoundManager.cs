/*
 * Plays looping background music through this object's AudioSource and keeps the object across
 * scene loads. Instance finds it on first use and caches the reference.
 */
using UnityEngine;

public class BGSoundManager : MonoBehaviour
{
	private static BGSoundManager _instance;

	public static BGSoundManager Instance
	{
		get
		{
			// The object is searched for only while the cached reference is null, so later calls
			// skip the search.
			if(_instance == null)
				_instance = FindObjectOfType(typeof(BGSoundManager)) as BGSoundManager;
			return _instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	// Loops the clip as background music; the same clip already playing goes on undisturbed.
	public void PlayAudioClip(AudioClip clip)
	{
		AudioSource source = GetComponent<AudioSource>();
		if(clip == null || (source.clip == clip && source.isPlaying))
			return;
		Debug.Log("BG music: "+clip.name);
		source.clip = clip;
		source.loop = true;
		source.Play();
	}

	public void StopPlaying()
	{
		Debug.Log("BG music stopped");
		GetComponent<AudioSource>().Stop();
	}
}
