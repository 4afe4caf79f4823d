/*
 * Holds a turret's component references, improvement values and derived crit rate. TurretFactory
 * fills the improvement fields and calls ResetState, which clears targets and buffs and sets the
 * walk animation speed.
 */
using UnityEngine;

public class TurretState : MonoBehaviour
{
    [SerializeField]
    public TurretData StatsRef;
    public TurretAttack AttackRef;
    public Sprite SpriteRef;
    public TurretControllerAi CtrlAiRef;
    public TurretControllerPlayer CtrlPlayerRef;
    public Transform UnitsRoot;
    public TurretBuff BuffRef;

    public float ImpCritRate;
    public float ImpDamage;
    public float ImpCritDamage;
    public float ImpAtkSpeed;

    public float CritRateSum
    {
        get
        {
            // Base crit is on a percent scale, while improvements and buffs are fractions scaled
            // by 100. For example, 5 + 0.1*100 + 0.05*100 = 20.
            return StatsRef.CritRate + ImpCritRate * 100f + BuffRef.CritBonus * 100f;
        }
    }

    public bool IsAi()
    {
        // A missing or disabled AI controller means not AI. An enabled AI controller with the
        // player controller missing or disabled means AI. Any other case logs and returns false.
        if (CtrlAiRef == null || (CtrlAiRef != null && !CtrlAiRef.enabled))
        {
            return false;
        }
        if (CtrlPlayerRef == null || (CtrlPlayerRef != null && !CtrlPlayerRef.enabled))
        {
            return true;
        }
        Debug.LogError("DEFENDER: Both Ai and Player Controller are disabled", this);
        return false;
    }

    public void NewTargetLocked()
    {
    }

    public void TurretActivated()
    {
    }

    public void TurretDectivated()
    {
    }

    public void TurretAttacked()
    {
    }

    public void ResetState()
    {
        ResetTarget();
        BuffRef.ResetState();
        SpriteRef.AnimRefs[(int)EAnim.Walk].Fps = StatsRef.FpsWalk;
    }

    public void ResetTarget()
    {
        // Clearing the attack's target unit and position also requires the AI controller's own
        // target to be reset.
        AttackRef.TargetUnit = null;
        AttackRef.TargetPos = null;
        CtrlAiRef.ResetTarget();
    }
}
