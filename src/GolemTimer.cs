/*
 * Counts down a golem's lifetime and can move the golem to another rail. ResetState sets the time
 * limit, and Update adds frame time until the limit is reached, then calls Death once. ResetState
 * must run before counting starts, because a limit still at zero is reached on the first frame.
 */
using UnityEngine;

public class GolemTimer : MonoBehaviour
{
    public UnitState State;
    public float BaseTime = 20f;

    private float m_timer;
    private float m_maxTime;
    private bool m_on = true;

    public void ResetState()
    {
        m_timer = 0f;
        // The limit is the base time plus the current improvement bonus. For example, a BaseTime
        // of 20 and a bonus of 5 give a 25-second lifetime.
        m_maxTime = BaseTime + Improvement.GolemTime.CurrentValue;
        m_on = true;
    }

    private void Update()
    {
        if (!m_on)
        {
            return;
        }

        m_timer += Time.deltaTime;
        if (m_timer >= m_maxTime)
        {
            State.Death();
            // Turning the timer off stops Death from being called again on later frames.
            m_on = false;
        }
    }

    public void TeleportGolem()
    {
        var newRail = -1;
        do
        {
            // Draws rails until one has no golem in GolemRoot on it. A match resets the choice to
            // -1 and breaks out, which forces another draw.
            var rail = UnityEngine.Random.Range(0, UnitInstance.RailNum);
            foreach (Transform golemTransform in UnitFactory.Instance.GolemRoot)
            {
                if (golemTransform.gameObject.GetComponent<UnitState>().Rail == rail)
                {
                    newRail = -1;
                    break;
                }
                newRail = rail;
            }
        } while (newRail == -1);
        State.Rail = newRail;

        transform.position = new Vector3
        {
            x = PlayerState.Instance.WallRef.RightEdge,
            y = ScreenHelper.RailYs[newRail],
            z = DepthHelper.Units - newRail * DepthHelper.UnitRail - State.Num * DepthHelper.UnitInst
        };
    }
}
