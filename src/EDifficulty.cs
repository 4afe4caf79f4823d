/// <summary>
/// Difficulty choice, where Easy is 0 and Hard is 1.
/// </summary>
public enum EDifficulty
{
    Easy,
    Hard,
}
