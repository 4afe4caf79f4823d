/*
 * Holds the player's persistent and per-battle state as a scene singleton set in Awake. Awake
 * immediately calls Load, which reads settings, turret choices, stage, improvement levels,
 * currencies and spell slots from PlayerPrefs. During a battle, HPCurrent and ManaCurrent push
 * each change to the wall and the GUI, while the lowest HP is tracked for scoring. After a battle,
 * CalcScore turns kills, HP and level data into stage XP, coins and yangs, and SaveScore adds
 * these to the totals and writes them back. ResetState starts a new battle, and ResetSlot wipes
 * saved progress but keeps purchases.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerState : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null before any PlayerState has woken and refers to the most recently
    /// woken one afterwards.
    /// </summary>
    public static PlayerState Instance { get; private set; }

    // state
    [HideInInspector] public static readonly string TurretTopKey = "TurretAiTop";
    /// <summary>
    /// Each on/off key is its turret key plus "Enabled", e.g. "TurretAiTopEnabled".
    /// </summary>
    [HideInInspector] public static readonly string TurretTopOnKey = TurretTopKey+"Enabled";
    [HideInInspector] public static readonly string TurretMidKey = "TurretPlayer";
    [HideInInspector] public static readonly string TurretMidOnKey = TurretMidKey+"Enabled";
    [HideInInspector] public static readonly string TurretBottomKey = "TurretAiBottom";
    [HideInInspector] public static readonly string TurretBottomOnKey = TurretBottomKey+"Enabled";
    [HideInInspector] public static readonly string TurretTopDefault = "_aiTower1";
    [HideInInspector] public static readonly string TurretMidDefault = "fireTurret1";
    [HideInInspector] public static readonly string TurretBotDefault = "_aiTower2";
    [HideInInspector] public bool TurretTopOn = true;
    [HideInInspector] public bool TurretMidOn = true;
    [HideInInspector] public bool TurretBottomOn = true;
    [HideInInspector] public string TurretTopId;
    [HideInInspector] public string TurretMidId;
    [HideInInspector] public string TurretBottomId;

    /// <summary>
    /// ESpell.COUNT serves as the empty-slot value; SetSpellName hides a slot that holds it.
    /// </summary>
    private ESpell m_Spell1 = ESpell.COUNT;
    private ESpell m_Spell2 = ESpell.COUNT;
    private ESpell m_Spell3 = ESpell.COUNT;
    public static readonly string Spell1Key = "Spell1";
    public static readonly string Spell2Key = "Spell2";
    public static readonly string Spell3Key = "Spell3";

    public EDifficulty Difficulty = EDifficulty.Hard;

    // stage and endless
    public static readonly string StageToLoadKey = "StageToLoad";
    public static readonly string EndlessCompletedKey = "EndlessCompleted";
    public int StageStarted;
    [HideInInspector] private int m_stage;
    private int m_endlessOld;
    public int EndlessLevel;
    /// <summary>
    /// Setting a new stage also derives EndlessLevel by integer division and remembers the previous
    /// level, e.g. going from 199 to 200 moves EndlessLevel from 1 to 2 and sets m_endlessOld to 1;
    /// setting the same value changes nothing.
    /// </summary>
    public int StageToLoad
    {
        get { return m_stage; }
        set
        {
            if (value != m_stage)
            {
                m_stage = value;
                m_endlessOld = EndlessLevel;
                EndlessLevel = m_stage/StagesPerEndless;
            }
        }
    }
    public const int EndlessLevelMax = 8;
    public const int StagesPerEndless = 100;
    public int MaxStage
    {
        // 8 * 100 + 100 - 1 = 899, the last stage of endless level 8.
        get { return EndlessLevelMax * StagesPerEndless + StagesPerEndless - 1;}
    }
    public bool GameCompleted
    {
        // True only right after StageToLoad has moved onto the first stage of a new hundred, e.g.
        // 200 after 199, because both the zero remainder and the EndlessLevel step are required.
        get
        {
            var stageCorrect = (StageToLoad % StagesPerEndless == 0);
            var endlessChanged = EndlessLevel > m_endlessOld;

            return stageCorrect && endlessChanged;
        }
    }
    public float EndlessMultiplier
    {
        // Rises by 0.5 per endless level, e.g. level 2 gives 2.0; CalcScore applies it to coins
        // and yangs but not to XP.
        get { return 1.0f + (EndlessLevel * 0.5f); }
    }

    //score
    private float m_hpCurrent;
    private float m_hpLast;
    /// <summary>
    /// Starts far above any real HP, so the first HPCurrent assignment becomes the minimum;
    /// ResetState restores this value.
    /// </summary>
    private float m_hpMinimum = 999999;
    private float m_manaCurrent;
    [HideInInspector] public int KilledUnits;

    // purchases
    public bool AdsFree;
    public static readonly string AdsKey = "dupad";

    // state
    public float HPMax { get; private set; }
    public float HpMinimum
    {
        get { return m_hpMinimum; }
    }
    public float HPCurrent
    {
        get { return m_hpCurrent; }
        set
        {
            // WallRef and GameGuiState.Instance are dereferenced on every assignment, so both must
            // exist before HP is set, including in ResetState.
            m_hpLast = m_hpCurrent;
            m_hpCurrent = value;
            WallRef.HPChanged(m_hpCurrent, HPMax);
            GameGuiState.Instance.HpChanged(m_hpCurrent, m_hpLast, HPMax);
            // The lowest HP of the battle feeds the HP ratio used by CalcScore.
            if (m_hpCurrent < m_hpMinimum)
            {
                m_hpMinimum = m_hpCurrent;
            }
        }
    }
    public float ManaMax { get; private set; }
    public float ManaCurrent
    {
        get { return m_manaCurrent; }
        set
        {
            m_manaCurrent = value;
            // GameGuiState.Instance must exist whenever mana is assigned.
            GameGuiState.Instance.ManaChanged(m_manaCurrent, ManaMax);
        }
    }

    private bool m_musicEnabled = true;
    public bool MusicEnabled
    {
        get { return m_musicEnabled; }
        set
        {
            m_musicEnabled = value;
            // Each assignment sends an analytics event and saves immediately; Load writes the
            // backing field directly, so loading triggers neither.
            AnalyticsWrapper.SendEvent("Settings", "Music", m_musicEnabled ? "on" : "off");
            // persist
            PlayerPrefsAdv.SetBool(MusicEnabledKey, m_musicEnabled);
            PlayerPrefs.Save();
        }
    }
    private bool m_soundEnabled = true;
    public bool SoundEnabled
    {
        get { return m_soundEnabled; }
        set
        {
            m_soundEnabled = value;
            AnalyticsWrapper.SendEvent("Settings", "Sound", m_soundEnabled ? "on" : "off");
            // persist
            PlayerPrefsAdv.SetBool(SoundEnabledKey, m_soundEnabled);
            PlayerPrefs.Save();
        }
    }
    public static readonly float HPMaxDefault = 100.0f;
    public static readonly string HPMaxKey = "HPMax";
    public static readonly float ManaMaxDefault = 100.0f;
    public static readonly string ManaMaxKey = "ManaMax";
    public static readonly string MusicEnabledKey = "MusicEnabled";
    public static readonly string SoundEnabledKey = "SoundEnabled";

    // score
    public int Xp { get; set; }
    public int XpStage { get; set; }
    /// <summary>
    /// Level is the highest index whose entry Xp reaches; the 21 entries run from 0 to 20000 in
    /// steps of 1000.
    /// </summary>
    public readonly int[] XpTable = new[] { 0, 1000,  2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000,
        14000, 15000, 16000, 17000, 18000, 19000, 20000};
    /// <summary>
    /// Tier i unlocks at Level TierMinLevel[i]; the first entry is below any level, so tier 0 is
    /// always reached once CalcTier runs.
    /// </summary>
    public readonly int[] TierMinLevel = new[] { -999, 0, 5, 10, 15, 20};
    public int MaxXp { get { return XpTable[XpTable.Length - 1]; } }
    public int MaxTier { get { return TierMinLevel.Length - 1;  } }
    public static readonly int ScoreMax = 999999999;
    public static readonly string XpKey = "ScoreXp";
    public static readonly string CoinsKey = "ScoreCoins";
    public static readonly string CoinsPurchasedKey = "PurchasedCoins";
    public static readonly string YangsKey = "ScoreYangs";
    public static readonly string YangsPurchasedKey = "PurchasedYangs";
    public float BoughtMultiplierCoins = 1.0f;
    public float BoughtMultiplierYangs = 1.0f;
    public static readonly float BoughtMultiplierValue = 2.0f;
    public static readonly string BoughtMultiplierCoinsKey = "coins.mul";
    public static readonly string BoughtMultiplierYangsKey = "yangs.mul";
    
    /// <summary>
    /// Both stay -1 until CalcTier runs.
    /// </summary>
    public int Level = -1;
    public int TierAvailable = -1;
    public int Coins { get; set; }
    public int CoinsPurchased { get; set; }
    public int CoinsStage { get; set; }
    public int Yangs { get; set; }
    public int YangsPurchased { get; set; }
    public int YangsStage { get; set; }

    /// <summary>
    /// Holds the shared instances from Improvement.GetList, and m_improvementsDict indexes them by
    /// Key; FillImprovements builds both lazily.
    /// </summary>
    private List<Improvement> Improvements;
    public static readonly string CurrentVersionKey = "DefenderVersion";
    private Dictionary<string, Improvement> m_improvementsDict;
    public Improvement GetImprovement(string id)
    {
        Improvement outValue = null;
        // Returns null for an unknown id; the dictionary exists only after FillImprovements, which
        // Load reaches through LoadImprovements.
        m_improvementsDict.TryGetValue(id, out outValue);
        return outValue;
    }
    private void FillImprovements()
    {
        // Each collection is built only once, so repeated loads and saves reuse the same list and
        // dictionary.
        if (Improvements == null)
        {
            Improvements = Improvement.GetList();
        }
        if (m_improvementsDict == null)
        {
            m_improvementsDict = new Dictionary<string, Improvement>();
            foreach(var i in Improvements)
            {
                m_improvementsDict.Add(i.Key, i);
            }
        }
    }
    private void LoadImprovements()
    {
        FillImprovements();
        foreach (Improvement i in Improvements)
        {
            // Writes straight into the shared static instances, so Improvement.WallHpImprov and
            // the others hold the saved levels afterwards; a missing key means level 0.
            i.LvlCurrent = PlayerPrefs.GetFloat(i.Key, 0);
        }
        SpellImprovments.LoadPrefs();
    }
    public void SaveImprovements()
    {
        FillImprovements();
        foreach (Improvement i in Improvements)
        {
            // Clamping happens only here, on the way out; this method does not call
            // PlayerPrefs.Save itself.
            PlayerPrefs.SetFloat(i.Key, Mathf.Clamp(i.LvlCurrent, 0, i.LvlMax));
        }
        SpellImprovments.SavePrefs();
    }


    public UISprite SpellSlot1;
    public UISprite SpellSlot2;
    public UISprite SpellSlot3;
    public ESpell Spell1
    {
        get { return m_Spell1; }
        set
        {
            m_Spell1 = value;
            // The setter also updates the matching UI slot, so SpellSlot1 to SpellSlot3 must be
            // assigned before Load sets the spells.
            SetSpellName(SpellSlot1, value);
        }
    }
    public ESpell Spell2
    {
        get { return m_Spell2; }
        set
        {
            m_Spell2 = value;
            SetSpellName(SpellSlot2, value);
        }
    }
    public ESpell Spell3
    {
        get { return m_Spell3; }
        set
        {
            m_Spell3 = value;
            SetSpellName(SpellSlot3, value);
        }
    }

    public WallState WallRef;

    void Awake()
    {
        // Instance is assigned before Load runs, so it is already set while Load reads saved data.
        Instance = this;
        Load();
    }

    void SetSpellName(UISprite slot, ESpell spell)
    {
        if (spell == ESpell.COUNT)
        {
            slot.enabled = false;
        }
        else
        {
            slot.enabled = true;
            // The sprite name is "Spell" plus the enum name, e.g. "SpellFireball".
            slot.spriteName = "Spell" + spell.ToString();
        }
        // The object is renamed in both branches, so a hidden slot is named "UiButton Spell
        // COUNT".
        slot.gameObject.name = "UiButton Spell "+spell.ToString();
    }

    public void ResetState()
    {
        // The minimum must be reset before HPCurrent is assigned, so that the new battle's minimum
        // starts at HPMax.
        m_hpMinimum = 999999;
        m_hpLast = HPMax;
        HPCurrent = HPMax;
		ManaCurrent = ManaMax;
        KilledUnits = 0;
        // Clears the per-stage rewards so that a following SaveScore does not add the previous
        // battle's amounts again.
        XpStage = 0;
        CoinsStage = 0;
        YangsStage = 0;
    }
    public void ResetSlot()
    {
        // Read before DeleteAll, because the wipe would erase it.
        var savedRateWindow = PlayerPrefsAdv.GetBool(Popups.RateOpenedKey, false);
        // All stored data is erased; afterwards only purchase-related values are written back from
        // the fields in memory, and other fields keep their old values until Load runs again.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        PlayerPrefsAdv.SetBool(PlayerState.AdsKey, Instance.AdsFree);
        PlayerPrefs.SetFloat(PlayerState.BoughtMultiplierCoinsKey, BoughtMultiplierCoins);
        PlayerPrefs.SetFloat(PlayerState.BoughtMultiplierYangsKey, BoughtMultiplierYangs);
        PlayerPrefsAdv.SetBool(Popups.RateOpenedKey, savedRateWindow);

        PlayerPrefs.SetInt(CoinsPurchasedKey, CoinsPurchased);
        // The coin and yang balances restart at the purchased amounts, so earned currency is
        // dropped while bought currency is kept.
        PlayerPrefs.SetInt(CoinsKey, CoinsPurchased);

        PlayerPrefs.SetInt(YangsPurchasedKey, YangsPurchased);
        PlayerPrefs.SetInt(YangsKey, YangsPurchased);

        PlayerPrefs.Save();

    }

    public void Load()
    {
        m_musicEnabled = PlayerPrefsAdv.GetBool(MusicEnabledKey, true);
        m_soundEnabled = PlayerPrefsAdv.GetBool(SoundEnabledKey, true);


        TurretTopOn = PlayerPrefsAdv.GetBool(TurretTopOnKey);
        TurretTopId = PlayerPrefs.GetString(TurretTopKey, TurretTopDefault);

        TurretMidOn = PlayerPrefsAdv.GetBool(TurretMidOnKey, true);
        TurretMidId = PlayerPrefs.GetString(TurretMidKey, TurretMidDefault);

        TurretBottomOn = PlayerPrefsAdv.GetBool(TurretBottomOnKey);
        TurretBottomId = PlayerPrefs.GetString(TurretBottomKey, TurretBotDefault);

        // Assigning through the property also derives EndlessLevel from the saved stage.
        StageToLoad = PlayerPrefs.GetInt(StageToLoadKey, 0);
        StageStarted = StageToLoad;

        // Improvement levels must be loaded before HPMax and ManaMax, because those read
        // WallHpImprov and MagicMana.
        LoadImprovements();

        // Stored base plus the wall improvement, capped at LvlMax * Gain = 10000; e.g. level 5
        // with no stored base gives 100 + 100 = 200.
        HPMax = PlayerPrefs.GetFloat(HPMaxKey, HPMaxDefault)
            + Mathf.Clamp(Improvement.WallHpImprov.CurrentValue, 0, Improvement.WallHpImprov.LvlMax * Improvement.WallHpImprov.Gain);
        ManaMax = PlayerPrefs.GetFloat(ManaMaxKey, ManaMaxDefault)
            + Mathf.Clamp(Improvement.MagicMana.CurrentValue, 0, Improvement.MagicMana.LvlMax * Improvement.MagicMana.Gain);

        Xp = PlayerPrefs.GetInt(XpKey);
        // Reads the same key as AdsKey.
        AdsFree = PlayerPrefsAdv.GetBool("dupad", false);

        CoinsPurchased = PlayerPrefs.GetInt(CoinsPurchasedKey, 0);
        YangsPurchased = PlayerPrefs.GetInt(YangsPurchasedKey, 0);
        BoughtMultiplierCoins = PlayerPrefs.GetFloat(BoughtMultiplierCoinsKey, 1.0f);
        BoughtMultiplierYangs = PlayerPrefs.GetFloat(BoughtMultiplierYangsKey, 1.0f);
        // These are the spendable balances; the purchased counts are kept separately so that
        // ResetSlot can restore them.
        Coins = PlayerPrefs.GetInt(CoinsKey, 0);
        Yangs = PlayerPrefs.GetInt(YangsKey, 0);

        // calc tier available
        CalcTier();

        // Spells are stored as enum integers and default to Fireball, Heal and Fire; each
        // assignment also updates its UI slot.
        Spell1 = (ESpell)PlayerPrefs.GetInt(Spell1Key, (int)ESpell.Fireball);
        Spell2 = (ESpell)PlayerPrefs.GetInt(Spell2Key, (int)ESpell.Heal);
        Spell3 = (ESpell)PlayerPrefs.GetInt(Spell3Key, (int)ESpell.Fire);

        // update direct data
        if (MenuGuiState.Instance != null)
        {
            // The menu score display is refreshed only when a menu GUI exists.
            MenuGuiState.Instance.UpdateScore();
        }
    }

    public void CalcTier()
    {
        // Scans the whole table and keeps the last match, e.g. Xp 4500 gives Level 4 and any Xp of
        // 20000 or more gives Level 20.
        for (var i = 0; i < XpTable.Length; i++)
        {
            if (Xp >= XpTable[i])
            {
                Level = i;
            }
        }
        // The same scan over tier thresholds, e.g. Level 4 gives tier 1 and Level 10 gives tier 3.
        for (var i = 0; i < TierMinLevel.Length; i++)
        {
            if (Level >= TierMinLevel[i])
            {
                TierAvailable = i;
            }
        }
    }

    public void CalcScore(bool win)
    {
        var xp = 0.0f;
        var coins = 0.0f;
        var yangs = 0.0f;
        // Levels 50 and above double the base rewards.
        var bonusMultiplier = (LevelManager.Instance.CurrentLevelNum < 50 ? 1.0f : 2.0f);
        var winMultiplier = (win ? 10 : 1);
        // The kill reward is ten times larger on a win, e.g. 30 kills on a win at level 10 give
        // 300 coins.
        coins += winMultiplier*bonusMultiplier*KilledUnits;
        if (win)
        {
            // Adds 10 coins per percent of HP kept, e.g. a minimum HP of 80% adds 800, making 1100
            // with the kills above.
            coins += 10*bonusMultiplier*(HpMinimum/HPMax)*100;
            var diffMult = Difficulty == EDifficulty.Hard ? 1.0f : 0.75f;
            var levelTime = LevelManager.Instance.CurrentLevelNum + 1.0f;
            if (LevelManager.Instance.LevelWithBoss)
            {
                // Boss levels add 50 coins per level number plus one, scaled by difficulty, e.g.
                // level 10 on Hard adds 50 * 11 * 1 = 550.
                coins += 50 * levelTime * diffMult;
            }
            var yangsMul = LevelManager.Instance.LevelWithBoss ? 10 : 5;
            // Win yangs are 5 on a normal level or 10 on a boss level, times bonusMultiplier, plus
            // 1, e.g. 6 at level 10 without a boss.
            yangs += yangsMul*bonusMultiplier + 1;
            if (Difficulty == EDifficulty.Hard)
            {
                // The HP ratio is floored at 0.7, so a Hard win gives at least 210 XP, 240 at 80%
                // HP, and a flawless win 300 + 30 = 330.
                xp += 300*Mathf.Max(HpMinimum/HPMax, 0.7f);
                if (Mathf.Approximately(HpMinimum/HPMax, 1.0f))
                    xp += 30;
            }
            else
            {
                xp += 250*Mathf.Max(HpMinimum/HPMax, 0.7f);
                if (Mathf.Approximately(HpMinimum/HPMax, 1.0f))
                    xp += 25;
            }
        }
        else
        {
            // A loss pays a flat 400 * bonusMultiplier coins on top of the kills.
            coins += 400*bonusMultiplier;
            if (Difficulty == EDifficulty.Hard)
            {
                // XP falls by 10 per unit left and is floored at 60, e.g. 3 units left give 90.
                xp = Mathf.Max(120 - LevelManager.Instance.UnitsLeft*10, 60);
            }
            else
            {
                xp = Mathf.Max(100 - LevelManager.Instance.UnitsLeft*12, 30);
            }
            // Assigned rather than added, so a loss always earns 2 yangs before multipliers.
            yangs = 2;
        }

        // Only coins and yangs are scaled by the endless and purchased multipliers; each total is
        // then truncated to an integer.
        coins *= EndlessMultiplier * BoughtMultiplierCoins;
        yangs *= EndlessMultiplier * BoughtMultiplierYangs;
        XpStage = (int) xp;
        CoinsStage = (int) coins;
        YangsStage = (int) yangs;
    }

    public void SaveScore(bool addStage = true, bool saveShop = false)
    {
        // Stage amounts are not cleared here, so each call with addStage true adds them again
        // until ResetState zeroes them.
        if (addStage)
        {
            Xp += XpStage;
            Coins += CoinsStage;
            Yangs += YangsStage;
        }

        PlayerPrefs.SetInt(StageToLoadKey, StageToLoad);
        // Balances are clamped to 0..ScoreMax before writing, while Xp is written unclamped.
        Coins = Mathf.Clamp(Coins, 0, ScoreMax);
        Yangs = Mathf.Clamp(Yangs, 0, ScoreMax);
        PlayerPrefs.SetInt(XpKey, Xp);
        PlayerPrefs.SetInt(CoinsKey, Coins);
        PlayerPrefs.SetInt(YangsKey, Yangs);
        // Purchase data is written only when saveShop is true.
        if (saveShop)
        {
            PlayerPrefs.SetInt(CoinsPurchasedKey, CoinsPurchased);
            PlayerPrefs.SetInt(YangsPurchasedKey, YangsPurchased);
            PlayerPrefs.SetFloat(BoughtMultiplierCoinsKey, BoughtMultiplierCoins);
            PlayerPrefs.SetFloat(BoughtMultiplierYangsKey, BoughtMultiplierYangs);
            PlayerPrefsAdv.SetBool(PlayerState.AdsKey, AdsFree);
        }
        PlayerPrefs.Save();
    }
}
