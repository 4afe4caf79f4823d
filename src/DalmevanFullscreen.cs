/*
 * Check returns true when the next stage's block of ten is higher than the block stored in
 * PlayerPrefs, and Save stores that block, so callers check first and save after acting.
 */
using UnityEngine;

class DalmevanFullscreen :
    MonoBehaviour {

    public static readonly string DalmevanShownKey = "DalmevanShown";

    public static bool Check() {
        var stage = PlayerState.Instance.StageToLoad + 1;
        if (RoundTo10(stage) > PlayerPrefs.GetInt(DalmevanShownKey, 0))
            return true;
        return false;
    }

    public static void Save() {
        var stage = PlayerState.Instance.StageToLoad + 1;
        PlayerPrefs.SetInt(DalmevanShownKey, RoundTo10(stage));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Floors n/10, so stages 1 to 9 give 0 and never pass the default; StageToLoad 19 gives stage
    /// 20 and block 2, and Check stays false for that block once Save has stored 2.
    /// </summary>
    private static int RoundTo10(int n) {
        return Mathf.FloorToInt(n / 10f);
    }

}
