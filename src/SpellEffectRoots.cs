/*
 * Spawns a stationary roots spell whose hit time and damage per second come from the Roots
 * improvement level, and starts its hit timer when it hits. IgnoreMovement makes SpellMovement
 * skip both movement and the arrival check, so the spawn sets the SpellCollidable layer itself.
 * OnHit then switches on the hit timer, which ends the sprite after HitTime, for example 10
 * seconds at level index 0.
 */
using UnityEngine;

public class SpellEffectRoots : MonoBehaviour
{
    public SpellState State;

    public static SpellState SpawnSpell(string spellId, Vector3 pos, Vector3 dest, float z = 0)
    {
        SpellState sSpell = SpellFactory.Instance.SpawnSpell(spellId, pos, dest, LayersHelper.AttackSpell, DepthHelper.Hole);
        SpellImprovments improvments = SpellImprovments.Get(ESpell.Roots);
        sSpell.StatsRef.HitTime = improvments.Time;
        sSpell.StatsRef.DamagePS = improvments.Dps;
        sSpell.MovementRef.IgnoreMovement = true;
        sSpell.SpriteRef.AnimCurrentRef.Play(EPlayMode.Once);
        sSpell.gameObject.layer = LayersHelper.SpellCollidable;
        return sSpell;
    }

    private void Start()
    {
    }

    public void OnHit()
    {
        if (!enabled)
            return;

        State.MovementRef.TimerHitOn = true;
    }
}
