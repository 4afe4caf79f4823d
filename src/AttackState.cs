/*
 * Holds an attack's component references, stats and per-spawn modifiers. DamageSum and DpsSum add
 * the level modifier to the base value, then scale the result by CritMul: Damage 10, DmgLvlMod 2
 * and CritMul 1.5 give 18. ResetState readies a pooled attack for reuse, and HitEnded recycles it.
 */
using UnityEngine;

public class AttackState : MonoBehaviour
{
    public BoxCollider ColliderRef;

    public Sprite SpriteRef;

    [SerializeField]
    public AttackData StatsRef;

    public Poolable PoolableRef;

    public AttackMovement MovementRef;

    public AttackHit HitRef;

    public bool SpawnedByHelper;

    public float DmgLvlMod;

    public float CritMul = 1.0f;
    public float DamageSum { get { return (StatsRef.Damage + DmgLvlMod) * CritMul; } }
    public float DpsSum { get { return (StatsRef.DamagePS + DmgLvlMod) * CritMul; } }

    public void ResetState()
    {
        MovementRef.ResetState();
        SpriteRef.ResetState();
        ColliderRef.enabled = true;
        SpawnedByHelper = false;
        CritMul = 1.0f;

        SpriteRef.AnimRefs[(int)EAnim.Walk].Fps = StatsRef.FpsWalk;
        SpriteRef.AnimRefs[(int)EAnim.Hit].Fps = StatsRef.FpsHit;
    }

    public void HitEnded(MonoBehaviour sender)
    {
        SpriteRef.AnimCurrentRef.Stop();
        PoolableRef.Recycle();
    }
}
