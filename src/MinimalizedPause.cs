/*
 * Pauses the game when the app loses focus, unless a modal panel is open.
 */
using UnityEngine;

internal class MinimalizedPause : MonoBehaviour
{
	void OnApplicationFocus(bool focused)
	{
		if (!focused && !GameGuiState.Instance.IsModalPanelOpen)
		{
			GameState.Instance.GamePaused = true;
		}
	}
}
