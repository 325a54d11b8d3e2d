/*
 * Holds one GUIStyle, set in the inspector.
 */
using UnityEngine;

public class SingleGUIStyle : MonoBehaviour {
	public GUIStyle style;
}
