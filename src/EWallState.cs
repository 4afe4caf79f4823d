/// <summary>
/// Wall states in order, from Normal 0 to Destroyed 3, followed by COUNT.
/// </summary>
public enum EWallState
{
    Normal,
    LDamage,
    HDamage,
    Destroyed,
    COUNT,
}
