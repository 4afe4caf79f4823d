/*
 * On each enable, drops TransformTarget from y 1200 to its resting local position over TweenTime
 * with a quart ease-out-in. It then rotates the target about z to -20 degrees with a bounce
 * ease-out over RotateTime. Awake records the resting position, so the target must start there.
 * StartTween shows SpriteRef and plays SoundRef when sound is enabled, and OnDisable hides the
 * sprite again.
 */
using UnityEngine;

class TweenDalmevan : MonoBehaviour 
{
	bool m_tweenIn= false;	
	bool m_rotateOn = false;	
	float m_timer = 0.0f;
	
	
	public float TweenTime = 1.0f;
	public float RotateTime = 1.0f;
	
	public UnityEngine.Transform TransformTarget = null;

	Vector3 m_startPos = Vector3.zero;
	Vector3 m_endPos = Vector3.zero;
	
	public GameObject SpriteRef = null;
	public AudioSource SoundRef = null;
	
	void Awake()
	{
		m_endPos = TransformTarget.localPosition;
		m_startPos = new Vector3(m_endPos.x, 1200.0f, m_endPos.z);
	}
	
	void OnEnable()
	{
		TransformTarget.localPosition = m_startPos;
		// Clears the rotation left by a previous run before the drop starts.
		TransformTarget.localRotation = Quaternion.identity;
		StartTween();
	}
	
	void OnDisable()
	{
		SpriteRef.SetActive(false);
	}
	
	public void StartTween()
	{
		SpriteRef.SetActive(true);
		m_tweenIn= true;	
		m_rotateOn = false;	
		m_timer = 0.0f;
		if(SoundRef != null && PlayerState.Instance.SoundEnabled)
		{
			SoundRef.Play();
		}
	}

	void Update()
	{
		if(!enabled)
			return;
	
		if(m_tweenIn)
		{
			m_timer += Time.deltaTime;
			// The tween goes from 0 to the distance start minus end, and subtracting it from 1200
			// moves y downward. With a resting y of 100, the final y is 1200 - 1100 = 100. Min
			// keeps the last frame exactly on target.
			float perc = m_startPos.y - Tweeners.QuartEaseOutIn(Mathf.Min(m_timer, TweenTime), 0.0f, m_startPos.y - m_endPos.y, TweenTime);
			
			TransformTarget.localPosition = new Vector3(
				TransformTarget.localPosition.x, 
				perc,
				TransformTarget.localPosition.z
				);
			
			if(m_timer >= TweenTime)
			{
				m_timer = 0.0f;
				m_tweenIn = false;
				m_rotateOn = true;			
			}
		}
		else if(m_rotateOn)
		{
			m_timer += Time.deltaTime;
			// Negated so the rotation runs from 0 toward -20 degrees and stays there when done.
			float perc = -Tweeners.BounceEaseOut(Mathf.Min(m_timer, RotateTime), 0.0f, 20.0f, RotateTime);
			
			TransformTarget.localRotation = Quaternion.Euler(
				0.0f, 
				0.0f, 
				perc
				);
			
			if(m_timer >= RotateTime)
			{
				m_timer = 0.0f;
				m_rotateOn = false;			
			}
		}
	}
}
