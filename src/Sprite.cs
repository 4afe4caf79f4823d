/*
 * Selects which of several SpriteAnim children plays. AnimCurrent and Mode may be set from
 * outside. Update notices a change against the last played animation and switches only once the
 * old animation has reached its last frame. SetAnimInstant switches at once, also when only the
 * mode changed or when forced. EAnim.COUNT means no animation, and the Ref properties return null
 * for it.
 */
using UnityEngine;

public class Sprite : MonoBehaviour
{
    public string SpriteName;

    // current anim from all of them
    public string AnimName;

    // set from outside
    public SpriteAnim[] AnimRefs;     

    // set from outside
    public EAnim AnimCurrent = EAnim.COUNT;

    // set from outside
    public EPlayMode Mode = EPlayMode.Forward | EPlayMode.Loop;

    // old parameters
    private EAnim m_animOld = EAnim.COUNT;
    public EPlayMode m_modeOld = EPlayMode.Backward;

    // animation properties
    public SpriteAnim AnimCurrentRef { get { return AnimCurrent < EAnim.COUNT ? AnimRefs[(int)AnimCurrent] : null; } }
    public SpriteAnim AnimOldRef { get { return m_animOld < EAnim.COUNT ? AnimRefs[(int)m_animOld] : null; } }

    public void ResetState()
    {
        m_modeOld = EPlayMode.Backward;
        m_animOld = EAnim.COUNT;
    }

    private void Update()
    {
        if (AnimCurrent != m_animOld)
        {
            // Waits while the previous animation still has frames left, e.g. at frame 2 of 6 the
            // old animation stays until its frame index reaches 5.
            if (AnimOldRef != null && AnimOldRef.CurrentFrame < (AnimOldRef.FrameRefs.Length - 1))
            {
                return;
            }

            if (m_animOld < EAnim.COUNT)
            {
                AnimOldRef.Stop();
            }
            if (AnimCurrent < EAnim.COUNT)
            {
                AnimCurrentRef.Play(Mode);
            }
            m_animOld = AnimCurrent;
        }
    }

    public void RandomizeFrame()
    {
        AnimCurrentRef.FrameRefs[AnimCurrentRef.CurrentFrame].SetActive(false);
        // Random.Range with int bounds excludes the upper bound, so any existing frame index can
        // be picked.
        AnimCurrentRef.CurrentFrame = Random.Range(0, AnimCurrentRef.FrameRefs.Length);
        AnimCurrentRef.FrameRefs[AnimCurrentRef.CurrentFrame].SetActive(true);
    }

    public void EndInOneFrame()
    {
        AnimCurrentRef.EndInOneFrame = true;
    }

    public void EndAfterCurrentLoop()
    {
        AnimCurrentRef.EndAfterCurrentLoop = true;
    }

    public void PauseAnim(bool paused = true)
    {
        AnimCurrentRef.Pause(paused);
    }

    /// <summary>
    /// Defers the switch to Update, which waits for the current animation's last frame.
    /// </summary>
    public void SetAnimWaitForEnd(EAnim newAnim, EPlayMode newMode)
    {
        Mode = newMode;
        AnimCurrent = newAnim;
    }

    public void SetAnimInstant(EAnim newAnim, EPlayMode newMode, bool force = false)
    {
        AnimCurrent = newAnim;
        Mode = newMode;

        if (force || (AnimCurrent != m_animOld || Mode != m_modeOld))
        {
            if (m_animOld < EAnim.COUNT)
            {
                AnimOldRef.Stop();
            }
            if (AnimCurrent < EAnim.COUNT)
            {
                AnimCurrentRef.Play(Mode);
            }

            m_animOld = AnimCurrent;
            m_modeOld = Mode;
        }
    }
}
