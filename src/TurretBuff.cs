/*
 * Keeps two timed turret buffs, attack speed and critical rate, each with an on flag, amount and
 * length. CritRate and AttackSpeed set the values and restart the timer. Update accumulates time
 * and turns a buff off once its length elapses, and the bonus properties return zero while a buff
 * is off. ResetState turns both off.
 */
using UnityEngine;

public class TurretBuff : MonoBehaviour
{
    public TurretState State;

    public bool SpeedOn;

    public float SpeedAmount = 0.1f;

    public float SpeedLength = 10.0f;

    private float m_speedTimer;
    
    public bool CritRateOn;
    
    public float CritRateAmount = 5.0f;

    public float CritRateLength = 10.0f;
    
    private float m_critRateTimer;

    public float AttackSpeedBonus 
    {
        get { return SpeedOn ? SpeedAmount : 0.0f; }
    }

    public float CritBonus
    {
        get { return CritRateOn ? CritRateAmount : 0.0f; }
    }

    public void CritRate(float time, float amount)
    {
        CritRateAmount = amount;
        CritRateLength = time;
        CritRateOn = true;
        m_critRateTimer = 0.0f;
    }

    /// <summary>
    /// Calling again while the buff is active replaces the amount and restarts the full length
    /// rather than stacking.
    /// </summary>
    public void AttackSpeed(float time, float amount)
    {
        SpeedAmount = amount;
        SpeedLength = time;
        SpeedOn = true;
        m_speedTimer = 0.0f;
    }

    public void ResetState()
    {
        if (CritRateOn)
        {
            CritRateOn = false;
        }
        
        if (SpeedOn)
        {
            SpeedOn = false;
        }

        m_speedTimer = 0.0f;
        m_critRateTimer = 0.0f;
    }

    private void Update()
    {
        if (SpeedOn)
        {
            m_speedTimer += Time.deltaTime;

            if (m_speedTimer >= SpeedLength)
            {
                m_speedTimer = 0.0f;
                SpeedOn = false;
            }
        }

        if (CritRateOn)
        {
            m_critRateTimer += Time.deltaTime;

            if (m_critRateTimer >= CritRateLength)
            {
                m_critRateTimer = 0.0f;
                CritRateOn = false;
            }
        }

    }
}
