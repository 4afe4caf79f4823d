/*
 * Drives whole battles through the Driver and checks what the player would see. Commands are
 * typed, game state is read directly from the singletons, and the output that "show" prints is
 * compared. Most tests first seed a prefs file, then enter a stage with ToBattle. Until then
 * advances time in tenths of a second and can keep a held touch on a moving unit. The XML and
 * formula tests compare values the level reader and stat code produce against hand-worked numbers.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Each prefs line is a key, a type and a value separated by tabs, the format Driver writes to
    /// the prefs file; this block is appended to other prefs so several tests share it.
    /// </summary>
    const string Helpers = "TurretAiTopEnabled\tint\t1\nTurretAiBottomEnabled\tint\t1\nDalmevanShown\tint\t99\n";
    /// <summary>
    /// Typed command sequence that leaves the splash, presses Battle and waits 1.2 s, long enough
    /// for the loading panel to hand over to the GameView scene.
    /// </summary>
    static readonly string[] ToBattle = { "click UiButton Splash", "click UiButton Battle", "wait 1.2" };

    static UnitState[] Enemies()
    {
        // Enemies are the children of EnemiesRoot in child order, so index 0 is the first child,
        // not necessarily the nearest unit; dead units are moved under the pool and drop out of
        // this list.
        return UnitFactory.Instance.EnemiesRoot.Cast<Transform>().Select(t => t.GetComponent<UnitState>()).ToArray();
    }

    /// <summary>Runs tenths of a second until the condition holds (at most max seconds), touching the unit if one is given.</summary>
    static bool Until(Driver d, Func<bool> done, float max, Func<UnitState> aim = null)
    {
        // The condition is checked before every step, so a condition that already holds costs no
        // time; with max 3 the loop runs roughly 30 steps of 0.1 s.
        for (float t = 0f; t < max && !done(); t += 0.1f)
        {
            UnitState u = aim == null ? null : aim();
            // When a unit is aimed at, the pointer is moved onto it before waiting, which keeps a
            // held touch tracking it; world units map to pixels at 1080 per unit around the centre
            // (960, 540), so a unit at (0.5, -0.25) gives "move 1500 270".
            d.Type(u == null ? "wait 0.1" : string.Format("move {0:0} {1:0}", 960f + u.transform.position.x * 1080f, 540f + u.transform.position.y * 1080f), "wait 0.1");
        }
        // The final check makes a condition that becomes true on the last step still count as
        // success.
        return done();
    }

    static string Digits(StageNumberUpdater n)
    {
        // Disabled digit sprites are skipped, so only the shown digits appear; for a save at stage
        // index 9 the test expects "10/1", the part after the slash coming from the endless
        // sprite.
        return string.Concat(new[] { n.Sprite0, n.Sprite1, n.Sprite2 }.Where(s => s.enabled).Select(s => s.spriteName)) + "/" + n.SpriteEndless.spriteName;
    }

    [Fact]
    public void BossStagePlaysToTheEndAndItsRewardIsAddedAndSaved()
    {
        // Seeds a returning player at stage index 9 with known coin, yin-yang and xp totals, the
        // water turret in the middle and WeaponDamage at 10, so the reward sums below can be
        // checked exactly.
        string prefs = Driver.Returning + Helpers + "StageToLoad\tint\t9\nScoreCoins\tint\t5000\nScoreYangs\tint\t50\nScoreXp\tint\t4900\nTurretPlayer\tstring\twaterTurret1\nWeaponDamage\tfloat\t10\n";
        using (var d = new Driver(prefs))
        {
            d.Type(ToBattle);
            StageNumberTweener tween = GameGuiState.Instance.StageNumTween;
            // The stage-number tween must be running and have moved its target to the right right
            // after the battle opens.
            Assert.True(tween.AnyOn && tween.TransformTarget.localPosition.x > 0f);
            Assert.Equal("10/1", Digits(GameGuiState.Instance.StageNum));
            Assert.Contains("enemies: 1", d.Type("wait 1.1", "show"));
            UnitState archer = Enemies()[0];
            float x = archer.transform.position.x;
            Assert.Equal(ScreenHelper.RailYs[6], archer.transform.position.y);
            // The helper turret enabled by the shared prefs must already have locked onto the only
            // enemy.
            Assert.Equal(archer.transform, TurretFactory.Instance.TurretTop.AttackRef.TargetUnit);

            // A touch at this point must not start shooting; the later touch near the top edge
            // does.
            d.Type("touch 1500 1000", "wait 0.5");
            Assert.False(GameState.Instance.Shoot);
            d.Type("release", "touch 1700 144", "wait 0.5");
            // Being hit pushes the archer to the left, so its x must have dropped from the spawn
            // position.
            Assert.True(archer.transform.position.x < x);
            AttackState shot = AttackFactory.Instance.AttacksRoot.Cast<Transform>().Select(t => t.GetComponent<AttackState>()).First(a => a.name.StartsWith("waterTurret1"));
            // The spawned water turret shot carries the damage level modifier that the
            // WeaponDamage pref of 10 gives, 8 in this game.
            Assert.Equal(8f, shot.DmgLvlMod);
            Assert.True(Until(d, () => archer.HpBarRef != null, 3f));
            Assert.True(Until(d, () => archer.IsDead, 10f));
            Assert.Equal(EAnim.Death, archer.SpriteRef.AnimCurrent);
            // A dead unit is handed back to the unit pool, so its parent becomes the pool
            // transform.
            Assert.True(Until(d, () => archer.transform.parent == UnitFactory.Instance.UnitsPool.transform, 3f));

            // After the last normal enemy dies the boss banner tween must start within 20 s.
            Assert.True(Until(d, () => GameGuiState.Instance.BossTween.AnyOn, 20f));
            Assert.True(Until(d, () => Enemies().Any(), 5f));
            UnitState boss = Enemies()[0];
            Assert.NotNull(boss.HpBarRef);
            int rail = boss.Rail;
            // The touch follows the boss while waiting, so it keeps taking hits until it switches
            // rail.
            Assert.True(Until(d, () => boss.Rail != rail, 10f, () => boss));
            Assert.True(Until(d, () => boss.IsDead, 60f, () => boss));
            Assert.True(Until(d, () => GameGuiState.Instance.PanelStageComplete.gameObject.activeSelf, 5f));
            string s = d.Type("release", "show");
            // Right after the panel opens the coin line shows the old total plus this stage's
            // reward, 5,000 + 1,530.
            Assert.Contains("Score Coins: 5,000 + 1,530", s);
            s = d.Type("wait 5", "show");
            // After the count-up the totals are 5000 + 1530 = 6530 coins, 50 + 11 = 61 yin-yangs
            // and 4900 + 330 = 5230 xp, and the stage index has advanced to 10.
            Assert.Contains("coins: 6530, yin-yangs: 61, xp: 5230, stage: 10", s);
            Assert.Contains("Score Xp: 5,230\nScore Coins: 6,530\nScore Yangs: 61", s);
            // The first tier slider and overflow marker reflect xp of 5230, just past the tier
            // that opens at 5000.
            Assert.Equal(0.046f, GameGuiState.Instance.SliderTierRef[0].SliderRef.sliderValue, 3);
            Assert.True(GameGuiState.Instance.OverflowTierRef[0].activeSelf);
            // Restarting on the same prefs file proves the new totals were saved, not just held in
            // memory.
            d.Restart();
            Assert.Contains("coins: 6530, yin-yangs: 61, xp: 5230, stage: 10", d.Type("click UiButton Splash", "show"));
        }
    }

    [Fact]
    public void WhenTheWallFallsTheStageFailsWithTheSmallRewardAndTheReplayIsEasy()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type(ToBattle);
            PlayerState p = PlayerState.Instance;
            // Without shooting, enemies reach the wall; the first HP loss must start the camera
            // shake.
            Assert.True(Until(d, () => p.HPCurrent < p.HPMax, 40f));
            Assert.True(CameraShake.Instance.enabled);
            Assert.True(Until(d, () => GameGuiState.Instance.HPBarRef.SliderRef.sliderValue < 1f, 1f));
            // The wall switches to light damage once HP drops below two thirds, as the wall frame
            // test checks.
            Assert.True(Until(d, () => p.WallRef.CurrentState == EWallState.LDamage, 30f));
            Assert.True(ComicEffect.SmokeNum > 0);
            d.Type("wait 0.6");
            // After 0.6 s the damage animation has reached its second frame.
            Assert.True(p.WallRef.SpriteRef.AnimCurrentRef.FrameRefs[1].activeSelf);
            Assert.True(Until(d, () => d.Output.Contains("[Sound] wall alert"), 20f));
            // The wall alert sound only comes once HP is at or below 40% of the maximum.
            Assert.True(p.HPCurrent <= 0.4f * p.HPMax);

            Assert.True(Until(d, () => d.Output.Contains("Cease Fire"), 20f));
            // After "Cease Fire" is printed, no enemy may still be attacking.
            Assert.DoesNotContain(Enemies(), u => u.AttackRef.IsAttacking);
            // The fail panel must not appear within 2.8 s but must appear by 3.1 s, pinning its
            // delay between the two.
            Assert.DoesNotContain("StageFailed", d.Type("wait 2.8", "show"));
            string s = d.Type("wait 0.3", "show");
            Assert.Contains("Panel StageFailed", s);
            // A failed stage still pays the small reward, keeps the stage index at 0 and switches
            // difficulty to Easy.
            Assert.Contains("coins: 400, yin-yangs: 2, xp: 120, stage: 0, difficulty: Easy", s);
            // Neither the back key nor losing and regaining focus may open the pause panel over
            // the fail panel.
            Assert.DoesNotContain("Panel Pause", d.Type("key escape", "focus off", "focus on", "show"));

            // The free-coins offer is declined before Replay becomes reachable.
            d.Type("wait 5", "click UiButton FreeCoins NotNow", "click UiButton Replay");
            Assert.Contains("wall HP: 100/100", d.Type("show"));
            Assert.Contains("enemies: 3", d.Type("wait 10", "show"));
            // On the easy replay, the units that show up in the first 10 s include no archer.
            Assert.DoesNotContain(Enemies(), u => u.StatsRef.Current.Name == "Archer");
        }
    }

    [Fact]
    public void NextAfterStage100LoadsLevel0WithTheEndlessMultiplierOnEnemiesAndRewards()
    {
        // Stage index 99 is the last stage of the first hundred; high helper damage lets the stage
        // finish without aiming, and the outro pref skips the closing comic.
        string prefs = Driver.Returning + Helpers + "StageToLoad\tint\t99\nScoreCoins\tint\t5000\nScoreYangs\tint\t50\n"
            + "Turret1Damage\tfloat\t500\nTurret2Damage\tfloat\t500\nComicOutroShown\tint\t1\n";
        using (var d = new Driver(prefs))
        {
            d.Type(ToBattle);
            Assert.True(Until(d, () => GameGuiState.Instance.PanelStageComplete.gameObject.activeSelf, 60f));
            UISlider progress = EngineHost.Find("HUD Timeline").GetComponent<UISlider>();
            // The timeline slider reaches 1 when the stage is complete.
            Assert.True(progress.sliderValue >= 1f);
            string s = d.Type("wait 5", "click UiButton Next", "wait 0.1", "show");
            // Next after index 99 loads stage 100 on Hard, and the digits wrap to "1/2", the first
            // stage of the second run.
            Assert.Contains("stage: 100, difficulty: Hard\nlevel: 100", s);
            Assert.Equal("1/2", Digits(GameGuiState.Instance.StageNum));
            Assert.True(progress.sliderValue < 0.1f);
            UnitState goblin = Enemies()[0];
            Assert.Equal(ScreenHelper.RailYs[3], goblin.transform.position.y);
            // At level 0 the base HP modifier is 1·2/2·0.25 = 0.25, and the endless multiplier of
            // 1.5 on the second run makes it 0.375.
            Assert.Equal(0.25f * 1.5f, goblin.StatsRef.HpLvlMod);

            int coins = PlayerState.Instance.Coins, yangs = PlayerState.Instance.Yangs;
            Assert.True(Until(d, () => GameGuiState.Instance.PanelStageComplete.gameObject.activeSelf, 60f));
            // The second run's reward must be exactly 3120 coins and 16 yin-yangs over the totals
            // taken just before it.
            Assert.Equal(new[] { coins + 3120, yangs + 16 }, new[] { PlayerState.Instance.Coins, PlayerState.Instance.Yangs });
        }
    }

    [Fact]
    public void PauseByButtonBackKeyOrFocusLossStopsTimeAndMenuLeavesThroughLoading()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type(ToBattle);
            d.Type("wait 1.3");
            Transform goblin = Enemies()[0].transform;
            Assert.Contains("panels: Panel HUD, Panel Pause", d.Type("click UiButton Pause", "show"));
            // While paused, the battle spell buttons are not tappable at all.
            Assert.Contains("nothing to tap named 'UiButton Spell Firewall'", d.Type("click UiButton Spell Firewall"));
            float x = goblin.position.x;
            Assert.Contains("[Ad] banner Size_728x90 shown", d.Type("wait 2", "click UiButton Music", "click UiButton Sound"));
            // Two seconds of pause must leave the goblin exactly where it stood.
            Assert.Equal(x, goblin.position.x);
            Assert.False(PlayerState.Instance.MusicEnabled || PlayerState.Instance.SoundEnabled);
            string s = d.Type("click UiButton Resume", "wait 0.5", "show");
            Assert.Contains("[Ad] banner hidden", s);
            Assert.DoesNotContain("Panel Pause", s);
            Assert.Contains("mana: 100/100", s);
            // After Resume the goblin walks on, so its x is lower than at pause time.
            Assert.True(goblin.position.x < x);
            Assert.Contains("Panel Pause", d.Type("key escape", "show"));
            // Losing focus right after Resume pauses again and sets the time scale to 0.
            Assert.Contains("Panel Pause", d.Type("click UiButton Resume", "focus off", "show"));
            Assert.Equal(0f, Time.timeScale);

            GameObject loading = GameGuiState.Instance.PanelLoading.gameObject;
            // Menu leaves the battle for MainMenu; the loading panel object captured from the
            // battle is then active.
            Assert.Contains("scene: MainMenu\npanels: Panel Back, Panel HelpButton, Panel Main", d.Type("click UiButton Menu", "show"));
            Assert.True(loading.activeSelf);
            // The music and sound toggles set in the pause menu stay off after leaving.
            Assert.False(PlayerState.Instance.MusicEnabled || PlayerState.Instance.SoundEnabled);
        }
    }

    [Fact]
    public void UnitsWaitingForTheOnlySlotComeBeforeTheStageEndsOrTheBossAppears()
    {
        // Runs once with no boss ("0") and once with a boss, so both "stage ends" and "boss
        // appears" are covered as the competing outcome.
        foreach (string boss in new[] { "0", "10" })
        {
            using (var d = new Driver(Driver.Returning))
            {
                d.Type("click UiButton Splash", "click UiButton Battle");
                Assert.True(Until(d, () => LevelManager.Instance != null, 3f));
                // The level cache is a private field, read by reflection so level 0 can be
                // replaced before the stage restarts.
                var levels = (System.Collections.Generic.SortedDictionary<int, LevelData>)typeof(LevelManager).GetField("m_levelsCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(LevelManager.Instance);
                // Level with a single unit slot: a goblin at tick 0 and an archer at tick 1 on the
                // same rail, so the archer must wait for the slot.
                levels[0] = LevelDeserializer.Deserialize("<LevelData><TicksPerSecond>10</TicksPerSecond><UnitSlots>1</UnitSlots><Background>1</Background><BossId>" + boss + "</BossId><BossId2>0</BossId2><Units>"
                    + "<UnitInstance><TemplateId>1</TemplateId><Tick>0</Tick><Rail>3</Rail><SpawnOnEasy>true</SpawnOnEasy><SpawnOnHard>true</SpawnOnHard></UnitInstance>"
                    + "<UnitInstance><TemplateId>2</TemplateId><Tick>1</Tick><Rail>3</Rail><SpawnOnEasy>true</SpawnOnEasy><SpawnOnHard>true</SpawnOnHard></UnitInstance></Units></LevelData>");
                LevelManager.Instance.RestartStage();
                Assert.True(Until(d, () => Enemies().Any(), 3f));
                UnitState goblin = Enemies()[0];
                // The touch is held down and Until moves it onto the goblin each step, so the
                // turret keeps firing at it.
                d.Type("touch 1800 540");
                GameGuiState gui = GameGuiState.Instance;
                Assert.True(Until(d, () => goblin.IsDead, 10f, () => goblin));
                d.Type("release");
                // Whichever comes first ends the wait; the next line then requires that the archer
                // came before stage end or boss.
                Assert.True(Until(d, () => Enemies().Any(u => u.StatsRef.Current.Name == "Archer") || gui.PanelStageComplete.gameObject.activeSelf || gui.BossTween.AnyOn, 10f));
                Assert.Contains(Enemies(), u => u.StatsRef.Current.Name == "Archer");
            }
        }
    }

    [Fact]
    public void LevelsAreReadFromXmlAndEveryShippedLevelUsesKnownUnits()
    {
        LevelData l = LevelDeserializer.Deserialize("<LevelData><TicksPerSecond>12.5</TicksPerSecond><UnitSlots>7</UnitSlots><Background>3</Background>"
            + "<BossId>10</BossId><BossId2>0</BossId2><Units><UnitInstance><TemplateId>2</TemplateId><Tick>5</Tick><Rail>6</Rail>"
            + "<SpawnOnEasy>false</SpawnOnEasy><SpawnOnHard>1</SpawnOnHard></UnitInstance><UnitInstance><TemplateId>4</TemplateId>"
            + "<Tick>40</Tick><Rail>0</Rail><SpawnOnEasy>true</SpawnOnEasy><SpawnOnHard>0</SpawnOnHard></UnitInstance></Units></LevelData>");
        // Background and boss ids are read as strings, TicksPerSecond as a float that keeps 12.5.
        Assert.Equal(new object[] { 12.5f, 7, "3", "10", "0", 2 }, new object[] { l.TicksPerSecond, l.UnitSlots, l.Background, l.BossId, l.BossId2, l.Units.Count });
        // SpawnOnEasy and SpawnOnHard accept both true/false and 1/0.
        Assert.Equal("2 5 6 False True|4 40 0 True False", string.Join("|", l.Units.Select(u => u.TemplateId + " " + u.Tick + " " + u.Rail + " " + u.SpawnOnEasy + " " + u.SpawnOnHard)));

        using (var d = new Driver(Driver.Returning))
        {
            d.Type(ToBattle);
            for (int i = 0; i < 100; i++)
            {
                // Shipped levels are named with three-digit indices, level_000 to level_099.
                LevelData level = LevelDeserializer.Deserialize(((TextAsset)Resources.Load(string.Format("GameData/Levels/level_{0:000}", i))).text);
                // A template or boss id of "0" means none and is skipped; every other id must be
                // known to the unit factory.
                Assert.All(level.Units.Select(u => u.TemplateId).Concat(new[] { level.BossId }).Where(id => id != "0"), id => Assert.True(UnitFactory.Instance.ContainsTemplate(id)));
                Assert.NotNull(Resources.Load("Backgrounds/" + level.Background));
                Assert.True(level.Units.Count > 0 && level.TicksPerSecond > 0 && level.Units.All(u => u.Rail >= 0 && u.Rail < UnitInstance.RailNum));
            }
            // Loading all hundred levels must print no error line.
            Assert.DoesNotContain("[Error]", d.Output);
        }
    }

    [Fact]
    public void WallFramesFollowThirdsOfTheWallHp()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type(ToBattle);
            WallState wall = PlayerState.Instance.WallRef;
            // Select is lazy, so each HPChanged call runs during ToArray below, and the state is
            // read right after its own update; 66 and below gives light damage, 33 and below
            // heavy, 0 destroyed.
            var states = new[] { 100f, 67f, 66f, 34f, 33f, 1f, 0f }.Select(hp => { wall.HPChanged(hp, 100f); return wall.CurrentState; });
            Assert.Equal(new[] { EWallState.Normal, EWallState.Normal, EWallState.LDamage, EWallState.LDamage, EWallState.HDamage, EWallState.HDamage, EWallState.Destroyed }, states.ToArray());
        }
    }

    [Fact]
    public void EnemiesGrowWithTheLevelAndStagesWrapEveryHundredWithTheEndlessMultiplier()
    {
        using (var d = new Driver(Driver.Returning))
        {
            d.Type(ToBattle);
            PlayerState p = PlayerState.Instance;
            // Spawns template 1 on rail 0 at the given level and returns its stats.
            Func<int, UnitStats> spawn = lvl => UnitFactory.Instance.SpawnUnit(new UnitInstance { TemplateId = "1", Rail = 0 }, lvl).StatsRef;
            UnitStats s = spawn(59);
            // At level 59 the test expects damage modifier 6, speed modifier 1 and HP modifier
            // 60·61/2·0.25 = 457.5.
            Assert.Equal(new[] { 6f, 1f, 60f * 61f / 2f * 0.25f }, new[] { s.DmgLvlMod, s.SpdLvlMod, s.HpLvlMod });
            // The HP modifier is a percentage: current HP is the base maximum times 1 plus
            // modifier over 100.
            Assert.Equal(s.MaxHp * (1f + s.HpLvlMod / 100f), s.Current.HP, 3);
            Assert.Equal(2f, spawn(95).SpdLvlMod);

            // Stage 250 is in the third hundred, so the endless level is 2 and the multiplier 2,
            // doubling damage to 12 and HP modifier to 915.
            p.StageToLoad = 250;
            Assert.Equal(new object[] { 2, 2f }, new object[] { p.EndlessLevel, p.EndlessMultiplier });
            s = spawn(59);
            Assert.Equal(new[] { 12f, 60f * 61f / 2f * 0.25f * 2f }, new[] { s.DmgLvlMod, s.HpLvlMod });
            GameGuiState.Instance.StageNum.SetStage(250);
            // Index 250 shows as stage 51 of run 3.
            Assert.Equal("51/3", Digits(GameGuiState.Instance.StageNum));
            Assert.False(p.GameCompleted);
            p.StageToLoad = 300;
            // The game counts as completed once the stage index reaches 300.
            Assert.True(p.GameCompleted);
        }
    }

    [Fact]
    public void StageRewardFollowsResultDifficultyWallHpBossAndMultipliers()
    {
        // Stage index 59 with a coin multiplier of 2 fixes the inputs of CalcScore.
        using (var d = new Driver(Driver.Returning + "StageToLoad\tint\t59\ncoins.mul\tfloat\t2\nDalmevanShown\tint\t99\n"))
        {
            d.Type(ToBattle);
            PlayerState p = PlayerState.Instance;
            p.KilledUnits = 5;
            p.HPCurrent = 50f;
            p.Difficulty = EDifficulty.Easy;
            // With 5 kills, half wall HP and Easy, a win gives 6700 coins, 21 yin-yangs and 175
            // xp; a loss gives 1620, 2 and 64.
            p.CalcScore(true);
            Assert.Equal(new[] { 6700, 21, 175 }, new[] { p.CoinsStage, p.YangsStage, p.XpStage });
            p.CalcScore(false);
            Assert.Equal(new[] { 1620, 2, 64 }, new[] { p.CoinsStage, p.YangsStage, p.XpStage });
            p.Difficulty = EDifficulty.Hard;
            p.CalcScore(false);
            // Hard raises the xp of the same loss from 64 to 90.
            Assert.Equal(90, p.XpStage);
        }
    }
}
