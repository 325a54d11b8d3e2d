/*
 * Cycles the sprite every half second starting with element 1. The index wraps after 4, so
 * type4SpirteList needs at least five entries.
 */
using UnityEngine;

public class type4Script : MonoBehaviour {

	public Sprite[] type4SpirteList;
	int textureCount;
	void Start () {
		textureCount=1;
		Invoke("changeTexture",0.5f);
	}
	
	public void changeTexture()
	{
		GetComponent<SpriteRenderer>().sprite=type4SpirteList[textureCount];
		
		if(textureCount<4)
		{
			textureCount+=1;
		}
		else
		{
			textureCount=0;
		}
		
		Invoke("changeTexture",0.5f);
		
	}
	
	
	void Update () {
		
	}
}
