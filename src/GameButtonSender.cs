/*
 * Turns NGUI press, release and click events and the hardware back key into SendMessage commands.
 * Input is ignored while the component is disabled or GameState disallows input. Back-key polling
 * runs only when CommandHwBack was set at Awake and GameGuiState does not block it.
 */
using System;
using UnityEngine;

internal class GameButtonSender : MonoBehaviour
{
	public GameObject Target;
	public string Command;
	public string CommandOnDown;
	public string CommandOnUp;
	public string CommandHwBack;
	private bool m_HwBack;

	void Awake()
	{
		if (String.IsNullOrEmpty(Command) && 
			String.IsNullOrEmpty(CommandOnDown) && 
			String.IsNullOrEmpty(CommandOnUp) &&
			String.IsNullOrEmpty(CommandHwBack))
		{
			Debug.LogError("DEFENDER: Commands not set in button: " + gameObject.name, this);
		}
		// Cached once, so assigning CommandHwBack after Awake does not enable back-key handling.
		m_HwBack = !String.IsNullOrEmpty(CommandHwBack);
	}

	void OnPress(bool pressed)
	{
		if (!enabled) { return; }
		if (GameState.Instance != null && !GameState.Instance.AllowInput) return;

		if (pressed)
		{
			if (!string.IsNullOrEmpty(CommandOnDown))
			{
				Send(CommandOnDown);
			}
		}
		else
		{
			if (!string.IsNullOrEmpty(CommandOnUp))
			{
				Send(CommandOnUp);
			}
		}
	}

	void OnClick()
	{
		if (!enabled) { return; }
		if (GameState.Instance != null && !GameState.Instance.AllowInput) return;

		if (!string.IsNullOrEmpty(Command))
		{
			Send(Command);
		}
	}

	void Update()
	{
		if (!m_HwBack) { return; }
		if (GameGuiState.Instance != null && GameGuiState.Instance.HardwareBackBlocked)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape)) // Same as Backspace in WND
		{
			Send(CommandHwBack);
		}
	}

	void Send(string command) {
		if (Target != null)
		{
			// The button's GameObject goes along as the message argument. The lookup order is
			// Target, then GameGuiState, then MenuGuiState.
			Target.SendMessage(command, gameObject);
		}
		else if (GameGuiState.Instance != null)
		{
			GameGuiState.Instance.SendMessage(command, gameObject);
		}
		else if (MenuGuiState.Instance != null)
		{
			MenuGuiState.Instance.SendMessage(command, gameObject);
		}
		else
		{
			Debug.LogError("DEFENDER: GUI State not found for message: " + command);
		}
	}
}
