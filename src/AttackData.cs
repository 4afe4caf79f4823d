/*
 * A plain record of one attack's numbers and flags: public fields only, with no logic and no
 * checks on their ranges.
 */
using System;

/// <summary>
/// Lets Unity serialize these public fields wherever the record sits in a serialized field.
/// </summary>
[Serializable]
public class AttackData
{
    public string UUID;
    public float Damage;
    public float DamagePS;
    public float Rate;
    public float Speed;
    public float HitTime;
    public float WalkTime;
    public int Delay;
    public int FpsHit;
    public int FpsWalk;
    public float Direction;
    public bool Collides;
    public bool Continuous;
    public bool Instant;
    public bool Shake;
    public float ColliderSizeY;
    public float ReduceSpeed;
    public float ImprovBase;
}
