/// <summary>
/// Three score kinds, Xp, Coins and Yangs, numbered 0 to 2.
/// </summary>
public enum EScoreType
{
    Xp,
    Coins,
    Yangs,
}
