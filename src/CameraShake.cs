/*
 * Shakes its own transform sideways while enabled, and disables itself once MaxTime has elapsed.
 * Every LerpTime seconds Update picks a random x target, alternating right and left, and
 * ping-pongs the position between the start point and that target. EnableShakeHalf runs a weaker
 * and shorter shake by swapping in the half values that Awake derives. OnDisable restores the
 * original values and resets the position.
 */
using UnityEngine;
using System;


class CameraShake : MonoBehaviour 
{
	//Local
	float m_orgIntensity;
	float m_orgMaxTime;
	float m_orgLerpTime;
	bool m_orgSet = false;
	float m_timer = 0.0f;
	float m_timerMax = 0.0f;
	bool m_half = false;
	Vector3 m_start = Vector3.zero;
	Vector3 m_target = Vector3.zero;	
	bool m_right = false;
	
	public static CameraShake Instance = null;
	public float Intensity = 0.15f;
	public float MaxTime = 0.5f;
	public float IntensityHalf = 0.0f;
	public float MaxTimeHalf = 0.0f;
	public float LerpTime = 0.2f;
	public float LerpTimeHalf = 0.0f;
	public float MaxMul = 10.0f;
	public float VerticalTime = 0.2f;
	
	void Awake () 
	{
		Instance = this;
		
		m_orgIntensity = Intensity;
		m_orgLerpTime = LerpTime;
		m_orgMaxTime = MaxTime;
		
		m_orgSet = true;
		
		IntensityHalf = Intensity * 0.5f;
		MaxTimeHalf = MaxTime * 0.75f;
		LerpTimeHalf = LerpTime * 0.75f;
	}
	
	public void ResetState()
	{
		if(enabled)
		{
			enabled = false;
		}
	}
	
	public void EnableShake()
	{
		// A full shake already running is left alone, but a running half shake is upgraded.
		if(enabled && !m_half)
			return;
		
		if(m_half)
		{
			// Restores the full values and clears m_timerMax. Because enabled is already true,
			// OnEnable does not run again and the shake keeps its current m_start.
			OnDisable();
		}
		enabled = true;
	}
	
	public void EnableShakeHalf()
	{
		if(enabled)
			return;
		
		Intensity = IntensityHalf;
		MaxTime = MaxTimeHalf;
		LerpTime = LerpTimeHalf;
		
		
		enabled = true;
		m_half = true;
	}
	
	
	void OnEnable()
	{
		m_start = transform.position;
		// Set past any LerpTime so the first Update picks a target at once.
		m_timer = 9999.0f;
		m_timerMax = 0.0f;
	}
	
	void OnDisable()
	{
		if(m_orgSet)
		{
			Intensity = m_orgIntensity;
			LerpTime = m_orgLerpTime;
			MaxTime = m_orgMaxTime;
		}
		m_timerMax = 0.0f;
		m_half = false;
		// Disabling puts the transform at the world origin, not back at m_start.
		transform.position = Vector3.zero;
	}
	
	public void Update()
	{
		if(!enabled)
			return;
		
		m_timerMax += Time.deltaTime;
		
		
		if(m_timerMax >= MaxTime)
		{
			enabled = false;
			return;
		}
		
		float vertChange = 0.0f;

		if(m_timer >= LerpTime)
		{
			//Reset
			m_timer = 0.0f;
			
			// With Intensity 0.15, a right target is x between 0.05 and 0.15 and a left target is
			// x between -0.15 and -0.05.
			m_target.x = m_right ? 
							UnityEngine.Random.Range(Intensity/3.0f, Intensity) : 
							UnityEngine.Random.Range(-Intensity, -(Intensity/3.0f));
			m_right = !m_right;
			m_target.y = -vertChange;
		}
		
		m_timer += Time.deltaTime;
		
		// The value rises from 0 to LerpTime/2 and falls back. With LerpTime 0.2 it peaks at 0.1,
		// so the position reaches a tenth of the way to the target.
		float perc = Mathf.PingPong(m_timer, LerpTime * 0.5f);
		
		transform.position = Vector3.Lerp(m_start, m_target, perc);
	}
}
