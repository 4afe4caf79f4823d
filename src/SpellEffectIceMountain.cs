/*
 * Spawns an ice spell whose damage and ReduceTime come from the current Icebolt improvement level.
 * It also places a hole effect at the spell's spawned position and plays the hole's Hit animation
 * once. Only the ice spell's state is returned.
 */
using UnityEngine;

public class SpellEffectIceMountain : MonoBehaviour
{
    public SpellState State;

    private static readonly string holeId = "13891396952";

    public static SpellState SpawnSpell(string spellId, Vector3 pos, Vector3 dest, float z = 0)
    {
        var sSpell = SpellFactory.Instance.SpawnSpell(spellId, pos, dest, LayersHelper.AttackSpell);
        SpellImprovments improvments = SpellImprovments.Get(ESpell.Icebolt);
        sSpell.StatsRef.Damage = improvments.Damage;
        sSpell.ReduceTime = improvments.Time;

        // Uses the position the factory assigned, whose z already includes the per-instance depth
        // offset.
        var spellPos = sSpell.transform.position;
        var sHole = SpellFactory.Instance.SpawnSpell(holeId, spellPos, spellPos, LayersHelper.SpellEffect, DepthHelper.Hole);
        sHole.SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Once);

        return sSpell;
    }

    private void Start()
    {
    }

    public void OnHit()
    {
    }
}
