/*
 * Scrolls this object sideways by mouse drag with inertia, clamping its world x between 0 and 50
 * after every move.
 */
using UnityEngine;

public class LevelSelection : MonoBehaviour {
    bool onpress;
    float xdiff;
    float initx;
    float offset;
	void Start () {
	
	}
	void Update () {
	  
        if (Input.GetMouseButtonDown(0)) {
            onpress = true;
            initx = Input.mousePosition.x;
        }
        if (Input.GetMouseButtonUp(0))
        {
            onpress = false;
        }
        if (onpress) {
            // The delta is measured from the previous frame's position, so offset follows drag
            // speed: a 20-pixel move in one frame gives 0.2 units.
            xdiff = Input.mousePosition.x - initx;
            initx = Input.mousePosition.x;
            offset = xdiff * 0.01f;
        }
        else
        {
            // After release the speed decays by 15% each frame: 0.2, 0.17, 0.1445, and so on.
            offset = offset * 0.85f;
        }
        transform.Translate(-offset,0,0);

        if (this.transform.position.x < 0.0f)
        {
            transform.position = new Vector3(0.0f, transform.position.y, transform.position.z);
        }
        if (this.transform.position.x > 50.0f)
        {
            transform.position = new Vector3(50.0f, transform.position.y, transform.position.z);
        }
	}
}
