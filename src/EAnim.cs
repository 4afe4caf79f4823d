/// <summary>
/// Animation slots whose values index Sprite.AnimRefs; COUNT, value 4, follows them.
/// </summary>
public enum EAnim
{
    Walk,
    Attack,
    Hit,
    Death,
    COUNT,
}
