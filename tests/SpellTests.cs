/*
 * Checks each spell's cost, effect and timing in live battles. Helpers start a battle from given
 * preferences and drop a spell by pressing its button, dragging to screen pixels and releasing.
 * ScreenX turns a unit's world x into the same pixel space so drops can be aimed relative to an
 * enemy. Enemies, spells and golems are found by name prefix under their factory roots, and each
 * slot's out-of-mana marker is read from the spell cursor.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpellTests
{
    /// <summary>Level 90: a brute walks rail 2 (screen y 624), a runner rail 4, a goblin rail 0; the promotion panel counts as seen.</summary>
    const string Stage90 = "StageToLoad\tint\t90\nDalmevanShown\tint\t1000\n";

    static Driver Battle(string prefs)
    {
        // The caller owns the returned Driver and disposes it with using.
        var d = new Driver(Driver.Returning + prefs);
        d.Type("click UiButton Splash", "click UiButton Battle");
        return d;
    }

    static string Drop(Driver d, string spell, float x, float y)
    {
        // Coordinates are truncated to whole pixels before they are typed.
        return d.Type("press UiButton Spell " + spell, "move " + (int)x + " " + (int)y, "release");
    }

    /// <summary>The unit's place on the screen in pixels.</summary>
    static float ScreenX(UnitState u)
    {
        // Subtracts the left edge in world units and scales by NativeHeight to get pixels.
        return (u.transform.position.x - ScreenHelper.NativeEdgeLeft) * ScreenHelper.NativeHeight;
    }

    static UnitState Enemy(string name)
    {
        // First throws if no enemy name starts with the prefix.
        return UnitFactory.Instance.EnemiesRoot.GetComponentsInChildren<UnitState>().First(u => u.name.StartsWith(name));
    }

    static int Alive(string spell)
    {
        // Counts live spell objects by name prefix, so the separate pieces of one cast are each
        // counted.
        return SpellFactory.Instance.SpellsRoot.GetComponentsInChildren<SpellState>().Count(s => s.name.StartsWith(spell));
    }

    static bool OutOfMana(int slot)
    {
        return GameGuiState.Instance.SpellCursorRef.SlotOutOfManaRefs[slot].activeSelf;
    }

    [Fact]
    public void IceboltFireballAndRootsHurtWhereDroppedWithTheBoughtPowerAndSlowOrHoldForTheirTime()
    {
        using (var d = new Driver(Driver.Returning + Stage90 + "ScoreYangs\tint\t100\nMagicMana\tfloat\t10\nSpell2\tint\t0\nImpLvl_Fireball\tint\t2\nSpell3\tint\t6\n"))
        {
            // Spends the preset yin-yangs on icebolt purchases in the magic screen, then starts
            // the battle and waits for the enemies to come in.
            d.Type("click UiButton Splash", "click UiButton Magic", "click UiButton MagicTypes", "click SpellIcebolt", "click UiButton Buy", "click UiButton Buy",
                "touch 760 190", "release", "key escape", "key escape", "key escape", "click UiButton Battle", "wait 8");
            UnitState brute = Enemy("Brute");
            float hp = brute.StatsRef.Current.HP, speed = brute.StatsRef.Current.Speed;
            // Dropped 90 px to the left of the brute on its rail.
            Drop(d, "Icebolt", ScreenX(brute) - 90f, 624);
            Assert.Contains("mana: 175/300", d.Type("wait 0.1", "show"));
            // Icebolt takes 300 HP and halves speed, truncated to an int.
            Assert.Equal(hp - 300f, brute.StatsRef.Current.HP);
            Assert.Equal((int)(speed / 2f), brute.StatsRef.Current.Speed);
            d.Type("wait 2.8");
            // Still slowed 2.9 s after the cast and restored by 3.2 s.
            Assert.Equal((int)(speed / 2f), brute.StatsRef.Current.Speed);
            d.Type("wait 0.3");
            Assert.Equal(speed, brute.StatsRef.Current.Speed);

            Assert.Contains("[Sound] meteor impact", Drop(d, "Fireball", ScreenX(brute), 624) + d.Type("wait 2"));
            // Fireball at upgrade level 2 takes 600 HP and 100 more within 2 s, on top of the
            // icebolt's 300.
            Assert.Equal(hp - 300f - 600f - 100f, brute.StatsRef.Current.HP);

            // Roots are dropped 60 px to the left; one second later the brute is held.
            Drop(d, "Roots", ScreenX(brute) - 60f, 624);
            d.Type("wait 1");
            float x = brute.transform.position.x;
            hp = brute.StatsRef.Current.HP;
            d.Type("wait 8");
            Assert.Equal(x, brute.transform.position.x);
            // Over the 8 s hold the brute's x does not change and roots take about 40 HP; 2 s
            // later it walks left again.
            Assert.InRange(hp - brute.StatsRef.Current.HP, 39f, 41f);
            d.Type("wait 2");
            Assert.True(brute.transform.position.x < x);
        }
    }

    [Fact]
    public void TornadoCarriesEnemiesRightToTheEdgeButNotBosses()
    {
        using (Driver d = Battle(Stage90 + "Spell1\tint\t4\n"))
        {
            d.Type("wait 8");
            UnitState brute = Enemy("Brute");
            float x = brute.transform.position.x;
            // A drop at x 1000 on the brute's rail costs 50 of 100 mana and spawns one tornado.
            Assert.Contains("mana: 50/100", Drop(d, "Tornado", 1000, 624) + d.Type("show"));
            Assert.Equal(1, Alive("tornado"));
            d.Type("wait 4");
            Assert.True(brute.CatchedByTornado);
            // After 4 s the brute is caught, moved right and damaged; by 8 s the tornado is gone
            // and the brute is released.
            Assert.True(brute.transform.position.x > x);
            Assert.True(brute.StatsRef.Current.HP < brute.StatsRef.HpMax);
            d.Type("wait 4");
            Assert.Equal(0, Alive("tornado"));
            Assert.False(brute.CatchedByTornado);
        }
        // Stage 10: the helpers clear the two units, then the boss walks rail 6 (screen y 144)
        using (Driver d = Battle("StageToLoad\tint\t9\nDalmevanShown\tint\t1000\nTurretAiTopEnabled\tint\t1\nTurretAiBottomEnabled\tint\t1\nSpell1\tint\t4\n"))
        {
            // 21 s lets the helper turrets clear the first units so the Ogre boss is on rail 6.
            d.Type("wait 21");
            UnitState boss = Enemy("Ogre");
            Drop(d, "Tornado", 1000, 144);
            for (int i = 0; i < 10; i++)
            {
                float x = boss.transform.position.x;
                d.Type("wait 0.5");
                Assert.False(boss.CatchedByTornado);
                // Over 5 s the boss is never caught and never moves right.
                Assert.True(boss.transform.position.x <= x);
            }
        }
    }

    [Fact]
    public void GolemsWalkTheirRailFightAreTeleportedBackDieAfterTheirTimeAndAtMostThreeLive()
    {
        using (Driver d = Battle(Stage90 + "ManaMax\tfloat\t500\nMagicCooldown\tfloat\t40\n"))
        {
            d.Type("wait 6");
            // Drops at y 640, 144 and 384 land on rails 2, 6 and 4.
            Drop(d, "Golem", 900, 640);
            d.Type("wait 1.1");
            Drop(d, "Golem", 1500, 144);
            // Cast time of the rail 6 golem, used below to time its death.
            float cast = Time.time;
            d.Type("wait 1.1");
            Drop(d, "Golem", 1000, 384);
            d.Type("wait 1.1");
            // Three golems cost 150 of 500 mana, 50 each.
            Assert.Matches("mana: 350/500\nenemies: \\d, golems: 3", d.Type("show"));
            Assert.True(OutOfMana(3));
            // A fourth drop casts nothing: mana and golem count stay the same, and slot 3 shows
            // the out-of-mana marker though 350 mana remain.
            Assert.Matches("mana: 350/500\nenemies: \\d, golems: 3", Drop(d, "Golem", 700, 504) + d.Type("wait 1.1", "show"));

            UnitState[] golems = UnitFactory.Instance.GolemRoot.GetComponentsInChildren<UnitState>();
            Assert.Equal(new[] { 2, 6, 4 }, golems.Select(g => g.Rail));
            UnitState brute = Enemy("Brute");
            d.Type("wait 5");
            Assert.True(brute.StatsRef.Current.HP < brute.StatsRef.HpMax);
            // The rail 2 golem is left of the brute and has hurt it, and both are marked as
            // fighting.
            Assert.True(golems[0].transform.position.x < brute.transform.position.x);
            Assert.True(golems[0].IsFightingGolem && brute.IsFightingGolem);
            // The rail 6 golem, dropped at x 1500, is now left of 900 px and on another rail.
            Assert.True(ScreenX(golems[1]) < 900f);
            Assert.NotEqual(6, golems[1].Rail);

            // Waits until 19.8 s after that cast; invariant formatting keeps a dot as the decimal
            // separator in the command.
            d.Type(FormattableString.Invariant($"wait {cast + 19.8f - Time.time}"));
            Assert.False(golems[1].IsDead);
            d.Type("wait 0.4");
            // The golem dies between 19.8 and 20.2 s after its cast.
            Assert.True(golems[1].IsDead);
        }
    }

    [Fact]
    public void FirewallBurnsEnemiesAlongTheWallForItsTime()
    {
        using (Driver d = Battle(Stage90))
        {
            d.Type("wait 9");
            UnitState runner = Enemy("Runner");
            // Firewall is cast by a click rather than a drag, costs 50 and spawns four pieces,
            // which burn the runner within 4 s and are gone by 5.5 s.
            Assert.Contains("mana: 50/100", d.Type("click UiButton Spell Firewall", "show"));
            Assert.Equal(4, Alive("firewall"));
            d.Type("wait 4");
            Assert.True(runner.StatsRef.Current.HP < runner.StatsRef.HpMax);
            d.Type("wait 1.5");
            Assert.Equal(0, Alive("firewall"));
        }
    }

    [Fact]
    public void WallsHealingRaisesWallHpByItsBoughtPowerAndTakesNoManaAtFullHp()
    {
        using (Driver d = Battle(Stage90 + "ImpLvl_WallsHealing\tint\t1\n"))
        {
            // At full wall HP the heal casts nothing and mana stays at 100.
            Assert.Contains("wall HP: 100/100, mana: 100/100", d.Type("wait 6", "click UiButton Spell WallsHealing", "show"));
            Assert.Contains("wall HP: 41/100, mana: 100/100", d.Type("wait 22", "show"));
            // With upgrade level 1 the heal adds 40 HP, from 41 to 81, and costs 60 mana.
            Assert.Contains("wall HP: 81/100, mana: 40/100", d.Type("click UiButton Spell WallsHealing", "show"));
            // The cast spawns ten healing effect objects.
            Assert.Equal(10, Alive(SpellEffectHealing.EffectHeal));
        }
    }

    [Fact]
    public void BuffsRaiseEveryTurretForTheirTimeAndWaitForTheirParticlesBeforeRecast()
    {
        // Only the top helper turret is enabled, so the main and top turrets are the ones checked.
        using (Driver d = Battle("Spell2\tint\t5\nSpell3\tint\t3\nTurretAiTopEnabled\tint\t1\nManaMax\tfloat\t300\n"))
        {
            // Each buff costs 50 of 300 mana.
            Assert.Contains("mana: 200/300", d.Type("wait 6", "click UiButton Spell BuffAttackSpeed", "click UiButton Spell BuffCritRate", "show"));
            TurretState[] turrets = { TurretFactory.Instance.TurretMain, TurretFactory.Instance.TurretTop };
            // Both turrets get 0.1 attack speed and a crit rate of 15.
            Assert.All(turrets, t => Assert.Equal(new[] { 0.1f, 15f }, new[] { t.BuffRef.AttackSpeedBonus, t.CritRateSum }));

            // At 5.1 s the attack-speed buff cannot be recast: mana stays 200 and slot 1 shows the
            // marker.
            Assert.Contains("mana: 200/300", d.Type("wait 5.1", "click UiButton Spell BuffAttackSpeed", "show"));
            Assert.True(OutOfMana(1));
            d.Type("wait 5.2");
            // By 10.3 s both buffs are gone, crit is back to 5, and a recast takes 50.
            Assert.All(turrets, t => Assert.Equal(new[] { 0f, 5f }, new[] { t.BuffRef.AttackSpeedBonus, t.CritRateSum }));
            Assert.Contains("mana: 150/300", d.Type("click UiButton Spell BuffAttackSpeed", "show"));
        }
    }

    [Fact]
    public void CastTakesManaAndShortManaMarksTheSlotCastsNothingAndRegenWithTheUpgradeRefillsIt()
    {
        string prefs = "ImpLvl_Fireball\tint\t2\n";
        using (Driver d = Battle(prefs))
        {
            // Firewall costs 50, which leaves too little for a fireball, so slot 0 is marked.
            Assert.Contains("mana: 50/100", d.Type("wait 6", "click UiButton Spell Firewall", "wait 0.1", "show"));
            Assert.True(OutOfMana(0));
            string s = Drop(d, "Fireball", 1500, 540) + d.Type("wait 10", "show");
            // The fireball drop casts nothing, and with no regen mana is still 50 ten seconds
            // later.
            Assert.DoesNotContain("meteor", s);
            Assert.Contains("mana: 50/100", s);
            Assert.True(OutOfMana(0));
        }
        using (Driver d = Battle(prefs + "MagicManaRegen\tfloat\t5\n"))
        {
            Assert.Contains("mana: 50/100", d.Type("wait 6", "click UiButton Spell Firewall", "show"));
            // MagicManaRegen 5 adds 25 in 5 s, 5 per second; the slot stays marked until mana
            // reaches 100.
            Assert.Contains("mana: 75/100", d.Type("wait 5", "show"));
            Assert.True(OutOfMana(0));
            Assert.Contains("mana: 100/100", d.Type("wait 6", "show"));
            Assert.False(OutOfMana(0));
            // At full mana the fireball drop casts and takes all 100.
            Assert.Contains("mana: 0/100", Drop(d, "Fireball", 1500, 540) + d.Type("show"));
        }
    }

    [Fact]
    public void CastStartsTheSlotCooldownWhichTheUpgradeShortens()
    {
        // Each case pairs prefs with the last wait at which Firewall is still cooling down: 4.8 s
        // by default and 2.8 s with MagicCooldown 20. 0.3 s later the second cast succeeds and
        // takes the remaining 50 mana.
        foreach (var c in new[] { ("", "4.8"), ("MagicCooldown\tfloat\t20\n", "2.8") })
        {
            using (Driver d = Battle(c.Item1))
            {
                Assert.Contains("mana: 50/100", d.Type("wait 6", "click UiButton Spell Firewall", "show"));
                Assert.Contains("nothing to tap", d.Type("wait " + c.Item2, "click UiButton Spell Firewall"));
                Assert.Contains("mana: 0/100", d.Type("wait 0.3", "click UiButton Spell Firewall", "show"));
            }
        }
    }
}
