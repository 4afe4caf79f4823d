/*
 * Holds four integer inspector fields and a UserId string; Start has an empty body.
 */
using UnityEngine;

public class DateTimeBlock : MonoBehaviour
{
	public int Y = 1;
	public int M = 1;
	public int D = 1;
	public int H = 0;
	public string UserId;

	private void Start()
	{
		
	}
}
