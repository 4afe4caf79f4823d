/// <summary>
/// Three entry kinds, Dmg, AtkSpd and CritRate, numbered 0 to 2.
/// </summary>
public enum EntryTypes
{
    Dmg,
    AtkSpd,
    CritRate,
}
