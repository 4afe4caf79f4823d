/*
 * Places four trigger boxes just outside the visible area when the scene starts. Start sizes and
 * moves each box from ScreenHelper measures, and Awake exposes the component through the static
 * Instance.
 */
using UnityEngine;

/// <summary>
/// Set border collider positions and sizes according to current screen res.
/// </summary>
class BorderSetter : MonoBehaviour
{
	public BoxCollider Bottom;
	public BoxCollider Left;
	public BoxCollider Right;
	public BoxCollider Top;

	public static BorderSetter Instance = null;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		if(Bottom == null || Left == null || Right == null || Top == null)
		{
			Debug.LogError("DEFENDER: World Border refs not set", this);
		}

		// change all sizes
		Vector3 borderSize = 200 * ScreenHelper.NativePx * Vector3.one;
		// Top and bottom span the width plus one thickness past each side, so the corners stay
		// covered.
		borderSize.x = ScreenHelper.NativeRatio + 2 * borderSize.x;
		borderSize.z = ScreenHelper.SceneDepth;
		Top.size = borderSize;
		Bottom.size = borderSize;
		// Side boxes are one unit tall, which is the camera's visible height, plus one thickness
		// above and below.
		Left.size = new Vector3(borderSize.y, 1 + 2 * borderSize.y, borderSize.z);
		Right.size = Left.size;

		// move borders out
		float centerX = ScreenHelper.CurrentNativeDx / 2;

		float pushDepth = ScreenHelper.SceneDepth/2; // horizontally oriented triggers need to be inline with all elements
		
		// The visible edges are at y = 0.5 and y = -0.5, so these boxes sit above and below them.
		Top.transform.position = new Vector3(centerX, ScreenHelper.EdgeTop + borderSize.y, pushDepth);
		Bottom.transform.position = new Vector3(centerX, ScreenHelper.EdgeBottom - borderSize.y, pushDepth);
		
		// Side boxes move outward from the left and right screen edges by one thickness.
		Left.transform.position = new Vector3(ScreenHelper.NativeEdgeLeft - borderSize.y, 0, pushDepth);
		Right.transform.position = new Vector3(ScreenHelper.NativeEdgeRight + borderSize.y, 0, pushDepth);
	}
}
