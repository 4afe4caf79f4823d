/*
 * Holds per-spell references and drives a spell's life cycle through its sprite animations.
 * ResetState readies a pooled instance. HitSomething cuts the walk short on a non-continuous
 * spell. WalkEnded switches to the hit animation, looping it when the stats give a nonzero hit
 * time, and notifies the ice mountain and roots effects. HitEnded notifies the meteor and smoke
 * effects, stops the animation and returns the object to its pool.
 */
using System.Xml.Serialization;

using UnityEngine;

public class SpellState : MonoBehaviour
{
    public BoxCollider ColliderRef;

    public Sprite SpriteRef;

    [SerializeField]
    public AttackData StatsRef;

    public Poolable PoolableRef;

    public SoundPlayer SndPlayerRef;

    public SpellMovement MovementRef;

    public QuartInScale ComicEffectInRef;

    public QuartOutScale EffectOutRef;

    public SpellEffectMeteor MeteorRef;

    public SpellEffectFirewall FirewallRef;

    public SpellEffectIceMountain IceMountainRef;

    public SpellEffectTornado TornadoRef;

    public SpellEffectRoots RootsRef;

    public SpellEffectHealing HealingRef;

    public float ReduceTime;

    public float DmgLvlMod;

    public int /*32 bit*/ Num;

    public uint UniqueNum;

    public float CritMul = 1.0f;
    /// <summary>
    /// The level modifier is added before the critical multiplier, e.g. damage 10, modifier 2 and
    /// crit 1.5 give 18.
    /// </summary>
    public float DamageSum { get { return (StatsRef.Damage + DmgLvlMod) * CritMul; } }
    public float DpsSum { get { return (StatsRef.DamagePS + DmgLvlMod) * CritMul; } }

    public void ResetState()
    {
        MovementRef.ResetState();
        SpriteRef.ResetState();
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        ColliderRef.enabled = true;

        // Frame rates are reapplied from stats on each reset, indexed by the EAnim value.
        SpriteRef.AnimRefs[(int)EAnim.Walk].Fps = StatsRef.FpsWalk;
        SpriteRef.AnimRefs[(int)EAnim.Hit].Fps = StatsRef.FpsHit;
    }

    public void HitSomething()
    {
        if (StatsRef.Continuous == false 
            && SpriteRef.AnimCurrent == EAnim.Walk)
        {
            MovementRef.StopMoving();
            SpriteRef.EndInOneFrame();
        }
    }

    public void WalkEnded(MonoBehaviour sender)
    {
        if (Mathf.Approximately(StatsRef.HitTime, 0.0f) == false)
        {
            SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Forward | EPlayMode.Loop);
        }
        else
        {
            SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Forward);
        }

        if (IceMountainRef != null)
        {
            IceMountainRef.OnHit();
        }

        if (RootsRef != null)
        {
            RootsRef.OnHit();
        }
    }

    public void HitEnded(MonoBehaviour sender)
    {
        if (MeteorRef != null)
        {
            MeteorRef.OnHitEnded();
        }

        // comic (smoke only usually)
        if (ComicEffectInRef.IsSmoke)
        {
            ComicEffectInRef.OnHitEnded();
        }

        // Stop deactivates the animation's objects before the spell goes back to the pool.
        SpriteRef.AnimCurrentRef.Stop();
        PoolableRef.Recycle();
    }
}
