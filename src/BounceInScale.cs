/*
 * On each enable, grows the x and y local scale from 0 to MaxSize over MaxTime seconds with an
 * elastic ease-out, keeping z.
 */
using UnityEngine;

class BounceInScale : MonoBehaviour 
{
	bool m_on = false;
	float m_time = 0.0f;
	float m_cur = 0.0f;
	float m_curOld = -1;

	public float MaxSize = -1.0f;
	public float MaxTime = 3.0f;

	void OnEnable()
	{
		m_time = 0.0f;
		m_cur = 0.0f;
		m_curOld = -1.0f;
		m_on = true;
	}

	void Update () 
	{
		if(!m_on)
			return;

		m_time += Time.deltaTime;
		m_cur = Tweeners.ElasticEaseOut(m_time, 0.0f, MaxSize, MaxTime);
		
		if(m_time >= MaxTime)
		{
			m_cur = MaxSize;
			m_on = false;
		}
	
		// m_curOld starts at -1, so the first frame always writes the scale; after that the
		// transform is touched only when the value changes.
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
