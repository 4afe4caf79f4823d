/*
 * Plays a frame animation by activating one child GameObject per frame at a fixed rate. Play
 * resets the frame counter and flags and starts the timer. Update advances one frame each time the
 * accumulated time reaches the per-frame delta and wraps on looping modes. On one-shot modes it
 * holds the last frame for one more step, then hides it and stops. OnAnimEnded is raised after a
 * step that shows a new frame when EndInOneFrame is set, at a loop wrap when either end flag is
 * set, and when a one-shot reaches its end.
 */
using UnityEngine;

public class SpriteAnim : MonoBehaviour
{
    // animation manager 
    public Sprite SpriteRef;

    // holds objects representing Animation "sheet" (texture atlas)
    public GameObject[] FrameRefs;

    // animation player speed in frames per seconds
    private float m_fps;

    // frame timer helpers
    private bool m_on;
    private bool m_paused;
    private float m_delta;
    private EPlayMode m_mode;
    private float m_frameTimer;
    private bool m_onceEnded;

    public int CurrentFrame;

    public bool EndInOneFrame;

    public bool EndAfterCurrentLoop = true;

    public GameEvent OnAnimEnded;

    public bool SpellBuffHacked;


    public float Fps
    {
        get { return m_fps; }

        set
        {
            m_fps = value;
            // Setting Fps to zero makes the delta infinite, so frames never advance.
            m_delta = 1.0f / value;
        }
    }

    // Delta in seconds that normally affects frame animation speed 
    public float Delta 
    {
        get { return m_delta; }
    }

    public void Play(EPlayMode mode)
    {
        m_on = false;

        gameObject.SetActive(true);

        m_mode = mode;

        CurrentFrame = 0;
        FrameRefs[0].SetActive(true);

        m_paused = false;
        m_onceEnded = false;

        EndInOneFrame = false;
        // Play clears both end flags, so callers must set them after Play, not before.
        EndAfterCurrentLoop = false;

        m_frameTimer = 0.0f;

        m_on = true;
    }

    public void Pause(bool paused)
    {
        m_paused = paused;
    }

    public void Stop()
    {
        // kill kids
        for (int i = 0; i < transform.childCount; ++i)
        {
            gameObject.SetActiveRecursively(false);
        }

        m_on = false;
    }

    private void Update()
    {
        if (m_on == false)
        {
            return;
        }

        if (m_paused == true)
        {
            return;
        }

        // Time beyond the delta is discarded on each step, so playback speed also depends on the
        // game's frame rate.
        if (m_frameTimer < m_delta)
        {
            m_frameTimer += Time.deltaTime;
        }
        else
        {
            m_frameTimer = 0.0f;

            // One-shot animations land here one step after reaching the end; the last frame is
            // hidden and playback stops.
            if (m_onceEnded)
            {
                FrameRefs[FrameRefs.Length - 1].SetActive(false);
                m_onceEnded = false;
                m_on = false;
                return;
            }

            if (CurrentFrame >= 0)
            {
                FrameRefs[CurrentFrame].SetActive(false);
            }

            ++CurrentFrame;
            if (CurrentFrame < FrameRefs.Length)
            {
                FrameRefs[CurrentFrame].SetActive(true);
                
                if (EndInOneFrame)
                {
                    if (OnAnimEnded != null)
                    {
                        OnAnimEnded.Invoke(this);
                    }
                }
            }
            else if ((m_mode & EPlayMode.Loop) > 0)
            {
                FrameRefs[0].SetActive(true);
                CurrentFrame = 0;

                if ((EndInOneFrame == true || EndAfterCurrentLoop == true)
                    && OnAnimEnded != null)
                {
                    OnAnimEnded.Invoke(this);
                }
            }
            else
            {
                FrameRefs[FrameRefs.Length - 1].SetActive(true);
                m_onceEnded = true;

                if (OnAnimEnded != null)
                {
                    OnAnimEnded.Invoke(this);
                }
            }
        }
    }
}
