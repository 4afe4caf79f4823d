/*
 * Scatters short-lived heal particles over the area left of the wall and counts how many are still
 * playing. SpawnSpell spawns ten pooled effects on the ComicEffect layer and raises a shared
 * static counter for each. It hooks each particle's Walk animation end event once, so that
 * SpellEnded lowers the counter. ParticlesAlive reports whether any particles remain,
 * ResetParticles zeroes the count, and Update drifts each object carrying this component upward.
 */
using System;
using UnityEngine;

public class SpellEffectHealing : MonoBehaviour
{
    public static readonly string EffectHeal = "13909377353";
    public SpellState State;
    public SpellState Down;

    public float Speed = 5;

    private static int s_particlesNum;

    public static SpellState SpawnSpell(Vector3 pos)
    {
        float left = ScreenHelper.NativeEdgeLeft;
        // The x range runs from the left native edge to 50 units short of the wall edge, with
        // those units scaled to native pixels; pos supplies only the z.
        float right = ScreenHelper.NativeEdgeLeft + (PlayerState.Instance.WallRef.Edge - 50) * ScreenHelper.NativePx;

        const int particleCount = 10;
        for (int i = 0; i < particleCount; i++)
        {
            Vector3 pos1 = new Vector3();
            // Qualified because both System and UnityEngine declare a Random type.
            pos1.x = UnityEngine.Random.Range(left, right);
            pos1.y = UnityEngine.Random.Range(ScreenHelper.EdgeBottom, ScreenHelper.EdgeTop);
            pos1.z = pos.z;

            s_particlesNum++;
            SpellState sState = SpellFactory.Instance.SpawnSpell(EffectHeal, pos1, pos1, LayersHelper.ComicEffect, pos.z - 0.1f);
            sState.SpriteRef.RandomizeFrame();
            SpriteAnim animRef = sState.SpriteRef.AnimRefs[(int)EAnim.Walk];
            // Pooled particles are reused, so the flag stops the end handler being added again on
            // each spawn, which would lower the counter more than once per particle.
            if (!animRef.SpellBuffHacked)
            {
                animRef.OnAnimEnded += SpellEnded;
                animRef.SpellBuffHacked = true;
            }
        }

        // Callers get null; the particles are tracked only through s_particlesNum.
        return null;
    }

    public static void ResetParticles()
    {
        s_particlesNum = 0;
    }

    public static bool ParticlesAlive
    {
        get { return s_particlesNum > 0; }
    }

    private static void SpellEnded(MonoBehaviour sender)
    {
        s_particlesNum--;
    }

    private void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {
        float translate = Speed * ScreenHelper.NativePx * Time.deltaTime;
        transform.Translate(0, translate, 0);
    }

    public void OnHit()
    {
    }
}
