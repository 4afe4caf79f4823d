/*
 * Lets callers set the value of the UISlider on the same GameObject.
 */
using UnityEngine;

public class SliderHelper : MonoBehaviour
{
	private UISlider m_slider;

	void Awake()
	{
		m_slider = GetComponent<UISlider>();
	}

	public void Change(float value)
	{
		m_slider.sliderValue = value;
	}
}
