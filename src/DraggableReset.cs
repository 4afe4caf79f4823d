/*
 * Remembers the y position of the most recently awoken instance. The static Reset moves that
 * instance back to this y and keeps its x and z.
 */
using UnityEngine;

public class DraggableReset : MonoBehaviour
{
	private static DraggableReset s_instance;
	private static float s_y;

	void Awake()
	{
		s_instance = this;
		s_y = transform.position.y;
	}

	public static void Reset()
	{
		Transform t = s_instance.transform;
		t.position = new Vector3()
		{
			x = t.position.x,
			y = s_y,
			z = t.position.z
		};
	}
}
