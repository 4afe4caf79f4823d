/*
 * Moves an attack toward a point in the XY plane while keeping its own z. With TweenSpeed, it
 * eases from start to destination over the time a constant speed would take, then calls Hit.
 * Without it, the attack keeps translating along the heading at Speed times
 * ScreenHelper.BaseSpeedUnit. In both modes, leaving the screen edges also calls Hit.
 */
using UnityEngine;

public class AttackMovement : MonoBehaviour
{
    public AttackState State;

    /// <summary>
    /// Eases the attack in to its destination (it speeds up), arriving when it would at constant speed.
    /// </summary>
    public bool TweenSpeed;

    private Vector3 m_start = Vector3.zero;
    private Vector3 m_dest = Vector3.zero;
    private Vector2 m_dir = Vector3.zero;

    private bool m_moving;
    private float m_time;
    private float m_duration;

    public void ResetState()
    {
        m_moving = false;
        TweenSpeed = false;
    }

    public void StartMoving(Vector3 dest)
    {
        m_moving = true;
        m_time = 0;
        m_start = transform.position;
        m_dest = new Vector3(dest.x, dest.y, m_start.z);
        m_dir = (new Vector2(m_dest.x, m_dest.y) - new Vector2(m_start.x, m_start.y)).normalized;
        // Distance over speed: 6 units at Speed 2 and BaseSpeedUnit 1 take 3 s.
        m_duration = Mathf.Sqrt(Vector3.SqrMagnitude(m_dest - m_start)) / (State.StatsRef.Speed * ScreenHelper.BaseSpeedUnit);
    }

    public void StopMoving()
    {
        m_moving = false;
    }

    private void Update()
    {
        if (!m_moving)
        {
            return;
        }

        if (TweenSpeed)
        {
            m_time += Time.deltaTime;
            // On arrival it snaps to m_dest and calls Hit, which stops movement through
            // StopMoving.
            if (m_time >= m_duration)
            {
                transform.position = m_dest;
                State.HitRef.Hit();
                return;
            }
            transform.position = Vector3.Lerp(m_start, m_dest, Tweeners.SineEaseIn(m_time, 0, 1, m_duration));
        }
        else
        {
            // Untweened motion never stops at m_dest; only a hit or the edge check below ends it.
            Vector2 trans = m_dir * State.StatsRef.Speed * ScreenHelper.BaseSpeedUnit * Time.deltaTime;
            transform.Translate(trans.x, trans.y, 0, Space.World);
        }

        Vector3 pos = transform.position;
        if (pos.x < ScreenHelper.NativeEdgeLeft || pos.x > ScreenHelper.CurrentEdgeRight
            || pos.y < ScreenHelper.EdgeBottom || pos.y > ScreenHelper.EdgeTop)
        {
            State.HitRef.Hit();
        }
    }
}
