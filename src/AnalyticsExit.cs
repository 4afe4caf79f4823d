/*
 * Click handler whose body is empty, so clicking sends nothing.
 */
using UnityEngine;

public class AnalyticsExit : MonoBehaviour
{
	public void OnClick()
	{
	}
}
