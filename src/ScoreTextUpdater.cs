/*
 * Animates a reward count-up on a results label. OnEnable reads the stage gain and prior total
 * from PlayerState, blocks back navigation and moves an input catcher. Update waits one second,
 * then eases the gain into the total on real time, so it runs while the game is paused. When the
 * count ends it unblocks back navigation; after another real second it shows the hidden sprites,
 * restores the catcher and calls the receiver's PopupsAuto. With Total set it only prints the
 * current total.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ScoreTextUpdater : MonoBehaviour {

    static readonly Color m_colBlocked = new Color(0.5f, 0.5f, 0.5f, 1f);

    public EScoreType ScoreType = EScoreType.Coins;
    public UILabel Label;

    public UISprite[] Sprite;

    /// <summary>
    /// Static and shared by every instance: while set, a running count-up jumps past its wait and
    /// duration in one frame; each OnDisable clears it.
    /// </summary>
    public static bool Instant = false;

    public BoxCollider InputCatcherRef;

    public bool Total;

    public GameGuiState ScoreEndedReciever;
    public bool Win;

    float m_curOld = -1f;

    float m_time;
    float m_timeOld;
    float m_cur;
    float m_max = -1;
    float m_sum = -1;
    bool m_wait = true;
    bool m_on;

    void OnDisable() {
        Instant = false;
    }

    void OnEnable() { 

        // The sprites stay hidden until UnlockInput shows them after the count ends.
        if (Sprite.Length > 0)
            foreach (var s in Sprite)
                s.gameObject.SetActive(false);

        if (Total) {
            UpdateValue();
        } else {
            Label.text = NumericHelper.Format(0);
            m_time = 0;
            m_cur = 0;
            m_curOld = -1f;

            m_max = -1;
            m_sum = -1;
            m_wait = true;

            m_on = true;
            m_timeOld = 0;

            GameGuiState.Instance.HardwareBackBlocked = true;

            // UnlockInput later moves the catcher back to z 0.
            if (InputCatcherRef != null)
                InputCatcherRef.transform.localPosition = new Vector3(0, 0, -400);

            switch (ScoreType) {
                case EScoreType.Xp: m_max = PlayerState.Instance.XpStage; m_sum = PlayerState.Instance.Xp; break;
                case EScoreType.Coins: m_max = PlayerState.Instance.CoinsStage; m_sum = PlayerState.Instance.Coins; break;
                case EScoreType.Yangs: m_max = PlayerState.Instance.YangsStage; m_sum = PlayerState.Instance.Yangs; break;
            }

            // Starts as total plus gain before any counting, e.g. "100 + 50".
            Label.text = NumericHelper.Format((int)m_sum) + " + " + NumericHelper.Format((int)m_max);
        }
    }

    void Update() { 

        if (Total) return;
        if (!m_on) return;

        // An m_timeOld of 0 marks the first frame, giving dt 0 so nothing is counted before the
        // start.
        if (m_timeOld == 0)
            m_timeOld = Time.realtimeSinceStartup;
        // realtimeSinceStartup ignores Time.timeScale, so the count runs even while the game is
        // paused.
        var dt = Mathf.Max(0, Time.realtimeSinceStartup - m_timeOld);

        if (Instant)
            dt = 99999;

        if (m_wait) {
            m_time += dt;
            if (m_time >= 1f) {
                m_time = 0f;
                m_wait = false;
            } else {
                return;
            }
        }

        m_time += dt;

        // Passes elapsed seconds, start 0, change m_max and a 2-second duration to the easing
        // helper.
        m_cur = Tweeners.SineEaseIn(m_time, 0, m_max, 2f);
            
        if (!Mathf.Approximately(m_cur, m_curOld)) {

            if (m_cur >= m_max) {
                m_cur = m_max;
            }
            m_curOld = m_cur;
            // Example: with sum 100, gain 50 and m_cur 20.4 this shows "120 + 29", because each
            // part is truncated to int; the "+" part drops once less than 1 remains.
            Label.text = NumericHelper.Format((int)(m_sum + m_cur));
            if ((int)(m_max - m_cur) > 0)
                Label.text += " + " + NumericHelper.Format((int)(m_max - m_cur));
        }

        if (m_cur >= m_max) {
            m_on = false;

            GameGuiState.Instance.HardwareBackBlocked = false;

            // In the Instant case input is restored at once, and the receiver's PopupsAuto is not
            // called from here.
            if (Instant) {
                UnlockInput();
            }
            else if (ScoreEndedReciever != null) {
                StartCoroutine(ScoreTweenEnded());
            }
        }

        m_timeOld = Time.realtimeSinceStartup;
    }

    void UnlockInput() {
        if (InputCatcherRef != null)
            InputCatcherRef.transform.localPosition = new Vector3(0, 0, 0);

        if (Sprite.Length > 0) {
            foreach (var s in Sprite) {
                s.GetComponent<UIButtonColor>().BaseColor = Color.white;
                s.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Waits one real second, so a zero time scale cannot stall it, then unlocks and hands Win to
    /// the receiver.
    /// </summary>
    IEnumerator ScoreTweenEnded() {

        float started = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < started + 1f)
            yield return new WaitForEndOfFrame();

        UnlockInput();

        ScoreEndedReciever.PopupsAuto(Win);

        yield break;
    }

    /// <summary>
    /// Prints the current PlayerState total for ScoreType with no animation.
    /// </summary>
    public void UpdateValue() {
        switch (ScoreType) {
            case EScoreType.Xp: Label.text = NumericHelper.Format(PlayerState.Instance.Xp); break;
            case EScoreType.Coins: Label.text = NumericHelper.Format(PlayerState.Instance.Coins); break;
            case EScoreType.Yangs: Label.text = NumericHelper.Format(PlayerState.Instance.Yangs); break;
        }
    }
}
