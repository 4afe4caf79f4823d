/*
 * Holds the upgrade stats of each spell at each of ten levels and tracks each spell's current
 * level. Table rows and SpellImprovementLevels are both indexed by ESpell cast to int, and the
 * stored level picks the column. Get reads the current entry, GetNext and GetNextPrice look one
 * level ahead, and SetLevel changes a level. LoadPrefs and SavePrefs move the levels to and from
 * PlayerPrefs under the SpellImprovementKeys names, which line up with the level array entry for
 * entry.
 */
using UnityEngine;

public class SpellImprovments
{
    public static float MaxLvl = 10;

    /// <summary>
    /// Per-level stats. Each row fills only some of these fields and the rest stay 0, so a reader
    /// must use the columns its spell's row sets.
    /// </summary>
    public float CurrentLvl;
    public float Damage;
    public float Dps;
    /// <summary>
    /// A float, but SpellEffectMeteor compares it with an int loop counter; the table holds whole
    /// numbers only.
    /// </summary>
    public float Count;

    public float ManaCost;
    public float Time;
    public float Power;

    public float Price;

    /// <summary>
    /// Current level per spell, in ESpell order; the inline comments put Fireball at 0, Icebolt at
    /// 2, Tornado at 4 and Roots at 6. Entries may be -1, which Get clamps to 0.
    /// </summary>
    private static int[] SpellImprovementLevels = {0 /*Fireball*/, -1, 0 /*Icebolt*/, -1, 0 /*Tornado*/, -1, 0 /*Roots*/, -1 /*WallsHealing*/};

    /// <summary>
    /// Must keep the same count and order as SpellImprovementLevels, because LoadPrefs and
    /// SavePrefs walk both arrays by the same index.
    /// </summary>
    public static readonly string[] SpellImprovementKeys
        = {"ImpLvl_Fireball", "ImpLvl_Firewall", "ImpLvl_Icebolt", "ImpLvl_BuffCritRate", "ImpLvl_Tornado", "ImpLvl_BuffAttackSpeed", "ImpLvl_Roots", "ImpLvl_WallsHealing"};

    /// <summary>
    /// Indexed [spell, level], with eight spell rows of ten levels each. Row order must follow
    /// ESpell's numeric values.
    /// </summary>
    private static SpellImprovments[,] Table = new SpellImprovments[8, 10]
    {
        // Fireball
        {
            new SpellImprovments()
            {
                // Fireball levels. SpellEffectMeteor uses Damage per meteor and Count as the
                // number of meteors, so level index 3 drops two meteors of 400 damage, and index 9
                // drops four meteors of 800.
                Damage = 400,
                Count = 1,
                ManaCost = 50,
                Price = 3
            },
            new SpellImprovments()
            {
                Damage = 500,
                Count = 1,
                ManaCost = 75,
                Price = 5
            },
            new SpellImprovments()
            {
                Damage = 600,
                Count = 1,
                ManaCost = 100,
                Price = 10
            },
            new SpellImprovments()
            {
                Damage = 400,
                Count = 2,
                ManaCost = 125,
                Price = 12
            },
            new SpellImprovments()
            {
                Damage = 500,
                Count = 2,
                ManaCost = 150,
                Price = 14
            },
            new SpellImprovments()
            {
                Damage = 600,
                Count = 2,
                ManaCost = 175,
                Price = 20
            },
            new SpellImprovments()
            {
                Damage = 500,
                Count = 3,
                ManaCost = 200,
                Price = 22
            },
            new SpellImprovments()
            {
                Damage = 600,
                Count = 3,
                ManaCost = 250,
                Price = 24
            },
            new SpellImprovments()
            {
                Damage = 700,
                Count = 3,
                ManaCost = 275,
                Price = 30
            },
            new SpellImprovments()
            {
                Damage = 800,
                Count = 4,
                ManaCost = 300,
                Price = 40
            }
        },
    // Firewall
    {
            new SpellImprovments()
            {
                // Firewall levels fill Dps and Time; Damage, Count and Power stay 0. Dps rises
                // from 20 to 75 and Time from 5 to 30 across the row.
                Dps = 20,
                Time = 5,
                ManaCost = 50,
                Price = 3
            },
            new SpellImprovments()
            {
                Dps = 25,
                Time = 7,
                ManaCost = 70,
                Price = 5
            },
            new SpellImprovments()
            {
                Dps = 30,
                Time = 9,
                ManaCost = 90,
                Price = 10
            },
            new SpellImprovments()
            {
                Dps = 35,
                Time = 11,
                ManaCost = 100,
                Price = 12
            },
            new SpellImprovments()
            {
                Dps = 45,
                Time = 13,
                ManaCost = 125,
                Price = 14
            },
            new SpellImprovments()
            {
                Dps = 50,
                Time = 15,
                ManaCost = 150,
                Price = 20
            },
            new SpellImprovments()
            {
                Dps = 55,
                Time = 17,
                ManaCost = 175,
                Price = 22
            },
            new SpellImprovments()
            {
                Dps = 60,
                Time = 19,
                ManaCost = 200,
                Price = 24
            },
            new SpellImprovments()
            {
                Dps = 65,
                Time = 21,
                ManaCost = 225,
                Price = 30
            },
            new SpellImprovments()
            {
                Dps = 75,
                Time = 30,
                ManaCost = 250,
                Price = 40
            }
        },
    // Icebolt
    {
            new SpellImprovments()
            {
                // SpellEffectIceMountain copies Damage into StatsRef.Damage and Time into
                // ReduceTime; Time steps through 3, 5, 7 and 10 across the ten levels.
                Damage = 200,
                Time = 3,
                ManaCost = 50,
                Price = 3
            },
            new SpellImprovments()
            {
                Damage = 250,
                Time = 3,
                ManaCost = 75,
                Price = 5
            },
            new SpellImprovments()
            {
                Damage = 300,
                Time = 3,
                ManaCost = 125,
                Price = 10
            },
            new SpellImprovments()
            {
                Damage = 400,
                Time = 5,
                ManaCost = 150,
                Price = 12
            },
            new SpellImprovments()
            {
                Damage = 450,
                Time = 5,
                ManaCost = 150,
                Price = 14
            },
            new SpellImprovments()
            {
                Damage = 500,
                Time = 5,
                ManaCost = 175,
                Price = 20
            },
            new SpellImprovments()
            {
                Damage = 750,
                Time = 7,
                ManaCost = 200,
                Price = 22
            },
            new SpellImprovments()
            {
                Damage = 800,
                Time = 7,
                ManaCost = 250,
                Price = 24
            },
            new SpellImprovments()
            {
                Damage = 850,
                Time = 7,
                ManaCost = 275,
                Price = 30
            },
            new SpellImprovments()
            {
                Damage = 1600,
                Time = 10,
                ManaCost = 300,
                Price = 40
            }
        },
    // BuffCritRate (Hood)
    {
            new SpellImprovments()
            {
                // Buff levels set only Power, Time, ManaCost and Price. ManaCost goes 100, 90 and
                // 80 at indices 4 to 6, then 160 at index 7, so code must not assume cost grows
                // with level.
                Power = 0.1f,
                Time = 10,
                ManaCost = 50,
                Price = 3
            },
            new SpellImprovments()
            {
                Power = 0.15f,
                Time = 10,
                ManaCost = 60,
                Price = 4
            },
            new SpellImprovments()
            {
                Power = 0.15f,
                Time = 12,
                ManaCost = 70,
                Price = 8
            },
            new SpellImprovments()
            {
                Power = 0.15f,
                Time = 15,
                ManaCost = 80,
                Price = 10
            },
            new SpellImprovments()
            {
                Power = 0.2f,
                Time = 20,
                ManaCost = 100,
                Price = 12
            },
            new SpellImprovments()
            {
                Power = 0.2f,
                Time = 20,
                ManaCost = 90,
                Price = 16
            },
            new SpellImprovments()
            {
                Power = 0.2f,
                Time = 20,
                ManaCost = 80,
                Price = 18
            },
            new SpellImprovments()
            {
                Power = 0.25f,
                Time = 25,
                ManaCost = 160,
                Price = 20
            },
            new SpellImprovments()
            {
                Power = 0.25f,
                Time = 25,
                ManaCost = 120,
                Price = 24
            },
            new SpellImprovments()
            {
                Power = 0.25f,
                Time = 30,
                ManaCost = 140,
                Price = 36
            }
        },
    // Tornado
    {
            new SpellImprovments()
            {
                // SpellEffectTornado.SpawnSpell copies only Dps, into StatsRef.DamagePS; Time
                // rises from 1 to 4.
                Dps = 50,
                Time = 1,
                ManaCost = 50,
                Price = 3
            },
            new SpellImprovments()
            {
                Dps = 60,
                Time = 1,
                ManaCost = 75,
                Price = 5
            },
            new SpellImprovments()
            {
                Dps = 70,
                Time = 1,
                ManaCost = 100,
                Price = 10
            },
            new SpellImprovments()
            {
                Dps = 100,
                Time = 2,
                ManaCost = 125,
                Price = 12
            },
            new SpellImprovments()
            {
                Dps = 110,
                Time = 2,
                ManaCost = 150,
                Price = 14
            },
            new SpellImprovments()
            {
                Dps = 120,
                Time = 2,
                ManaCost = 175,
                Price = 20
            },
            new SpellImprovments()
            {
                Dps = 150,
                Time = 3,
                ManaCost = 200,
                Price = 22
            },
            new SpellImprovments()
            {
                Dps = 160,
                Time = 3,
                ManaCost = 250,
                Price = 24
            },
            new SpellImprovments()
            {
                Dps = 170,
                Time = 3,
                ManaCost = 275,
                Price = 30
            },
            new SpellImprovments()
            {
                Dps = 250,
                Time = 4,
                ManaCost = 300,
                Price = 40
            }
        },
    // BuffAttackSpeed (Sword)
    {
            new SpellImprovments()
            {
                // Entry for entry the same values as the BuffCritRate row; a change to one row
                // does not carry over to the other.
                Power = 0.1f,
                Time = 10,
                ManaCost = 50,
                Price = 3
            },
            new SpellImprovments()
            {
                Power = 0.15f,
                Time = 10,
                ManaCost = 60,
                Price = 4
            },
            new SpellImprovments()
            {
                Power = 0.15f,
                Time = 12,
                ManaCost = 70,
                Price = 8
            },
            new SpellImprovments()
            {
                Power = 0.15f,
                Time = 15,
                ManaCost = 80,
                Price = 10
            },
            new SpellImprovments()
            {
                Power = 0.2f,
                Time = 20,
                ManaCost = 100,
                Price = 12
            },
            new SpellImprovments()
            {
                Power = 0.2f,
                Time = 20,
                ManaCost = 90,
                Price = 16
            },
            new SpellImprovments()
            {
                Power = 0.2f,
                Time = 20,
                ManaCost = 80,
                Price = 18
            },
            new SpellImprovments()
            {
                Power = 0.25f,
                Time = 25,
                ManaCost = 160,
                Price = 20
            },
            new SpellImprovments()
            {
                Power = 0.25f,
                Time = 25,
                ManaCost = 120,
                Price = 24
            },
            new SpellImprovments()
            {
                Power = 0.25f,
                Time = 30,
                ManaCost = 140,
                Price = 36
            }
        },
    // Roots
    {
            new SpellImprovments()
            {
                // SpellEffectRoots copies Dps into DamagePS and Time into HitTime. At index 0, a
                // hit deals 5 per second, and SpellMovement ends it after 10 seconds on the hit
                // timer.
                Dps = 5,
                Time = 10,
                ManaCost = 50,
                Price = 3
            },
            new SpellImprovments()
            {
                Dps = 5,
                Time = 12,
                ManaCost = 75,
                Price = 5
            },
            new SpellImprovments()
            {
                Dps = 5,
                Time = 14,
                ManaCost = 90,
                Price = 10
            },
            new SpellImprovments()
            {
                Dps = 7,
                Time = 15,
                ManaCost = 100,
                Price = 12
            },
            new SpellImprovments()
            {
                Dps = 7,
                Time = 17,
                ManaCost = 125,
                Price = 14
            },
            new SpellImprovments()
            {
                Dps = 7,
                Time = 19,
                ManaCost = 150,
                Price = 20
            },
            new SpellImprovments()
            {
                Dps = 10,
                Time = 20,
                ManaCost = 175,
                Price = 22
            },
            new SpellImprovments()
            {
                Dps = 10,
                Time = 22,
                ManaCost = 200,
                Price = 24
            },
            new SpellImprovments()
            {
                Dps = 10,
                Time = 24,
                ManaCost = 225,
                Price = 30
            },
            new SpellImprovments()
            {
                Dps = 15,
                Time = 30,
                ManaCost = 250,
                Price = 40
            }
        },
    // Healing
    {
            new SpellImprovments()
            {
                // Healing levels set only Power, ManaCost and Price, so Time is 0. This row's
                // level is saved under the ImpLvl_WallsHealing key.
                Power = 20,
                ManaCost = 50,
                Price = 3
            },
            new SpellImprovments()
            {
                Power = 40,
                ManaCost = 60,
                Price = 4
            },
            new SpellImprovments()
            {
                Power = 60,
                ManaCost = 70,
                Price = 8
            },
            new SpellImprovments()
            {
                Power = 100,
                ManaCost = 100,
                Price = 10
            },
            new SpellImprovments()
            {
                Power = 120,
                ManaCost = 110,
                Price = 12
            },
            new SpellImprovments()
            {
                Power = 140,
                ManaCost = 120,
                Price = 16
            },
            new SpellImprovments()
            {
                Power = 300,
                ManaCost = 150,
                Price = 18
            },
            new SpellImprovments()
            {
                Power = 320,
                ManaCost = 160,
                Price = 20
            },
            new SpellImprovments()
            {
                Power = 340,
                ManaCost = 170,
                Price = 24
            },
            new SpellImprovments()
            {
                Power = 500,
                ManaCost = 250,
                Price = 36
            }
        },
    };

    /// <summary>
    /// Returns the stats row for the spell's current level; Golem is refused with a logged error
    /// and null.
    /// </summary>
    public static SpellImprovments Get(ESpell spell)
    {
        if (spell == ESpell.Golem)
        {
            Debug.LogError("DEFENDER: Golem use separate improvements");
            return null;
        }

        // Clamping turns a stored -1 into 0, so a -1 spell reports its level-0 stats, and any
        // value above 9 reads the last column.
        int lvl = Mathf.Clamp(SpellImprovementLevels[(int) spell], 0, 9);
        return Table[(int) spell, lvl];
    }

    public static int GetLevel(ESpell spell)
    {
        // Unlike Get, returns the stored value unclamped, so it can be -1.
        return SpellImprovementLevels[(int) spell];
    }

    public static SpellImprovments GetNext(ESpell spell)
    {
        if (spell == ESpell.Golem)
        {
            Debug.LogError("DEFENDER: Golem use separate improvements");
            return null;
        }

        // The next level is the stored one plus 1, capped at 10. A stored -1 gives 0, the first
        // row, and a stored 9 gives 10, which means there is no next level.
        int lvl = Mathf.Clamp(SpellImprovementLevels[(int) spell] + 1, 0, 10);
        if (lvl == 10)
        {
            return null;
        }
        return Table[(int) spell, lvl];
    }

    public static int GetNextPrice(ESpell spell)
    {
        int lvl = Mathf.Clamp(SpellImprovementLevels[(int) spell] + 1, 0, 10);
        if (lvl == 10)
        {
            // -1 tells callers that the spell is already at its last level.
            return -1;
        }
        // Price is a float and the cast truncates toward zero; the whole-number prices in the
        // table come through exactly.
        return (int) Table[(int) spell, lvl].Price;
    }

    public static void SetLevel(ESpell spell, int val)
    {
        // With the clamp to 0..9, a -1 level can only come from the defaults or from LoadPrefs,
        // never from SetLevel.
        SpellImprovementLevels[(int) spell] = Mathf.Clamp(val, 0, 9);
    }

    public static void LoadPrefs()
    {
        // The defaults are rebuilt before reading, so a key missing from PlayerPrefs falls back to
        // its default instead of a value left over from an earlier load.
        SpellImprovementLevels = new[] {0 /*Fireball*/, -1, 0 /*Icebolt*/, -1, 0 /*Tornado*/, -1, 0 /*Roots*/, -1 /*WallsHealing*/};

        for (int i = 0; i < SpellImprovementKeys.Length; i++)
        {
            // Stored values are taken as they are, without the clamp SetLevel applies.
            SpellImprovementLevels[i] = PlayerPrefs.GetInt(SpellImprovementKeys[i], SpellImprovementLevels[i]);
        }
    }

    public static void SavePrefs()
    {
        for (int i = 0; i < SpellImprovementKeys.Length; i++)
        {
            // Writes every level, -1 entries included, so LoadPrefs restores them unchanged.
            PlayerPrefs.SetInt(SpellImprovementKeys[i], SpellImprovementLevels[i]);
        }
    }
}
