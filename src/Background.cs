/*
 * Places a background quad at startup and swaps its texture on demand. Start positions it
 * horizontally from screen-width helpers and stretches it by the native ratio. SetBackground loads
 * a named texture from a Resources subfolder, unloading the previous texture first, and does
 * nothing when the name equals the last one set.
 */
using UnityEngine;

internal class Background : MonoBehaviour
{
    private static readonly string s_path = "Backgrounds";

    public Camera MainCam;

    public MeshRenderer RenderRef;

    public float Displacement;

    private string m_backCurrent;

    private void Start()
    {
        if (MainCam == null || RenderRef == null)
        {
            Debug.LogError("DEFENDER: Refs not set");
        }

        transform.position = new Vector3(
            ScreenHelper.CurrentNativeDx / 2.0f + (Displacement * ScreenHelper.NativePx),
            0,
            DepthHelper.Background);

        transform.localScale = new Vector3(
            ScreenHelper.NativeRatio,
            1.0f,
            1.0f);
    }

    public void SetBackground(string name)
    {
        // Repeated calls with the same name do nothing, and m_backCurrent is updated even when the
        // load fails, so a missing texture is not retried.
        if (name != m_backCurrent)
        {
            string path = string.Format("{0}/{1}", s_path, name);

            // free previous tex memory on GPU
            if (RenderRef.material.mainTexture != null)
            {
                Resources.UnloadAsset(RenderRef.material.mainTexture);
            }

            // obtain new background
            Texture2D tex = (Texture2D)Resources.Load(path, typeof(Texture2D));
            if (tex == null)
            {
                Debug.LogError("DEFENDER: Background Texture not found: " + name, this);
            }

            // set material with new background
            RenderRef.material.mainTexture = tex;
            RenderRef.enabled = true;
        }

        m_backCurrent = name;
    }
}
