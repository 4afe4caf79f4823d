/// <summary>
/// Spell kinds; Heal and Fire are aliases sharing the values of WallsHealing and Firewall.
/// </summary>
public enum ESpell
{
    Fireball,
    Firewall,
    Icebolt,
    BuffCritRate,
    Tornado,
    BuffAttackSpeed,
    Roots,
    WallsHealing,
    Golem,
    COUNT,

    Heal = WallsHealing,
    Fire = Firewall,
}
