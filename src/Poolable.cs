/*
 * Tags an object with the stack key and the ObjectPool it returns to. Init must run before Start
 * so the checks there pass, and Recycle hands the object back through Pool.Add.
 */
using UnityEngine;

public class Poolable : MonoBehaviour
{
    public string UUID { get; private set; }
    public ObjectPool Pool { get; private set; }


	public Poolable Init(string uuid, ObjectPool pool)
    {
        UUID = uuid;
        Pool = pool;
        return this;
    }

    void Start()
    {
        if(UUID == "0")
        {
            Debug.LogError("DEFENDER: UUID not set: " + gameObject.name);
        }
        if (Pool == null)
        {
            Debug.LogError("DEFENDER: Pool not set: " + gameObject.name);
        }
    }

	public void Recycle()
	{
		Pool.Add(this);
	}
}
