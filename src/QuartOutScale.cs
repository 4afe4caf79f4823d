/*
 * On each enable, shrinks the x and y local scale from MaxSize to 0 over MaxTime, using MaxSize
 * minus a quint ease-in-out, then invokes TweenEnded once.
 */
using UnityEngine;
using System;


public class QuartOutScale : MonoBehaviour 
{
	bool m_on = false;
	float m_time = 0.0f;
	float m_cur = 0.0f;
	float m_curOld = -1;
	
	public float MaxSize = -1.0f;
	public float MaxTime = 3.0f;
	public System.Action TweenEnded = null;
	
	void OnEnable()
	{
		m_time = 0.0f;
		m_cur = 0.0f;
		m_curOld = -1.0f;
		m_on = true;
	}
	
	void OnDisable()
	{
		// Disabling mid-tween stops updates, so TweenEnded never fires for that run.
		m_on = false;
	}
	
	void Update () 
	{
		if(!m_on)
			return;
		
		m_time += Time.deltaTime;
		m_cur = Mathf.Clamp(MaxSize - Tweeners.QuintEaseInOut(m_time, 0.0f, MaxSize, MaxTime), 0.0f, MaxSize);
		
		if(m_time >= MaxTime)
		{
			m_cur = 0.0f;
			m_on = false;
			
			// The callback runs before the zero scale is written later in this same frame.
			if(TweenEnded != null)
				TweenEnded();
		}
		
		if(m_cur != m_curOld)
		{
			transform.localScale = new Vector3(
				m_cur,
				m_cur,
				transform.localScale.z
				);
			
			m_curOld = m_cur;
		}
	}
}
