/// <summary>
/// Sound slots with the same names and order as EAnim; COUNT, value 4, ends them.
/// </summary>
public enum ESound
{
    Walk,
    Attack,
    Hit,
    Death,
    COUNT,
}
