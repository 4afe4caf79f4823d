/*
 * Shows a Tapjoy fullscreen ad at the lifecycle moment or click chosen by ShowMode, unless ads
 * were bought off. With EveryOtherTrigger set, an alternating flag stored under EveryOtherKey lets
 * only every second trigger show the ad.
 */
using UnityEngine;

public class TapShowFullscreen : MonoBehaviour
{
    enum EFullScreenType
    {
        Tapjoy = 0,
        Admob,
        Dalmevan,
        COUNT,
    }

    public EEventPhase ShowMode;
    public bool EveryOtherTrigger;
    public string EveryOtherKey;

    public static bool Opened = false;

    void Awake()
    {
        if(ShowMode == EEventPhase.Instant)
        {
            Show(EveryOtherTrigger, EveryOtherKey);
        }
    }

    void OnEnable()
    {
        if (ShowMode == EEventPhase.OnEnabled)
        {
            Show(EveryOtherTrigger, EveryOtherKey);
        }
    }

    void Start()
    {
        if (ShowMode == EEventPhase.OnStart)
        {
            Show(EveryOtherTrigger, EveryOtherKey);
        }
    }

    void OnClick()
    {
        if (ShowMode == EEventPhase.OnClicked)
        {
            Show(EveryOtherTrigger, EveryOtherKey);
        }
    }

	public static void Show(bool everySecondTrigger = false, string everyOtherKey = null)
    {
        if(PlayerState.Instance.AdsFree)
        {
            return;
        }

        // The stored flag flips on each call, and the ad shows only when it was true. Starting
        // from false, calls one, two and three give nothing, the ad, then nothing.
        if( everySecondTrigger )
        {
            bool smartchartboostEvent = PlayerPrefsAdv.GetBool(everyOtherKey, false);

            PlayerPrefsAdv.SetBool(everyOtherKey, !smartchartboostEvent);

            if (!smartchartboostEvent)
            {
                return;
            }
        }

        EFullScreenType type = EFullScreenType.Tapjoy;
        AnalyticsWrapper.SendEvent("Ads", "Opened", "Fullscreen-" + type);
        // Set for every shown ad; nothing here resets it.
        Opened = true;

        switch(type)
        {
            case EFullScreenType.Tapjoy:
                TapjoyHolder.ShowFullScreen();
                break;
            default:
                Debug.LogError("DEFENDER: Not implemented: " + type);
                break;
        }
	}
}
