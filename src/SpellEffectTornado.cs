/*
 * Places a tornado just before the wall, grows its sprite in, and damages enemies it passes until
 * it meets a golem catcher. SpawnSpell moves the start point and sets DamagePS from the Tornado
 * improvement level. Update casts a short ray each frame against the UnitEnemy layer and passes
 * the spell state to every unit it hits. Entering a GolemCatcher trigger stops the ray checks and
 * starts a two-second timer, after which the object is recycled.
 */
using UnityEngine;

public class SpellEffectTornado : MonoBehaviour
{
    /// <summary>
    /// Shared by every tornado and set from the first spawn whose ColliderSizeY is nonzero: half
    /// the collider height in native pixels, used as the ray's height above the transform.
    /// </summary>
    static float m_disp = 0;

    public SpellState State;

    private bool m_tornadoTimeoutOn;
    private float m_tornadoTimer;

    public static SpellState SpawnSpell(string spellId, Vector3 pos, Vector3 dest, float z = 0)
    {
        // The start x is fixed at 75 native pixels before the wall's absolute edge, whatever x the
        // caller passed; y and z are kept.
        pos = new Vector3(PlayerState.Instance.WallRef.AbsoluteEdge - 75 * ScreenHelper.NativePx, pos.y, pos.z);
        SpellState sSpell = SpellFactory.Instance.SpawnSpell(spellId, pos, dest, LayersHelper.AttackSpell);
        // The sprite starts at zero scale and ComicEffectInRef is given the sprite transform with
        // MaxSize 1 and MaxTime 2.
        sSpell.SpriteRef.transform.localScale = new Vector3(0, 0, 1);
        sSpell.ComicEffectInRef.TargetRef = sSpell.SpriteRef.transform;
        sSpell.ComicEffectInRef.MaxSize = 1;
        sSpell.ComicEffectInRef.MaxTime = 2;
        sSpell.ComicEffectInRef.enabled = true;

        SpellImprovments stats = SpellImprovments.Get(ESpell.Tornado);
        sSpell.StatsRef.DamagePS = stats.Dps;

        if (m_disp == 0)
        {
            m_disp = sSpell.StatsRef.ColliderSizeY*ScreenHelper.NativePx/2f;
        }
        return sSpell;
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Pooled instances are reactivated with SetActive(true), which calls OnEnable, so this
        // clears the timeout left from a previous use.
        m_tornadoTimeoutOn = false;
        m_tornadoTimer = 0f;
    }

    private void OnTriggerEnter(Collider colliderInfo)
    {
        if (colliderInfo.gameObject.layer == LayersHelper.GolemCatcher)
        {
            m_tornadoTimeoutOn = true;
        }
    }

    public void Update()
    {
        if (m_tornadoTimeoutOn)
        {
            m_tornadoTimer += Time.deltaTime;
            // Two seconds after touching a GolemCatcher, the animation stops and the object goes
            // back to the pool.
            if (m_tornadoTimer >= (2f))
            {
                State.SpriteRef.AnimCurrentRef.Stop();
                State.PoolableRef.Recycle();
            }
        }
        else
        {
            // check for units hit
            RaycastHit[] rArr = Physics.RaycastAll(new Vector3(transform.position.x, transform.position.y + m_disp, 0), Vector3.forward, 1, 1 << LayersHelper.UnitEnemy);
            // The ray starts at z 0 and runs 1 unit forward, so it hits only enemy colliders that
            // cross that span.
            if (rArr != null)
            {
                foreach (RaycastHit r in rArr)
                {
                    r.transform.gameObject.GetComponent<UnitHit>().TriggerTornado(State);
                }
            }
        }
    }
}
