/*
 * Each time it is enabled, fills a label, and optionally a header, with one line from a text
 * asset. The line is chosen at random or in a rotation saved across sessions. It can first fit the
 * label width to the screen, either once or on every enable.
 */
using UnityEngine;

public class RandomText : MonoBehaviour {

    public UILabel LabelRef;
    public TextAsset TextFile;
    public UILabel HeaderRef;
    public bool Ordered;
    public bool Test;
    public bool OnlyOnce = true;
    public bool Width = true;

    bool m_once = true;

    void OnEnable() {
        string[] lines = TextFile.text.Split('\r');
        
        if (!OnlyOnce || m_once) {
            var root = NGUITools.FindInParents<UIRoot>(gameObject);
            if (Width) {
                float aspect = (float)Screen.width / (float)Screen.height;
                // Converts the screen width to UIRoot units: an activeHeight of 720 at 1920x1080
                // gives 1280, so the label gets a width of 960.
                float lineWidth = Mathf.Ceil(root.activeHeight * aspect);
                LabelRef.lineWidth = (int)(lineWidth * 0.75f);
            }
            if (OnlyOnce)
                m_once = false;
        }

        var res = "DUPA";

        if (Ordered) {
            int i = PlayerPrefs.GetInt(TextFile.name, 0);
            // Mathf.Repeat wraps the saved counter, which is keyed by the asset name: counter 4
            // with 3 lines picks lines[1] and saves 5.
            res = lines[(int)Mathf.Repeat(i, lines.Length)];
            i++;
            PlayerPrefs.SetInt(TextFile.name, i);
            PlayerPrefs.Save();
        }
        else
            res = lines[Random.Range(0, lines.Length)];

        if (HeaderRef != null) {
            // With a header, each line needs an '@': the text before it goes to the header and the
            // text after it to the label.
            var sps = res.Split('@');
            HeaderRef.text = sps[0];
            res = sps[1];
        }

        LabelRef.text = res;
    }

}
