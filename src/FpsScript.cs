/*
 * Shows an on-screen frame-rate readout with the stage and difficulty, refreshed every
 * updateInterval seconds. Update sums the per-frame rates, and each interval prints that
 * interval's mean and the running mean. The same text is copied to a second text that is drawn in
 * black.
 */
using System.Linq;
using UnityEngine;

class FpsScript :
    MonoBehaviour
{
    public GUIText Text;
    public GUIText TextBevel;
    public float updateInterval = 0.5f;
    private float accum = 0;
    private int frames = 0;
    private float accumTotal = 0;
    private float framesTotal = 0;
    private float timeleft;
    string m_level;
    public float PosX;
    public float PosY;

    void Start()
    {
        timeleft = updateInterval;
        bool isOn = true;
        Text.enabled = isOn;
        TextBevel.enabled = isOn;
        if (!isOn)
            return;
        Text.material.color = Color.white;
        TextBevel.material.color = Color.black;

        m_level = string.Format("{0} ({1})", PlayerState.Instance.StageToLoad, PlayerState.Instance.Difficulty);
    }

    public float GetAverageFPS() {
        // Before the first interval ends both totals are 0, so this float division gives NaN.
        return accumTotal / framesTotal;
    }

    void Update()
    {
        // Skips paused frames, so a zero time scale adds nothing to the averages.
        if (Time.timeScale == 0.0f)
            return;

        // Add delta time as fraction of a second
        timeleft -= Time.deltaTime;

        // Add time scale for accumulation (when it's low, it results in lower fps)
        accum += Time.timeScale / Mathf.Max(Time.deltaTime, 0.001f);

        ++frames;

        // Update number
        if (timeleft <= 0.0)
        {
            // Example: 30 frames at 60 fps add about 1800 to accum, so the interval shows 60; the
            // totals keep a frame-weighted mean over all finished intervals.
            accumTotal += accum;
            framesTotal += frames;

            if (Text.enabled) {
                Text.text = string.Format("Level: {0}\n{1:0.##} ({2:0.##})", m_level, accum / frames, accumTotal / framesTotal);
                TextBevel.text = Text.text;
            }
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
