/*
 * Adds no behavior: both Start and Update are empty.
 */
using UnityEngine;

public class MultiplayerPosi : MonoBehaviour {

	void Start () {
	
	}
	void Update () {
	
	}
}
