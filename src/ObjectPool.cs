/*
 * Holds inactive Poolable objects in stacks keyed by UUID, parented under this object. Add and
 * RecycleRange park objects by reparenting and deactivating them. Get pops one and reactivates it,
 * and AnyFree tells callers whether Get can succeed. DestroyExcessive destroys every child and
 * empties all stacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
    public int CreateRate = 10;
    public int Limit = 20;

    private IDictionary<string, Stack<Poolable>> m_objects = new Dictionary<string, Stack<Poolable>>();

    public void Add(Poolable obj)
    {
        if(m_objects.ContainsKey(obj.UUID))
        {
            m_objects[obj.UUID].Push(obj);
        }
        else
        {
            Stack<Poolable> p = new Stack<Poolable>();
            p.Push(obj);
            m_objects.Add(obj.UUID, p);
        }
        obj.transform.parent = transform;
        obj.gameObject.SetActive(false);
    }

    public void RecycleRange(Poolable[] objs)
    {
        foreach (Poolable o in objs)
        {
            // Unlike Add, this needs the UUID's stack to exist already; an unknown UUID throws
            // KeyNotFoundException.
            m_objects[o.UUID].Push(o);
            o.transform.parent = transform;
            o.gameObject.SetActive(false);
        }
    }

    public Poolable Get(string uuid)
    {
        // Throws if the UUID is unknown or its stack is empty, so check AnyFree first.
        Poolable p = m_objects[uuid].Pop();
        p.gameObject.SetActive(true);
        return p;
    }

    public bool AnyFree(string uuid)
    {
        if(!m_objects.ContainsKey(uuid))
        {
            return false;
        }
        return m_objects[uuid].Count > 0;
    }

    public void DestroyExcessive()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject, 0);
        }
        m_objects.Clear();
    }
}
