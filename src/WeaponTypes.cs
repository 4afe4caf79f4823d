/// <summary>
/// Four elements, Fire, Water, Air and Earth, numbered 0 to 3.
/// </summary>
public enum WeaponTypes
{
    Fire,
    Water,
    Air,
    Earth,
}
