/*
 * Awake publishes this component as Instance, and Start reads the template objects under
 * AttackTemplatesRoot into two tables keyed by UUID: a static stats table and a per-instance table
 * of template objects. Spawn takes a free pooled object, filling the pool with a batch of inactive
 * copies first when none is free, then moves it under AttacksRoot and resets it. The two public
 * spawn methods then pick the animation and start any movement. CollectAllSpawned stops the active
 * attacks and returns them to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackFactory : MonoBehaviour
{
    /// <summary>
    /// Counter appended to copy names; CollectAllSpawned sets it back to 0.
    /// </summary>
    private int m_lastNum;

    private IDictionary<string, GameObject> m_attackTemplates = new Dictionary<string, GameObject>();

    /// <summary>
    /// Static, so it is shared by every factory and kept across scene loads.
    /// </summary>
    private static IDictionary<string, AttackData> s_attackDatas = new Dictionary<string, AttackData>();

    public Transform AttackTemplatesRoot;
    public ObjectPool AttacksPool;
    public Transform AttacksRoot;

    public static AttackFactory Instance { get; private set; }

    public int AliveAttacksCount
    {
        // Counts only the direct children of AttacksRoot.
        get { return AttacksRoot.childCount; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (AttackTemplatesRoot == null || AttacksPool == null || AttacksRoot == null)
        {
            Debug.LogError("DEFENDER: Attack Refs not set");
        }

        // The stats table is filled only on the first Start, while the object table is filled on
        // every Start; two templates with the same UUID make Add throw.
        bool templatesDataInitialized = s_attackDatas.Count > 0;
        for (int i = 0; i < AttackTemplatesRoot.childCount; i++)
        {
            GameObject go = AttackTemplatesRoot.GetChild(i).gameObject;
            AttackData aData = go.GetComponent<AttackState>().StatsRef;
            if (!templatesDataInitialized)
            {
                s_attackDatas.Add(aData.UUID, aData);
            }
            m_attackTemplates.Add(aData.UUID, go);
        }
    }

    public AttackData GetTemplate(string uuid)
    {
        // Throws KeyNotFoundException for a UUID that no template had.
        return s_attackDatas[uuid];
    }

    public void FillPool(string uuid)
    {
        GameObject go = m_attackTemplates[uuid];
        // Adds AttacksPool.CreateRate inactive copies; with CreateRate 5 and m_lastNum 3 they are
        // named Template#003 to Template#007.
        for (int i = 0; i < AttacksPool.CreateRate; i++)
        {
            GameObject instance = (GameObject) Instantiate(go);
            instance.name = string.Format("{0}#{1:000}", go.name, m_lastNum);
            instance.SetActive(false);
            AttackState aState = instance.GetComponent<AttackState>();
            // Ties the end of the Hit animation to HitEnded, which recycles the attack; this
            // happens only when a copy is made, not on reuse.
            aState.SpriteRef.AnimRefs[(int)EAnim.Hit].OnAnimEnded += aState.HitEnded;
            AttacksPool.Add(aState.PoolableRef.Init(uuid, AttacksPool));
            m_lastNum++;
        }
    }

    public void CollectAllSpawned()
    {
        // GetComponentsInChildren without arguments skips inactive objects, so only active attacks
        // are stopped and recycled.
        foreach (Sprite spr in AttacksRoot.GetComponentsInChildren<Sprite>())
            spr.AnimCurrentRef.Stop();
        AttacksPool.RecycleRange(AttacksRoot.GetComponentsInChildren<Poolable>());
        m_lastNum = 0;
    }

    public AttackState SpawnPlayerAttack(string uuid, Vector3 pos, Vector3 dest, int layer, bool tween)
    {
        AttackState aState = Spawn(uuid, pos, layer);
        // With tween, the attack stops at dest and hits there; without it, the attack passes dest
        // on the same heading until a collision or a screen edge.
        aState.MovementRef.TweenSpeed = tween;
        aState.SpriteRef.SetAnimInstant(EAnim.Walk, EPlayMode.Forward | EPlayMode.Loop);
        aState.MovementRef.StartMoving(dest);
        return aState;
    }

    // ranged attacks fly left from the unit, melee ones strike where they are spawned
    public AttackState SpawnUnitAttack(string uuid, Vector3 pos, int layer, float dmgLvlMod, bool ranged)
    {
        AttackState aState = Spawn(uuid, pos, layer);
        aState.DmgLvlMod = dmgLvlMod;
        if (ranged)
        {
            aState.SpriteRef.SetAnimInstant(EAnim.Walk, EPlayMode.Forward | EPlayMode.Loop);
            // The point one unit to the left only sets the heading, since untweened movement does
            // not stop there.
            aState.MovementRef.StartMoving(new Vector3(pos.x - 1, pos.y, pos.z));
        }
        else
        {
            aState.SpriteRef.SetAnimInstant(EAnim.Hit, EPlayMode.Forward);
        }
        return aState;
    }

    private AttackState Spawn(string uuid, Vector3 pos, int layer)
    {
        // FillPool throws when the UUID has no template.
        if (!AttacksPool.AnyFree(uuid))
        {
            FillPool(uuid);
        }

        GameObject go = AttacksPool.Get(uuid).gameObject;
        AttackState aState = go.GetComponent<AttackState>();
        go.layer = layer;
        go.transform.parent = AttacksRoot;
        go.transform.position = pos;
        aState.ResetState();
        return aState;
    }
}
