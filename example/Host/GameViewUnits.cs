// The templates GameView's factories pool: units, turrets (their data read from Resources), attacks and spells; blank art.
using UnityEngine;
using static SceneKit;

/// <summary>
/// Each public method fills one factory's template root. The string ids given here (GolemId, attack
/// ids, effect ids) tie units, turrets, attacks and spells together, so an id changed in one place
/// must change in the others.
/// </summary>
static class GameViewUnits
{
    /// <summary>
    /// The same string is the golem unit's uuid, the cursor's Golem spell id, and the test for
    /// golem-only settings in Unit.
    /// </summary>
    public static readonly string GolemId = "100";
    /// <summary>
    /// Pixel sizes below are multiplied by this to become world sizes.
    /// </summary>
    static readonly float Px = ScreenHelper.NativePx;

    /// <summary>A Sprite with an animation per EAnim slot of that many blank frames (0: none).</summary>
    public static Sprite Anims(Transform parent, params int[] frames)
    {
        Sprite s = Make<Sprite>("Sprite", parent);
        // The array always has EAnim.COUNT slots. Counts are matched to slots by position, so more
        // counts than slots would run past the end.
        s.AnimRefs = new SpriteAnim[(int)EAnim.COUNT];
        for (int a = 0; a < frames.Length; a++)
        {
            // A zero count leaves that slot null, as Unit does for the third slot with 4, 3, 0, 3.
            if (frames[a] == 0)
            {
                continue;
            }
            // Each animation object is named after its EAnim value and points back to the sprite.
            SpriteAnim anim = s.AnimRefs[a] = Make<SpriteAnim>(((EAnim)a).ToString(), s.transform);
            anim.SpriteRef = s;
            anim.FrameRefs = new GameObject[frames[a]];
            for (int f = 0; f < frames[a]; f++)
            {
                anim.FrameRefs[f] = Make("Frame" + f, anim.transform);
                // The frames start inactive.
                anim.FrameRefs[f].SetActive(false);
            }
        }
        return s;
    }

    /// <summary>A trigger box of w × h pixels reaching through every depth.</summary>
    static BoxCollider Box(GameObject go, float w, float h)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        // Width and height are pixels times Px. The depth is twice DepthHelper.Far, so the box
        // spans Far on each side of its center.
        box.size = new Vector3(w * Px, h * Px, 2f * DepthHelper.Far);
        return box;
    }

    public static AudioClip Clip(string name)
    {
        // A null name gives no clip, which is how a slot stays silent; any other name gives an
        // empty clip that carries only the name.
        return name == null ? null : new AudioClip { name = name };
    }

    /// <summary>A sound player with clips for walk, attack, hit and death (null: silent).</summary>
    static SoundPlayer Sound(GameObject go, params string[] clips)
    {
        SoundPlayer p = go.AddComponent<SoundPlayer>();
        p.SourceRef = go.AddComponent<AudioSource>();
        // Both arrays have one entry per ESound value. Priorities are all left at zero, and clips
        // past the names given stay null.
        p.ClipPriorities = new int[(int)ESound.COUNT];
        p.Clips = new AudioClip[(int)ESound.COUNT];
        for (int i = 0; i < clips.Length; i++)
        {
            p.Clips[i] = Clip(clips[i]);
        }
        return p;
    }

    /// <summary>Enemy and golem templates; stop is pixels right of the wall (negative) or from the screen's left edge (positive).</summary>
    public static void Units(Transform root)
    {
        Unit(root, "1", "Goblin", 35, 60, -30, "goblin");
        // The archer stops 450 pixels right of the wall, with arrow as its ranged attack; the
        // shaman below does the same with bolt at 400.
        Unit(root, "2", "Archer", 25, 55, -450, "archer", "arrow");
        // The runner passes the default "0" for its ranged attack so it can reach the later flags:
        // not a boss, dies on attack.
        Unit(root, "3", "Runner", 15, 110, -30, "runner", "0", false, true);
        Unit(root, "4", "Brute", 100, 40, -30, "brute");
        Unit(root, "10", "Ogre", 250, 45, -40, "ogre", "0", true);
        Unit(root, "11", "Shaman", 200, 50, -400, "shaman", "bolt", true);
        // The golem's stop of 1 is positive, so it counts from the screen's left edge.
        Unit(root, GolemId, "Golem", 150, 70, 1, "golem");
    }

    static void Unit(Transform root, string uuid, string name, float hp, float speed, float stop, string attack, string ranged = "0", bool boss = false, bool kamikaze = false)
    {
        GameObject go = Make(name, root);
        // Bosses get a 140-pixel box and others 100, and HpBarY is 0.6 of that: 84 or 60.
        float size = boss ? 140f : 100f;
        UnitState s = go.AddComponent<UnitState>();
        s.ColliderRef = Box(go, size, size);
        // The counts 4, 3, 0, 3 give the first, second and fourth slots frames and leave the third
        // null.
        s.SpriteRef = Anims(go.transform, 4, 3, 0, 3);
        s.SpriteRef.AnimRefs[(int)EAnim.Hit] = s.SpriteRef.AnimRefs[(int)EAnim.Attack]; // the hit reaction plays the attack sheet once; its end restores the unit
        s.StatsRef = go.AddComponent<UnitStats>();
        s.StatsRef.Inst = new UnitInstance();
        s.StatsRef.Current = new UnitData
        {
            UUID = uuid, Name = name, SpriteName = name, AttackId = attack, AttackRangedId = ranged, HP = hp, Speed = speed, StopDistance = stop,
            IsBoss = boss, DiesOnAttack = kamikaze, ColliderSizeX = size, ColliderSizeY = size, HpBarY = size * 0.6f,
            FpsAttack = 6, FpsWalk = 8, FpsHit = 10, FpsDeath = 8
        };
        // The stats keep the starting HP and speed as maximums beside the current data.
        s.StatsRef.MaxHp = hp;
        s.StatsRef.MaxSpeed = speed;
        s.MovementRef = go.AddComponent<UnitMovement>();
        s.MovementRef.State = s;
        s.AttackRef = go.AddComponent<UnitAttack>();
        s.AttackRef.State = s;
        // The attack offset is 60 pixels: positive x for the golem, negative for every enemy.
        s.AttackRef.AttackOffset = new Vector3((uuid == GolemId ? 60f : -60f) * Px, 0f, 0f);
        s.HitRef = go.AddComponent<UnitHit>();
        s.HitRef.State = s;
        // Only bosses get UnitBoss and only the golem gets GolemTimer. Every unit gets the
        // movement, attack, hit, pool and timeout parts.
        if (boss)
        {
            s.BossRef = go.AddComponent<UnitBoss>();
            s.BossRef.State = s;
        }
        if (uuid == GolemId)
        {
            s.GolemRef = go.AddComponent<GolemTimer>();
            s.GolemRef.State = s;
        }
        s.PoolableRef = go.AddComponent<Poolable>();
        s.TimeoutRef = go.AddComponent<UnitTimeout>();
        s.TimeoutRef.State = s;
        // The timeout starts disabled.
        s.TimeoutRef.enabled = false;
        // Walk and attack stay silent. Bosses get a hit clip and every unit a death clip, such as
        // "Ogre hit" and "Ogre death".
        s.SndPlayerRef = Sound(go, null, null, boss ? name + " hit" : null, name + " death");
    }

    /// <summary>A turret per weapon and tier, plus the two helper towers; their data is read from Resources.</summary>
    public static void Turrets(Transform root, Camera cam)
    {
        foreach (WeaponTypes w in System.Enum.GetValues(typeof(WeaponTypes)))
        {
            // The names run tiers 1 to 5, matching the tier + 1 names Attacks builds, so each
            // turret has a shot template of the same id.
            for (int tier = 1; tier <= 5; tier++)
            {
                Turret(root, w.ToString().ToLower() + "Turret" + tier, cam);
            }
        }
        Turret(root, PlayerState.TurretTopDefault, cam);
        Turret(root, PlayerState.TurretBotDefault, cam);
    }

    static void Turret(Transform root, string name, Camera cam)
    {
        GameObject go = Make(name, root);
        TurretState s = go.AddComponent<TurretState>();
        // Each turret needs a text resource at GameData/Turrets/ plus its name, and its stats come
        // from deserializing that text.
        s.StatsRef = TurretDeserializer.Deserialize(Text("GameData/Turrets/" + name).text);
        s.SpriteRef = Anims(go.transform, 4);
        s.AttackRef = go.AddComponent<TurretAttack>();
        s.AttackRef.State = s;
        s.CtrlAiRef = go.AddComponent<TurretControllerAi>();
        s.CtrlAiRef.State = s;
        s.CtrlPlayerRef = go.AddComponent<TurretControllerPlayer>();
        s.CtrlPlayerRef.State = s;
        // Only the player controller gets the camera.
        s.CtrlPlayerRef.CamRef = cam;
        s.BuffRef = go.AddComponent<TurretBuff>();
        s.BuffRef.State = s;
        go.AddComponent<BounceInScale>();
    }

    /// <summary>Shots of each turret (damage and attacks per second from the turret table), unit attacks and projectiles.</summary>
    public static void Attacks(Transform root)
    {
        // The table is indexed by weapon, by tier counted from 0, and by entry type.
        float[,,] table = TurretDataTable.Deserialize(Text("TurretTable"));
        foreach (WeaponTypes w in System.Enum.GetValues(typeof(WeaponTypes)))
        {
            for (int tier = 0; tier < 5; tier++)
            {
                float dmg = table[(int)w, tier, (int)EntryTypes.Dmg];
                // Rate is 10 divided by the table's attack speed, so an attack speed of 2 gives 10
                // / 2 = 5. The improvement base is the same damage.
                Attack(root, w.ToString().ToLower() + "Turret" + (tier + 1), dmg, 10f / table[(int)w, tier, (int)EntryTypes.AtkSpd], 1500f, 40f).ImprovBase = dmg;
            }
        }
        // The two helper towers use fixed values instead of the table.
        Attack(root, PlayerState.TurretTopDefault, 6f, 12f, 1500f, 40f);
        Attack(root, PlayerState.TurretBotDefault, 6f, 12f, 1500f, 40f);
        // Unit attacks keep the default speed 0 and an 80-pixel box; only the projectiles arrow
        // and bolt get a speed and a 40-pixel box.
        Attack(root, "goblin", 2f, 4f);
        Attack(root, "archer", 1f, 4f);
        Attack(root, "arrow", 2f, 0f, 600f, 40f);
        Attack(root, "runner", 6f, 0f);
        // Only the brute and ogre attacks set Shake.
        Attack(root, "brute", 5f, 6f).Shake = true;
        Attack(root, "ogre", 10f, 6f).Shake = true;
        Attack(root, "shaman", 4f, 6f);
        Attack(root, "bolt", 5f, 0f, 500f, 40f);
        Attack(root, "golem", 30f, 2f);
    }

    static AttackData Attack(Transform root, string uuid, float damage, float rate, float speed = 0f, float size = 80f)
    {
        GameObject go = Make(uuid, root);
        AttackState s = go.AddComponent<AttackState>();
        // Every attack gets Delay 2 and the same walk and hit frame rates, and its UUID repeats
        // the object name.
        s.StatsRef = new AttackData { UUID = uuid, Damage = damage, Rate = rate, Speed = speed, Delay = 2, FpsWalk = 10, FpsHit = 10 };
        s.ColliderRef = Box(go, size, size);
        // The counts 1, 0, 2 put one frame in the first slot, none in the second and two in the
        // third.
        s.SpriteRef = Anims(go.transform, 1, 0, 2);
        s.PoolableRef = go.AddComponent<Poolable>();
        s.MovementRef = go.AddComponent<AttackMovement>();
        s.MovementRef.State = s;
        s.HitRef = go.AddComponent<AttackHit>();
        s.HitRef.State = s;
        return s.StatsRef;
    }

    /// <summary>The castable spells, under the ids SpellCursor looks up, and every effect id the scripts name.</summary>
    public static void Spells(Transform root, SpellCursor cursor)
    {
        // SpellUUIDs is indexed by ESpell. The golem entry is GolemId, the uuid of the golem unit
        // template, and no spell template is built under that id here.
        cursor.SpellUUIDs[(int)ESpell.Fireball] = "fireball";
        cursor.SpellUUIDs[(int)ESpell.Firewall] = "firewall";
        cursor.SpellUUIDs[(int)ESpell.Icebolt] = "icebolt";
        cursor.SpellUUIDs[(int)ESpell.Tornado] = "tornado";
        cursor.SpellUUIDs[(int)ESpell.Roots] = "roots";
        cursor.SpellUUIDs[(int)ESpell.Golem] = GolemId;

        // Fireball is built first, so it becomes child 0 and the factory's spell prefab.
        SpellState s = Spell(root, "fireball", new AttackData { Speed = 1500f, Direction = -45f, FpsWalk = 10, FpsHit = 12 }, 120f, 120f, "meteor fall");
        s.MeteorRef = s.gameObject.AddComponent<SpellEffectMeteor>();
        s.MeteorRef.State = s;
        s = Spell(root, "firewall", new AttackData { Speed = 100f, Instant = true, FpsWalk = 8, FpsHit = 8 }, 120f, 250f, "firewall");
        s.FirewallRef = s.gameObject.AddComponent<SpellEffectFirewall>();
        s.FirewallRef.State = s;
        s = Spell(root, "icebolt", new AttackData { Speed = 100f, Instant = true, ReduceSpeed = 0.5f, FpsWalk = 10, FpsHit = 10 }, 200f, 200f, "icebolt");
        s.IceMountainRef = s.gameObject.AddComponent<SpellEffectIceMountain>();
        s.IceMountainRef.State = s;
        s = Spell(root, "tornado", new AttackData { Speed = 300f, Direction = 180f, Continuous = true, Collides = true, ColliderSizeY = 200f, FpsWalk = 10, FpsHit = 10 }, 100f, 200f, "tornado");
        s.TornadoRef = s.gameObject.AddComponent<SpellEffectTornado>();
        s.TornadoRef.State = s;
        s = Spell(root, "roots", new AttackData { Speed = 100f, Instant = true, Collides = true, HitTime = 3f, FpsWalk = 10, FpsHit = 6 }, 200f, 150f, "roots");
        s.RootsRef = s.gameObject.AddComponent<SpellEffectRoots>();
        s.RootsRef.State = s;

        // These templates are made under their ids as given, with no effect component; the mark
        // ones put their box on a child.
        Spell(root, "13876632940", new AttackData { Damage = 100f, FpsWalk = 10, FpsHit = 10 }, 300f, 300f);
        Spell(root, "13876605300", new AttackData { FpsWalk = 10, FpsHit = 4 }, 150f, 100f, null, "meteor impact", mark: true);
        Spell(root, "13885927260", new AttackData { FpsWalk = 10, FpsHit = 6 }, 150f, 100f, mark: true);
        Spell(root, "13891396952", new AttackData { FpsWalk = 10, FpsHit = 6 }, 150f, 100f, mark: true);
        Spell(root, "13894024778", new AttackData { Instant = true, FpsWalk = 10, FpsHit = 8 }, 120f, 100f, mark: true);
        // Healing is the only one of these effects with a script of its own, under the id
        // SpellEffectHealing provides.
        SpellState heal = Spell(root, SpellEffectHealing.EffectHeal, new AttackData { WalkTime = 1.5f, FpsWalk = 10, FpsHit = 10 }, 40f, 40f);
        heal.HealingRef = heal.gameObject.AddComponent<SpellEffectHealing>();
        heal.HealingRef.State = heal;
        // The two buff ids share one setup with a ten-second walk time.
        foreach (string id in new[] { SpellEffectBuffSpeed.EffectBuff, SpellEffectBuffCrit.EffectBuff })
        {
            Spell(root, id, new AttackData { WalkTime = 10f, FpsWalk = 10, FpsHit = 10 }, 40f, 40f);
        }
        foreach (string id in new[] { ComicEffect.CritId, ComicEffect.ComboId, ComicEffect.LowHpId, ComicEffect.LowManaId })
        {
            Spell(root, id, new AttackData { WalkTime = 1f, FpsWalk = 10, FpsHit = 10 }, 100f, 100f);
        }
        Spell(root, ComicEffect.SmokeId, new AttackData { WalkTime = 2f, FpsWalk = 10, FpsHit = 10 }, 100f, 100f);
        foreach (string id in new[] { "13896055668", "13896056240", "13896056256" })
        {
            Spell(root, id, new AttackData { FpsWalk = 10, FpsHit = 10 }, 60f, 60f);
        }
    }

    /// <summary>A spell template; a mark on the ground (hole, stones) has its box on a child on the SpellEffect layer, so it touches no unit.</summary>
    static SpellState Spell(Transform root, string uuid, AttackData data, float w, float h, string sound = null, string hitSound = null, bool mark = false)
    {
        GameObject go = Make(uuid, root);
        SpellState s = go.AddComponent<SpellState>();
        // The id overwrites any UUID in the passed data, so callers leave it out.
        data.UUID = uuid;
        s.StatsRef = data;
        GameObject box = go;
        // In GameLayers no pair includes SpellEffect, so a mark's box is ignored by every layer.
        if (mark)
        {
            box = Make("Mark", go.transform);
            box.layer = LayersHelper.SpellEffect;
        }
        // Without a mark, the box sits on the spell object itself, on that object's own layer.
        s.ColliderRef = Box(box, w, h);
        // The counts 2, 0, 2 give the first and third slots two frames each.
        s.SpriteRef = Anims(go.transform, 2, 0, 2);
        s.PoolableRef = go.AddComponent<Poolable>();
        s.MovementRef = go.AddComponent<SpellMovement>();
        s.MovementRef.State = s;
        s.ComicEffectInRef = go.AddComponent<QuartInScale>();
        // The in-scale starts disabled.
        s.ComicEffectInRef.enabled = false;
        // A spell with neither sound gets no sound player at all, leaving SndPlayerRef unset.
        if (sound != null || hitSound != null)
        {
            // The cast sound fills the first ESound slot and the hit sound the third, with the
            // second left null.
            s.SndPlayerRef = Sound(go, sound, null, hitSound);
        }
        return s;
    }
}
