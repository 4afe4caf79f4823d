/*
 * Drives the game through command strings and checks which end-of-stage popups open, in what
 * order, and what each button grants or changes. Each test builds a Driver from tab-separated
 * preference lines, types commands such as click, wait, focus and show, and reads panel lists or
 * counters back out of the show output. Preferences persist across d.Restart, so several tests
 * check saved flags and totals after a restart. Queued skips the typed flow and calls
 * GameGuiState.CheckPopups and OpenNextPopup directly to list the popup queue for a given set of
 * preferences.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PopupTests
{
    /// <summary>Helper turrets that win a stage alone, and a wall that outlasts it.</summary>
    const string Strong = Driver.Returning + "TurretAiTopEnabled\tint\t1\nTurretAiBottomEnabled\tint\t1\nTurret1Damage\tfloat\t1000\n"
        + "Turret2Damage\tfloat\t1000\nWallHp\tfloat\t500\n";
    /// <summary>
    /// Starting balances of 10000 coins and 50 yin-yangs, which later totals are measured from.
    /// </summary>
    const string Rich = "ScoreCoins\tint\t10000\nScoreYangs\tint\t50\n";
    /// <summary>
    /// Long enough for an unhelped stage to fail; the first test already sees StageFailed at 59 s.
    /// </summary>
    const string Lost = "wait 62";
    static readonly string[] Battle = { "click UiButton Splash", "click UiButton Battle" };

    /// <summary>
    /// Builds one preference line as key, type and value separated by tabs, e.g. Int("PopupCnt", 7)
    /// gives "PopupCnt\tint\t7\n".
    /// </summary>
    static string Int(string key, int value)
    {
        return key + "\tint\t" + value + "\n";
    }

    /// <summary>The open panels after typing the commands.</summary>
    static string Panels(Driver d, params string[] commands)
    {
        d.Type(commands);
        string s = d.Type("show");
        // 8 is the length of "panels: ", so i points at the first panel name and the slice runs to
        // the end of that line, giving the comma-separated names in open order.
        int i = s.IndexOf("panels: ") + 8;
        return s.Substring(i, s.IndexOf('\n', i) - i);
    }

    [Fact]
    public void PopupsOpenOneAfterAnotherWhenTheCountEndsAndReplayWaitsForThem()
    {
        // With PopupCnt 7 and RatedCnt 2 at stage 5, a loss queues the free-coins, rate and
        // Facebook popups in that order.
        using (var d = new Driver(Driver.Returning + Int("StageToLoad", 5) + Int("PopupCnt", 7) + Int("RatedCnt", 2)))
        {
            d.Type(Battle);
            Assert.Equal("Panel HUD, Panel StageFailed", Panels(d, "wait 59"));
            // Replay is clicked while popups are pending, so the stage does not restart; one
            // second later the first popup is open over StageFailed.
            Assert.Equal("Panel HUD, Panel StageFailed, Panel PopFreeCoins", Panels(d, "wait 3", "click UiButton Replay", "wait 1"));
            Assert.Equal("Panel HUD, Panel StageFailed, Panel Rate", Panels(d, "click UiButton FreeCoins NotNow"));
            Assert.Equal("Panel HUD, Panel StageFailed, Panel PopFacebook", Panels(d, "click UiButton Rate NotNow"));
            // The held replay runs only after the last popup is dismissed, reloading level 5 with
            // a full wall.
            Assert.Equal("Panel HUD", Panels(d, "click UiButton Facebook NotNow", "wait 0.1"));
            Assert.Contains("level: 5, wall HP: 100/100", d.Type("show"));
        }
    }

    [Fact]
    public void NotNowOnTheLastPopupLeavesNoneOpenAndNextWorks()
    {
        // PopupCnt 13 on a win at stage 6 queues only the Twitter popup.
        using (var d = new Driver(Strong + Rich + Int("StageToLoad", 6) + Int("PopupCnt", 13)))
        {
            d.Type(Battle);
            Assert.Equal("Panel HUD, Panel StageComplete, Panel PopTwitter", Panels(d, "wait 14"));
            Assert.Equal("Panel HUD, Panel StageComplete", Panels(d, "click UiButton Twitter NotNow"));
            // Next still loads level 7 after the last popup closed with no successor.
            Assert.Contains("level: 7", d.Type("click UiButton Next", "wait 0.1", "show"));
        }
    }

    [Fact]
    public void YesOnRateFacebookAndTwitterOpensTheLinkAndGrantsTheBonusOnce()
    {
        using (var d = new Driver(Driver.Returning + Rich + Int("StageToLoad", 5) + Int("PopupCnt", 7) + Int("RatedCnt", 2)))
        {
            d.Type(Battle);
            d.Type(Lost);
            // Rate Yes opens the store link; the 50 yin-yang bonus appears between 4.9 and 5.1 s
            // later, as PopEarned over the next popup.
            Assert.Contains("[OpenURL] market://", d.Type("click UiButton Rate Yes"));
            Assert.Equal("Panel HUD, Panel StageFailed, Panel PopFacebook", Panels(d, "wait 4.9"));
            string s = d.Type("wait 0.2", "show");
            Assert.Contains("panels: Panel HUD, Panel StageFailed, Panel PopFacebook, Panel PopEarned", s);
            // 50 from Rich plus the 50 granted, with 2 more that the test expects from the lost
            // stage.
            Assert.Contains("yin-yangs: 102", s);
            Assert.Contains("Label Earned: You've just earned | 50 Yin-Yangs.", s);
            Assert.Contains("[OpenURL] https://www.facebook.com/", d.Type("click UiButton Earned Ok", "click UiButton Facebook Yes"));
            // Leaving and regaining focus grants the Facebook bonus after only 2 s. 15400 is 10000
            // from Rich, 5000 granted and 400 from the stage; the same 400 appears alone in the
            // free-coins test.
            s = d.Type("focus off", "wait 2", "focus on", "show");
            Assert.Contains("coins: 15400", s);
            Assert.Contains("Label Earned: You've just earned | 5000 Free Coins.", s);
            Assert.Equal("Panel HUD, Panel StageFailed", Panels(d, "click UiButton Earned Ok"));
            // After restart the rate and Facebook opened flags read 1, the Twitter flag stays 0,
            // and the coin total has persisted.
            d.Restart();
            Assert.Equal(new[] { 1, 1, 0, 15400 }, new[] { PlayerPrefs.GetInt(Popups.RateOpenedKey), PlayerPrefs.GetInt(Popups.FacebookOpenedKey),
                PlayerPrefs.GetInt(Popups.TwitterOpenedKey), PlayerState.Instance.Coins });
        }
        // Without RatedCnt, PopupCnt 13 on a loss at stage 5 queues the Twitter popup, and its Yes
        // grants 5000 coins the same way.
        using (var d = new Driver(Driver.Returning + Rich + Int("StageToLoad", 5) + Int("PopupCnt", 13)))
        {
            d.Type(Battle);
            d.Type(Lost);
            Assert.Contains("[OpenURL] https://twitter.com/", d.Type("click UiButton Twitter Yes"));
            Assert.Contains("Label Earned: You've just earned | 5000 Free Coins.", d.Type("focus off", "wait 2", "focus on", "show"));
        }
    }

    [Fact]
    public void YesOnFreeCoinsOpensItsPanelWhoseLinkGrantsOnceAndBackOpensTheNextPopup()
    {
        // No PopupCnt here, so the loss queues the free-coins popup and then the rate popup.
        using (var d = new Driver(Driver.Returning + Int("StageToLoad", 5) + Int("RatedCnt", 2)))
        {
            d.Type(Battle);
            d.Type(Lost);
            // Yes replaces the popup with the full FreeCoins panel instead of moving on through
            // the queue.
            Assert.Equal("Panel HUD, Panel StageFailed, Panel FreeCoins", Panels(d, "click UiButton FreeCoins Yes"));
            Assert.Contains("[OpenURL] https://www.facebook.com/", d.Type("click UiButton Free Like"));
            string s = d.Type("wait 5.1", "show");
            Assert.Contains("panels: Panel HUD, Panel StageFailed, Panel FreeCoins, Panel PopEarned", s);
            // 5000 granted plus 400 from the lost stage.
            Assert.Contains("Total Coins: 5,400", s);
            Assert.Equal("Panel HUD, Panel StageFailed, Panel FreeCoins", Panels(d, "click UiButton Earned Ok"));
            // The link that already paid out can no longer be tapped.
            Assert.Null(Program.Tappable("UiButton Free Like"));
            // Back on the free-coins panel opens the next queued popup.
            Assert.Equal("Panel HUD, Panel StageFailed, Panel Rate", Panels(d, "click UiButton Free Back"));
            // a later bonus does not bring the closed free-coins panel back
            Assert.Equal("Panel HUD, Panel StageFailed", Panels(d, "click UiButton Rate Yes", "wait 5.1", "click UiButton Earned Ok"));
        }
    }

    [Fact]
    public void YesOnAdFreeReturnsToTheMenuWithGetMoreOpen()
    {
        // PopupCnt 10 on a loss queues the ad-free popup.
        using (var d = new Driver(Driver.Returning + Rich + Int("StageToLoad", 5) + Int("PopupCnt", 10)))
        {
            d.Type(Battle);
            d.Type(Lost);
            string s = d.Type("click UiButton Adfree Yes", "show");
            Assert.Contains("scene: MainMenu\npanels: Panel Back, Panel GetMore", s);
            // The key reads 0 once the menu has opened with GetMore showing.
            Assert.Equal(0, PlayerPrefs.GetInt(Popups.GotoTreasuryKey));
        }
    }

    [Fact]
    public void ShareOpensItsPanelAndEachLinkOpensAndReturns()
    {
        using (var d = new Driver(Strong + Rich + Int("StageToLoad", 4)))
        {
            d.Type(Battle);
            d.Type("wait 14");
            // Pairs of button suffix and expected link prefix, read two at a time.
            string[] links = { "Facebook", "https://www.facebook.com/", "Google", "https://plus.google.com/", "Twitter", "https://twitter.com/" };
            for (int i = 0; i < links.Length; i += 2)
            {
                Assert.Equal("Panel HUD, Panel Share", Panels(d, "click UiButton Share"));
                Assert.Contains("[OpenURL] " + links[i + 1], d.Type("click UiButton Share " + links[i]));
                // Each share link grants a bonus about 5 s later, shown over StageComplete with
                // the Share panel closed.
                Assert.Equal("Panel HUD, Panel StageComplete, Panel PopEarned", Panels(d, "wait 5.1"));
                d.Type("click UiButton Earned Ok");
            }
            // Once its link has been used, the Twitter share button is no longer tappable, so
            // Driver reports nothing to tap.
            Assert.Contains("nothing to tap named 'UiButton Share Twitter'", d.Type("click UiButton Share", "click UiButton Share Twitter", "wait 5.1"));
            Assert.Equal("Panel HUD, Panel StageComplete", Panels(d, "click UiButton Share Back"));
            // 26020 is the 10000 from Rich plus the three share grants and the stage reward.
            Assert.Contains("coins: 26020", d.Type("show"));
        }
    }

    [Fact]
    public void ComicPopupWaitsBeforeNextAndItsComicReturnsToTheBattle()
    {
        using (var d = new Driver(Strong + Int("StageToLoad", 2)))
        {
            d.Type(Battle);
            // Next at stage 2 is held while the free-coins popup opens.
            Assert.Equal("Panel HUD, Panel StageComplete, Panel PopFreeCoins", Panels(d, "wait 12", "click UiButton Next", "wait 1"));
            // The comic popup opens one second after the previous popup is dismissed.
            Assert.Equal("Panel HUD, Panel StageComplete, Panel PopComic", Panels(d, "click UiButton FreeCoins NotNow", "wait 1"));
            Assert.Contains("scene: Comic\npanels: Panel ComicIntro", d.Type("click UiButton Comic Yes", "show"));
            // Closing the comic returns to the battle at level 3, so the held Next took effect.
            Assert.Contains("scene: GameView\npanels: Panel HUD", d.Type("click UiButton ComicClose", "show"));
            Assert.Contains("level: 3", d.Type("show"));
            Assert.Equal(1, PlayerPrefs.GetInt(Popups.ComicOpenedKey));
        }
    }

    [Fact]
    public void EndOfTheEndlessLevelOpensTheOutroOnceThenTheEndlessPopupOnce()
    {
        // Both exits from the winning screen must reach the outro.
        foreach (string leave in new[] { "Next", "Menu" })
        {
            // DalmevanShown is set so the promotion panel counts as seen.
            using (var d = new Driver(Strong + Rich + Int("StageToLoad", 99) + Int("DalmevanShown", 10)))
            {
                d.Type(Battle);
                d.Type("wait 26");
                // Winning stage 99 moves StageToLoad to 100 and sets the outro and
                // endless-completed flags before any button is pressed.
                Assert.Equal(new[] { 100, 1, 1 }, new[] { PlayerPrefs.GetInt(PlayerState.StageToLoadKey), PlayerPrefs.GetInt(ComicBook.OpenOutroKey),
                    PlayerPrefs.GetInt(PlayerState.EndlessCompletedKey) });
                Assert.Contains("scene: Comic\npanels: Panel ComicOutro", d.Type("click UiButton " + leave, "show"));
                Assert.Contains("scene: MainMenu", d.Type("click UiButton ComicClose", "show"));
                // PopEndless opens alone on the menu 1.5 s after the comic closes.
                Assert.Equal("Panel PopEndless", Panels(d, "wait 1.5"));
                Assert.Equal("Panel Back, Panel HelpButton, Panel Main", Panels(d, "click UiButton EndlessOk"));
                d.Restart();
                // After restart neither the outro nor PopEndless opens again.
                Assert.Equal("Panel Back, Panel HelpButton, Panel Main", Panels(d, "click UiButton Splash", "wait 2"));
                // Level 100 is then won like any other stage, and Next moves on to 101.
                Assert.Contains("scene: GameView", d.Type("click UiButton Battle", "wait 30", "click UiButton Next", "wait 0.1", "show"));
                Assert.Equal(101, LevelManager.Instance.CurrentLevelNum);
            }
        }
    }

    /// <summary>The popups CheckPopups queues at the end of a stage, in the order they open.</summary>
    static string Queued(string prefs, bool won)
    {
        // Each call makes its own Driver, so the cases share no state.
        using (var d = new Driver(Driver.Returning + prefs))
        {
            d.Type(Battle);
            d.Type("wait 2");
            GameGuiState gui = GameGuiState.Instance;
            var opened = new List<string>();
            // When CheckPopups returns false, nothing is opened and the result is an empty string.
            if (gui.CheckPopups(won))
            {
                // Opens each queued popup, records its name and closes it instantly. The loop
                // stops when OpenNextPopup leaves PanelActive inactive, which here marks the end
                // of the queue.
                for (gui.OpenNextPopup(); gui.PanelActive.gameObject.activeSelf; gui.OpenNextPopup())
                {
                    opened.Add(gui.PanelActive.name);
                    gui.ClosePanelInstant(gui.PanelActive);
                }
            }
            return string.Join(", ", opened);
        }
    }

    [Fact]
    public void EachPopupIsQueuedAtItsCounterOrStageUnlessAlreadyTaken()
    {
        // A won stage 3 queues free coins then the comic; a win with only the score prefs queues
        // free coins alone.
        Assert.Equal("Panel PopFreeCoins, Panel PopComic", Queued(Int("StageToLoad", 3), true));
        Assert.Equal("Panel PopFreeCoins", Queued(Int("ScoreCoins", 3000) + Int("ScoreYangs", 4), true));
        // On a loss at stage 5 with RatedCnt 2 and PopupCnt 7, the rate and Facebook popups are
        // queued; a win at RatedCnt 37 and PopupCnt 31 queues the comic and Twitter popups.
        Assert.Equal("Panel Rate, Panel PopFacebook", Queued(Rich + Int("StageToLoad", 5) + Int("RatedCnt", 2) + Int("PopupCnt", 7), false));
        Assert.Equal("Panel PopComic, Panel PopTwitter", Queued(Rich + Int("StageToLoad", 5) + Int("RatedCnt", 37) + Int("PopupCnt", 31), true));
        Assert.Equal("Panel PopAdfree", Queued(Rich + Int("PopupCnt", 22), true));
        // a failure before stage 3 does not count toward the rate popup
        Assert.Equal("", Queued(Rich + Int("StageToLoad", 2) + Int("RatedCnt", 2), false));
        // Saved PopComic and PopRated flags suppress their popups even at stage and counter values
        // that would queue them.
        Assert.Equal("", Queued(Rich + Int("StageToLoad", 3) + Int("PopComic", 1) + Int("RatedCnt", 16) + Int("PopRated", 1), true));
        // dupad set to 1 suppresses the ad-free popup, and a saved PopFacebook flag suppresses the
        // Facebook popup.
        Assert.Equal("", Queued(Rich + Int("PopupCnt", 10) + Int("dupad", 1), true));
        Assert.Equal("", Queued(Rich + Int("PopupCnt", 25) + Int("PopFacebook", 1), true));
    }

    [Fact]
    public void AnEndlessLevelEndsOnlyWhenTheStageClimbsToAHundred()
    {
        using (var d = new Driver(Driver.Returning + Int("StageToLoad", 99)))
        {
            PlayerState p = PlayerState.Instance;
            var completed = new List<bool>();
            // Trace: 99 to 100 gives true, 101 and 199 give false, 200 gives true, then 150 and
            // the drop back to 100 both give false.
            foreach (int stage in new[] { 100, 101, 199, 200, 150, 100 })
            {
                p.StageToLoad = stage;
                completed.Add(p.GameCompleted);
            }
            Assert.Equal(new[] { true, false, false, true, false, false }, completed);
        }
    }
}
