using UnityEngine;
using System;

public class Popups : MonoBehaviour
{
    public readonly static String FacebookOpenedKey = "PopFacebook";
    public readonly static String TwitterOpenedKey = "PopTwitter";
    public readonly static String GoogleOpenedKey = "PopGoogle";
    public readonly static String ComicOpenedKey = "PopComic";
    public readonly static String RateOpenedKey = "PopRated";
    public readonly static String RateCounterKey = "RatedCnt";
    public readonly static String StagePopupKey = "PopupCnt";
    public readonly static String GotoBattleAfterComicKey = "PopupComicGoto";
    public readonly static String EarnComicKey = "PopComicEarn";
    public readonly static String GotoTreasuryKey = "PopupTreasuryGoto";
    public readonly static String ParentalOpenedKey = "PopupParental";
    public readonly static String PopEndlessShownKey = "PopEndlessShown";

    public static void EarnBonus(String earnedKey, int yangs, int coins)
    {
        if (earnedKey != null)
        {
            PlayerPrefsAdv.SetBool(earnedKey, true);
            PlayerPrefs.Save();
        }

        if (yangs > 0 || coins > 0)
        {
            // Cancel Yins and XP from the round
            PlayerState.Instance.YangsStage = 0;
            PlayerState.Instance.XpStage = 0;
            PlayerState.Instance.CoinsStage = 0;

            // Give extra Yins or Coins to player
            PlayerState.Instance.Yangs += yangs;
            PlayerState.Instance.Coins += coins;
            PlayerState.Instance.SaveScore(false, false);

            // Spawn earned fx
            if (MenuGuiState.Instance != null)
            {
                MenuGuiState.Instance.UpdateScore();
                MenuGuiState.Instance.GotoEarnedCoins(yangs, coins);
            }

            if (GameGuiState.Instance != null)
            {
                GameGuiState.Instance.ShowEarned(yangs, coins);
            }
        }
    }

    public static String GetEarnedText(int yangs, int coins)
    {
        string text = "You've just earned";

        if (coins > 0)
        {
            //yang is either 0 or >50, coin is the same, there is no scenario where is both. For consistency reason we put coin before yang.
            text += String.Format("\n{0} Free Coins", coins);
        }

        if ((coins > 0) && (yangs > 0))
        {
            text += "\nand";
        }

        if (yangs > 0)
        {
            //yang is either 0 or >50, coin is the same, there is no scenario where is both. For consistency reason we put coin before yang.
            text += String.Format("\n{0} Yin-Yangs", yangs);
        }

        text += ".";

        return text;
    }
}
