/*
 * Covers the shop, the free-coin offers and the ads reachable from the main menu. Paid purchases
 * are simulated by dispatching a consumed-product event straight to the purchase manager
 * singleton, while unpaid clicks go through the normal flow and fail. Other tests drive links,
 * focus changes and the offer-wall plugin, then restart the Driver to check that grants and owned
 * items were saved.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static void Consumed(string sku)
    {
        // Sends on_product_consumed with an Ok BillingResult for the sku, so no button press or
        // waiting panel is involved.
        Singletone<AndroidInAppPurchaseManager>.instance.dispatch("on_product_consumed", new BillingResult(BillingResult.Ok, "ok", new GooglePurchaseTemplate(sku)));
    }

    [Fact]
    public void UnpaidPurchasesFailGrantNothingAndBackWorks()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type("click UiButton Splash", "click UiButton More");
            // Four buy clicks, each followed by 1.5 s for the store attempt to fail.
            string s = d.Type("click UiButton BuyCoins", "wait 1.5", "click UiButton BuyYangs", "wait 1.5", "click UiButton BuyAdFree", "wait 1.5", "click UiButton BuyMulti", "wait 1.5", "show");
            // Splitting on the message gives one more piece than there are matches, so this counts
            // exactly four failures.
            Assert.Equal(4, s.Split("[Error] DEFENDER-IAB: Product Purchase Failed").Length - 1);
            Assert.Contains("panels: Panel Back, Panel GetMore\ncoins: 0, yin-yangs: 0", s);
            // A failed purchase leaves the ad-free button available.
            Assert.NotNull(Program.Tappable("UiButton BuyAdFree"));
            Assert.Contains("panels: Panel Back, Panel HelpButton, Panel Main", d.Type("click UiButton Back", "show"));
        }
    }

    [Fact]
    public void DispatchedPurchasesGrantTheirProductsSavedAndHideOwnedOnes()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type("click UiButton Splash", "click UiButton More");
            Consumed("coins.pack");
            Consumed("yangs.pack");
            // One coins pack gives 20,000 coins and one yangs pack gives 100.
            Assert.Contains("Coins: 20,000\nYangs: 100", d.Type("show"));
            Consumed("ads.free");
            Consumed("multi.x2");
            // Owning ad-free and the multiplier hides their buy buttons at once.
            Assert.Null(Program.Tappable("UiButton BuyAdFree"));
            Assert.Null(Program.Tappable("UiButton BuyMulti"));
            d.Restart();
            PlayerState p = PlayerState.Instance;
            // After restart the balances and purchased totals are saved, ad-free is on, and both
            // multipliers are 2.
            Assert.Equal(new object[] { 20000, 100, 20000, 100, true, 2f, 2f },
                new object[] { p.Coins, p.Yangs, p.CoinsPurchased, p.YangsPurchased, p.AdsFree, p.BoughtMultiplierCoins, p.BoughtMultiplierYangs });
            d.Type("click UiButton Splash", "click UiButton More");
            // Coins can still be bought on the reopened shop, while ad-free stays hidden.
            Assert.NotNull(Program.Tappable("UiButton BuyCoins"));
            Assert.Null(Program.Tappable("UiButton BuyAdFree"));
        }
    }

    [Fact]
    public void BackIsIgnoredWhileWaitingForTheStore()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type("click UiButton Splash", "click UiButton More");
            // While WaitingIAB is open, escape and Back leave the shop as it is.
            Assert.Contains("Panel GetMore, Panel WaitingIAB", d.Type("click UiButton BuyCoins", "key escape", "click UiButton Back", "show"));
            // Once the attempt ends after 1.5 s, escape returns to the main menu.
            Assert.Contains("panels: Panel Back, Panel HelpButton, Panel Main", d.Type("wait 1.5", "key escape", "show"));
        }
    }

    [Fact]
    public void LikeGrantsItsBonusOnceAndIsDimmedAfterwards()
    {
        using (var d = new Driver(Driver.Returning))
        {
            string s = d.Type("click UiButton Splash", "click UiButton FreeCoins", "click UiButton Like", "wait 1", "show");
            Assert.Contains("[OpenURL] https://www.facebook.com/", s);
            // The like bonus is not immediate: 1 s after the click coins are still 0.
            Assert.Contains("coins: 0", s);
            s = d.Type("wait 5", "show");
            // The 5000 coins arrive with the Earned panel between 1 and 6 s after the click.
            Assert.Contains("panels: Panel Earned\ncoins: 5000", s);
            Assert.Contains("Label Earned: You've just earned | 5000 Free Coins.", s);
            d.Type("click UiButton EarnedOk");
            Assert.Null(Program.Tappable("UiButton Like"));
            // The used button is tinted away from white as well as made untappable.
            Assert.NotEqual(Color.white, EngineHost.Find("UiButton Like").GetComponent<UISprite>().color);
            d.Restart();
            d.Type("click UiButton Splash", "click UiButton FreeCoins");
            Assert.Null(Program.Tappable("UiButton Like"));
            // After restart the like stays used, and clicking and waiting grants nothing.
            Assert.Contains("coins: 5000", d.Type("click UiButton Like", "wait 6", "show"));
        }
    }

    [Fact]
    public void ReturningFocusGrantsEarlierAndRatingGivesYinYangs()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type("click UiButton Splash", "click UiButton FreeCoins", "click UiButton Tweet", "focus off", "wait 2.5");
            Assert.Contains("coins: 0", d.Type("show"));
            // Regaining focus grants the tweet bonus right away, although 2.5 s with focus off had
            // granted nothing.
            Assert.Contains("coins: 5000", d.Type("focus on", "wait 0.1", "show"));
            string s = d.Type("click UiButton EarnedOk", "click UiButton Rate", "wait 6", "show");
            // Rating grants 50 yin-yangs within 6 s.
            Assert.Contains("coins: 5000, yin-yangs: 50", s);
            Assert.Contains("You've just earned | 50 Yin-Yangs.", s);
        }
    }

    [Fact]
    public void OfferWallGrantsOnlyAwardedPoints()
    {
        using (var d = new Driver(Driver.Returning))
        {
            string s = d.Type("click UiButton Splash", "click UiButton FreeCoins", "click UiButton Offers", "wait 1", "show");
            Assert.Contains("[Ad] offer wall shown and closed", s);
            Assert.Contains("panels: Panel FreeCoins\ncoins: 0", s);
            // As if the player completed an offer worth 300 points
            typeof(TapjoyPlugin).GetField("s_points", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 300);
            TapjoyPlugin.tapPointsEarned(300);
            s = d.Type("wait 0.1", "show");
            Assert.Contains("panels: Panel Earned\ncoins: 300", s);
            Assert.Contains("300 Free Coins.", s);
            d.Restart();
            // The grant survives a restart.
            Assert.Equal(300, PlayerState.Instance.Coins);
        }
    }

    [Fact]
    public void BannerShowsOnlyOnPanelsAskingForItAndNeverWhenAdFree()
    {
        using (var d = new Driver(Driver.Returning))
        {
            // The menu shows a banner; opening the weapon panel hides it and opening settings
            // shows it again.
            Assert.Contains("[Ad] banner Size_728x90 shown at 576, 990", d.Type("click UiButton Splash", "wait 1"));
            Assert.Contains("[Ad] banner hidden", d.Type("click UiButton Weapon", "wait 1"));
            Assert.Contains("[Ad] banner Size_728x90 shown", d.Type("click UiButton Back", "click UiButton Settings", "wait 1"));
        }
        // With dupad and FullscreenLoading set to 1, the same path through the menu, settings and
        // battle logs no ad line at all.
        using (var d = new Driver(Driver.Returning + "dupad\tint\t1\nFullscreenLoading\tint\t1\n"))
        {
            d.Type("click UiButton Splash", "wait 1", "click UiButton Settings", "wait 1", "click UiButton Back", "click UiButton Battle", "wait 0.5");
            Assert.DoesNotContain("[Ad]", d.Output);
        }
    }

    [Fact]
    public void FullscreenAdShowsOnEveryOtherLoading()
    {
        using (var d = new Driver(Driver.Returning))
        {
            // The first battle loading shows no full-screen ad; after a restart the next loading
            // does.
            Assert.DoesNotContain("[Ad] full-screen", d.Type("click UiButton Splash", "click UiButton Battle"));
            d.Restart();
            Assert.Contains("[Ad] full-screen ad shown", d.Type("click UiButton Splash", "click UiButton Battle"));
        }
    }

    [Fact]
    public void PromoOpensOncePerTenStages()
    {
        using (var d = new Driver(Driver.Returning + "StageToLoad\tint\t9\n"))
        {
            // With StageToLoad 9 the promo panel opens on the menu, and Back leads to Main.
            Assert.Contains("panels: Panel Back, Panel DalmevanFullscreen", d.Type("click UiButton Splash", "wait 1.5", "show"));
            Assert.Contains("Panel Main", d.Type("click UiButton Back", "wait 1.5", "show"));
            d.Restart();
            // After restart the promo does not open again.
            Assert.Contains("Panel Main", d.Type("click UiButton Splash", "wait 1.5", "show"));
        }
        using (var d = new Driver(Driver.Returning + "StageToLoad\tint\t8\n"))
        {
            // StageToLoad 8 shows no promo.
            Assert.Contains("Panel Main", d.Type("click UiButton Splash", "wait 1.5", "show"));
        }
    }
}
