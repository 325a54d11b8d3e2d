/*
 * Runs OnButtonClick when a mouse press on this object is released, and does nothing if no action
 * is set.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
	public System.Action OnButtonClick;
	bool pressed;

	void OnMouseDown()
	{
		pressed = true;
	}

	void OnMouseUp()
	{
		bool wasPressed = pressed;
		pressed = false;
		if(wasPressed && OnButtonClick != null)
			OnButtonClick();
	}
}
