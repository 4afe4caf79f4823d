// Stand-in for the NGUI UI library's UICamera: delivers touches as the library does (OnHover/OnPress/OnClick to the
// object under the finger) and keeps lastHit. Put it on each camera that takes touches; higher Camera.depth is tried first;
// of colliders at the same depth the one made last (drawn on top) is hit.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static RaycastHit lastHit;

    static GameObject s_pressed;

    static UICamera()
    {
        EngineHost.Resetting += () => { lastHit = new RaycastHit(); s_pressed = null; };
    }

    static List<Camera> Cameras()
    {
        return EngineHost.s_objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.m_components.OfType<UICamera>()).Where(u => u.enabled && u.camera != null && u.camera.enabled)
            .Select(u => u.camera).OrderByDescending(c => c.depth).ToList();
    }

    static RaycastHit Hit(Vector3 screen)
    {
        foreach (Camera cam in Cameras())
        {
            Vector3 origin = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, cam.nearClipPlane));
            RaycastHit best = new RaycastHit();
            float t;
            foreach (Collider c in Physics.LiveColliders())
            {
                if ((cam.cullingMask & (1 << c.gameObject.layer)) == 0 || !Physics.Hit(c.bounds, origin, Vector3.forward, cam.farClipPlane - cam.nearClipPlane, out t)) continue;
                if (best.collider == null || t <= best.distance) best = new RaycastHit { collider = c, distance = t };
            }
            if (best.collider != null) return best;
        }
        return new RaycastHit();
    }

    /// <summary>A finger tapping where go is; false when go is not active, has no enabled collider or something covers it.</summary>
    public static bool Tap(GameObject go)
    {
        bool reached = Press(go);
        Release();
        return reached;
    }

    /// <summary>A finger put down on go's centre: what lies under it there is held.</summary>
    public static bool Press(GameObject go)
    {
        Collider c = go == null ? null : go.collider;
        if (c == null || !c.Live) return false;
        Camera cam = Cameras().FirstOrDefault(x => (x.cullingMask & (1 << go.layer)) != 0);
        if (cam == null) return false;
        Touch(cam.WorldToScreenPoint(c.bounds.center));
        return lastHit.collider == c;
    }

    public static void Touch(Vector3 screen)
    {
        EngineHost.SetMousePosition(screen);
        lastHit = Hit(screen);
        if (lastHit.collider != null) Hold(lastHit.collider.gameObject);
        else EngineHost.SetMouseButton(0, true);
    }

    public static void Move(Vector3 screen)
    {
        EngineHost.SetMousePosition(screen);
        lastHit = Hit(screen);
    }

    /// <summary>OnPress(false) to the held object, and OnClick when lastHit (the hit under the finger) is on it.</summary>
    public static void Release()
    {
        GameObject go = s_pressed;
        s_pressed = null;
        if (go != null)
        {
            EngineHost.Message(go, "OnPress", false, true);
            if (lastHit.collider != null && lastHit.collider.gameObject == go) EngineHost.Message(go, "OnClick", null, false);
        }
        EngineHost.SetMouseButton(0, false);
    }

    static void Hold(GameObject go)
    {
        s_pressed = go;
        EngineHost.SetMouseButton(0, true);
        EngineHost.Message(go, "OnHover", true, true);
        EngineHost.Message(go, "OnPress", true, true);
    }
}
