/*
 * Spawns the firewall as four flame columns stacked at the given x, each paired with a looping
 * hole effect at hole depth. Both are flipped horizontally and tilted to 340 degrees. The flames
 * take the Firewall improvement's duration and damage per second, and each hole takes the same
 * duration as its hit time.
 */
using UnityEngine;

public class SpellEffectFirewall : MonoBehaviour
{
    static string holeId = "13894024778";

    public SpellState State;

    public static SpellState SpawnSpell(string spellId, Vector3 pos, Vector3 dest, float z = 0)
    {
        SpellImprovments si = SpellImprovments.Get(ESpell.Firewall);
        Vector3 scale = new Vector3(-1, 1, 1);
        Quaternion quaternion = Quaternion.AngleAxis(340, Vector3.forward);
        for (int i = 0; i < 4; i++)
        {
            // Column y is 0.25·(i+1) − 0.6, giving −0.35, −0.1, 0.15 and 0.4 for i = 0..3.
            Vector3 p = new Vector3(pos.x, 0.25f * (i + 1) - 0.6f, pos.z);
            SpellState spell = SpellFactory.Instance.SpawnSpell(spellId, p, p, LayersHelper.AttackSpell);
            spell.transform.localScale = scale;
            spell.StatsRef.WalkTime = si.Time;
            spell.StatsRef.DamagePS = si.Dps;
            spell.SpriteRef.AnimRefs[(int)EAnim.Walk].transform.rotation = quaternion;
            spell.SpriteRef.RandomizeFrame();
            SpellState hole = SpellFactory.Instance.SpawnSpell(holeId, p, p, LayersHelper.SpellEffect, DepthHelper.Hole);
            hole.transform.localScale = scale;
            hole.StatsRef.HitTime = si.Time;
            hole.SpriteRef.AnimRefs[(int)EAnim.Hit].transform.rotation = quaternion;
            // The hole is put straight into a looping Hit animation and stays for HitTime.
            hole.SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Loop, true);
        }
        return null;
    }

	void Start()
    {
	
	}

    public void OnHit()
    {
    }
}
