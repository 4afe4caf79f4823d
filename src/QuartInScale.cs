/*
 * On each enable, grows the x and y local scale of TargetRef from 0 to MaxSize over MaxTime with a
 * quint ease-out, keeping z. OnHitEnded decrements the shared ComicEffect.SmokeNum counter,
 * floored at zero.
 */
using UnityEngine;


public class QuartInScale : MonoBehaviour 
{
	bool m_on = false;
	float m_time = 0.0f;
	float m_cur = 0.0f;
	float m_curOld = -1;
	
	public float MaxSize = -1.0f;
	public float MaxTime = 3.0f;
	
	public Transform TargetRef = null;
	
	public bool IsSmoke = false;
	
	void OnEnable()
	{
		m_time = 0.0f;
		m_cur = 0.0f;
		m_curOld = -1.0f;
		m_on = true;
		
		// Filled only when unset, so later enables keep the target resolved the first time.
		if(TargetRef == null)
			TargetRef = transform;
	}
	
	void Update () 
	{
		if(!m_on)
			return;
		
		m_time += Time.deltaTime;
		m_cur = Tweeners.QuintEaseOut(m_time, 0.0f, MaxSize, MaxTime);
		
		if(m_time >= MaxTime)
		{
			m_cur = MaxSize;
			m_on = false;
		}
		
		if(m_cur != m_curOld)
		{
			TargetRef.localScale = new Vector3(
				m_cur,
				m_cur,
				TargetRef.localScale.z
				);
			
			m_curOld = m_cur;
		}
	}
	
	public void OnHitEnded()
	{
		ComicEffect.SmokeNum--;
		
		if(ComicEffect.SmokeNum < 0)
			ComicEffect.SmokeNum = 0;
	}
}
