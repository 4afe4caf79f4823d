/*
 * Plays a stage banner in three phases. StartTween activates the object and sprite and plays the
 * sound when enabled. Update then slides the target in over TweenTime, holds it for StayTime, and
 * slides it out. At the end it hides everything and restores the start position, and AnyOn reports
 * whether any phase is running.
 */
using UnityEngine;

public class StageNumberTweener : MonoBehaviour
{
	public Transform TransformTarget;
	public GameObject SpriteRef;
	public AudioSource SoundRef;
	public float TweenTime = 1f;
	public float StayTime = 1f;
	public bool Bounce;

	public bool AnyOn { get { return m_tweenIn || m_tweenOut || m_stayOn; } }
	public bool m_tweenIn { get; private set; }
	public bool m_tweenOut { get; private set; }
	public bool m_stayOn { get; private set; }

	private float m_timer;
	private Vector3 m_startPos = Vector3.zero;

	void Start()
	{
		// The start position is captured once, so the tweens always measure from the first local
		// position.
		m_startPos = TransformTarget.localPosition;
	}

	public void StartTween()
	{
		SpriteRef.SetActive(true);
		m_tweenIn = true;
		m_tweenOut = false;
		m_stayOn = false;
		m_timer = 0;
		gameObject.SetActiveRecursively(true);
		if (SoundRef != null && PlayerState.Instance.SoundEnabled)
		{
			SoundRef.Play();
		}
	}

	void Update()
	{
		if (!enabled) { return; }

		if (m_tweenIn)
		{
			// With Bounce the timer advances at half speed, so the slide in takes twice TweenTime.
			m_timer += Bounce ? Time.deltaTime/2 : Time.deltaTime;
			float d = Bounce ? 
				Tweeners.BounceEaseOut(m_timer, 0f, m_startPos.x, TweenTime) :
				Tweeners.CubicEaseInOut(m_timer, 0f, m_startPos.x, TweenTime);
			// The eased offset is subtracted from the start x, and y and z are forced to 0 while
			// sliding.
			TransformTarget.localPosition = new Vector3(m_startPos.x - d, 0, 0);
			if (m_timer >= TweenTime)
			{
				m_timer = 0;
				m_tweenIn = false;
				m_stayOn = true;
				// Returning here makes the hold begin on the next frame with a zeroed timer.
				return;
			}
		}

		if (m_stayOn)
		{
			m_timer += Time.deltaTime;

			if (m_timer >= StayTime)
			{
				m_timer = 0;
				m_stayOn = false;
				m_tweenOut = true;
				return;
			}
		}

		if (m_tweenOut)
		{
			m_timer += Time.deltaTime;
			float d = Tweeners.CubicEaseInOut(m_timer, 0f, m_startPos.x, TweenTime) * -1;
			TransformTarget.localPosition = new Vector3(d, 0, 0);
			if (m_timer >= TweenTime)
			{
				SpriteRef.SetActive(false);
				// Restoring the start position readies the target for the next StartTween.
				TransformTarget.localPosition = m_startPos;
				m_timer = 0;
				m_tweenOut = false;
				gameObject.SetActiveRecursively(false);
			}
		}
	}
}
