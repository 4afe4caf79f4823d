/*
 * Animates an NGUI slider toward a target value, optionally on real time, and can blink a
 * background when the target is low. Set starts a plain tween. SetOverflow accepts a target above
 * 1: when the slider fills, it wraps back to 0 once and calls a callback. Update drives both and
 * stops when the slider value approximately equals the target.
 */
using System;
using System.Linq;
using UnityEngine;

public class SliderTweener : MonoBehaviour {
    public UISlider SliderRef;
    public float TweenSpeed = 3f;

    public bool IgnoreTimeScale;

    float m_tweenFrom = -1f;
    float m_tweenTo = -1f;
    float m_tweenTime = -1f;

    float m_timeOld = 0;

    bool m_tweenOn;

    bool m_over;
    bool m_stayOnMax;

    Action OnOverFlow;

    public UISprite BlinkingBackground;
    bool m_tweenBackColor;
    Color m_backColorFrom = Color.green;
    Color m_backColorTo = Color.black;

    void Update() {

        if (m_tweenBackColor) {
            // Blinking follows the scaled Time.time even when IgnoreTimeScale is set; PingPong at
            // speed 3 over a range of 1 gives a cycle of about 0.67 seconds.
            BlinkingBackground.color = Color.Lerp(m_backColorFrom, m_backColorTo, Mathf.PingPong(Time.time * 3, 1));
        }

        if (m_tweenOn) { 
            // The value is set before the time advances, so the first frame shows the start value;
            // Lerp clamps time to 0..1, so a TweenSpeed of 3 finishes in about a third of a
            // second.
            SliderRef.sliderValue = Mathf.Lerp(m_tweenFrom, m_tweenTo, m_tweenTime);

            if (IgnoreTimeScale) {
                // A zero m_timeOld marks the first frame of a tween, giving dt 0.
                if (m_timeOld == 0)
                    m_timeOld = Time.realtimeSinceStartup;
                var dt = Mathf.Max(0, Time.realtimeSinceStartup - m_timeOld);
                m_tweenTime += TweenSpeed * dt;
            } else {
                m_tweenTime += TweenSpeed * Time.deltaTime;
            }

            if (m_over && Mathf.Approximately(SliderRef.sliderValue, 1f)) {

                if (!m_stayOnMax) {
                    // Example: from 0.6, SetOverflow(1.3) fills the slider, then restarts from 0
                    // toward 0.3; m_over is cleared, so it wraps only once.
                    SliderRef.sliderValue = 0f;
                    m_tweenFrom = 0f;
                    m_tweenTo -= 1f;
                    m_tweenTime = 0f;
                    m_over = false;
                } else {
                    // With stayOnMax the target drops to 1, so the slider stays full and the tween
                    // ends.
                    m_tweenTo = 1f;
                    m_over = false;
                }

                if (OnOverFlow != null) {
                    OnOverFlow();
                }

            }

            if (Mathf.Approximately(SliderRef.sliderValue, m_tweenTo)) {
                // Resetting m_timeOld makes the next tween start its real-time delta from zero.
                m_timeOld = 0f;
                m_tweenOn = false;
                return;
            }

            m_timeOld = Time.realtimeSinceStartup;
        }
    }

    public void Set(float to) {
        m_timeOld = 0f;
        m_over = false;

        m_tweenFrom = SliderRef.sliderValue;
        m_tweenTo = to;
        m_tweenTime = 0f;
        m_tweenOn = true;

        if (BlinkingBackground != null) {
            // Green marks the color as not yet captured: the first call with a background captures
            // its color, and the blink partner is that color at alpha 0.75.
            if (m_backColorFrom == Color.green) {
                m_backColorFrom = BlinkingBackground.color;
                m_backColorTo = new Color(BlinkingBackground.color.r, BlinkingBackground.color.g, BlinkingBackground.color.b, 0.75f);
            }

            // Targets at or below 0.33 start blinking; a higher target restores the captured color
            // and stops it.
            if (to <= 0.33f) {
                m_tweenBackColor = true;
            } else if (m_tweenBackColor) {
                BlinkingBackground.color = m_backColorFrom;
                m_tweenBackColor = false;
            }
        }
    }

    public void SetOverflow(float to, Action onOverflow = null, bool stayOnMax = false) {
        m_timeOld = 0f;
        m_over = true;

        m_tweenFrom = SliderRef.sliderValue;
        m_tweenTo = to;
        m_tweenTime = 0f;
        m_tweenOn = true;

        m_stayOnMax = stayOnMax;

        // SetOverflow leaves the blinking state as it was.
        OnOverFlow = onOverflow;
    }
}
