/*
 * Drops one or more meteors, staggered in time, and spawns impact effects when a meteor's hit
 * ends. SpawnSpell reads the meteor count and damage from the Fireball improvement level. Each
 * meteor starts with IsWaiting set and a wait of WaitGain times its index, and SpellMovement holds
 * it still while it waits. Update counts the wait, and OnHitEnded shakes the camera and spawns
 * hole, stones and boom effects at the impact point.
 */
using UnityEngine;

public class SpellEffectMeteor : MonoBehaviour
{
    public SpellState State;

    private string boomId = "13876632940";
    private string holeId = "13876605300";
    private string stonesId = "13885927260";

    public static readonly float RangeMax = 300f;
    public static readonly float RangeMin = 150f;

    public static readonly float WaitGain = 0.25f;

    public float Wait;
    public float m_timerWait;
    public bool IsWaiting = true;

    public static SpellState SpawnSpell(string spellId, Vector3 pos, Vector3 dest, float z = 0)
    {
        var improvments = SpellImprovments.Get(ESpell.Fireball);

        for (int i = 0; i < improvments.Count; i++)
        {
            // random offset
            float range = Random.Range(RangeMin, RangeMax);

            // A single meteor goes exactly from pos to dest. With more than one, each meteor gets
            // a random offset inside a sphere of radius 150 to 300 native pixels, added to both
            // ends so its path stays parallel. The z part of the offset is lost, because the
            // factory and StartMoving both override z.
            Vector3 rand = improvments.Count == 1 ? Vector3.zero : Random.insideUnitSphere*range*ScreenHelper.NativePx;

            var sSpell = SpellFactory.Instance.SpawnSpell(spellId, pos + rand, dest + rand, LayersHelper.AttackSpell);
            sSpell.MeteorRef.IsWaiting = true;
            // Waits are 0, 0.25, 0.5 and 0.75 seconds for four meteors, so they start moving one
            // after another.
            sSpell.MeteorRef.Wait = WaitGain*i;
            sSpell.MeteorRef.m_timerWait = 0;
            sSpell.StatsRef.Damage = improvments.Damage;
        }

        return null;
    }

    private void Start()
    {
    }

    public void Update()
    {
        if (IsWaiting)
        {
            m_timerWait += Time.deltaTime;
            // A Wait of 0 still takes one Update, because the check runs after the first deltaTime
            // is added.
            if (m_timerWait >= Wait) IsWaiting = false;
        }
    }

    public void OnHitEnded()
    {
        // Does nothing while this component is disabled.
        if (!enabled)
            return;

        CameraShake.Instance.EnableShake();

        Vector3 pos = transform.position;
        var sHole = SpellFactory.Instance.SpawnSpell(holeId, pos, pos, LayersHelper.SpellEffect, DepthHelper.Hole);
        sHole.SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Once);
        sHole.SndPlayerRef.PlaySound(ESound.Hit);

        var sStones = SpellFactory.Instance.SpawnSpell(stonesId, pos, pos, LayersHelper.SpellEffect, DepthHelper.Hole);
        sStones.SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Once);

        var sBoom = SpellFactory.Instance.SpawnSpell(boomId, pos, pos, LayersHelper.SpellCollidable, DepthHelper.Spells);
        sBoom.SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Once);
    }
}
