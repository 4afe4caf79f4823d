/*
 * Spawns spell objects that serve only as visual effects, through the shared spell factory on the
 * comic-effect layer, with their collider off and an optional quick grow-in. Smoke spawns are
 * flagged as smoke and counted in a static tally.
 */
using UnityEngine;

public class ComicEffect : MonoBehaviour
{
    public static readonly string CritId = "13870356934";
    public static readonly string ComboId = "13870357425";
    public static readonly string SmokeId = "13872862295";
    public static readonly string LowHpId = "14018709518";
    public static readonly string LowManaId = "14018709777";

    /// <summary>
    /// Only incremented here, once per smoke spawn.
    /// </summary>
    public static int SmokeNum;

    public SpellMovement State;

    public static SpellState Spawn(string spellId, Vector3 pos, bool comic = true, float? z = null)
    {
        SpellState spell = SpellFactory.Instance.SpawnSpell(spellId, pos, pos, LayersHelper.ComicEffect, z);
        // With its collider disabled, the effect cannot take part in hits.
        spell.ColliderRef.enabled = false;
        if (comic)
        {
            spell.ComicEffectInRef.MaxSize = 1;
            spell.ComicEffectInRef.MaxTime = 0.35f;
            spell.ComicEffectInRef.enabled = true;
        }
        if (spellId == SmokeId)
        {
            spell.ComicEffectInRef.IsSmoke = true;
            SmokeNum++;
        }
        return spell;
    }
}
