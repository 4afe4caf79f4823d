/*
 * Pulses the glow tint of the Dupa effect between black and white while this component is enabled.
 */
using UnityEngine;

class PostprocessTest : MonoBehaviour
{

	public GlowEffect Dupa;

    void OnEnable()
    {
        Dupa.enabled = true;
        m_timer = 1;
        m_up = true;
    }

    float m_timer = 0;
    bool m_up = true;
    /// <summary>
    /// m_timer sweeps from 1 down to 0 and back at one unit per second, so a full pulse takes about
    /// two seconds; the tint is black at 1 and white at 0.
    /// </summary>
    public void Update()
    {
        if(m_up)
        {
            m_timer -= Time.deltaTime * 1;
        }
        else
        {
            m_timer += Time.deltaTime * 1;
        }

        if (m_timer < 0)
            m_up = false;
        if (m_timer > 1)
            m_up = true;

        Dupa.glowTint = Color.Lerp(Color.white, Color.black, m_timer);
    }
}
