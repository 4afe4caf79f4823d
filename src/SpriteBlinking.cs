using UnityEngine;

/// <summary>While enabled, blinks the UISprite on this object; shows it again when disabled.</summary>
public class SpriteBlinking : MonoBehaviour
{
    public float Interval = 0.5f;

    private UISprite m_sprite;
    private float m_timer;

    void OnEnable()
    {
        m_sprite = GetComponent<UISprite>();
        m_timer = 0f;
    }

    void Update()
    {
        m_timer += Time.deltaTime;
        if (m_timer >= Interval)
        {
            m_timer -= Interval;
            m_sprite.enabled = !m_sprite.enabled;
        }
    }

    void OnDisable()
    {
        m_sprite.enabled = true;
    }
}
