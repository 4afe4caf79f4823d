/*
 * Passes "Loaded" on start and "Changed" on click to SendCurrent, whose body does nothing with the
 * action.
 */
using UnityEngine;

internal class AnalyticsSoundMusicSender : MonoBehaviour
{
	public enum EMode { Music, Sound }
	public EMode Mode;

	void Start()
	{
		SendCurrent("Loaded");
	}

	void OnClick()
	{
		SendCurrent("Changed");
	}

	public void SendCurrent(string action)
	{
	}
}
