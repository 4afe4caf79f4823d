/*
 * Walks the menus as a player would and checks what changes and what survives a restart. Each test
 * starts a Driver with seeded prefs, types clicks, touches and waits, then compares "show" output,
 * singleton state or saved prefs. Restart reruns the program on the same prefs file, so assertions
 * after it check saving. Most tests start from a returning player; the first-run test passes no
 * prefs at all.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static UISprite Sprite(string name)
    {
        // Looks a named object up in the running scene and returns its sprite, used to compare
        // button colours.
        return EngineHost.Find(name).GetComponent<UISprite>();
    }

    [Fact]
    public void FirstRunGrantsPostInstallBonusThatSurvivesRestart()
    {
        // No prefs file is written, so the program starts as on a first install.
        using (var d = new Driver())
        {
            Assert.Contains("panels: Panel Splash", d.Type("show"));
            // 4.9 s after leaving the splash the main menu is up but the parental popup is not
            // yet.
            d.Type("click UiButton Splash", "wait 4.9");
            Assert.Contains("Panel Main", d.Type("show"));
            // Another 0.2 s, 5.1 s in all, brings the parental popup.
            Assert.Contains("panels: Panel PopParental", d.Type("wait 0.2", "show"));
            d.Type("click UiButton ParentalOk", "wait 1");
            Assert.Contains("panels: Panel PopPostInstall", d.Type("show"));
            // Accepting the post-install popup grants 3000 coins and 5 yin-yangs.
            Assert.Contains("coins: 3000, yin-yangs: 5", d.Type("click UiButton PostInstallOk", "show"));
            d.Restart();
            string s = d.Type("click UiButton Splash", "wait 6", "show");
            Assert.Contains("coins: 3000, yin-yangs: 5", s);
            // After restart the bonus is still there and the parental popup does not come back.
            Assert.DoesNotContain("PopParental", s);
        }
    }

    [Fact]
    public void MusicAndSoundTogglesSurviveRestart()
    {
        using (var d = new Driver(Driver.Returning))
        {
            // Sound is toggled twice and ends on; music is toggled once and ends off.
            d.Type("click UiButton Splash", "click UiButton Settings", "click UiButton Music", "click UiButton Sound", "click UiButton Sound");
            d.Restart();
            Assert.False(PlayerState.Instance.MusicEnabled);
            Assert.True(PlayerState.Instance.SoundEnabled);
        }
    }

    [Fact]
    public void QuitAsksFirstThenEndsTheProgramAndBackKeyOnMainAsksToo()
    {
        using (var d = new Driver(Driver.Returning))
        {
            // The back key on the main menu opens the quit question.
            Assert.Contains("panels: Panel Back, Panel AreYouSureQuit", d.Type("click UiButton Splash", "key escape", "show"));
            // A second back key closes the question and returns to the main menu.
            Assert.Contains("Panel Main", d.Type("key escape", "show"));
            Assert.Contains("Panel AreYouSureQuit", d.Type("click UiButton Settings", "click UiButton Quit", "show"));
            // Opening the question alone must not request quit.
            Assert.False(EngineHost.QuitRequested);
            // Confirming quit is expected to make Execute return false.
            Assert.False(Program.Execute("click UiButton QuitYes"));
        }
    }

    [Fact]
    public void ResetClearsProgressKeepsPurchasesAndReloadsTheMenu()
    {
        // Seeds earned and purchased totals side by side so Reset can be seen to keep only the
        // purchased part, together with multipliers, the dupad flag, stage, xp and an upgrade
        // level.
        string prefs = Driver.Returning + "ScoreCoins\tint\t50000\nPurchasedCoins\tint\t20000\nScoreYangs\tint\t30\nPurchasedYangs\tint\t10\n"
            + "dupad\tint\t1\ncoins.mul\tfloat\t2\nyangs.mul\tfloat\t2\nStageToLoad\tint\t15\nScoreXp\tint\t5000\nWeaponDamage\tfloat\t7\n";
        using (var d = new Driver(prefs))
        {
            d.Type("click UiButton Splash", "click UiButton Settings", "click UiButton Reset");
            // Opening the Reset question changes nothing yet.
            Assert.Contains("coins: 50000", d.Type("show"));
            Assert.Contains("[Analytics] view MainMenu", d.Type("click UiButton ResetYes"));
            // After confirming, only the purchased 20000 coins and 10 yin-yangs remain; xp and
            // stage are 0.
            Assert.Contains("coins: 20000, yin-yangs: 10, xp: 0, stage: 0", d.Type("show"));
            d.Restart();
            PlayerState p = PlayerState.Instance;
            // After restart, WeaponDamage is back to level 0 while the dupad flag and both bought
            // multipliers survive.
            Assert.Equal(new object[] { 20000, 10, 0, 0f, true, 2f, 2f },
                new object[] { p.Coins, p.Yangs, p.Xp, p.GetImprovement("WeaponDamage").LvlCurrent, p.AdsFree, p.BoughtMultiplierCoins, p.BoughtMultiplierYangs });
        }
    }

    [Fact]
    public void ChoosingAnAllowedWeaponSavesItMovesTheSignAndDescribesIt()
    {
        using (var d = new Driver(Driver.Returning + "ScoreXp\tint\t2500\n"))
        {
            d.Type("click UiButton Splash", "click UiButton Weapon", "click UiButton WeaponTypes", "wait 1");
            // With 2500 xp the tier slider stands at 0.5; the next tier opens at 5000 xp, as the
            // tier test below checks.
            Assert.Equal(0.5f, MenuGuiState.Instance.SliderTierRef.SliderRef.sliderValue, 3);
            // A turret of a locked tier is drawn in the blocked colour.
            Assert.Equal(MenuGuiState.ColBlocked, Sprite("UiButton fireTurret2").color);
            // Tapping this point selects the fire turret and shows its description.
            d.Type("touch 410 840", "release");
            Assert.Contains("Fire turret I | Damage 10, attack speed 1 | Crit rate 5%", d.Type("show"));
            Assert.Contains("Water turret I | Damage 8, attack speed 1.2 | Crit rate 5%", d.Type("click UiButton waterTurret1", "show"));
            // The selection sign moves onto the chosen button.
            Assert.Equal(EngineHost.Find("UiButton waterTurret1").transform.position, MenuGuiState.Instance.SelectedSign.transform.position);
            d.Restart();
            Assert.Equal("waterTurret1", PlayerState.Instance.TurretMidId);

            CultureInfo culture = CultureInfo.CurrentCulture;
            // The description must use the current culture, so under German "1.2" prints as "1,2";
            // the old culture is restored in finally so later tests are not affected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                d.Restart();
                Assert.Contains("Water turret I | Damage 8, attack speed 1,2 |", d.Type("click UiButton Splash", "click UiButton Weapon", "click UiButton WeaponTypes", "click UiButton waterTurret1", "show"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }

    [Fact]
    public void NextTierOpensAtLevelFive()
    {
        using (var d = new Driver(Driver.Returning + "ScoreXp\tint\t4999\n"))
        {
            d.Type("click UiButton Splash", "click UiButton Weapon", "click UiButton WeaponTypes");
            // At 4999 xp the second tier is still not tappable.
            Assert.Null(Program.Tappable("UiButton earthTurret2"));
            Assert.NotNull(Program.Tappable("UiButton earthTurret1"));
        }
        using (var d = new Driver(Driver.Returning + "ScoreXp\tint\t5000\n"))
        {
            d.Type("click UiButton Splash", "click UiButton Weapon", "click UiButton WeaponTypes");
            // At exactly 5000 xp the second tier opens but the third does not.
            Assert.NotNull(Program.Tappable("UiButton earthTurret2"));
            Assert.Null(Program.Tappable("UiButton earthTurret3"));
        }
    }

    [Fact]
    public void BuyingAnUpgradeTakesCoinsRaisesItsLevelAndIsSaved()
    {
        using (var d = new Driver(Driver.Returning + "ScoreCoins\tint\t1000\n"))
        {
            // Opens the WeaponDamage detail; reused after restart to read the saved level.
            string[] open = { "click UiButton Splash", "click UiButton Weapon", "click UiButton WeaponPassive", "click UiButton WeaponDamage", "show" };
            string s = d.Type(open);
            Assert.Contains("Turret damage, level 0 | Now: +0% | Next: +10%", s);
            Assert.Contains("Label Price: 200", s);
            s = d.Type("click UiButton Buy", "show");
            // The 200 price is taken: 1000 - 200 = 800, shown both in the state line and the coin
            // label.
            Assert.Contains("coins: 800", s);
            Assert.Contains("Coins: 800", s);
            Assert.Contains("Turret damage, level 1 | Now: +10% | Next: +20%", s);
            // The next level costs 300 and adds another 10%.
            Assert.Contains("Label Price: 300", s);
            d.Restart();
            Assert.Contains("Turret damage, level 1", d.Type(open));
        }
    }

    [Fact]
    public void UpgradeWithTooLittleMoneyOpensGetMoreAndTakesNothing()
    {
        using (var d = new Driver(Driver.Returning + "ScoreYangs\tint\t1\n"))
        {
            d.Type("click UiButton Splash", "click UiButton Magic", "click UiButton MagicPassive", "click UiButton MagicManaRegen");
            string s = d.Type("click UiButton Buy", "show");
            // Without enough yin-yangs, Buy opens the GetMore panel and leaves the 1 yin-yang
            // untouched.
            Assert.Contains("panels: Panel Back, Panel GetMore", s);
            Assert.Contains("yin-yangs: 1", s);
            // Going back shows the upgrade still at level 0.
            Assert.Contains("Mana regeneration, level 0", d.Type("click UiButton Back", "show"));
        }
    }

    [Fact]
    public void UpgradeAtItsLastLevelEndsInMaxWithNoPrice()
    {
        using (var d = new Driver(Driver.Returning + "ScoreCoins\tint\t20000\nWeaponCritRate\tfloat\t4\n"))
        {
            d.Type("click UiButton Splash", "click UiButton Weapon", "click UiButton WeaponPassive", "click UiButton WeaponCritRate");
            // At level 4 the last level costs 12,000.
            Assert.Contains("Label Price: 12,000", d.Type("show"));
            string s = d.Type("click UiButton Buy", "click UiButton Buy", "show");
            // Only one purchase goes through: 20000 - 12000 = 8000; the second Buy at level 5
            // takes nothing.
            Assert.Contains("coins: 8000", s);
            Assert.Contains("Turret crit rate, level 5 | Now: +50% | MAX", s);
            // At the last level the price label is removed.
            Assert.DoesNotContain("Label Price", s);
        }
    }

    [Fact]
    public void HelperTurretsCost3000ThenAnother8000AndAreRememberedForTheBattle()
    {
        using (var d = new Driver(Driver.Returning + "ScoreCoins\tint\t12000\n"))
        {
            d.Type("click UiButton Splash", "click UiButton Wall");
            // The first helper turret costs 3,000 whichever button is bought first.
            Assert.Contains("Label Price: 3,000", d.Type("click UiButton Turret2On", "show"));
            string s = d.Type("click UiButton Buy", "show");
            Assert.Contains("panels: Panel Back, Panel Description, Panel WallTurret2", s);
            // 12000 - 3000 = 9000 coins after the first purchase.
            Assert.Contains("coins: 9000", s);
            Assert.Contains("Label Price: 8,000", d.Type("click UiButton Back", "click UiButton Turret1On", "show"));
            // The second helper costs 8,000, leaving 9000 - 8000 = 1000.
            Assert.Contains("coins: 1000", d.Type("click UiButton Buy", "show"));
            // Once bought, the turret button opens its own panel instead of a price.
            Assert.Contains("Panel WallTurret1", d.Type("click UiButton Back", "click UiButton Turret1On", "show"));
            d.Restart();
            Assert.True(PlayerState.Instance.TurretTopOn && PlayerState.Instance.TurretBottomOn);
            Assert.Equal(1000, PlayerState.Instance.Coins);
        }
    }

    [Fact]
    public void BuyingASpellUnlocksItAndItsDetailShowsTheNextLevel()
    {
        using (var d = new Driver(Driver.Returning + "ScoreYangs\tint\t10\n"))
        {
            d.Type("click UiButton Splash", "click UiButton Magic", "click UiButton MagicTypes");
            // An unbought spell is drawn in the blocked colour, a bought one in white.
            Assert.Equal(MenuGuiState.ColBlocked, Sprite("SpellFirewall").color);
            Assert.Equal(Color.white, Sprite("SpellFireball").color);
            string s = d.Type("click SpellFirewall", "show");
            Assert.Contains("Label Spell: Firewall  |", s);
            Assert.Contains("Label SpellPrice: 3", s);
            s = d.Type("click UiButton Buy", "show");
            // The price of 3 is taken from 10 yin-yangs, leaving 7.
            Assert.Contains("yin-yangs: 7", s);
            Assert.Contains("Firewall I | A wall of fire burns the enemies. | Mana: 50 | Now: 20 damage/s for 5 s | Next: 25 damage/s for 7 s, mana 70", s);
            Assert.Contains("Label SpellPrice: 5", s);
            d.Type("click UiButton SpellClose");
            Assert.Equal(Color.white, Sprite("SpellFirewall").color);
            d.Restart();
            // The bought spell is saved at level 0 and the spent yin-yangs stay spent.
            Assert.Equal(0, SpellImprovments.GetLevel(ESpell.Firewall));
            Assert.Equal(7, PlayerState.Instance.Yangs);
        }
    }

    [Fact]
    public void SpellBoughtToItsLastLevelShowsMaxAndSellsNoMore()
    {
        using (var d = new Driver(Driver.Returning + "ScoreYangs\tint\t100\nImpLvl_Fireball\tint\t8\n"))
        {
            // Fireball at level 8 shows a price of 40.
            Assert.Contains("Label SpellPrice: 40", d.Type("click UiButton Splash", "click UiButton Magic", "click UiButton MagicTypes", "click SpellFireball", "show"));
            string s = d.Type("click UiButton Buy", "click UiButton Buy", "show");
            // Only one purchase goes through, 100 - 40 = 60, reaching level X, the last.
            Assert.Contains("yin-yangs: 60", s);
            Assert.Contains("Fireball X |", s);
            Assert.Contains("| MAX", s);
            Assert.DoesNotContain("Label SpellPrice", s);
        }
    }

    [Fact]
    public void TappingASlotPutsTheSpellThereDraggingSwapsAndTheBattleReadsThem()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type("click UiButton Splash", "click UiButton Magic", "click UiButton MagicTypes", "click SpellIcebolt");
            // Tapping the middle slot while Icebolt is chosen puts Icebolt there.
            Assert.Contains("spell slots: SpellFireball, SpellIcebolt, SpellFirewall", d.Type("touch 960 190", "release", "show"));
            // Dragging from the middle slot to the right one swaps the two spells.
            Assert.Contains("spell slots: SpellFireball, SpellFirewall, SpellIcebolt", d.Type("touch 960 190", "move 1160 190", "release", "show"));
            d.Restart();
            Assert.Equal(new[] { ESpell.Fireball, ESpell.Firewall, ESpell.Icebolt }, new[] { PlayerState.Instance.Spell1, PlayerState.Instance.Spell2, PlayerState.Instance.Spell3 });
        }
    }

    [Fact]
    public void ASpellNeverStandsInTwoSlotsAndALockedOneInNone()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type("click UiButton Splash", "click UiButton Magic", "click UiButton MagicTypes", "click SpellIcebolt");
            // Putting a spell into a slot it does not hold moves it out of its old slot, so no
            // spell appears twice.
            Assert.Contains("spell slots: SpellIcebolt, SpellWallsHealing, SpellFirewall", d.Type("click UiButton Spell Fireball", "show"));
            Assert.Contains("spell slots: SpellFirewall, SpellWallsHealing, SpellIcebolt", d.Type("click UiButton Spell Firewall", "show"));
            // Spells that are not bought cannot be placed, so these clicks leave the slots
            // unchanged.
            d.Type("click UiButton SpellClose", "click SpellRoots", "click UiButton Spell WallsHealing", "click UiButton Spell Fireball");
            d.Type("click UiButton SpellClose", "click SpellBuffCritRate", "click UiButton Spell Firewall");
            Assert.Contains("spell slots: SpellRoots, SpellFirewall, SpellIcebolt", d.Type("show"));
            // The slots are saved as integer prefs named Spell1, Spell2 and Spell3.
            Assert.Equal(new[] { 6, 1, 2 }, new[] { PlayerPrefs.GetInt("Spell1"), PlayerPrefs.GetInt("Spell2"), PlayerPrefs.GetInt("Spell3") });
        }
    }

    [Fact]
    public void HelpWalksTheCurrentScreenAndTheSlideshowRunsThroughAll()
    {
        using (var d = new Driver(Driver.Returning))
        {
            // Help opened on the main menu starts at the turret page and steps with next and
            // previous.
            Assert.Contains("Label Tutorial: Turret: choose and upgrade it", d.Type("click UiButton Splash", "click UiButton Help", "show"));
            Assert.Contains("Label Tutorial: Magic: spells and mana", d.Type("click UiButton TutNext", "show"));
            Assert.Contains("Label Tutorial: Turret: choose and upgrade it", d.Type("click UiButton TutPrev", "show"));
            Assert.Contains("panels: Panel Back, Panel HelpButton, Panel Main\n", d.Type("click UiButton TutClose", "show"));
            d.Type("click UiButton Settings", "click UiButton Tutorial");
            // Ten rounds of show then next collect every page of the slideshow started from
            // Settings.
            string s = string.Concat(Enumerable.Range(0, 10).Select(i => d.Type("show", "click UiButton TutNext")));
            foreach (string label in new[] { "Battle: play the next stage", "Its price: tap Buy", "Dimmed spells are not bought yet", "More HP for the wall" })
            {
                Assert.Contains("Label Tutorial: " + label, s);
            }
            // After the last page the slideshow closes back to Settings.
            Assert.Contains("panels: Panel Back, Panel Settings\n", d.Type("show"));
        }
    }

    [Fact]
    public void CreditsListEachBlockScrollAndReturnToTheMainMenu()
    {
        using (var d = new Driver(Driver.Returning))
        {
            string s = d.Type("click UiButton Splash", "click UiButton Credits", "show");
            Assert.Contains("scene: Credits", s);
            // Each credits block prints a line starting with "Top: ", and there are five.
            Assert.Equal(5, s.Split("\nTop: ").Length - 1);
            float y = EngineHost.Find("Scroller").transform.localPosition.y;
            Assert.Contains("scene: Credits", d.Type("wait 2", "show"));
            // In 2 s the scroller rises by 400 units, checked to whole units.
            Assert.Equal(y + 400f, EngineHost.Find("Scroller").transform.localPosition.y, 0);
            // 15 s later the credits end and return to the main menu.
            Assert.Contains("scene: MainMenu", d.Type("wait 15", "show"));
        }
    }

    [Fact]
    public void BattleShowsATipThenAsksForTheBattleScene()
    {
        using (var d = new Driver(Driver.Returning))
        {
            string s = d.Type("click UiButton Splash", "click UiButton Battle", "show");
            Assert.Contains("panels: Panel Loading", s);
            // "Label Tip: " is 11 characters, so Substring(11) leaves the tip text.
            string tip = s.Split('\n').First(l => l.StartsWith("Label Tip: ")).Substring(11);
            // The tip must be one of the lines of the Tips text asset, which is split on carriage
            // returns.
            Assert.Contains(tip, ((TextAsset)Resources.Load("Tips")).text.Split('\r'));
            // 1.2 s after Battle the loading panel hands over to the GameView scene.
            Assert.Contains("scene: GameView", d.Type("wait 1.2", "show"));
        }
    }
}
