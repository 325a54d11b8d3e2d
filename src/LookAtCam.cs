using UnityEngine;

/// <summary>
/// Keeps the object turned toward the main camera, with v as its up direction.
/// </summary>
public class LookAtCam : MonoBehaviour {
	public Vector3 v = Vector3.up;
	// Update is called once per frame
	void Update () {
	
		transform.LookAt(Camera.main.transform,v);
	}
}
