/*
 * Measures the main camera once in Awake and publishes static layout values in units where the
 * screen height is 1. Other code can then compare the current aspect ratio with the 1920x1080
 * design and place units on horizontal rails. GetClosestRailY and GetClosestRailNum snap a y
 * position to a rail and need Awake to have filled RailYs first.
 */
using UnityEngine;

class ScreenHelper : MonoBehaviour
{
    public Camera MainCam;
    public static readonly float NativeWidth = 1920.0f;
    public static readonly float NativeHeight = 1080.0f;
    public static readonly float NativeRatio = NativeWidth/NativeHeight;
    public static readonly float NativePx = (1.0f/NativeHeight);
    public static float BaseSpeedUnit = 0.0f;

    public static float CurrentWidth = 0.0f;
    public static float CurrentHeight = 0.0f;
    public static float CurrentPxHalf = 0.0f;
    public static float NativeEdgeLeft = 0.0f;
    public static float NativeEdgeRight = 0.0f;
    public static float CurrentEdgeRight = 0.0f;
    public static readonly float EdgeTop = 0.5f;
    public static readonly float EdgeBottom = -0.5f;
    public static float CurrentRatio = 0.0f;
    public static float CurrentToNativeRatio = 0.0f;
    public static float CurrentNativeDx = 0.0f;

    public static float[] RailYs = null;
    public static float RailH = 0.0f;

    public static float SceneDepth = 1.0f;
    void Awake()
    {
        if (MainCam == null)
        {
            Debug.LogError("DEFENDER: Main Cam not set", this);
        }
        BaseSpeedUnit = NativePx;
        CurrentWidth = MainCam.pixelWidth;
        CurrentHeight = MainCam.pixelHeight;
        CurrentPxHalf = 0.5f/CurrentWidth;
        CurrentRatio = CurrentWidth/CurrentHeight;
        CurrentToNativeRatio = CurrentRatio / NativeRatio;
        // Positive on screens narrower than 16:9, e.g. 4:3 gives 1.778 - 1.333 = 0.444.
        CurrentNativeDx = -(CurrentRatio - NativeRatio);
        var leftRightShift = CurrentNativeDx/2;
        CurrentEdgeRight = CurrentRatio/2;
        // Shifting by half of that puts NativeEdgeLeft on the current left edge, -CurrentRatio/2;
        // on 4:3 the native area spans -0.667 to 1.111, while the screen ends at 0.667.
        NativeEdgeLeft = -NativeRatio/2 + leftRightShift;
        NativeEdgeRight = NativeRatio/2 + leftRightShift;
        RailH = 1.0f/9;
        RailYs = new float[UnitInstance.RailNum];
        for (var i = 0; i < UnitInstance.RailNum; i++)
        {
            // Rails step down by RailH from 0.3, e.g. rail 0 sits at 0.5 - 1.8/9 = 0.3 and rail 1
            // at about 0.189.
            RailYs[i] = 1.0f - ((i + 1.8f)*RailH + EdgeTop);
        }
        SceneDepth = MainCam.farClipPlane - MainCam.nearClipPlane;
    }

    public static float GetClosestRailY(float y)
    {
        var offsets = RailH/2.0f;
        // Anything at or above the lower edge of rail 0's band snaps to rail 0, so no y value
        // above the top rail is rejected.
        if (y >= RailYs[0] - offsets)
        {
            return RailYs[0];
        }
        for (var i = 1; i < UnitInstance.RailNum; i++)
        {
            // Each rail owns the band from half a rail below it up to, but not including, half a
            // rail above it, e.g. y = 0.2 falls in rail 1's band from 0.133 to 0.244.
            if (y < RailYs[i] + offsets && y >= RailYs[i] - offsets)
            {
                return RailYs[i];
            }
        }
        // Anything below the last band falls onto the last rail.
        return RailYs[UnitInstance.RailNum - 1];
    }

    public static int GetClosestRailNum(float y)
    {
        var offsets = RailH / 2.0f;
        if (y >= RailYs[0] - offsets)
        {
            return 0;
        }
        for (var i = 1; i < UnitInstance.RailNum; i++)
        {
            if (y < RailYs[i] + offsets && y >= RailYs[i] - offsets)
            {
                return i;
            }
        }
        // The same fallback as GetClosestRailY, since RailYs was sized to UnitInstance.RailNum.
        return RailYs.Length - 1;
    }

    void OnDrawGizmos()
    {
        // Outside play mode Awake has not run, so the edge values are still zero.
        if(!Application.isPlaying)
        {
            return;
        }
        Gizmos.DrawLine(new Vector3(CurrentEdgeRight, EdgeTop), new Vector3(CurrentEdgeRight, EdgeBottom));
        Gizmos.DrawLine(new Vector3(NativeEdgeLeft, EdgeTop), new Vector3(NativeEdgeLeft, EdgeBottom));
        Gizmos.DrawLine(new Vector3(NativeEdgeRight, EdgeTop), new Vector3(NativeEdgeRight, EdgeBottom));
    }
}
