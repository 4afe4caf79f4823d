/*
 * When the credits end marker stops being visible to every camera, waits WaitAfter seconds and
 * then loads the main menu. This is skipped if the static DoEnd flag has been cleared, and Start
 * sets the flag to true again.
 */
using System.Collections;
using UnityEngine;

internal class CreditsEnd : MonoBehaviour
{
	public static bool DoEnd = true;
	public float WaitAfter; // Seconds

	void Start()
	{
		DoEnd = true;
	}

	void OnBecameInvisible()
	{
		if (DoEnd)
		{
			StartCoroutine(EndOfCredits());
		}
	}

	IEnumerator EndOfCredits()
	{
		yield return new WaitForSeconds(WaitAfter);
		SceneHelper.Load(SceneHelper.MainMenu, false);
	}
}
