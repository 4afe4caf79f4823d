/// <summary>Layer numbers of the project's layer settings (user layers 8-31).</summary>
public static class LayersHelper
{
    /// <summary>
    /// Each value is a layer index assigned to GameObject.layer, as Spawn does with its layer
    /// argument.
    /// </summary>
    public static readonly int UnitEnemy = 8;
    public static readonly int UnitPlayer = 9;
    public static readonly int UnitDead = 10;
    /// <summary>
    /// Unity masks test a layer as bit 1 &lt;&lt; layer, so layer 12 gives 4096.
    /// </summary>
    public static readonly int AttackEnemy = 11;
    public static readonly int AttackPlayer = 12;
    public static readonly int AttackSpell = 13;
    public static readonly int SpellCollidable = 14;
    public static readonly int SpellEffect = 15;
    public static readonly int GolemCatcher = 16;
    public static readonly int ComicEffect = 17;
}
