// The GameView scene (the battle): the objects and references its scripts reach, built in code; art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// Build makes every object in one pass and fills each component's references by hand. It hands the
/// top-level objects to Activate only at the end. The factories, the spell cursor and the UI are
/// linked through shared fields, so the steps below depend on the order they run in.
/// </summary>
public static class GameViewScene
{
    /// <summary>The layer of the UI: only the UI camera sees it, and it touches nothing of the game.</summary>
    public const int UiLayer = 5;

    /// <summary>
    /// The order matters. The wall exists before the player, game and unit factory point at it.
    /// Each factory's template root is filled before its prefab is taken as child 0. The cursor
    /// exists before the spells fill its ids. The UI root is scaled and relayered only after every
    /// widget is under it.
    /// </summary>
    public static void Build()
    {
        // The player state comes first because later steps fill its WallRef and three of its spell
        // slots.
        GameObject playerGo = Make("PlayerState");
        PlayerState player = playerGo.AddComponent<PlayerState>();

        // The game camera: one unit high, shaken by hits on the wall; the screen is measured from it
        GameObject camGo = Make("Main Camera");
        Camera cam = camGo.AddComponent<Camera>();
        // An orthographic size is half the view height, so 0.5 shows exactly one world unit from
        // bottom to top.
        cam.orthographicSize = 0.5f;
        cam.nearClipPlane = 0f;
        cam.farClipPlane = DepthHelper.Far;
        // With UiLayer 5, 1 << 5 is 32, and the complement keeps every layer bit but that one, so
        // this camera never draws the UI.
        cam.cullingMask = ~(1 << UiLayer);
        camGo.AddComponent<CameraGuard>();
        // The shake component starts disabled.
        camGo.AddComponent<CameraShake>().enabled = false;
        camGo.AddComponent<ScreenHelper>().MainCam = cam;

        // World borders (the right one catches golems and tornadoes), background, and the wall with its four frames
        BorderSetter borders = Make<BorderSetter>("Borders", null);
        borders.Bottom = Make<BoxCollider>("Border Bottom", borders.transform);
        borders.Left = Make<BoxCollider>("Border Left", borders.transform);
        borders.Right = Make<BoxCollider>("Border Right", borders.transform);
        borders.Top = Make<BoxCollider>("Border Top", borders.transform);
        // In GameLayers the GolemCatcher layer touches only UnitPlayer and SpellCollidable, so
        // enemies and enemy attacks pass this border.
        borders.Right.gameObject.layer = LayersHelper.GolemCatcher;
        Background back = Make<Background>("Background", null);
        back.MainCam = cam;
        back.RenderRef = back.gameObject.AddComponent<MeshRenderer>();
        WallState wall = Make<WallState>("Wall", null);
        wall.BoxRef = wall.gameObject.AddComponent<BoxCollider>();
        wall.SoundAlert = wall.gameObject.AddComponent<AudioSource>();
        // Clip makes an empty AudioClip that carries only this name.
        wall.SoundAlert.clip = GameViewUnits.Clip("wall alert");
        // One count is passed, so only the first EAnim slot gets four blank frames and every other
        // slot stays null.
        wall.SpriteRef = GameViewUnits.Anims(wall.transform, 4);
        wall.SpriteRef.AnimCurrent = EAnim.Walk;
        wall.SpriteRef.enabled = false;
        // The player, the game state and the unit factory all share this one WallState instance.
        player.WallRef = wall;

        GameState game = Make<GameState>("GameState", null);
        game.WallRef = wall;
        game.gameObject.AddComponent<MinimalizedPause>();
        LevelManager levels = Make<LevelManager>("LevelManager", null);
        levels.BackRef = back;

        // Factories: templates under an inactive root, a pool, and the roots of what is alive
        SpellFactory spells = Make<SpellFactory>("SpellFactory", null);
        // Templates hangs an inactive holder under the factory, so every template built under it
        // is inactive in the hierarchy. The live copies go under the separate pool and roots.
        spells.SpellTemplatesRoot = Templates(spells.transform);
        spells.SpellsPool = Make<ObjectPool>("Spells Pool", spells.transform);
        spells.SpellsRoot = Make("Spells", spells.transform).transform;
        AttackFactory attacks = Make<AttackFactory>("AttackFactory", null);
        attacks.AttackTemplatesRoot = Templates(attacks.transform);
        attacks.AttacksPool = Make<ObjectPool>("Attacks Pool", attacks.transform);
        attacks.AttacksRoot = Make("Attacks", attacks.transform).transform;
        // The attack templates are built from the turret table. Their ids match the turret, unit
        // and projectile ids used by the other templates.
        GameViewUnits.Attacks(attacks.AttackTemplatesRoot);
        UnitFactory units = Make<UnitFactory>("UnitFactory", null);
        units.UnitTemplatesRoot = Templates(units.transform);
        units.UnitsPool = Make<ObjectPool>("Units Pool", units.transform);
        units.EnemiesRoot = Make("Enemies", units.transform).transform;
        units.GolemRoot = Make("Golems", units.transform).transform;
        units.WallRef = wall;
        GameViewUnits.Units(units.UnitTemplatesRoot);
        // GameViewUnits.Units makes the Goblin first, so child 0, and thus the unit prefab, is the
        // Goblin template.
        units.UnitPrefab = units.UnitTemplatesRoot.GetChild(0).gameObject;
        TurretFactory turrets = Make<TurretFactory>("TurretFactory", null);
        turrets.TurretTemplatesRoot = Templates(turrets.transform);
        turrets.CamRef = cam;
        turrets.TurretsRoot = Make("Turrets", turrets.transform).transform;
        // The turrets are given the enemies root, not the golem root, as the units they look at.
        turrets.UnitsRoot = units.EnemiesRoot;
        GameViewUnits.Turrets(turrets.TurretTemplatesRoot, cam);
        // Turrets loops over the weapon types first, with tiers from 1. Child 0 is therefore the
        // tier 1 turret of the first WeaponTypes value.
        turrets.TurretPrefab = turrets.TurretTemplatesRoot.GetChild(0).gameObject;

        // The spell cursor follows the finger over the battlefield with a frame per spell
        SpellCursor cursor = Make<SpellCursor>("SpellCursor", null);
        cursor.CamRef = cam;
        // A single count of ESpell.COUNT puts one blank frame per spell into the first animation
        // slot.
        cursor.SpriteRef = GameViewUnits.Anims(cursor.transform, (int)ESpell.COUNT);
        cursor.SpriteRef.AnimCurrent = EAnim.Walk;
        cursor.SpriteRef.enabled = false;
        // Spells both fills the cursor's id table and builds the templates, so it needs the cursor
        // made above. Fireball is built first, which makes it child 0 and the spell prefab.
        GameViewUnits.Spells(spells.SpellTemplatesRoot, cursor);
        spells.SpellPrefab = spells.SpellTemplatesRoot.GetChild(0).gameObject;

        FpsScript fps = Make<FpsScript>("Fps", null);
        // Two text objects show the same reading, one as the text and one as its bevel.
        fps.Text = Make<GUIText>("Fps Text", fps.transform);
        fps.TextBevel = Make<GUIText>("Fps Bevel", fps.transform);

        // The UI in pixels; at the end its root scales them to two units a screen height, as the HP bars over the units expect
        Camera uiCam;
        UIRoot root = Root(out uiCam);
        // Size 1 shows two units of height, matching the root scale of 2 / Screen.height set at
        // the end. On a 1080-pixel screen, a 1080-pixel widget then spans the full two units.
        uiCam.orthographicSize = 1f;
        // The UI camera draws only layer 5 (mask 32), the exact complement of the game camera's
        // mask.
        uiCam.cullingMask = 1 << UiLayer;
        // Depth 1 makes it render after cameras of lower depth, so the UI lies over the battle.
        uiCam.depth = 1f;
        Transform ui = root.transform;
        GameGuiState gui = root.gameObject.AddComponent<GameGuiState>();
        root.gameObject.AddComponent<TapShowBanner>(); // the banner over the pause and end-of-stage panels
        gui.UiCam = uiCam;
        gui.GameCam = cam;
        gui.SpellCursorRef = cursor;

        // HUD: the shoot area behind everything, the top bar (not the battlefield), bars, spell slots, timeline, pause
        UIPanel hud = gui.PanelHUD = Make<UIPanel>("Panel HUD", ui);
        Transform h = hud.transform;
        GameButtonSender shoot = Widget("HUD Shoot", h, 0f, 0f, 1920f, 1080f).AddComponent<GameButtonSender>();
        // z 10 puts the shoot area behind the top bar at z 5 and behind every panel, which sit at
        // z -20 to -70.
        shoot.transform.localPosition = new Vector3(0f, 0f, 10f);
        shoot.CommandOnDown = "HUD_ShootStart";
        shoot.CommandOnUp = "HUD_ShootEnd";
        // The position is set again to add z 5, between the shoot area at 10 and the panels at
        // negative z.
        Widget("HUD Top", h, 0f, 460f, 1920f, 160f).transform.localPosition = new Vector3(0f, 460f, 5f);
        gui.HPBarRef = Bar("HUD HP Bar", h, -650f, 490f);
        gui.ManaBarRef = Bar("HUD Mana Bar", h, -650f, 430f);
        // slotSpells is indexed by the slot number, so SpellCursor.SlotNum must not exceed its
        // four names.
        string[] slotSpells = { "Fireball", "WallsHealing", "Firewall", "Golem" };
        for (int i = 0; i < SpellCursor.SlotNum; i++)
        {
            // The slots sit 150 pixels apart from x -300, at -300, -150, 0 and 150.
            GameObject slot = Widget("UiButton Spell " + slotSpells[i], h, -300f + 150f * i, 460f, 120f, 120f);
            slot.AddComponent<GameButtonSender>().CommandOnDown = "HUD_SelectSpell";
            cursor.SlotButtonRefs[i] = slot;
            cursor.SlotSpriteRefs[i] = slot.GetComponent<UISprite>();
            // The cooldown overlay sits at z -1, in front of its slot. Its 120 × 120 box is the
            // slot's own size, so while shown it covers the slot's whole face.
            SpellCooldown cool = cursor.SlotCoolRefs[i] = Make<SpellCooldown>("Cooldown", slot.transform);
            cool.transform.localPosition = new Vector3(0f, 0f, -1f);
            cool.SpriteRef = cool.gameObject.AddComponent<UIFilledSprite>();
            cool.BlockRef = cool.gameObject.AddComponent<BoxCollider>();
            cool.BlockRef.size = new Vector3(120f, 120f, 1f);
            cursor.SlotOutOfManaRefs[i] = Sprite("OutOfMana", slot.transform).gameObject;
            // The out-of-mana mark starts hidden.
            cursor.SlotOutOfManaRefs[i].SetActive(false);
        }
        // The player gets the sprites of the first three slots only; the fourth (Golem) sprite
        // stays only in the cursor's arrays.
        player.SpellSlot1 = cursor.SlotSpriteRefs[0];
        player.SpellSlot2 = cursor.SlotSpriteRefs[1];
        player.SpellSlot3 = cursor.SlotSpriteRefs[2];
        // The timeline slider sits at x 450 on the top bar's row.
        Make<UISlider>("HUD Timeline", h, 450f, 460f).gameObject.AddComponent<TimelineUpdater>();
        // The hardware back key sends the same command as tapping this button.
        Button("UiButton Pause", h, "OpenPause", 850f, 460f).CommandHwBack = "OpenPause";
        gui.LabelStageRef = Make<DebugLvlInfo>("Stage Info", h);
        // Both titles use the same tweener with their own sound; only the boss one turns Bounce
        // on.
        gui.StageNumTween = Tween("Stage Tween", h, "stage gong", false);
        // The digits are made under the sliding child, so the stage number moves in and out with
        // its title.
        gui.StageNum = Digits("Stage Number", gui.StageNumTween.TransformTarget);
        gui.BossTween = Tween("Boss Tween", h, "boss horn", true);

        // HP bars over hurt units: a pool (inactive, so pooled bars are hidden) and the root of the shown ones
        units.HpBarPool = Make<ObjectPoolHp>("HP Bar Pool", ui);
        units.HpBarPool.gameObject.SetActive(false);
        // Thirty bars are made up front and added to the pool's list.
        for (int i = 0; i < 30; i++)
        {
            UnitHpBarTweener bar = Make<UnitHpBarTweener>("HP Bar", units.HpBarPool.transform);
            bar.SliderRef = bar.gameObject.AddComponent<UISlider>();
            units.HpBarPool.List.Add(bar);
        }
        units.HpBarRoot = Make("HP Bars", ui).transform;
        // The root for shown bars also starts inactive.
        units.HpBarRoot.gameObject.SetActive(false);

        // Pause
        UIPanel pause = gui.PanelPause = Panel("Panel Pause", ui, -20f);
        Widget("Input Catcher", pause.transform, 0f, 0f, 1920f, 1080f).GetComponent<BoxCollider>().center = new Vector3(0f, 0f, 1f); // over the HUD, behind the buttons
        Button("UiButton Resume", pause.transform, "ClosePause", 0f, 200f);
        Button("UiButton Music", pause.transform, "Pause_ToggleMusic", -250f, 0f);
        Button("UiButton Sound", pause.transform, "Pause_ToggleSound", 0f, 0f);
        Button("UiButton Replay", pause.transform, "Stage_Replay_Pause", 250f, 0f);
        Button("UiButton Menu", pause.transform, "BackToMenu", 0f, -200f);
        // The pause panel has its own stage number display, separate from the HUD's sliding one.
        gui.StageNumPause = Digits("Stage Number", pause.transform);

        // Stage complete and failed: the reward counting up (it hides the buttons until it ends), the tier bar
        var tiers = new List<SliderTweener>();
        var overflows = new List<GameObject>();
        UIPanel done = gui.PanelStageComplete = Panel("Panel StageComplete", ui, -20f);
        // All four buttons go to Scores as its params list, in the order made here.
        Scores(gui, done, true, tiers, overflows, Button("UiButton Next", done.transform, "Stage_Next", 300f, -350f),
            Button("UiButton Replay", done.transform, "Stage_Replay", 0f, -350f), Button("UiButton Menu", done.transform, "BackToMenu", -300f, -350f),
            Button("UiButton Share", done.transform, "Goto_Share", 600f, -350f));
        // Only the complete panel gets the star.
        Sprite("Star", done.transform, 0f, 300f).gameObject.AddComponent<StarAnim>();
        UIPanel failed = gui.PanelStageFailed = Panel("Panel StageFailed", ui, -20f);
        // The failed panel passes two buttons, so its coin counter holds two sprites.
        Scores(gui, failed, false, tiers, overflows, Button("UiButton Replay", failed.transform, "Stage_Replay", 0f, -350f),
            Button("UiButton Menu", failed.transform, "BackToMenu", -300f, -350f));
        gui.SliderTierRef = tiers.ToArray();
        gui.OverflowTierRef = overflows.ToArray();

        // Share, free coins (links to the social pages and the store; the earned bonus comes back later)
        UIPanel share = gui.PanelShare = Panel("Panel Share", ui, -30f);
        // The share panel's enabler fills three button fields and leaves Rate unset. The free
        // coins panel's enabler below leaves a different field unset.
        FreeCoinsEnabler shared = share.gameObject.AddComponent<FreeCoinsEnabler>();
        shared.Like = Button("UiButton Share Facebook", share.transform, "Share_Facebook", -300f, 0f).gameObject;
        // Each link sets exactly one service flag on the OpenExternalService added to the button.
        Link(shared.Like.GetComponent<GameButtonSender>(), "Share Facebook").Facebook = true;
        shared.Google = Button("UiButton Share Google", share.transform, "Share_Google", 0f, 0f).gameObject;
        Link(shared.Google.GetComponent<GameButtonSender>(), "Share Google").Google = true;
        shared.Tweet = Button("UiButton Share Twitter", share.transform, "Share_Twitter", 300f, 0f).gameObject;
        Link(shared.Tweet.GetComponent<GameButtonSender>(), "Share Twitter").Twitter = true;
        Button("UiButton Share Back", share.transform, "BackFromShare", -800f, 480f);
        UIPanel free = gui.PanelFreeCoins = Panel("Panel FreeCoins", ui, -40f);
        FreeCoinsEnabler enabler = free.gameObject.AddComponent<FreeCoinsEnabler>();
        enabler.Like = Button("UiButton Free Like", free.transform, "FreecoinsLike", -300f, 0f).gameObject;
        Link(enabler.Like.GetComponent<GameButtonSender>(), "Free Like").Facebook = true;
        enabler.Tweet = Button("UiButton Free Tweet", free.transform, "FreecoinsTweet", 0f, 0f).gameObject;
        Link(enabler.Tweet.GetComponent<GameButtonSender>(), "Free Tweet").Twitter = true;
        enabler.Rate = Button("UiButton Free Rate", free.transform, "FreecoinsRate", 300f, 0f).gameObject;
        Link(enabler.Rate.GetComponent<GameButtonSender>(), "Free Rate").Rate = true;
        Button("UiButton Free Back", free.transform, "BackFromFreeCoins", -800f, 480f);
        // Two totals go on the free coins panel, coins at x 300 and yin-yangs at x 600, both at y
        // 480.
        gui.Scores = new[] { Total(free.transform, EScoreType.Coins, 300f), Total(free.transform, EScoreType.Yangs, 600f) };

        // Popups after the stage, one after another, and the earned bonus
        gui.PanelRate = Popup(ui, "Rate");
        gui.PanelPopAdfree = Popup(ui, "Adfree");
        gui.PanelPopUnlimited = Popup(ui, "Unlimited");
        gui.PanelPopFreeCoins = Popup(ui, "FreeCoins");
        gui.PanelPopComic = Popup(ui, "Comic");
        gui.PanelPopFacebook = Popup(ui, "Facebook");
        gui.PanelPopTwitter = Popup(ui, "Twitter");
        gui.PanelPopEarned = Panel("Panel PopEarned", ui, -60f);
        gui.EarnedTextRef = Label("Label Earned", gui.PanelPopEarned.transform);
        Button("UiButton Earned Ok", gui.PanelPopEarned.transform, "Earned_Ok", 0f, -200f);
        gui.PanelLoading = Panel("Panel Loading", ui, -70f);
        Label("Label Loading", gui.PanelLoading.transform, "Loading...");

        // The scale is read from Screen.height once, at build time.
        root.transform.localScale = Vector3.one * (2f / Screen.height);
        // SetLayer walks only the children present now, which is why it runs after the last
        // widget. Anything added under the UI root later keeps its own layer.
        SetLayer(ui, UiLayer);
        // Every top-level object made here goes to Activate in one call, once all references are
        // set.
        Activate(playerGo, camGo, borders.gameObject, back.gameObject, wall.gameObject, game.gameObject, levels.gameObject, spells.gameObject,
            attacks.gameObject, units.gameObject, turrets.gameObject, cursor.gameObject, fps.gameObject, root.gameObject);
    }

    /// <summary>
    /// Each factory gets its own inactive holder, so templates built under it stay out of play.
    /// </summary>
    static Transform Templates(Transform factory)
    {
        GameObject t = Make("Templates", factory);
        t.SetActive(false);
        return t.transform;
    }

    /// <summary>
    /// Every panel starts inactive, placed on z only; its z sets how it stacks with the others.
    /// </summary>
    static UIPanel Panel(string name, Transform ui, float z)
    {
        UIPanel p = Make<UIPanel>(name, ui);
        p.transform.localPosition = new Vector3(0f, 0f, z);
        p.gameObject.SetActive(false);
        return p;
    }

    /// <summary>A popup with Yes and Not now; Yes on rate, Facebook and Twitter opens the link.</summary>
    static UIPanel Popup(Transform ui, string name)
    {
        // All popups share z -50.
        UIPanel p = Panel(name == "Rate" ? "Panel Rate" : "Panel Pop" + name, ui, -50f);
        Label("Label " + name, p.transform, name);
        // The yes command is the name plus "_Yes", as in "Rate_Yes"; the not-now one ends in
        // "_NotNow".
        GameButtonSender yes = Button("UiButton " + name + " Yes", p.transform, name + "_Yes", 200f, -200f);
        Button("UiButton " + name + " NotNow", p.transform, name + "_NotNow", -200f, -200f);
        // Only these three yes buttons get a link, and each sets just the flag that matches its
        // name.
        if (name == "Rate" || name == "Facebook" || name == "Twitter")
        {
            OpenExternalService link = Link(yes, "Popup " + name);
            link.Rate = name == "Rate";
            link.Facebook = name == "Facebook";
            link.Twitter = name == "Twitter";
        }
        return p;
    }

    static OpenExternalService Link(GameButtonSender button, string label)
    {
        // The component goes on the button's own object, and EventLabel gets the given label.
        OpenExternalService link = button.gameObject.AddComponent<OpenExternalService>();
        link.EventLabel = label;
        return link;
    }

    static SliderTweener Bar(string name, Transform parent, float x, float y)
    {
        // The sprite, the slider and its tweener share one object.
        SliderTweener bar = Sprite(name, parent, x, y).gameObject.AddComponent<SliderTweener>();
        bar.SliderRef = bar.gameObject.AddComponent<UISlider>();
        return bar;
    }

    /// <summary>A title sliding in from the right, staying a second and sliding out.</summary>
    static StageNumberTweener Tween(string name, Transform parent, string sound, bool bounce)
    {
        StageNumberTweener t = Make<StageNumberTweener>(name, parent);
        // The sliding child starts at x 1500, past the 960-pixel half width of the 1920-wide
        // layout, so the title begins off screen to the right.
        t.TransformTarget = Make("Slide", t.transform, 1500f, 0f).transform;
        t.SpriteRef = Sprite(name + " Title", t.TransformTarget).gameObject;
        t.SoundRef = t.gameObject.AddComponent<AudioSource>();
        t.SoundRef.clip = GameViewUnits.Clip(sound);
        t.Bounce = bounce;
        // The tweener starts inactive.
        t.gameObject.SetActive(false);
        return t;
    }

    static StageNumberUpdater Digits(string name, Transform parent)
    {
        StageNumberUpdater u = Make<StageNumberUpdater>(name, parent);
        // The three digit sprites step 60 pixels right from x 0, and the endless mark sits 80
        // pixels below.
        u.Sprite0 = Sprite("Digit 0", u.transform);
        u.Sprite1 = Sprite("Digit 1", u.transform, 60f);
        u.Sprite2 = Sprite("Digit 2", u.transform, 120f);
        u.SpriteEndless = Sprite("Endless", u.transform, 0f, -80f);
        return u;
    }

    /// <summary>Xp, coins and yin-yangs counting up; the coins one reports the end, unhiding the buttons and lifting the input catcher.</summary>
    static void Scores(GameGuiState gui, UIPanel panel, bool win, List<SliderTweener> tiers, List<GameObject> overflows, params GameButtonSender[] buttons)
    {
        // Each panel gets one full-screen catcher, 1920 × 1080 like the layout.
        BoxCollider catcher = Widget("Input Catcher", panel.transform, 0f, 0f, 1920f, 1080f).GetComponent<BoxCollider>();
        catcher.center = new Vector3(0f, 0f, 1f); // behind the buttons once lifted back
        EScoreType[] types = { EScoreType.Xp, EScoreType.Coins, EScoreType.Yangs };
        for (int i = 0; i < types.Length; i++)
        {
            // Xp, coins and yin-yangs stack at x -300, from y 200 down in 80-pixel steps: 200, 120
            // and 40.
            ScoreTextUpdater s = Make<ScoreTextUpdater>("Score " + types[i], panel.transform, -300f, 200f - 80f * i);
            s.ScoreType = types[i];
            s.Label = s.gameObject.AddComponent<UILabel>();
            s.Win = win;
            // Every counter starts with no sprites; only the coins one gets the button sprites
            // below.
            s.Sprite = new UISprite[0];
            if (types[i] == EScoreType.Coins)
            {
                // The coins counter alone holds the GUI state, the panel's catcher and the button
                // sprites.
                s.ScoreEndedReciever = gui;
                s.InputCatcherRef = catcher;
                s.Sprite = System.Array.ConvertAll(buttons, b => b.GetComponent<UISprite>());
            }
        }
        // The tier bar sits right of the counters, at x 300.
        SliderTweener tier = Bar("Tier Bar", panel.transform, 300f, 0f);
        tier.IgnoreTimeScale = true; // it fills while the battle is stopped
        tiers.Add(tier);
        // The overflow label goes 80 pixels above the tier bar and starts hidden.
        GameObject overflow = Label("Tier Overflow", panel.transform, "", 300f, 80f).gameObject;
        overflow.SetActive(false);
        overflows.Add(overflow);
    }

    static ScoreTextUpdater Total(Transform parent, EScoreType type, float x)
    {
        // Totals sit at y 480 and are flagged Total, with no sprites and no Win value set.
        ScoreTextUpdater s = Make<ScoreTextUpdater>("Total " + type, parent, x, 480f);
        s.ScoreType = type;
        s.Label = s.gameObject.AddComponent<UILabel>();
        s.Sprite = new UISprite[0];
        s.Total = true;
        return s;
    }

    static void SetLayer(Transform t, int layer)
    {
        // The walk is depth-first: the object itself, then each child with its whole subtree.
        t.gameObject.layer = layer;
        foreach (Transform child in t)
        {
            SetLayer(child, layer);
        }
    }
}
