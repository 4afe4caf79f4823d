/*
 * Animates an HP slider from the old value to the new one over 0.3 s, then calls the unit's
 * HpTweenEnded. A boss is the exception: its bar reports only through Die. Each Set restarts the
 * tween from oldValue, so a call made mid-tween jumps the bar back.
 */
using UnityEngine;

public class UnitHpBarTweener : MonoBehaviour
{
    private const float m_tweenTimeMax = 0.3f;

    public UISlider SliderRef;

    public UnitState Unit;

    // a boss keeps its bar until it dies
    public bool IsBoss;

    private float m_tweenFrom;
    private float m_tweenTo;
    private float m_tweenTime;
    private bool m_tweenOn;

    public void Set(float value, float oldValue)
    {
        m_tweenFrom = oldValue;
        m_tweenTo = value;
        m_tweenTime = 0f;
        m_tweenOn = true;
        SliderRef.sliderValue = oldValue;
    }

    // back to the pool, whose inactive object hides it
    public void Die()
    {
        m_tweenOn = false;
        Unit.HpTweenEnded();
    }

    private void Update()
    {
        if (!m_tweenOn)
        {
            return;
        }

        m_tweenTime += Time.deltaTime;
        // Lerp clamps its fraction at 1, so the last frame lands exactly on m_tweenTo.
        SliderRef.sliderValue = Mathf.Lerp(m_tweenFrom, m_tweenTo, m_tweenTime / m_tweenTimeMax);
        if (m_tweenTime >= m_tweenTimeMax)
        {
            m_tweenOn = false;
            if (!IsBoss)
            {
                Unit.HpTweenEnded();
            }
        }
    }
}
