/*
 * Runs two endless animations: MGIcon pulses between scale 0.7 and 1, and two sparks trace a
 * rectangle around the object in opposite directions. moveTo1 to moveTo4 each start their tweens
 * and schedule the next step after the same duration. With sparkMoveSpeed at 1, one full cycle
 * takes 1 + 0.5 + 1 + 0.5 = 3 seconds.
 */
using UnityEngine;

public class type3Script : MonoBehaviour {

	public GameObject type3Spark1;
	public GameObject type3Spark2;
	public GameObject MGIcon;
	float sparkMoveSpeed;
	float posX;
	float posY;
	
	void Start () {
		posX=transform.position.x;
		// With posY 0.9 below the object, the sparks move between posY+0.48 and posY+1.25, which
		// is 0.42 below and 0.35 above the object's start position.
		posY=transform.position.y-0.9f;
		
		print ("pos::"+posX+"::"+posY);
		scaleOut();
		// sparkMoveSpeed must be set before moveTo1 runs, because moveTo1 reads it for both its
		// tween time and its delay.
		sparkMoveSpeed=1.0f;
		moveTo1();
	}
	
	
	void Update () {
		
	}

	public void scaleIn()
	{
		Invoke("scaleOut",0.5f);
		iTween.ScaleTo(MGIcon, iTween.Hash("x", 1,"y", 1, "time",.5f, "easetype", iTween.EaseType.linear));
	}
	public void scaleOut()
	{
		Invoke("scaleIn",0.5f);
		iTween.ScaleTo(MGIcon, iTween.Hash("x", 0.7f, "y", 0.7f,"time",.5f, "easetype", iTween.EaseType.linear));
	}
	
	public void moveTo1()
	{
		Invoke("moveTo2",sparkMoveSpeed);
		// The two sparks go to opposite sides, and moveTo3 swaps their targets.
		iTween.MoveTo(type3Spark1, iTween.Hash("x", posX-1.18f, "time", sparkMoveSpeed, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(type3Spark2, iTween.Hash("x", posX+1.13f, "time", sparkMoveSpeed, "easetype", iTween.EaseType.linear));
	}
	
	public void moveTo2()
	{
		Invoke("moveTo3",sparkMoveSpeed/2);
		iTween.MoveTo(type3Spark1, iTween.Hash("y", posY+0.48f, "time", sparkMoveSpeed/2, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(type3Spark2, iTween.Hash("y", posY+0.48f, "time", sparkMoveSpeed/2, "easetype", iTween.EaseType.linear));
	}
	
	public void moveTo3()
	{
		Invoke("moveTo4",sparkMoveSpeed);
		iTween.MoveTo(type3Spark1, iTween.Hash("x", posX+1.13f, "time", sparkMoveSpeed, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(type3Spark2, iTween.Hash("x", posX-1.18f, "time", sparkMoveSpeed, "easetype", iTween.EaseType.linear));
	}
	
	public void moveTo4()
	{
		Invoke("moveTo1",sparkMoveSpeed/2);
		iTween.MoveTo(type3Spark1, iTween.Hash("y", posY+1.25f, "time", sparkMoveSpeed/2, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(type3Spark2, iTween.Hash("y", posY+1.25f, "time", sparkMoveSpeed/2, "easetype", iTween.EaseType.linear));
	}

}
