// Stand-in for the NGUI UI library's UIPanel, UISlider, UIButtonColor, UIAnchor and UIRoot: state only.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
    [SerializeField] float m_value = 1f;

    /// <summary>The fill, kept within 0..1 (a bar tweened past its end stops full).</summary>
    public float sliderValue { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
}

public class UIButtonColor : MonoBehaviour
{
    public Color BaseColor = Color.white;
}

public class UIAnchor : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
    public int activeHeight = 1080;
}
