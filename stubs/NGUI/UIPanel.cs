// Stand-in for the NGUI UI library's UIPanel, UISlider, UIButtonColor, UIAnchor and UIRoot: state only.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
    public float sliderValue = 1f;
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
