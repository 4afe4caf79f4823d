/*
 * A single stack of hp bar tweeners. RecycleRange pushes every bar listed in List back onto the
 * stack and reparents it here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPoolHp : MonoBehaviour
{
    public List<UnitHpBarTweener> List = new List<UnitHpBarTweener>(20);
    private Stack<UnitHpBarTweener> m_objects = new Stack<UnitHpBarTweener>();
    
    public void Add(UnitHpBarTweener obj)
    {
        m_objects.Push(obj);
        obj.transform.parent = transform;
    }

    public void RecycleRange()
    {
        foreach (UnitHpBarTweener o in List)
        {
            m_objects.Push(o);
            o.transform.parent = transform;
        }
    }

    public UnitHpBarTweener Get()
    {
        // Pop throws InvalidOperationException on an empty stack, so check AnyFree first.
        return m_objects.Pop();
    }

    public bool AnyFree(ulong uuid)
    {
        return m_objects.Count > 0;
    }
}
