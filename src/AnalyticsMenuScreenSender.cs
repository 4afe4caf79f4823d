/*
 * Reports a view named "Menu - " plus the GameObject name once, on the first Update after each
 * enable.
 */
using UnityEngine;

internal class AnalyticsMenuScreenSender : MonoBehaviour
{
	private static readonly string menuPrefix = "Menu - ";

	private bool m_send;

	void OnEnable()
	{
		m_send = true;
	}

	void OnDisable()
	{
		m_send = false;
	}

	void Update()
	{
		if (m_send)
		{
			AnalyticsWrapper.SendView(menuPrefix + gameObject.name);
			// Clearing the flag here limits sending to one view per enable.
			m_send = false;
		}
	}
}
