/*
 * Swaps the sprite every 1.2 seconds while the arrow loops toward x 0.9.
 */
using UnityEngine;

public class type1Script : MonoBehaviour {

	public GameObject arrowImg;
	public Sprite[] type1SpirteList;
	int textureCount;
	
	void Start () {
		arrowMoveMent();
		textureCount=1;
		Invoke("changeTexture",1.2f);
	}

	void Update () {
		
	}
	
	public void changeTexture()
	{
		GetComponent<SpriteRenderer>().sprite=type1SpirteList[textureCount];
		
		// The index wraps after 3, so the order is 1, 2, 3, 0, 1, and so on. The array needs at
		// least four entries.
		if(textureCount<3)
		{
			textureCount+=1;
		}
		else
		{
			textureCount=0;
		}

		Invoke("changeTexture",1.2f);
		
	}

	public void arrowMoveMent()
	{
		iTween.MoveTo(arrowImg, iTween.Hash("x", 0.9f, "time", .6f, "easetype", iTween.EaseType.linear,"looptype",iTween.LoopType.loop));		
	}

	/// <summary>
	/// Snaps the arrow back to x 1.08 and then restarts its looping move.
	/// </summary>
	public void arrowInitialPos()
	{
		arrowImg.transform.position=new Vector3(1.08f,arrowImg.transform.position.y,arrowImg.transform.position.z);
		arrowMoveMent();
	}
}
