// Stand-in for the Unity engine's Camera: orthographic, looking along +z, covering the whole Screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// The camera is always orthographic here, and its rotation and viewport rect are ignored.
        /// Unity's conversions honour the projection mode, rotation and rect.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x / pixelWidth * 2f - 1f) * HalfWidth, c.y + (position.y / pixelHeight * 2f - 1f) * orthographicSize, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(((position.x - c.x) / HalfWidth + 1f) * 0.5f * pixelWidth, ((position.y - c.y) / orthographicSize + 1f) * 0.5f * pixelHeight, position.z - c.z);
        }

        /// <summary>Whether a world point lies inside the view rectangle.</summary>
        internal bool Sees(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return s.x >= 0 && s.x <= pixelWidth && s.y >= 0 && s.y <= pixelHeight;
        }
    }
}
