/*
 * Each frame, sets the sibling UISlider to LevelManager's visible time divided by the level
 * duration.
 */
using UnityEngine;

internal class TimelineUpdater : MonoBehaviour
{
	private UISlider m_slider;

	void Awake()
	{
		m_slider = GetComponent<UISlider>();
	}
	
	void Update()
	{
		m_slider.sliderValue = LevelManager.Instance.CurrentTimeVisible / LevelManager.Instance.CurrentLevelDuration;
	}
}
