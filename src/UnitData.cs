/*
 * Holds a unit template's stats, offsets, animation speeds and sound names as serializable data.
 * UnitFactory reads it to index templates and to place stop distances.
 */
using UnityEngine;

[System.Serializable]
public class UnitData
{
    public string UUID;
    public string Name;
    public string SpriteName;

    public string AttackId;
    public string AttackRangedId;

    public float HP;
    public float Speed;
    public float StopDistance;

    public bool IsBoss;
    public bool IsSubBoss;
    public bool DiesOnAttack;

    public float HotspotX;
    public float HotspotY;

    public float ColliderOffsetX;
    public float ColliderOffsetY;
    public float ColliderSizeX;
    public float ColliderSizeY;

    public float AttackOffsetX;
    public float AttackOffsetY;

    public float HpBarY;

    public int FpsAttack;
    public int FpsWalk;
    public int FpsHit;
    public int FpsDeath;

    public string SoundAttack;
    public string SoundWalk;
    public string SoundHit;
    public string SoundDeath;

    public UnitData CloneMe()
    {
        // MemberwiseClone makes a shallow copy. Because every field is a value or an immutable
        // string, the clone can be changed without affecting the source.
        return MemberwiseClone() as UnitData;
    }
}
