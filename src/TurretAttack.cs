/*
 * Runs a turret's firing loop as a coroutine started by Activate and stopped by Deactivate. Each
 * pass spawns one player attack from the turret toward either a target unit or a fixed position; a
 * moving unit is led to an intercept point. The pass then sets the attack's damage improvement and
 * a rolled critical multiplier. Finally it waits out the attack rate in steps of the turret
 * animation's frame delta plus a small random offset, cycled from a table built in Start, so
 * turrets with equal stats fall out of step.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TurretAttack : MonoBehaviour
{
    public const float RandomDisp = 0.02f;
    private const int m_randomDispMax = 10;

    public TurretState State;
    
    public Transform TargetUnit;    // mutually exclusive

    public UnitState TargetUnitState;

    public Vector3? TargetPos;      // mutually exclusive

    private AttackData m_attackRef;

    private bool m_attack;

    // frame counter between attacks
    private float m_betweenCount;

    // random attack delta to ensure desynchronization (move)
    private float[] m_randomDisp;

    // current randomizer index
    private int m_randomDispCounter;

    // random attack delta to ensure desynchronization
    private float m_nextDelta;

    private void Start()
    {
        m_randomDisp = new float[m_randomDispMax];
        for (int i = 0; i < m_randomDispMax; ++i)
        {
            m_randomDisp[i] = Random.Range(-RandomDisp, RandomDisp);
        }

        m_attackRef = AttackFactory.Instance.GetTemplate(State.StatsRef.AttackId); 
    }

    public void Activate()
    {
        m_attack = true;
        m_betweenCount = 0.0f;

        StartCoroutine(AttackLoop());
        State.TurretActivated();
    }

    public void Deactivate()
    {
        m_attack = false;
        StopAllCoroutines();

        State.TurretDectivated();
    }

    public IEnumerator AttackLoop()
    {
        while (m_attack)
        {
            // Having both targets at once ends the coroutine itself, not only this pass; firing
            // resumes only through Activate.
            if(TargetUnit != null && TargetPos != null)
            {
                Debug.LogError("DEFENDER: Both Unit and Vector Targets are set", this);
                yield break;
            }

            // Holds the loop until Start has looked up the attack template.
            while(m_attackRef == null) 
            {
                yield return new WaitForEndOfFrame();
            }

            AttackState attackSpawned = null;

            // percentage to MAX_SPRITE_SIZE depth
            Vector3 posSource = new Vector3(
                transform.position.x,
                transform.position.y,
                DepthHelper.TurretAttackHack);

            if (TargetUnit != null)
            {
                Vector3 dest = TargetUnit.position;

                // The unit's speed is passed negated, so for a positive speed the predicted point
                // lies toward lower x.
                if (TargetUnitState.MovementRef.IsMoving)
                {
                    dest = TurretControllerAi.Intercept(
                        transform.position, 
                        TargetUnit.transform.position, 
                        m_attackRef.Speed,
                        -TargetUnitState.StatsRef.Current.Speed);
                }

                // Destinations left of the wall's right edge are moved onto it, keeping y and z.
                if (dest.x < PlayerState.Instance.WallRef.RightEdge)
                {
                    dest = new Vector3(
                        PlayerState.Instance.WallRef.RightEdge,
                        dest.y,
                        dest.z);
                }

                attackSpawned = AttackFactory.Instance.SpawnPlayerAttack(
                    m_attackRef.UUID,
                    posSource,
                    dest,
                    LayersHelper.AttackPlayer,
                    true);

                attackSpawned.SpawnedByHelper = true;

                // the only is the one that speeds up
                // (to meet its homing requirement on Enemy)
                attackSpawned.MovementRef.TweenSpeed = true;

                State.TurretAttacked();
                // The step counter is reset only after a spawn, so passes with no target skip the
                // rate wait and just yield one frame.
                m_betweenCount = 0.0f;
            }
            else if (TargetPos != null)
            {
                attackSpawned = AttackFactory.Instance.SpawnPlayerAttack(
                    m_attackRef.UUID,
                    posSource,
                    (Vector3)TargetPos,                    
                    LayersHelper.AttackPlayer,
                    true);

                attackSpawned.SpawnedByHelper = false;

                // the only is the one that speeds up
                // (to meet its homing requirement on Enemy)
                attackSpawned.MovementRef.TweenSpeed = true;

                State.TurretAttacked();
                m_betweenCount = 0.0f;
            }

            // calculate critical for next attack and also add 
            // improvement damage as a modifier to the spawned attack
            if (attackSpawned != null)
            {
                // AI turrets add the improvement damage as is; player turrets scale it by the
                // attack's ImprovBase, e.g. 3 times 0.5 gives 1.5.
                if(State.IsAi())
                {
                    attackSpawned.DmgLvlMod = State.ImpDamage;
                }
                else
                {
                    attackSpawned.DmgLvlMod = State.ImpDamage * attackSpawned.StatsRef.ImprovBase;
                }

                // Random.Range with float bounds returns a value from 1 to 100, so a CritRateSum
                // of 25 crits about a quarter of the time and 100 or more always crits.
                float critRoll = Random.Range(1.0f, 100.0f);

                if (critRoll <= State.CritRateSum)
                {
                    // The critical multiplier is CritDamage scaled up by the improvement, e.g. 2
                    // plus 0.5 times 2 gives 3.
                    attackSpawned.CritMul = State.StatsRef.CritDamage 
                        + (State.ImpCritDamage * State.StatsRef.CritDamage);
                }
                else
                {
                    attackSpawned.CritMul = 1.0f;
                }

                // helps with sync issues
                if (++m_randomDispCounter >= m_randomDispMax)
                {
                    m_randomDispCounter = 0;
                }
                // The offset index advances cyclically before use, so the first attack uses entry
                // 1 and entry 0 is first used on the tenth attack.
                m_nextDelta = State.SpriteRef.AnimCurrentRef.Delta + m_randomDisp[m_randomDispCounter];
            }

            // wait for delay between attacks, stay the game but switch to next fram
            while (
                m_betweenCount < 
                m_attackRef.Rate 
                - (m_attackRef.Rate * State.BuffRef.AttackSpeedBonus)
                - (m_attackRef.Rate * State.ImpAtkSpeed))
            {
                // Each step waits one frame delta plus offset; the count needed is the rate minus
                // its buff and improvement shares, e.g. rate 10 with bonuses 0.1 and 0.2 needs 7
                // steps.
                ++m_betweenCount;
                yield return new WaitForSeconds(m_nextDelta);
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
