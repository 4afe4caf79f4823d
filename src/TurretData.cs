/*
 * Serializable record of one turret's configuration, filled by TurretDeserializer from XML tags.
 */
using System;

[Serializable]
public class TurretData
{
    public string UUID;
    public string Name;
    public string SpriteName;
    public string AttackId;
    public float CritRate;
    public float CritDamage;
    public float AiRange;
    public string Color;
    public float Scale;
    public int FpsWalk;
}
