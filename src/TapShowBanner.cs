/*
 * Positions and shows a Tapjoy display banner at a point given as fractions of the screen. Set
 * records the wanted position and asks for the banner to be shown. Once Tapjoy is connected and
 * ads are not bought off, Update does one step per frame: request an ad, move it, or show it after
 * download. All state is static, so it carries across instances and scenes.
 */
using UnityEngine;
public class TapShowBanner : MonoBehaviour
{
    public static TapShowBanner Instance = null;

    void Awake()
    {
        Instance = this;

        if(m_hidden)
        {
            Hide();
        }
    }

    public void Hide()
    {
        currentX = 0;
        currentY = 0;
        m_onceAd = false;
        m_hidden = true;
        m_hiddenNew = true;

        if (TapjoyHolder.IsConnected)
        {
            TapjoyHolder.HideBanner();
        }
    }

    static bool m_onceAd = false;
    static float currentX = 0;
    static float currentY = 0;
    static float newX = 0;
    static float newY = 0;
    static bool changedXy = false;
    static bool m_hidden = true;
    static bool m_hiddenNew = false;

    /// <summary>
    /// Banner pixel sizes indexed by (int)TapjoyHolder.currentSize, so that value must be 0, 1 or
    /// 2.
    /// </summary>
    static readonly int[] bannersW = { 320, 640, 768 };
    static readonly int[] bannersH = { 50, 100, 90 };

    public void Set(float x, float y)
    {
        if (PlayerState.Instance.AdsFree)
        {
            return;
        }

        if (m_hidden)
        {
            m_hiddenNew = false;
        }

        if (!Mathf.Approximately(x, currentX) || !Mathf.Approximately(y, currentY))
        {
            newX = x;
            newY = y;
            changedXy = true;
        }
    }

    void Update()
    {
        if (PlayerState.Instance.AdsFree)
        {
            return;
        }

        if(!TapjoyHolder.IsConnected)
        {
            return;
        }

        if(m_hidden && !m_hiddenNew)
        {
            TapjoyPlugin.SetDisplayAdSize(TapjoyHolder.currentSize);
            TapjoyPlugin.GetDisplayAd();
            m_onceAd = true;
            m_hidden = false;

            return;
        }

        if(changedXy)
        {
            currentX = newX;
            currentY = newY;
            changedXy = false;
            TapjoyPlugin.MoveDisplayAd((int)CalcX(), (int)CalcY());
            return;
        }

        if (m_onceAd && TapjoyHolder.adsDownloaded)
        {
            TapjoyHolder.ShowBanner((int)CalcX(), (int)CalcY());
            m_onceAd = false;
        }
    }

    /// <summary>
    /// Centers the banner horizontally on the point: with width 1280, x 0.5 and size index 1, 640 -
    /// 320 gives 320.
    /// </summary>
    public float CalcX()
    {
        return Screen.width * currentX - bannersW[(int)TapjoyHolder.currentSize] / 2f;
    }
    /// <summary>
    /// Offsets by the full banner height: with height 720, y 1 and size index 1, 720 - 100 gives
    /// 620.
    /// </summary>
    public float CalcY()
    {
        return Screen.height * currentY - bannersH[(int)TapjoyHolder.currentSize];
    }
}
