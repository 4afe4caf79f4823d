/*
 * Creates a throwaway GameObject whose coroutine waits for the player to come back from an
 * external page and then grants a reward. The coroutine always waits 2 seconds of real time first,
 * then optionally waits for the focus flag that the pause and focus handlers toggle. It then
 * refreshes FreeCoinsEnabler, hands the key and amounts to Popups.EarnBonus, and destroys its own
 * object.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// Utility waiting for particular external service
/// </summary>
class WaitingForExternalService : MonoBehaviour
{
    bool m_focused;
    string m_status;

    public static void Spawn(string label, string keyEarned, int yangs, int coins, bool checkFocus = true)
    {
        // Enable the script.
        GameObject obj = new GameObject("...WaitingFor" + label, typeof(WaitingForExternalService));
        WaitingForExternalService rate = obj.GetComponent<WaitingForExternalService>();
        // The coroutine runs on the new object's component, so destroying that object ends it.
        rate.StartCoroutine(rate.PostRate(keyEarned, yangs, coins, checkFocus));
    }

    void OnApplicationPause()
    {
        m_focused = false;
    }

    void OnApplicationFocus()
    {
        m_focused = true;
    }

    void OnGUI()
    {
        if (m_status != null)
            GUILayout.Label(m_status);
    }

    IEnumerator PostRate(string keyEarned, int yangs, int coins, bool checkFocus)
    {
        float started = Time.realtimeSinceStartup;
        // Cleared here so that only a focus event arriving after the spawn counts.
        m_focused = false;

        m_status = "wait time";
        while (Time.realtimeSinceStartup < started + 2.0f) // 2 seconds for safety
            yield return new WaitForEndOfFrame();

        m_status = "wait for focus";
        if (checkFocus)
        {
            // Both deadlines are measured from the same start time, so focus is awaited for at
            // most about 3 more seconds after the fixed 2.
            while (!m_focused && Time.realtimeSinceStartup < started + 5.0f) // 5 seconds = no focus after market/facebook
                yield return new WaitForEndOfFrame();
        }

        m_status = "post focus";
        if (FreeCoinsEnabler.Instance != null)
            FreeCoinsEnabler.Instance.UpdateBlocked();

        // Runs even when focus never returns within the deadline.
        Popups.EarnBonus(keyEarned, yangs, coins);

        DestroyImmediate(gameObject);
        m_status = "done";
        yield break;
    }
}
