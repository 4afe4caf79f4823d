/*
 * Starts the credits at local y -450 and moves them up at Speed units per second. Speed is read
 * once in Awake, so later changes have no effect.
 */
using UnityEngine;

internal class CreditsScroller : MonoBehaviour
{
	public float Speed;
	private Vector3 m_d;

	void Awake()
	{
		m_d = new Vector3(0, Speed, 0);
		transform.localPosition = new Vector3(0, -450, 0);
	}
	
	void Update()
	{
		transform.Translate(m_d * Time.deltaTime, Space.Self);
	}
}
