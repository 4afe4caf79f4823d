/*
 * Reports the loaded scene as an analytics view when the object starts.
 */
using UnityEngine;

internal class AnalyticsSceneSender : MonoBehaviour
{
	void Start()
	{
		AnalyticsWrapper.SendCurrentScene();
	}
}
