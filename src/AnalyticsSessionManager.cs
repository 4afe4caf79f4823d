/*
 * Keeps a single analytics session object. The first instance initialises tracking and survives
 * scene loads, later copies destroy themselves, and quitting dispatches and then closes.
 */
using UnityEngine;

public class AnalyticsSessionManager : MonoBehaviour
{
	public string TrackingId = "UA-XXXXXX-1";
	private static bool m_exists = false;

	void Awake()
	{
		if (!m_exists)
		{
			AnalyticsWrapper.InitGA(TrackingId);
			DontDestroyOnLoad(gameObject);
			m_exists = true;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnApplicationQuit()
	{
		AnalyticsWrapper.DispatchEvents();
		AnalyticsWrapper.CloseGA();
	}
}
