/*
 * Picks a resolution level from the screen's dpi and keeps a GUI matrix centred on the screen,
 * with helpers that scale and place GUI rectangles for it. The level indexes resourcePath and
 * scaleFactor, so asset folders and sizes switch together. Update first recentres matrixCenter
 * when the screen size or offset changes, then rebuilds matrix only when angle, centre or scale
 * differ from its last build. Other scripts set GUI.matrix to matrix and draw with the Scaled
 * helpers, whose results assume that translation.
 */
using UnityEngine;

public class ScreenCtrl : MonoBehaviour {
	private static ScreenCtrl s_Instance = null;
	public static ScreenCtrl instance {
		get {
			if (s_Instance == null) {
				// Found on first use and cached; without one in the scene a warning is logged and
				// null is returned.
				s_Instance = FindObjectOfType(typeof(ScreenCtrl)) as ScreenCtrl;
				if (s_Instance == null)
					Debug.LogWarning("Could not locate an ScreenCtrl object. You have to have exactly one ScreenCtrl in the scene.");
			}
			return s_Instance;
		}
	}
	
	public int currentLevel;
	/// <summary>
	/// Awake picks the last index whose threshold Screen.dpi exceeds: 326 dpi gives level 1, 160
	/// dpi gives level 0.
	/// </summary>
	public float[] dpi = {0.0f, 210.0f};		// all devices with higher dpi than the this dpi value will be treated as a device of the next level (0 = equal or bigger than 0 dpi)
	public int[] screenWidth = {480, 960};			// if screen width bigger than this value, change level to the input of this array (480 = iPhone1, 960=iPhone4)
	/// <summary>
	/// Needs an entry for every level; at level 1 resource loads get the prefix "200percent/".
	/// </summary>
	public string[] resourcePath = {"100percent/", "200percent/"};
	public float[] scaleFactor = {1.0f, 2.0f};
		
	public bool centerMatrixOnScreen = true;

	public float matrixAngle;
	public Matrix4x4 matrix = Matrix4x4.identity;			// cached for runtime
	/// <summary>
	/// Starting at -1, unlike the default angle 0, makes the first Update build the rotation.
	/// </summary>
	private float prevMatrixAngle = -1.0f;
	public Vector3 matrixCenter = Vector3.zero;
	private Vector3 prevMatrixCenter;
	public Vector3 matrixCenterOffset = Vector3.zero;
	private Vector3 prevMatrixCenterOffset;
	public Vector3 matrixScale = Vector3.one;
	private Vector3 prevMatrixScale;
	Quaternion quat = Quaternion.identity;			// cached for runtime
	Vector3 matpos;			// cached for runtime

	
	private int savedScreenWidth = 0;
	private int savedScreenHeight = 0;
	public bool showDebugInfo = false;
	
	public float ScaleFactor {
		get { return scaleFactor[currentLevel]; }
	}

	public string ResourcePath {
		get { return resourcePath[currentLevel]; }
	}


	public void Awake() {
		Debug.Log("ScreenCtrl: "+Screen.width+"x"+Screen.height+" @ "+Screen.dpi+" dpi");
		
		// A dpi of 1 or less, such as 0 when unknown, leaves currentLevel at its inspector value.
		if (Screen.dpi>1.0f) {		
			for (int a=0; a<dpi.Length; a++) if (Screen.dpi>dpi[a]) currentLevel = a;
		}
	}
	
	public Rect ScaledRect(float x, float y, float width, float height) {
		return ScaledRect(new Rect(x, y, width, height));
	}

	public Rect ScaledRect(Rect baseRect) {
		baseRect.x *= ScaleFactor;
		baseRect.y *= ScaleFactor;
		baseRect.width *= ScaleFactor;
		baseRect.height *= ScaleFactor;
		return baseRect;
	}

	public Rect ScaledRectTopLeft(float xDistanceFromCorner, float yDistanceFromCorner, float width, float height) {
		return ScaledRectTopLeft(new Rect(xDistanceFromCorner, yDistanceFromCorner, width, height));
	}

	public Rect ScaledRectTopLeft(Rect baseRect) {
		// Subtracting matrixCenter cancels the matrix translation, so positions count from the
		// screen's top-left corner.
		baseRect.x = -matrixCenter.x + baseRect.x * ScaleFactor;
		baseRect.y = -matrixCenter.y + baseRect.y * ScaleFactor;
		baseRect.width *= ScaleFactor;
		baseRect.height *= ScaleFactor;
		return baseRect;
	}

	public Rect ScaledRectTopRight(float xDistanceFromCorner, float yDistanceFromCorner, float width, float height) {
		return ScaledRectTopRight(new Rect(xDistanceFromCorner, yDistanceFromCorner, width, height));
	}

	public Rect ScaledRectTopRight(Rect baseRect) {
		// Distance counts from the right edge: at width 960, matrixCenter.x 480, ScaleFactor 2 and
		// rect (10,10,100,40), x is 960-480-220 = 260 and width 200, ending 20 px from the edge.
		baseRect.x = Screen.width - matrixCenter.x - (baseRect.x + baseRect.width) * ScaleFactor;
		baseRect.y = -matrixCenter.y + baseRect.y * ScaleFactor;
		baseRect.width *= ScaleFactor;
		baseRect.height *= ScaleFactor;
		return baseRect;
	}

	public Rect ScaledRectBottomLeft(float xDistanceFromCorner, float yDistanceFromCorner, float width, float height) {
		return ScaledRectBottomLeft(new Rect(xDistanceFromCorner, yDistanceFromCorner, width, height));
	}

	public Rect ScaledRectBottomLeft(Rect baseRect) {
		baseRect.x = -matrixCenter.x + baseRect.x * ScaleFactor;
		// Same as the right-edge case, measured up from the bottom edge.
		baseRect.y = Screen.height - matrixCenter.y - (baseRect.y + baseRect.height) * ScaleFactor;
		baseRect.width *= ScaleFactor;
		baseRect.height *= ScaleFactor;
		return baseRect;
	}

	public Rect ScaledRectBottomRight(float xDistanceFromCorner, float yDistanceFromCorner, float width, float height) {
		return ScaledRectBottomRight(new Rect(xDistanceFromCorner, yDistanceFromCorner, width, height));
	}

	public Rect ScaledRectBottomRight(Rect baseRect) {
		baseRect.x = Screen.width - matrixCenter.x - (baseRect.x + baseRect.width) * ScaleFactor;
		baseRect.y = Screen.height - matrixCenter.y - (baseRect.y + baseRect.height) * ScaleFactor;
		baseRect.width *= ScaleFactor;
		baseRect.height *= ScaleFactor;
		return baseRect;
	}

	public Rect ScaledRectCenter(float xDistanceFromCorner, float yDistanceFromCorner, float width, float height) {
		return ScaledRectCenter(new Rect(xDistanceFromCorner, yDistanceFromCorner, width, height));
	}

	public Rect ScaledRectCenter(Rect baseRect) {
		// x and y are offsets of the rect's centre from the screen middle; half sizes are rounded
		// before scaling.
		baseRect.x = -matrixCenter.x + Mathf.Round(Screen.width*0.5f) + (baseRect.x - Mathf.Round(baseRect.width*0.5f)) * ScaleFactor;
		baseRect.y = -matrixCenter.y + Mathf.Round(Screen.height*0.5f) + (baseRect.y - Mathf.Round(baseRect.height*0.5f)) * ScaleFactor;
		baseRect.width *= ScaleFactor;
		baseRect.height *= ScaleFactor;
		return baseRect;
	}

	public Rect FullScreenRect() {
		// Covers the whole screen in matrix space without scaling.
		return new Rect(-matrixCenter.x, -matrixCenter.y, Screen.width, Screen.height);
	}

	public Vector2 ScaledVector2(float x, float y) {
		return ScaledVector2(new Vector2(x,y));
	}

	public Vector2 ScaledVector2(Vector2 baseVector2) {
		return baseVector2*ScaleFactor;
	}

	public Vector2 AlignInput (Vector2 input) {
		// Flips y because Input positions start at the bottom and GUI positions at the top, then
		// applies the inverse matrix to get the point in GUI coordinates.
		Vector3 inputPoint = new Vector3(input.x, Screen.height-input.y, 0.0f);
		Vector3 resultPoint = matrix.inverse.MultiplyPoint3x4(inputPoint);
		return new Vector2(resultPoint.x, resultPoint.y);
	}

	private void CheckScreenDimensions() {
		// matrix center adjustment always when screen dimensions change
		if (Screen.width!=savedScreenWidth || Screen.height!=savedScreenHeight || matrixCenterOffset!=prevMatrixCenterOffset) {
			// When off, matrixCenter keeps whatever other code sets, but the new size is still
			// recorded.
			if (centerMatrixOnScreen) {
				matrixCenter.x = Mathf.Round(Screen.width*0.5f)+matrixCenterOffset.x;
				matrixCenter.y = Mathf.Round(Screen.height*0.5f)+matrixCenterOffset.y;
			}
			
			savedScreenWidth = Screen.width;
			savedScreenHeight = Screen.height;
			prevMatrixCenterOffset = matrixCenterOffset;
		}	
	}
	
	// Update is called once per frame
	void Update () {
		// Runs before the rebuild so a resize or offset change reaches matrix in the same frame.
		CheckScreenDimensions();

		// matrix update on demand
		if (matrixAngle!=prevMatrixAngle) quat.eulerAngles = new Vector3(0, 0, matrixAngle);
		if (matrixAngle!=prevMatrixAngle || matrixCenter!=prevMatrixCenter || matrixScale!=prevMatrixScale) {
			matrix = Matrix4x4.TRS(matrixCenter, quat, matrixScale);
			prevMatrixAngle = matrixAngle;
			prevMatrixCenter = matrixCenter;
			prevMatrixScale = matrixScale;
		}		
	}
	
	void OnGUI () {
		if (showDebugInfo) {
			GUI.matrix = matrix;
			// Shows the screen size and dpi 5 scaled units from the bottom-right corner.
			GUI.Label( ScaledRectBottomRight(5.0f, 5.0f, 200.0f, 40.0f), Screen.width+"x"+Screen.height+"px @ "+Screen.dpi.ToString("0.00")+" dpi" );
		}
	}
}
