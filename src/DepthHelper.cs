/// <summary>
/// Z depths seen from the camera at z 0 looking along +z: a larger z is farther away.
/// The wall's collider reaches from the wall towards the camera, so whatever hits it stands in front of it.
/// </summary>
public static class DepthHelper
{
    public static readonly float Far = 10f;
    public static readonly float Background = 9.5f;
    public static readonly float Wall = 9f;
    public static readonly float Hole = 8f;
    public static readonly float UnitsDead = 7f;
    public static readonly float Units = 6f;
    public static readonly float UnitRail = 0.01f;
    public static readonly float UnitInst = 0.00001f;
    public static readonly float Turret = 5f;
    public static readonly float TurretInst = 0.01f;
    public static readonly float TurretAttackHack = 4f;
    public static readonly float Spells = 3f;
    public static readonly float SpellCursor = 2f;
    public static readonly float Near = 1f;
}
