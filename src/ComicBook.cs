/*
 * Shows the comic's intro or outro page and leaves the scene when closed. Start picks the outro
 * when the OpenOutroKey flag is set, marks the outro shown and clears the flag, saving prefs
 * before showing the page. Close goes to the game view once if GotoBattleAfterComicKey is set,
 * clearing it; otherwise it opens the main menu.
 */
using UnityEngine;

public class ComicBook : MonoBehaviour
{
    public static readonly string OpenOutroKey = "ComicOpenOutro";
    public static readonly string OutroShownKey = "ComicOutroShown";

    public GameObject IntroRef;
    public GameObject OutroRef;

    void Start()
    {
        bool outro = PlayerPrefsAdv.GetBool(OpenOutroKey);
        PlayerPrefsAdv.SetBool(Popups.ComicOpenedKey, true);
        if (outro)
        {
            PlayerPrefsAdv.SetBool(OutroShownKey, true);
            PlayerPrefsAdv.SetBool(OpenOutroKey, false);
        }
        PlayerPrefs.Save();

        IntroRef.SetActive(!outro);
        OutroRef.SetActive(outro);
    }

    public void Close(GameObject sender)
    {
        if (PlayerPrefsAdv.GetBool(Popups.GotoBattleAfterComicKey))
        {
            PlayerPrefsAdv.SetBool(Popups.GotoBattleAfterComicKey, false);
            PlayerPrefs.Save();
            SceneHelper.Load(SceneHelper.GameView);
        }
        else
        {
            SceneHelper.Load(SceneHelper.MainMenu);
        }
    }
}
