/*
 * Builds and recycles enemy units and player golems from template children through an object pool.
 * Start indexes the templates by UUID and converts each template's stop distance to screen
 * position. SpawnUnit and SpawnGolem refill the pool on demand, then place a pooled unit on a rail
 * and scale its stats. CeaseFire and CollectAllSpawned end or recycle everything alive. The counts
 * are the child counts of the enemy and golem roots.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitFactory : MonoBehaviour
{
    /// <summary>
    /// At most three golems can be alive at once, and SpawnGolem also refills the pool by this
    /// many.
    /// </summary>
    public static readonly int MaxGolemsAllowed = 3;

    public Transform UnitTemplatesRoot;
    public ObjectPool UnitsPool;
    public Transform EnemiesRoot;
    public Transform GolemRoot;
    public GameObject UnitPrefab;
    public WallState WallRef;
    public ObjectPoolHp HpBarPool;
    public Transform HpBarRoot;

    /// <summary>
    /// This dictionary is static, so template data survives later factories and is filled only
    /// while empty.
    /// </summary>
    private static IDictionary<string, UnitData> m_unitDatas = new Dictionary<string, UnitData>();
    private IDictionary<string, GameObject> m_unitTemplates = new Dictionary<string, GameObject>();
    private int m_lastNum;

    public static UnitFactory Instance { get; private set; }

    public int AliveUnitsCount
    {
        get
        {
            return EnemiesRoot.transform.childCount;
        }
    }
    public int AliveGolemCount
    {
        get
        {
            return GolemRoot.transform.childCount;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (UnitTemplatesRoot == null || UnitsPool == null || EnemiesRoot == null || UnitPrefab == null || WallRef == null)
        {
            Debug.LogError("DEFENDER: Unit Refs not set");
        }

        var requiresDatas = m_unitDatas.Count == 0;
        var requiresObjects = m_unitTemplates.Count == 0;
        if (requiresDatas || requiresObjects)
        {
            for (var i = 0; i < UnitTemplatesRoot.childCount; i++)
            {
                var child = UnitTemplatesRoot.GetChild(i).gameObject;
                var unitState = child.GetComponent<UnitState>();
                var data = unitState.StatsRef.Current;
                if (requiresDatas)
                {
                    m_unitDatas.Add(data.UUID, data);
                }
                if (requiresObjects)
                {
                    m_unitTemplates.Add(data.UUID, child);
                }

                var offset = data.StopDistance;
                if (offset > 0)
                {
                    // A positive StopDistance is counted in native pixels from the screen's left
                    // edge. The value is set on the template objects that FillPool later clones.
                    unitState.MovementRef.StopDistancePx = ScreenHelper.NativeEdgeLeft + offset * ScreenHelper.NativePx;
                }
                else
                {
                    // A zero or negative StopDistance is counted from the wall's right bound, so
                    // an offset of -10 gives the wall edge plus 10 native pixels.
                    unitState.MovementRef.StopDistancePx = WallRef.BoxRef.bounds.max.x - offset * ScreenHelper.NativePx;
                }
            }
        }

        HpBarPool.RecycleRange();
        HpBarRoot.gameObject.SetActive(true);
    }

    public bool ContainsTemplate(string uuid)
    {
        return m_unitDatas.ContainsKey(uuid);
    }

    public UnitData GetTemplate(string uuid)
    {
        return m_unitDatas[uuid];
    }

    public void FillPool(string templateId, int count = 0)
    {
        var templ = m_unitTemplates[templateId];
        // A count of zero or less falls back to the pool's CreateRate.
        var end = count > 0 ? count : UnitsPool.CreateRate;
        for (var i = 0; i < end; i++)
        {
            var go = Instantiate(templ) as GameObject;
            // The running number tags the object's name and becomes state.Num, which sets its
            // depth. It increases across all templates.
            go.name = string.Format("{0}#{1:000}", go.name, m_lastNum);
            go.SetActive(false);
            var state = go.GetComponent<UnitState>();
            state.Num = m_lastNum;
            state.SpriteRef.gameObject.SetActive(true);
            // Animation-end events are subscribed once, when the object is created. Reused pooled
            // objects keep them.
            if (state.SpriteRef.AnimRefs[(int)EAnim.Attack] != null)
            {
                state.SpriteRef.AnimRefs[(int)EAnim.Attack].OnAnimEnded += state.AnimHitEnded;
            }
            state.SpriteRef.AnimRefs[(int)EAnim.Death].OnAnimEnded += state.AnimDeathEnded;
            UnitsPool.Add(state.PoolableRef.Init(templateId, UnitsPool));
            m_lastNum++;
        }
    }

    public void CeaseFire()
    {
        Debug.Log("DEFENDER: Cease Fire");
        // The loop index counts up to the live child count, reading it on each pass.
        for (var i = 0; i < AliveUnitsCount; i++)
        {
            var unit = EnemiesRoot.transform.GetChild(i);
            var state = unit.GetComponent<UnitState>();
            state.CeaseFire();
        }
        for (var i = 0; i < AliveGolemCount; i++)
        {
            var golem = GolemRoot.transform.GetChild(i);
            var state = golem.GetComponent<UnitState>();
            state.Death();
        }
    }

    public void CollectAllSpawned()
    {
        foreach (var sprite in EnemiesRoot.GetComponentsInChildren<Sprite>())
        {
            sprite.AnimCurrentRef.Stop();
        }
        foreach (var sprite in GolemRoot.GetComponentsInChildren<Sprite>())
        {
            sprite.AnimCurrentRef.Stop();
        }
        UnitsPool.RecycleRange(EnemiesRoot.GetComponentsInChildren<Poolable>());
        UnitsPool.RecycleRange(GolemRoot.GetComponentsInChildren<Poolable>());
        HpBarPool.RecycleRange();
        // Numbering restarts from zero for objects created after this.
        m_lastNum = 0;
    }

    public UnitState SpawnGolem(string templateId, float x, float y, int rail)
    {
        if (!m_unitDatas.ContainsKey(templateId))
        {
            Debug.LogError(string.Format("DEFENDER: Unknown unit id: \"{0}\"", templateId));
            return null;
        }
        // No golem is spawned at the limit, and the caller gets null.
        if (AliveGolemCount >= MaxGolemsAllowed)
        {
            return null;
        }
        if (!UnitsPool.AnyFree(templateId))
        {
            FillPool(templateId, MaxGolemsAllowed);
        }

        var poolable = UnitsPool.Get(templateId);
        var go = poolable.gameObject;
        var state = go.GetComponent<UnitState>();

        state.Rail = rail;
        go.layer = LayersHelper.UnitPlayer;
        go.transform.parent = GolemRoot;
        // The depth steps down per rail and per instance number. For example, rail 2 with Num 5
        // gives Units - 2*UnitRail - 5*UnitInst.
        go.transform.position = new Vector3(x, y, DepthHelper.Units - rail * DepthHelper.UnitRail - state.Num * DepthHelper.UnitInst);
        state.StatsRef.DmgLvlMod = Improvement.GolemDamage.CurrentValue;
        state.StatsRef.SpdLvlMod = 0;
        state.StatsRef.HpLvlMod = Improvement.GolemHp.CurrentValue;
        state.ResetState();

        state.SpriteRef.SetAnimInstant(EAnim.Walk, EPlayMode.Forward | EPlayMode.Loop, true);
        state.MovementRef.GoLeft = false;
        state.MovementRef.SpeedChanged();
        state.MovementRef.StartMoving();
        state.TimeoutRef.enabled = false;
        // Setting the layer again after ResetState and the movement calls makes sure the golem
        // ends on the player layer.
        go.layer = LayersHelper.UnitPlayer;
        state.SndPlayerRef.PlaySound(ESound.Walk);

        return state;
    }

    public UnitState SpawnUnit(UnitInstance unit, int lvl)
    {
        // The level passed in is zero-based, so enemy level 1 matches lvl 0.
        var enemyLevel = lvl + 1;
        if (!UnitsPool.AnyFree(unit.TemplateId))
        {
            FillPool(unit.TemplateId);
        }

        var poolable = UnitsPool.Get(unit.TemplateId);
        var go = poolable.gameObject;
        var state = go.GetComponent<UnitState>();

        go.layer = LayersHelper.UnitEnemy;
        go.transform.parent = EnemiesRoot;
        go.transform.position = new Vector3(ScreenHelper.NativeEdgeRight, ScreenHelper.RailYs[unit.Rail], DepthHelper.Units - unit.Rail * DepthHelper.UnitRail - state.Num * DepthHelper.UnitInst);
        go.SetActive(true);

        state.SpriteRef.gameObject.SetActive(true);

        state.Rail = unit.Rail;
        
        var unitLevel = (float)enemyLevel;
        // Damage rises by one step every ten levels. Level 25 gives floor(2.5) = 2 times the
        // endless multiplier.
        state.StatsRef.DmgLvlMod = Mathf.Floor(unitLevel / 10f) * PlayerState.Instance.EndlessMultiplier;
        state.StatsRef.SpdLvlMod = 0;
        // The HP bonus grows with the triangular number of the level. Level 10 gives 10*11/2*0.25
        // = 13.75 times the multiplier.
        state.StatsRef.HpLvlMod = unitLevel * (unitLevel + 1) / 2 * 0.25f * PlayerState.Instance.EndlessMultiplier;

        // Speed gets +1 above level 50 and +2 above level 90.
        if (enemyLevel > 50)
        {
            state.StatsRef.SpdLvlMod += 1;
        }
        if (enemyLevel > 90)
        {
            state.StatsRef.SpdLvlMod += 1;
        }
        state.ResetState();

        state.SpriteRef.SetAnimInstant(EAnim.Walk, EPlayMode.Forward | EPlayMode.Loop, true);
        state.MovementRef.StartMoving();
        state.TimeoutRef.enabled = false;
        state.SndPlayerRef.PlaySound(ESound.Walk);

        return state;
    }
}
