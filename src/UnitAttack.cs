/*
 * Runs a unit's attack cycle, timed to its attack animation frames. Start loads the melee attack
 * template and, when one is set, the ranged one. StartAttacking arms the cycle, and Update watches
 * the current frame. It pauses at frame 0 for the template's Rate, then spawns attacks when the
 * frame equals Delay. StopAttacking ends the cycle.
 */
using UnityEngine;

public class UnitAttack : MonoBehaviour
{
    public UnitState State;
    public Vector3 AttackOffset;

    private float m_rateCount;
    private bool m_delay;
    private bool m_rate;
    private float m_AttackFrameTime;
    private AttackData m_attackRef;
    private AttackData m_attackRangedRef;
    private bool m_attacking;

    public bool IsAttacking
    {
        get
        {
            return m_attacking;
        }
    }

    public void ResetState()
    {
        m_attacking = false;
        m_rateCount = 0;
        m_rate = false;
        m_delay = false;
    }

    private void Start()
    {
        if (State == null)
        {
            Debug.LogError("DEFENDER: State not set", this);
        }
        if (State.StatsRef == null)
        {
            Debug.LogError("DEFENDER: State.StatsRef not set", this);
        }

        m_attackRef = AttackFactory.Instance.GetTemplate(State.StatsRef.Current.AttackId);
        // An id of "0" means the unit has no ranged attack, so m_attackRangedRef stays null.
        if (State.StatsRef.Current.AttackRangedId != "0")
        {
            m_attackRangedRef = AttackFactory.Instance.GetTemplate(State.StatsRef.Current.AttackRangedId);
        }

        m_rateCount = 0;
        m_rate = false;
        m_delay = false;
    }

    public void StartAttacking()
    {
        if (State.IsDead)
        {
            return;
        }
        if (State.CatchedByTornado)
        {
            return;
        }

        m_attacking = true;
        m_rateCount = 0;
        m_rate = false;
        m_delay = false;
        // This is the length of one attack frame in seconds; an FpsAttack of 10 gives 0.1.
        m_AttackFrameTime = 1f / State.StatsRef.Current.FpsAttack;
    }

    public void StopAttacking()
    {
        m_attacking = false;
    }

    private void Update()
    {
        if (!m_attacking)
        {
            return;
        }

        if (m_attackRef.Rate > 0)
        {
            // The pause starts only when the counter is zero and the animation is at frame 0. The
            // counter is reset after each fired attack, so each cycle pauses once.
            if (m_rateCount == 0 && State.SpriteRef.AnimCurrentRef.CurrentFrame == 0)
            {
                State.SpriteRef.PauseAnim(true);
                m_rate = true;
            }
            // The pause lasts Rate frames of attack time. For example, a Rate of 3 at 0.1 seconds
            // per frame gives 0.3 seconds. Returning here keeps the frame check below from running
            // while paused.
            if (m_rate && m_rateCount < m_attackRef.Rate * m_AttackFrameTime)
            {
                m_rateCount += Time.deltaTime;
                if (m_rateCount >= m_attackRef.Rate * m_AttackFrameTime)
                {
                    State.SpriteRef.PauseAnim(false);
                    m_rate = false;
                    m_delay = true;
                }
                return;
            }
        }
        else
        {
            // With no Rate, the cycle is armed each time the animation passes frame 0.
            if (!m_delay && State.SpriteRef.AnimCurrentRef.CurrentFrame == 0)
            {
                m_delay = true;
            }
        }

        // Attacks fire once per cycle, on the frame equal to the template's Delay. Clearing the
        // flags comes first, so a dead unit's cycle is still reset before the early return.
        if (m_delay && State.SpriteRef.AnimCurrentRef.CurrentFrame == m_attackRef.Delay)
        {
            m_rateCount = 0;
            m_delay = false;

            var unitLayer = gameObject.layer;
            // An enemy unit spawns attacks on the enemy attack layer. Any other layer maps to the
            // player attack layer.
            var attackLayer = unitLayer == LayersHelper.UnitEnemy ? LayersHelper.AttackEnemy : LayersHelper.AttackPlayer;

            if (unitLayer == LayersHelper.UnitDead)
            {
                return;
            }

            // The ranged attack, flagged true, is spawned before the melee one from the same
            // offset point.
            if (m_attackRangedRef != null)
            {
                AttackFactory.Instance.SpawnUnitAttack(m_attackRangedRef.UUID, transform.position + AttackOffset, attackLayer, State.StatsRef.DmgLvlMod, true);
            }
            AttackFactory.Instance.SpawnUnitAttack(m_attackRef.UUID, transform.position + AttackOffset, attackLayer, State.StatsRef.DmgLvlMod, false);

            State.Attacked();
        }
    }
}
