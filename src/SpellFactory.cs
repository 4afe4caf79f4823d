/*
 * Creates, pools and places spell objects from template children. Start indexes each child of
 * SpellTemplatesRoot by its AttackData UUID, keeping the data in a static map and the GameObject
 * in an instance map. SpawnSpell looks up a template, grows the pool through FillPool when no free
 * instance exists, then activates, parents, positions and resets the instance and starts it
 * moving. CollectAllSpawned returns everything under SpellsRoot to the pool. Awake publishes the
 * component as Instance, through which the spell effect classes spawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellFactory : MonoBehaviour
{
    /// <summary>
    /// Feeds both instance names and SpellState.Num, which offsets depth; it counts across all
    /// spell ids.
    /// </summary>
    private int m_lastNum = 0;

    private uint m_lastUniqueNum;

    private IDictionary<string, GameObject> s_spellsTemplates = new Dictionary<string, GameObject>();

    private static IDictionary<string, AttackData> s_spellDatas = new Dictionary<string, AttackData>();

    public Transform SpellTemplatesRoot;
    public ObjectPool SpellsPool;
    public Transform SpellsRoot;
    public GameObject SpellPrefab;

    public static SpellFactory Instance { get; private set; }

    public int AliveSpellsCount
    {
        // Counts the direct children of SpellsRoot.
        get { return SpellsRoot.transform.childCount; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (SpellTemplatesRoot == null || SpellsPool == null || SpellsRoot == null || SpellPrefab == null)
        {
            Debug.LogError("DEFENDER: Spell Refs not set");
        }

        bool templatesDataInitialized = s_spellDatas.Count > 0;
        bool templatesInitialized = s_spellsTemplates.Count > 0;
        // Each map is filled only if it is empty. The data map is static and stays filled for
        // later factory instances, where adding again would throw on duplicate keys. Two templates
        // with the same UUID also throw here.
        if (!templatesDataInitialized || !templatesInitialized)
        {
            for (int i = 0; i < SpellTemplatesRoot.childCount; i++)
            {
                GameObject go = SpellTemplatesRoot.GetChild(i).gameObject;
                AttackData sData = go.GetComponent<SpellState>().StatsRef;
                if (!templatesDataInitialized)
                {
                    s_spellDatas.Add(sData.UUID, sData);
                }
                if (!templatesInitialized)
                {
                    s_spellsTemplates.Add(sData.UUID, go);
                }
            }
        }
    }

    public bool ContainsTemplate(string uuid)
    {
        return s_spellDatas.ContainsKey(uuid);
    }

    public AttackData GetTemplate(string uuid)
    {
        // Throws KeyNotFoundException for an unknown UUID, so callers check ContainsTemplate
        // first, as SpawnSpell does.
        return s_spellDatas[uuid];
    }

    public void FillPool(string spellId)
    {
        GameObject go = s_spellsTemplates[spellId];
        // Adds a batch of CreateRate inactive copies.
        for (int i = 0; i < SpellsPool.CreateRate; i++)
        {
            GameObject instance = (GameObject) Instantiate(go);
            // The {1:000} format pads to three digits: m_lastNum 7 gives the suffix #007, and 1234
            // gives #1234.
            instance.name = string.Format("{0}#{1:000}", go.name, m_lastNum);
            instance.SetActive(false);
            SpellState spellstate = instance.GetComponent<SpellState>();
            spellstate.Num = m_lastNum;
            if (spellstate.SpriteRef.AnimRefs[(int)EAnim.Hit] == null)
            {
                Debug.LogError(string.Format("DEFENDER: AnimHit not set in spell: {0} ({1})", instance.name, spellId));
            }
            else
            {
                // Animation handlers are attached once, at creation, so reusing a pooled instance
                // does not stack subscriptions.
                spellstate.SpriteRef.AnimRefs[(int)EAnim.Hit].OnAnimEnded += spellstate.HitEnded;
            }
            spellstate.SpriteRef.AnimRefs[(int)EAnim.Walk].OnAnimEnded += spellstate.WalkEnded;

            SpellsPool.Add(spellstate.PoolableRef.Init(spellId, SpellsPool));
            m_lastNum++;
        }
    }

    public void CollectAllSpawned()
    {
        // Animations are stopped before their objects are recycled.
        foreach (Sprite spr in SpellsRoot.GetComponentsInChildren<Sprite>())
            spr.AnimCurrentRef.Stop();
        SpellsPool.RecycleRange(SpellsRoot.GetComponentsInChildren<Poolable>());
        // Numbering restarts from 0, so instances created later reuse Num values, and thus depth
        // offsets, that pooled instances already hold.
        m_lastNum = 0;
    }

    public SpellState SpawnSpell(string spellId, Vector3 pos, Vector3 dest, int layer, float? z = null)
    {
        if (ContainsTemplate(spellId) == false)
        {
            Debug.LogError(string.Format("DEFENDER: Unknown spell: \"{0}\"", spellId));
            return null;
        }

        AttackData spellData = GetTemplate(spellId);
        // Grows the pool for this id only when none of its instances is free.
        if (!SpellsPool.AnyFree(spellId))
        {
            FillPool(spellId);
        }

        Poolable poolable = SpellsPool.Get(spellId);
        GameObject go = poolable.gameObject;
        var sState = go.GetComponent<SpellState>();

        // Activation runs OnEnable on the instance's components before the setup below.
        go.SetActive(true);

        // A layer of -1 picks AttackPlayer for Continuous templates and AttackSpell otherwise.
        go.gameObject.layer = layer == -1 ? (spellData.Continuous ? LayersHelper.AttackPlayer : LayersHelper.AttackSpell) : layer;

        go.transform.parent = SpellsRoot;
        go.transform.localScale = Vector3.one;
        // z is the given depth, or DepthHelper.Spells, minus Num*UnitInst. For example, Num 3 with
        // no z gives DepthHelper.Spells - 3*UnitInst, so instances with different Num values never
        // share a depth.
        go.transform.position = new Vector3(pos.x, pos.y, (z.HasValue ? z.Value : DepthHelper.Spells) - sState.Num*DepthHelper.UnitInst);
        sState.ResetState();

        if (!Mathf.Approximately(spellData.Direction, 0))
        {
            // Rotation is set only for a nonzero Direction.
            go.transform.rotation = Quaternion.AngleAxis(spellData.Direction, Vector3.back);
        }

        if (sState.SndPlayerRef != null)
        {
            sState.SndPlayerRef.PlaySound(ESound.Walk);
        }

        // Pre-increment, so the first spawn gets 1.
        sState.UniqueNum = ++m_lastUniqueNum;

        sState.SpriteRef.SetAnimInstant(EAnim.Walk, EPlayMode.Forward | EPlayMode.Loop, false);
        // Must come after the position is set, because StartMoving takes the current position as
        // the start.
        sState.MovementRef.StartMoving(dest);
        return sState;
    }
}
