/*
 * Sends one analytics event with the inspector-set category, action, label and value at the Unity
 * callback that SendMode picks. Each callback checks the mode, and SendEvent forwards the fields
 * to AnalyticsWrapper.
 */
using UnityEngine;

internal class AnalyticsEventSender : MonoBehaviour
{
	public EEventPhase SendMode;
	public string EventCategory = string.Empty;
	public string EventAction = string.Empty;
	public string EventLabel = string.Empty;
	public long EventValue;

	void Awake()
	{
		if (SendMode == EEventPhase.OnAwake)
		{
			SendEvent();
		}
	}

	void OnEnable()
	{
		if (SendMode == EEventPhase.OnEnabled)
		{
			SendEvent();
		}
	}

	void Start()
	{
		if (SendMode == EEventPhase.OnStart)
		{
			SendEvent();
		}
	}

	void OnClick()
	{
		if (SendMode == EEventPhase.OnClicked)
		{
			SendEvent();
		}
	}

	void SendEvent()
	{
		// A label of exactly "this" is replaced by the GameObject's name, so one prefab setup
		// reports which instance fired.
		AnalyticsWrapper.SendEvent(EventCategory, EventAction, (EventLabel == "this" ? gameObject.name : EventLabel), EventValue);
	}
}
