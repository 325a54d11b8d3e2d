/*
 * Draws a spinning texture in the immediate-mode GUI while on is set. Show and Hide only flip that
 * flag and store a position offset. Each GUI pass builds a rotation matrix from elapsed time and
 * draws through ScreenCtrl's scaling helpers.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour {
	public bool on = false;
				
	Quaternion quat = Quaternion.identity;			// cached for runtime
	Matrix4x4 matrix = Matrix4x4.identity;			// cached for runtime
	
	public float speedFactor = 200.0f;

	public Texture2D loadingIndicatorTex;
	private Rect texRect = new Rect(0, 0, 32.0f, 32.0f);
	private Vector2 offset = Vector2.zero;
	
	public LoadingIndicator() {}
	// Use this for initialization
	void Start () {
		// Size comes from the texture assigned in the inspector, before it is replaced by the
		// same-named copy in ScreenCtrl's resolution folder.
		texRect.width = loadingIndicatorTex.width;
		texRect.height = loadingIndicatorTex.height;
		loadingIndicatorTex = Resources.Load(ScreenCtrl.instance.ResourcePath + loadingIndicatorTex.name, typeof(Texture2D)) as Texture2D;
	}
	
	public void Show() {
		Show(Vector2.zero);
	}
	
	public void Show (Vector2 pos) {
		offset = pos;
		on = true;
	}
	
	public void Hide() {
		on = false;
	}
	
	void OnGUI () {
		if (on) {
			// Angle grows with time: at speedFactor 200 it turns 200 degrees per second, one full
			// turn in 1.8 seconds.
			quat.eulerAngles = new Vector3(0,0,Time.time*speedFactor);
			// The offset is given in unscaled units and multiplied by ScaleFactor, like the
			// rectangle drawn below.
			matrix = Matrix4x4.TRS(ScreenCtrl.instance.matrixCenter-new Vector3(Screen.width*0.5f, Screen.height*0.5f, 0.0f)+new Vector3(offset.x, offset.y, 0.0f)*ScreenCtrl.instance.ScaleFactor, quat, Vector3.one);
			GUI.matrix = matrix;
			
			GUI.DrawTexture(ScreenCtrl.instance.ScaledRectCenter(texRect), loadingIndicatorTex);
		}
	}
}
