/*
 * Plays sound clips through the AudioSource on one object that persists across scene loads, which
 * Instance finds with FindObjectOfType on first use and caches.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	private static SoundManager _instance;

	public static SoundManager Instance
	{
		get
		{
			if(_instance == null)
				_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			return _instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void PlayAudioClip(AudioClip clip)
	{
		if(clip == null)
			return;
		Debug.Log("Sound: "+clip.name);
		GetComponent<AudioSource>().PlayOneShot(clip);
	}
}
