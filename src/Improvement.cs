/*
 * Defines upgradable stats as a fixed set of shared static Improvement instances, each with a
 * per-level gain, a level cap and a coin or yang price. A value grows linearly with LvlCurrent,
 * and the readable and next-level properties scale it for display. NextCostCoins and NextCostYangs
 * price the next level, or return CannotUpgrade at the cap. GetList gathers the instances so
 * PlayerState can load and save their levels under each Key, and GolemManaCost sums three golem
 * levels into a mana price.
 */
using System.Collections.Generic;
using UnityEngine;

public class Improvement
{
    /// <summary>
    /// Key names the improvement in PlayerState's dictionary and is the PlayerPrefs key its level
    /// is saved under, so changing a Key string loses its stored level, and every Key must stay
    /// unique because FillImprovements adds them with Dictionary.Add.
    /// </summary>
    public string Key { get; private set; }
    public float Gain { get; private set; }
    public float LvlMax { get; private set; }
    /// <summary>
    /// LvlCurrent is public and unclamped here; LoadImprovements reads it from PlayerPrefs with
    /// default 0, and SaveImprovements clamps it to 0..LvlMax only when writing.
    /// </summary>
    public float LvlCurrent;

    /// <summary>
    /// When CostAlt is set, the price grows by the whole base cost per level instead of by a fixed
    /// step; see NextCostCoins.
    /// </summary>
    public bool CostAlt { get; private set; }
    public float CostCoins { get; private set; }
    public float CostYangs { get; private set; }

    // used to convert value to something readable, for example, 1.5 critical rate will be shown as 150%
    public float Readable { get; private set; }

    // used to when we want some base value raised by readable*gain
    public float ReadableBase { get; private set; }

    public float CurrentValue
    {
        // Linear in level, e.g. WeaponDamage at level 3 gives 3 * 0.1 = 0.3.
        get { return LvlCurrent * Gain; }
    }

    public float CurrentValueReadable
    {
        // WeaponDamage at level 3 shows 0.3 * 100 + 0 = 30, and WallHpImprov at level 5 shows 5 *
        // 20 * 1 + 100 = 200.
        get { return LvlCurrent * Gain * Readable + ReadableBase; }
    }

    public float NextValueReadable
    {
        get
        {
            // Exact equality is the only cap test, so CannotUpgrade is returned just when
            // LvlCurrent equals LvlMax.
            if (LvlCurrent == LvlMax)
                return CannotUpgrade;
            else
                return (LvlCurrent + 1) * Gain * Readable + ReadableBase;
        }
    }

    public float NextCostCoins
    {
        get
        {
            // The cap check comes first, so a maxed improvement that costs no coins still reports
            // CannotUpgrade rather than 0.
            if (LvlCurrent == LvlMax)
                return CannotUpgrade;
            
            // A zero base cost marks an improvement that is not priced in coins, and its coin cost
            // stays 0 at every level.
            if (CostCoins == 0)
                return 0;
            
            if (CostAlt)
            {
                // Equals CostCoins * (LvlCurrent + 2): WeaponCritRate costs 2000 + 1 * 2000 = 4000
                // at level 0 and 2000 + 5 * 2000 = 12000 at level 4.
                return CostCoins + (LvlCurrent + 1)*CostCoins;
            }
            else
            {
                // Adds 100 coins per level, e.g. WeaponDamage at level 3 costs 200 + 300 = 500.
                return CostCoins + LvlCurrent*100;
            }
        }
    }

    public float NextCostYangs
    {
        get
        {
            if (LvlCurrent == LvlMax)
                return CannotUpgrade;

            if (CostYangs == 0)
                return 0;

            if (CostAlt)
            {
                return CostYangs + (LvlCurrent + 1)*CostYangs;
            }
            else
            {
                // Adds one yang per level, e.g. MagicManaRegen at level 3 costs 2 + 3 = 5.
                return CostYangs + LvlCurrent;
            }
        }
    }

    /// <summary>
    /// Sentinel returned by the next-value and next-cost properties at the level cap; callers must
    /// test for it before treating the result as a price or a value.
    /// </summary>
    public static readonly float CannotUpgrade = -999;

    /// <summary>
    /// These static instances are shared program-wide, so PlayerState writes loaded levels into
    /// these very objects.
    /// </summary>
    public static Improvement WeaponDamage = new Improvement()
    {
        Key = "WeaponDamage",
        Gain = 0.1f,
        LvlMax = 1000,
        Readable = 100f,
        CostCoins = 200,
        CostYangs = 0
    };

    public static Improvement WeaponAttackSpeed = new Improvement()
    {
        Key = "WeaponAttackSpeed",
        Gain = 0.01f,
        LvlMax = 75,
        Readable = 100f,
        CostCoins = 200,
        CostYangs = 0
    };

    public static Improvement WeaponCritRate = new Improvement()
    {
        Key = "WeaponCritRate",
        Gain = 0.1f,
        LvlMax = 5,
        Readable = 100f,
        CostAlt = true,
        CostCoins = 2000,
        CostYangs = 0
    };

    public static Improvement WeaponCritDamage = new Improvement()
    {
        Key = "WeaponCritDamage",
        Gain = 0.1f,
        LvlMax = 5,
        Readable = 100f,
        CostAlt = true,
        CostCoins = 4000,
        CostYangs = 0
    };


    public static Improvement Turret1Damage = new Improvement()
    {
        Key = "Turret1Damage",
        Gain = 2f,
        LvlMax = 1000,
        Readable = 1f,
        CostCoins = 250,
        CostYangs = 0
    };


    public static Improvement Turret1AttackSpeed = new Improvement()
    {
        Key = "Turret1AttackSpeed",
        Gain = 0.005f,
        LvlMax = 50,
        Readable = 100f,
        CostCoins = 250,
        CostYangs = 0
    };

    public static Improvement Turret1CritDamage = new Improvement()
    {
        Key = "Turret1CritDamage",
        Gain = 0.05f,
        LvlMax = 5,
        Readable = 100f,
        CostAlt = true,
        CostCoins = 4000,
        CostYangs = 0
    };

    public static Improvement Turret1CritRate = new Improvement()
    {
        Key = "Turret1CritRate",
        Gain = 0.05f,
        LvlMax = 5,
        Readable = 100f,
        CostAlt = true,
        CostCoins = 4000,
        CostYangs = 0
    };


    public static Improvement Turret2Damage = new Improvement()
    {
        Key = "Turret2Damage",
        Gain = 2f,
        LvlMax = 1000,
        Readable = 1f,
        CostCoins = 250,
        CostYangs = 0
    };

    public static Improvement Turret2AttackSpeed = new Improvement()
    {
        Key = "Turret2AttackSpeed",
        Gain = 0.005f,
        LvlMax = 50,
        Readable = 100f,
        CostCoins = 250,
        CostYangs = 0
    };

    public static Improvement Turret2CritRate = new Improvement()
    {
        Key = "Turret2CritRate",
        Gain = 0.05f,
        LvlMax = 5,
        Readable = 100f,
        CostAlt = true,
        CostCoins = 4000,
        CostYangs = 0
    };

    public static Improvement Turret2CritDamage = new Improvement()
    {
        Key = "Turret2CritDamage",
        Gain = 0.05f,
        LvlMax = 5,
        Readable = 100f,
        CostAlt = true,
        CostCoins = 4000,
        CostYangs = 0
    };

    /// <summary>
    /// ReadableBase adds the default wall HP to the display, so level 0 shows 100 and each level
    /// adds 20.
    /// </summary>
    public static Improvement WallHpImprov = new Improvement()
    {
        Key = "WallHp",
        Gain = 20f,
        LvlMax = 500,
        Readable = 1f,
        CostCoins = 300,
        CostYangs = 0,
        ReadableBase = PlayerState.HPMaxDefault
    };

    public static Improvement MagicMana = new Improvement()
    {
        Key = "MagicMana",
        Gain = 20f,
        LvlMax = 50,
        Readable = 1f,
        CostCoins = 0,
        CostYangs = 1.0f,
        ReadableBase = PlayerState.ManaMaxDefault
    };

    public static Improvement MagicManaRegen = new Improvement()
    {
        Key = "MagicManaRegen",
        Gain = 1f,
        LvlMax = 30,
        Readable = 1f,
        CostCoins = 0,
        CostYangs = 2.0f
    };

    /// <summary>
    /// A negative Readable makes the displayed value negative, e.g. level 10 shows 10 * 0.1 * -1 =
    /// -1.
    /// </summary>
    public static Improvement MagicCooldownReduction = new Improvement()
    {
        Key = "MagicCooldown",
        Gain = 0.1f,
        LvlMax = 40,
        Readable = -1f,
        CostCoins = 0,
        CostYangs = 5.0f
    };

    public static Improvement GolemDamage = new Improvement()
    {
        Key = "GolemDamage",
        Gain = 6f,
        LvlMax = 220,
        Readable = 1f,
        CostCoins = 0,
        CostYangs = 3.0f
    };

    public static Improvement GolemHp = new Improvement()
    {
        Key = "GolemHp",
        Gain = 10f,
        LvlMax = 280,
        Readable = 1f,
        CostCoins = 0,
        CostYangs = 3.0f
    };

    public static Improvement GolemTime = new Improvement()
    {
        Key = "GolemTime",
        Gain = 1f,
        LvlMax = 40,
        Readable = 1f,
        CostCoins = 0,
        CostYangs = 3.0f
    };

    private static readonly float m_golemManaFactor = 1.8f;
    public static float GolemManaCost
    {
        // Base 50 plus 1.8 per combined golem level, e.g. levels 10, 5 and 5 cost 50 + 1.8 * 20 =
        // 86 mana.
        get { return 50f + m_golemManaFactor*(GolemDamage.LvlCurrent + GolemHp.LvlCurrent + GolemTime.LvlCurrent); }
    }

    /// <summary>
    /// Builds a new list on each call, but fills it with the 19 shared static instances; an
    /// improvement left out here is never loaded, saved or found by PlayerState.GetImprovement.
    /// </summary>
    public static List<Improvement> GetList()
    {
        List<Improvement> outputList = new List<Improvement>();

        outputList.Add(Improvement.WeaponDamage);
        outputList.Add(Improvement.WeaponCritRate);
        outputList.Add(Improvement.WeaponCritDamage);
        outputList.Add(Improvement.WeaponAttackSpeed);

        outputList.Add(Improvement.Turret1Damage);
        outputList.Add(Improvement.Turret1CritRate);
        outputList.Add(Improvement.Turret1CritDamage);
        outputList.Add(Improvement.Turret1AttackSpeed);

        outputList.Add(Improvement.Turret2Damage);
        outputList.Add(Improvement.Turret2CritRate);
        outputList.Add(Improvement.Turret2CritDamage);
        outputList.Add(Improvement.Turret2AttackSpeed);

        outputList.Add(Improvement.MagicMana);
        outputList.Add(Improvement.MagicManaRegen);
        outputList.Add(Improvement.MagicCooldownReduction);

        outputList.Add(Improvement.GolemDamage);
        outputList.Add(Improvement.GolemHp);
        outputList.Add(Improvement.GolemTime);

        outputList.Add(Improvement.WallHpImprov);

        return outputList;
    }
}
