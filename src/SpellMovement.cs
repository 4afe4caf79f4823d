/*
 * Moves a spell toward its destination and times how long its walk and hit phases last.
 * StartMoving records the start and a unit direction in the XY plane, and Update steps along it at
 * StatsRef.Speed. On arrival, Update switches the object to SpellCollidable and either starts the
 * instant-spell timers or calls HitSomething. When the hit or walk timer passes HitTime or
 * WalkTime, the sprite is told to end, in one frame if FirewallRef is set. ResetState clears the
 * flags and timers so a pooled object starts fresh.
 */
using UnityEngine;

public class SpellMovement : MonoBehaviour
{
    [HideInInspector] public SpellState State;

    private Vector3 m_start = Vector3.zero;
    private Vector3 m_dest = Vector3.zero;
    private Vector2 m_dir = Vector3.zero;

    private bool m_moving;
    private bool m_timerWalkOn;
    private float m_timerWalk;
    private bool m_timerHitOn;
    private float m_timerHit;

    public bool IgnoreMovement;

    public void ResetState()
    {
        m_moving = false;
        m_timerWalkOn = false;
        m_timerHitOn = false;
        m_timerWalk = 0;
        m_timerHit = 0;
    }

    public void StartMoving(Vector3 dest)
    {
        m_moving = true;
        m_start = transform.position;
        // The destination takes the start's z, so the arrival distance below is measured in the XY
        // plane only.
        m_dest = new Vector3(dest.x, dest.y, m_start.z);
        // If dest equals the start, normalizing gives a zero vector: the spell never moves and
        // arrives on the first Update, since distance 0 is within one step.
        m_dir = (new Vector2(m_dest.x, m_dest.y) - new Vector2(m_start.x, m_start.y)).normalized;
    }

    public void StopMoving()
    {
        m_moving = false;
    }

    public bool TimerHitOn
    {
        get { return m_timerHitOn; }
        set { m_timerHitOn = value; }
    }

    public bool TimerWalkOn
    {
        get { return m_timerWalkOn; }
        set { m_timerWalkOn = value; }
    }

    public void Update()
    {
        // ComicEffect objects, such as the heal particles, never move here; their walk timer is
        // switched on every frame.
        if (gameObject.layer == LayersHelper.ComicEffect)
        {
            m_timerWalkOn = true;
        }
        else if (m_moving && !IgnoreMovement)
        {
            float delta = State.StatsRef.Speed*ScreenHelper.BaseSpeedUnit*Time.deltaTime;
            Vector3 trans = m_dir*delta;
            // A waiting meteor stays in place, but delta still sets the tolerance of the arrival
            // check.
            if (State.MeteorRef != null && State.MeteorRef.IsWaiting)
            {
                trans = Vector3.zero;
            }
            transform.Translate(trans.x, trans.y, 0, Space.World);

            if (gameObject.layer == LayersHelper.AttackSpell || gameObject.layer == LayersHelper.SpellEffect)
            {
                // Arrival means being within one frame's step of dest. Changing the layer makes
                // this block run once per flight.
                if (Vector3.SqrMagnitude(m_dest - transform.position) <= delta*delta)
                {
                    gameObject.layer = LayersHelper.SpellCollidable;

                    if (State.StatsRef.Instant)
                    {
                        if (State.SpriteRef.AnimCurrent == EAnim.Walk)
                        {
                            StopMoving();
                            // With WalkTime 0, the walk timer below runs out in this same Update,
                            // so the looping Hit animation ends after its current loop.
                            if (State.StatsRef.WalkTime == 0)
                            {
                                State.SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Loop);
                            }
                            m_timerWalkOn = true;
                        }
                        else if (State.SpriteRef.AnimCurrent == EAnim.Hit && State.StatsRef.HitTime != 0 && State.SpriteRef.AnimCurrentRef.CurrentFrame <= 1)
                        {
                            // Reached only when the Hit animation is at frame 0 or 1 and HitTime
                            // is nonzero; it restarts Hit as a loop and starts the hit timer.
                            State.SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Loop);
                            m_timerHitOn = true;
                        }
                    }
                    else
                    {
                        State.HitSomething();
                    }
                }
            }
        }

        // The hit timer takes precedence: while it runs, the walk timer does not advance.
        if (m_timerHitOn)
        {
            m_timerHit += Time.deltaTime;
            if (m_timerHit >= State.StatsRef.HitTime)
            {
                // Timers reset when they run out, so the object can be timed again.
                m_timerHit = 0;
                m_timerHitOn = false;
                if (State.FirewallRef != null)
                {
                    State.SpriteRef.EndInOneFrame();
                }
                else
                {
                    State.SpriteRef.EndAfterCurrentLoop();
                }
            }
        }
        else if (m_timerWalkOn)
        {
            m_timerWalk += Time.deltaTime;
            if (m_timerWalk >= State.StatsRef.WalkTime)
            {
                m_timerWalk = 0;
                m_timerWalkOn = false;
                if (State.FirewallRef != null)
                {
                    State.SpriteRef.EndInOneFrame();
                }
                else
                {
                    State.SpriteRef.EndAfterCurrentLoop();
                }
            }
        }
    }
}
