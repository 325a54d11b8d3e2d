/*
 * Flips the object vertically forever. scaleOut and scaleIn each schedule the other after
 * flipSpeed seconds and tween the y scale to 0 or 1.
 */
using UnityEngine;

public class type2script : MonoBehaviour {
	
	float flipSpeed;
	
	void Start () {
		flipSpeed=0.6f;
		scaleOut();
	}

	
	
	void Update () {
		
	}
	
	public void scaleIn()
	{
		Invoke("scaleOut",flipSpeed);
		iTween.ScaleTo(gameObject, iTween.Hash("y", 1, "time",.5f, "easetype", iTween.EaseType.linear));
	}
	public void scaleOut()
	{
		Invoke("scaleIn",flipSpeed);
		iTween.ScaleTo(gameObject, iTween.Hash("y", 0f, "time",.5f, "easetype", iTween.EaseType.linear));
	}
}
