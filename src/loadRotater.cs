/*
 * Animates a loading screen: the object spins 3 degrees each frame, the background fades in from
 * transparent, and the text gains a dot every half second.
 */
using UnityEngine;

public class loadRotater : MonoBehaviour {
	
	public GameObject bg;
	public TextMesh loadingTxt;
	public GameObject GoogleLogo;
	void Awake()
	{

		loadingTxt.text="Loading.";
		iTween.FadeFrom(bg, iTween.Hash("a", 0, "time", 2,"delay",1));

		InvokeRepeating("loadingprogress",1.0f,0.5f);
		
		Invoke("ShowBribeviaLogo",2.0f);
	}

	void ShowBribeviaLogo()
	{
		GoogleLogo.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.back * 3.0f);
	}

	void loadingprogress()
	{
		loadingTxt.text=loadingTxt.text+".";
		// "Loading." has 8 characters, so the text reaches 10 ("Loading...") and then resets on
		// the tick that would make 11.
		if(loadingTxt.text.Length>10)
		{
			loadingTxt.text="Loading.";
		}
	}
}
