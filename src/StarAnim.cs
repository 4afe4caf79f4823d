/*
 * Pulses an object's scale each time it is enabled. Over MaxTime seconds it grows from zero to the
 * scale captured in Start with an eased curve. It then shrinks back over the same time and finally
 * deactivates its GameObject.
 */
using UnityEngine;

public class StarAnim : MonoBehaviour
{
    private bool m_on;

    private float m_time;
    private float m_cur;
    private bool m_reverse;
    private float m_curOld = -1.0f;

    public float MaxTime = 3.0f;

    private float MaxSizeX = -1.0f;

    private float MaxSizeY = -1.0f;

    private void Start()
    {
        // Start runs after the first OnEnable and before the first Update, so the base scale is
        // captured before Update writes to it.
        MaxSizeX = transform.localScale.x;
        MaxSizeY = transform.localScale.y;
    }

    private void OnEnable()
    {
        m_time = 0.0f;
        m_cur = 0.0f;
        m_curOld = -1.0f;

        m_on = true;
        m_reverse = false;
    }

    private void Update()
    {
        if(m_on == false)
        {
            return;
        }

        m_time += Time.deltaTime;

        m_cur = Tweeners.ExpoEaseOut(m_time, 0.0f, 1.0f, MaxTime);
        if(m_reverse == true)
        {
            m_cur = 1.0f - m_cur;
        }

        // Skips the scale write when the eased value has not changed since the last frame.
        if(m_cur != m_curOld)
        {
            transform.localScale = new Vector3(
                m_cur * MaxSizeX, 
                m_cur * MaxSizeY, 
                transform.localScale.z);
            m_curOld = m_cur;
        }

        if(m_time >= MaxTime)
        {
            if(m_reverse == true)
            {
                m_on = false;
                m_reverse = false;
                gameObject.SetActive(false);
            }
            else
            {
                m_reverse = true;
                m_time = 0.0f;
            }
        }
    }
}
