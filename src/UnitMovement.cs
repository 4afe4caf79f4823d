/*
 * Moves a unit horizontally at a constant cached velocity while m_moving is set, and hands over to
 * UnitState when the unit reaches its stop line. SpeedChanged must run before movement matters,
 * because the velocity is taken from the current speed stat only there; UnitState.ResetSpeed and
 * ReduceSpeed call it.
 */
using UnityEngine;

public class UnitMovement : MonoBehaviour
{
	public UnitState	State;
	
	private	float		m_dir;
	private	bool		m_moving;
	
	public	bool		GoLeft = true;
	public	float		StopDistancePx;
	
	private	Transform	m_transform;
	
	private	Vector3		m_velocity = Vector3.zero;
	
	public bool IsMoving
	{
		get
		{
			return m_moving;
		}
	}

	public void ResetState()
	{
		m_moving = false;
	}
	
	void OnDisable()
	{
		m_moving = false;
	}
	
	void Start()
	{
		if (State == null)
		{
			Debug.LogError("DEFENDER: State not set", this);
		}
		if (State.StatsRef == null)
		{
			Debug.LogError("DEFENDER: State.StatsRef not set", this);
		}
		
		m_transform = this.transform;
	}
	
	public void StartMoving()
	{
		if (State.IsDead)
		{
			return;
		}
		
		if (State.CatchedByTornado)
		{
			return;
		}
		
		m_moving = true;
	}
	
	public void StopMoving()
	{
		m_moving = false;
	}

	public bool IsAtStopDistance
	{
		get
		{
			// True at or left of StopDistancePx, matching the clamp in Update for units walking
			// left.
			return this.transform.position.x <= StopDistancePx;
		}
	}
	
	public void SpeedChanged()
	{
		m_dir = GoLeft ? -1f : 1f;
		// Example: Speed 2 going left gives a velocity of -2 times BaseSpeedUnit per second along
		// x.
		m_velocity = new Vector3(m_dir * State.StatsRef.Current.Speed * ScreenHelper.BaseSpeedUnit, 0f, 0f);
	}
	
	void Update()
	{
		if (m_moving)
		{
			// Units held by a colliding spell stay in place
			if (State.HitRef.AttackCollided != null)
			{
				return;
			}

			m_transform.Translate(m_velocity * Time.deltaTime);
			// Any overshoot is clamped back to the stop line before AtStopDistance runs.
			if (GoLeft && m_transform.position.x <= StopDistancePx)
			{
				m_transform.position = new Vector3(StopDistancePx, m_transform.position.y, m_transform.position.z);
				State.AtStopDistance();
			}
		}
	}
}
