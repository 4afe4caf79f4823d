/*
 * Casts the attack-speed buff in the same way as the critical-rate one. Ten particles are placed
 * at random points left of the wall, and TurretFactory receives the improvement's time and power.
 * A static counter counts them up on spawn and down on each Walk animation end. ParticlesAlive
 * uses the counter to block recasting, and ResetParticles clears it between stages.
 */
using UnityEngine;

///buffs attack speed
class SpellEffectBuffSpeed
{
    public static readonly string EffectBuff = "13909376739";

    public SpellState State;
    public SpellState Down;

    public float Speed = 5;

    private static int s_particlesNum = 0;
    public static SpellState SpawnSpell(Vector3 pos)
    {
        SpellImprovments si = SpellImprovments.Get(ESpell.BuffAttackSpeed);
        float edgeLeft = ScreenHelper.NativeEdgeLeft;
        // The right bound is the wall Edge minus 50, converted from native pixels to world units
        // through NativePx.
        float edgeRight = ScreenHelper.NativeEdgeLeft + (PlayerState.Instance.WallRef.Edge - 50) * ScreenHelper.NativePx;
        for (int i = 0; i < 10; i++)
        {
            Vector3 p = new Vector3();
            p.x = Random.Range(edgeLeft, edgeRight);
            p.y = Random.Range(ScreenHelper.EdgeBottom, ScreenHelper.EdgeTop);
            p.z = pos.z;
            s_particlesNum++;

            SpellState spell = SpellFactory.Instance.SpawnSpell(EffectBuff, p, p, LayersHelper.ComicEffect, pos.z - 0.1f);
            spell.StatsRef.WalkTime = si.Time;
            spell.SpriteRef.RandomizeFrame();

            SpriteAnim sa = spell.SpriteRef.AnimRefs[(int)EAnim.Walk];
            // Subscribes each animation object only once, so a reused one cannot decrement the
            // counter twice per end.
            if (!sa.SpellBuffHacked)
            {
                sa.OnAnimEnded += SpellEnded;
                sa.SpellBuffHacked = true;
            }
        }
        TurretFactory.Instance.BuffAttackSpeed(si.Time, si.Power);
        return null;
    }

    public static void ResetParticles()
    {
        s_particlesNum = 0;
    }

    public static bool ParticlesAlive { get { return s_particlesNum > 0; } }

    private static void SpellEnded(MonoBehaviour sender)
    {
        if(s_particlesNum == 0)
        {
            Debug.LogError("asd");
        }
        s_particlesNum--;
    }


	void Start()
    {
	
	}

    public void OnHit()
    {
    }
}
