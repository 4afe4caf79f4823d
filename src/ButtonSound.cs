/*
 * Plays a configured clip through NGUITools when a UI event matching the chosen Trigger reaches
 * this component. It plays only while the component is enabled and PlayerState reports sound on.
 * OnHover, OnPress and OnClick each check that gate before their own trigger values.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
	public float pitch = 1f;


    void Start() {
    }

    void OnHover (bool isOver)
	{
        if (PlayerState.Instance != null && PlayerState.Instance.SoundEnabled && enabled)
        {
            // && binds tighter than ||, so this reads as (over and OnMouseOver) or (not over and
            // OnMouseOut), letting one handler cover both edges of the hover.
            if (isOver && trigger == Trigger.OnMouseOver || !isOver && trigger == Trigger.OnMouseOut)
            {
                NGUITools.PlaySound(audioClip, volume, pitch);
            }
        }
	}

	void OnPress (bool isPressed)
	{
        if (PlayerState.Instance != null && PlayerState.Instance.SoundEnabled && enabled)
        {
            if (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease)
                NGUITools.PlaySound(audioClip, volume, pitch);
        }
	}

	public void OnClick ()
	{
        if (PlayerState.Instance != null && PlayerState.Instance.SoundEnabled && enabled)
        {
            if (trigger == Trigger.OnClick)
                NGUITools.PlaySound(audioClip, volume, pitch);
        }
	}
}
