/*
 * Shows a spell slot's cooldown. OnCast fills the sprite and enables a blocking collider, and
 * Update drains the fill over CoolDownTime and then removes the blocker.
 */
using UnityEngine;

public class SpellCooldown : MonoBehaviour
{
	public UIFilledSprite SpriteRef;
	public BoxCollider BlockRef;
	public Color Col = Color.black;
	
	public float CoolDownTime = 5;

	float m_timer;
	bool m_on;

    public void ResetState()
    {
        // A cooldown reduction of 1.5 gives 3.5 seconds; resetting also starts a fresh cooldown.
        CoolDownTime = 5 - Improvement.MagicCooldownReduction.CurrentValue;
        OnCast();
    }

	public void OnCast()
	{
		m_timer = 0;
		SpriteRef.fillAmount = 1;
		BlockRef.enabled = true;
		m_on = true;
	}

	void Update()
	{
		if(!m_on)
		{
			return;
		}
		m_timer += Time.deltaTime;
		SpriteRef.fillAmount = Mathf.Clamp01(1 - m_timer/CoolDownTime);
		if(m_timer >= CoolDownTime)
		{
			m_timer = CoolDownTime;
			BlockRef.enabled = false;
			m_on = false;
		}
	}
}
