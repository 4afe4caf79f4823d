// Stands in for the Android native plug-in's Singletone<T>: one T per app, made on first use on its own object kept across scenes.
using UnityEngine;

public class Singletone<T> : EventDispatcher where T : MonoBehaviour
{
    static T s_instance;

    public static T instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name, typeof(T));
                DontDestroyOnLoad(go);
                s_instance = go.GetComponent<T>();
            }
            return s_instance;
        }
    }
}
