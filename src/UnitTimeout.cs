/*
 * Counts down a dead unit's last second and then recycles it into the pool.
 * UnitState.AnimDeathEnded enables it, and ResetState clears the timer for the next life.
 */
using UnityEngine;

public class UnitTimeout : MonoBehaviour
{
	public UnitState State;
	
	private static readonly float s_max = 1f;
	
	// Time to live
	private float m_timer = 0f;
	
	public void ResetState()
	{
		m_timer = 0f;
	}
	
	void Start()
	{
		if (State == null)
		{
			Debug.LogError("DEFENDER: State not set", this);
		}
	}
	
	void Update()
	{
		m_timer += Time.deltaTime;
		if (m_timer >= s_max)
		{
			// We need to revert unit to normal, otherwise recycling mesh pool would cause faulty behaviour
			State.SpriteRef.AnimCurrentRef.Stop();
			
			// Pooling
			State.PoolableRef.Recycle();
		}
	}
}
