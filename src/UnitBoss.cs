/*
 * Moves a boss to a random other rail when fleeing is triggered. StartFleeing picks the rail and
 * records start and end points, and Update glides between them. Update then starts a one-second
 * cooldown that blocks the next flee.
 */
using UnityEngine;

public class UnitBoss : MonoBehaviour
{
    public bool IsBoss
    {
        get
        {
            return State.StatsRef.Current.IsBoss;
        }
    }

    public bool IsFleeing
    {
        get;
        private set;
    }
    public bool FleeingAllowed;

    public bool FleeingCooldown
    {
        get;
        private set;
    }


    private float m_fleeTimer;
    private float m_fleeingCooldownTimer;
    private Vector3 m_start = Vector3.zero;
    private Vector3 m_dest = Vector3.zero;

    public UnitState State;

    private readonly float m_fleeingCooldownTimeMax = 1f;

    public void ResetState()
    {
        IsFleeing = false;
        m_fleeingCooldownTimer = 0f;
    }

    public void Start()
    {
    }

    public void StartFleeing()
    {
        if (State.IsDead)
        {
            return;
        }
        if (IsFleeing)
        {
            return;
        }
        if (FleeingCooldown)
        {
            return;
        }

        IsFleeing = true;

        var newRail = 0;
        // Draws until the rail differs from the current one.
        do
        {
            newRail = Random.Range(0, UnitInstance.RailNum);
        } while (newRail == State.Rail);
        var y = ScreenHelper.RailYs[newRail];
        var z = DepthHelper.Units - newRail * DepthHelper.UnitRail - State.Num * DepthHelper.UnitInst;
        m_dest = new Vector3(transform.position.x, y, z);
        m_start = transform.position;
        m_fleeTimer = 0f;
        State.Rail = newRail;

        // A unit with a ranged attack starts attacking as it flees.
        if (State.StatsRef.Current.AttackRangedId != "0")
        {
            State.AttackRef.StartAttacking();
        }
    }

    public void StopFleeing()
    {
        IsFleeing = false;
    }

    public void Update()
    {
        if (FleeingCooldown)
        {
            m_fleeingCooldownTimer += Time.deltaTime;
            if (m_fleeingCooldownTimer >= m_fleeingCooldownTimeMax)
            {
                FleeingCooldown = false;
                m_fleeingCooldownTimer = 0f;
            }
        }

        if (!IsFleeing)
        {
            return;
        }
        if (State.IsDead)
        {
            StopFleeing();
            return;
        }

        // The timer is the Lerp parameter, and Vector3.Lerp clamps it to 1. The move therefore
        // takes about one second, for example about 60 frames at 60 fps.
        transform.position = Vector3.Lerp(m_start, m_dest, m_fleeTimer);
        m_fleeTimer += Time.deltaTime;
        // The flee ends once the height matches the destination rail, and the cooldown starts
        // then.
        if (Mathf.Approximately(transform.position.y, m_dest.y))
        {
            StopFleeing();
            FleeingCooldown = true;
        }
    }
}
